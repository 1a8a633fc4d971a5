/*
 * Models one state of a repertoire and moves it to and from XML. Export writes a "state" element
 * holding the name and then, when present, the condition tree, output, ease-in, ease-out,
 * duration, every animation and every locomotion. Import reads the same parts back by element name
 * and passes the shared RepertoireConfig to each part's own Import. Empty lists and null parts are
 * left out of the XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;

namespace Home.Editors.RepertoireEditor.Runtime
{
    public class State
    {
        private string                  m_name                  = null;
        private List<Locomotion>        m_locomotions           = new List<Locomotion>();
        /// <summary>
        /// Created empty, so Export can test IsEmpty without a null check; assigning null through
        /// ConditionTree makes Export throw.
        /// </summary>
        private ConditionTree           m_conditionTree         = new ConditionTree();
        private List<Animation>         m_animations            = new List<Animation>();
        /// <summary>
        /// Duration, output and both eases stay null until they are set or imported, and Export
        /// skips any that are null.
        /// </summary>
        private Duration                m_duration              = null;
        private Output                  m_output                = null;
        private EaseInOut               m_easeIn                = null;
        private EaseInOut               m_easeOut               = null;

        public State()
        {

        }

        public string Name { get { return m_name; } set { m_name = value; } }
        public List<Locomotion>         Locomotions             { get { return m_locomotions; } }
        public ConditionTree            ConditionTree           { get { return m_conditionTree; } set { m_conditionTree = value; } }
        public List<Animation>          Animations              { get { return m_animations; } }
        public Duration                 Duration                { get { return m_duration; } set { m_duration = value; } }
        public Output                   Output                  { get { return m_output; } set { m_output = value; } }
        public EaseInOut                EaseIn                  { get { return m_easeIn; } set { m_easeIn = value; } }
        public EaseInOut                EaseOut                 { get { return m_easeOut; } set { m_easeOut = value; } }

        /// <summary>
        /// Returns one entry per animation in list order, keeping null or empty resources and
        /// duplicates as they are.
        /// </summary>
        public List<String> ListAnimResources()
        {
            List<String> resources = new List<string>();
            foreach (Animation animation in m_animations)
            {
                resources.Add(animation.Resource);
            }
            return resources;
        }

        public void Export(XmlDocument document, XmlNode parent)
        {
            XmlNode node = XmlHelper.CreateAndAddChildElement(document, parent, "state");
            // The type attribute only marks that locomotions are present. Import does not read it
            // and rebuilds the list from the locomotion children.
            if (m_locomotions.Count > 0)
            {
                XmlHelper.AddAttribute(document, node, "type", "locomotion");
            }

            XmlHelper.WriteChildElementInnerText(document, node, "name", m_name);
            if (!m_conditionTree.IsEmpty())
            {
                m_conditionTree.ExportConditionTree(document, node);
            }

            if (m_output != null)
            {
                m_output.Export(document, node);
            }

            if (m_easeIn != null)
            {
                m_easeIn.Export(document, node);
            }

            if (m_easeOut != null)
            {
                m_easeOut.Export(document, node);
            }

            if (m_duration != null)
            {
                m_duration.Export(document, node);
            }

            foreach (Animation animation in m_animations)
            {
                animation.Export(document, node);
            }

            foreach (Locomotion locomotion in m_locomotions)
            {
                locomotion.Export(document, node);
            }
        }

        /// <summary>
        /// Builds a new State. A child that is absent leaves the matching part at its default:
        /// null, or an empty list or tree. The name is read with string.Empty given as the default.
        /// </summary>
        public static State Import(XmlNode node, RepertoireConfig config)
        {
            State state = new State();
            state.Name              = XmlHelper.ReadChildElementInnerText("name", node, string.Empty);
            
            XmlNode conditionNode   = XmlHelper.GetChildNode(node, "conditions");
            if (conditionNode != null)
            {
                // Only the "condition" children of the "conditions" element are passed on, and the
                // tree built from them becomes the root of the state's existing ConditionTree.
                List<XmlNode> conditionNodes = XmlHelper.GetChildNodes(conditionNode, "condition");
                state.ConditionTree.Root = ConditionTree.ImportConditionTree(conditionNodes, config);
            }

            XmlNode durationNode = XmlHelper.GetChildNode(node, "duration");
            if (durationNode != null)
            {
                Duration duration   = Duration.Import(durationNode, config);
                state.Duration      = duration;
            }

            XmlNode outputNode = XmlHelper.GetChildNode(node, "output");
            if (outputNode != null)
            {
                state.Output = Output.Import(outputNode, config);
            }

            XmlNode easeInNode = XmlHelper.GetChildNode(node, "ease_in");
            if (easeInNode != null)
            {
                EaseInOut easeIn    = EaseInOut.Import(easeInNode, config);
                state.EaseIn        = easeIn;
            }

            XmlNode easeOutNode = XmlHelper.GetChildNode(node, "ease_out");
            if (easeOutNode != null)
            {
                EaseInOut easeOut   = EaseInOut.Import(easeOutNode, config);
                state.EaseOut       = easeOut;
            }

            // Animations and locomotions are appended in document order, so each list keeps the
            // order it was written in.
            List<XmlNode> animationNodes = XmlHelper.GetChildNodes(node, "animation");
            foreach (XmlNode animationNode in animationNodes)
            {
                Animation animation = Animation.Import(animationNode, config);
                state.Animations.Add(animation);
            }

            List<XmlNode> locomotionNodes = XmlHelper.GetChildNodes(node, "locomotion");
            foreach (XmlNode locomotionNode in locomotionNodes)
            {
                Locomotion locomotion = Locomotion.Import(locomotionNode, config);
                state.Locomotions.Add(locomotion);
            }

            return state;
        }
    }
}
