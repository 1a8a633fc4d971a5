/*
 * Holds an action's layer, priority, blocking flag and optional duration on top of the inherited
 * Behaviour data, and converts it to and from an <action> XML element. Export writes these
 * action-only children first and then appends the shared body through Behaviour.ExportBody; Import
 * reads the same children back and leaves name, states, attributes, conditions and output to
 * ImportBody.
 */
using System.Globalization;
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;

namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// An action: a behaviour-like set of states played on a layer, with a priority, a blocking
    /// flag and an optional duration.
    /// </summary>
    public class Action : Behaviour
    {
        private string      m_layer             = null;
        private int         m_priority          = 0;
        private bool        m_isBlocking        = false;
        private Duration    m_actionDuration    = null;

        public string       Layer               { get { return m_layer; } set { m_layer = value; } }
        public int          Priority            { get { return m_priority; } set { m_priority = value; } }
        public bool         IsBlocking          { get { return m_isBlocking; } set { m_isBlocking = value; } }
        public Duration     ActionDuration      { get { return m_actionDuration; } set { m_actionDuration = value; } }

        /// <summary>
        /// Declared with new, so it hides Behaviour.Export instead of overriding it: a call through
        /// a Behaviour-typed reference writes a &lt;behaviour&gt; element, not &lt;action&gt;.
        /// </summary>
        public new void Export(XmlDocument document, XmlNode parent)
        {
            XmlNode node = XmlHelper.CreateAndAddChildElement(document, parent, "action");
            // A null layer writes no element, and Import reads a missing one back as null.
            if (m_layer != null)
            {
                XmlHelper.WriteChildElementInnerText(document, node, "layer", m_layer);
            }
            // Priority uses the invariant culture, so a value of -3 is written as "-3" under any
            // locale and parses back the same way in Import.
            XmlHelper.WriteChildElementInnerText(document, node, "priority", m_priority.ToString(CultureInfo.InvariantCulture));
            XmlHelper.WriteChildElementInnerText(document, node, "blocking", m_isBlocking ? "true" : "false");
            if (m_actionDuration != null)
            {
                m_actionDuration.Export(document, node);
            }
            ExportBody(document, node);
        }

        /// <summary>
        /// Missing elements fall back to null layer, priority 0 and not blocking. int.Parse throws
        /// a FormatException when the priority text is not an integer, for example "high".
        /// </summary>
        public static new Action Import(XmlNode node, RepertoireConfig config)
        {
            Action action = new Action();
            action.Layer = XmlHelper.ReadChildElementInnerText("layer", node, null);
            action.Priority = int.Parse(XmlHelper.ReadChildElementInnerText("priority", node, "0"), CultureInfo.InvariantCulture);
            // Only the exact text "true" sets the flag; "True" or "1" read as false, which matches
            // the lowercase text Export writes.
            action.IsBlocking = XmlHelper.ReadChildElementInnerText("blocking", node, "false") == "true";
            XmlNode durationNode = XmlHelper.GetChildNode(node, "duration");
            if (durationNode != null)
            {
                action.ActionDuration = Duration.Import(durationNode, config);
            }
            action.ImportBody(node, config);
            return action;
        }
    }
}
