/*
 * Holds a named set of states with its initial state, attributes, choice conditions and optional
 * output, and converts it to and from XML. ExportBody and ImportBody carry the shared fields and
 * are protected so subclasses such as Action can wrap them in their own element; Export and Import
 * simply wrap them in <behaviour>. ListAnimResources gathers the resources named by every state.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;

namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// A behaviour: a named set of states with an initial state, attributes, the conditions under
    /// which it is chosen and optional output.
    /// </summary>
    public class Behaviour
    {
        /// <summary>
        /// Protected so subclasses work on the same storage through ExportBody and ImportBody.
        /// </summary>
        protected string                    m_name              = null;
        protected string                    m_initialState      = null;
        protected List<State>               m_states            = new List<State>();
        protected List<RepertoireAttribute> m_attributes        = new List<RepertoireAttribute>();
        protected Output                    m_output            = null;
        /// <summary>
        /// Starts as an empty tree, so a behaviour read without a conditions element holds an empty
        /// tree rather than null.
        /// </summary>
        protected ConditionTree             m_conditionTree     = new ConditionTree();

        public string                       Name                { get { return m_name; } set { m_name = value; } }
        public string                       InitialState        { get { return m_initialState; } set { m_initialState = value; } }
        public List<State>                  States              { get { return m_states; } }
        public List<RepertoireAttribute>    Attributes          { get { return m_attributes; } }
        public Output                       Output              { get { return m_output; } set { m_output = value; } }
        public ConditionTree                ConditionTree       { get { return m_conditionTree; } set { m_conditionTree = value; } }

        /// <summary>
        /// The resources of every state, in state order.
        /// </summary>
        public List<String> ListAnimResources()
        {
            List<String> resources = new List<string>();
            foreach (State state in m_states)
            {
                resources.AddRange(state.ListAnimResources());
            }
            return resources;
        }

        /// <summary>
        /// Writes the children in a fixed order: name, initial_state, attributes, conditions,
        /// output, then states.
        /// </summary>
        protected void ExportBody(XmlDocument document, XmlNode node)
        {
            // The name element is always written, unlike initial_state and output, which are left
            // out when null.
            XmlHelper.WriteChildElementInnerText(document, node, "name", m_name);
            if (m_initialState != null)
            {
                XmlHelper.WriteChildElementInnerText(document, node, "initial_state", m_initialState);
            }
            foreach (RepertoireAttribute attribute in m_attributes)
            {
                attribute.Export(document, node);
            }
            // An empty condition tree writes nothing, which Import turns back into the empty tree
            // set by the field initializer.
            if (!m_conditionTree.IsEmpty())
            {
                m_conditionTree.ExportConditionTree(document, node);
            }
            if (m_output != null)
            {
                m_output.Export(document, node);
            }
            foreach (State state in m_states)
            {
                state.Export(document, node);
            }
        }

        /// <summary>
        /// Appends to the lists rather than clearing them, so it expects a fresh instance, as
        /// Import and Action.Import provide.
        /// </summary>
        protected void ImportBody(XmlNode node, RepertoireConfig config)
        {
            // A missing name becomes the empty string, not null, while a missing initial_state
            // stays null.
            m_name = XmlHelper.ReadChildElementInnerText("name", node, string.Empty);
            m_initialState = XmlHelper.ReadChildElementInnerText("initial_state", node, null);
            foreach (XmlNode attributeNode in XmlHelper.GetChildNodes(node, "attribute"))
            {
                m_attributes.Add(RepertoireAttribute.Import(attributeNode));
            }
            XmlNode conditionNode = XmlHelper.GetChildNode(node, "conditions");
            if (conditionNode != null)
            {
                // Only the <condition> children of the <conditions> element are handed on; the
                // tree's Root is replaced and the tree object itself is kept.
                m_conditionTree.Root = ConditionTree.ImportConditionTree(XmlHelper.GetChildNodes(conditionNode, "condition"), config);
            }
            XmlNode outputNode = XmlHelper.GetChildNode(node, "output");
            if (outputNode != null)
            {
                m_output = Output.Import(outputNode, config);
            }
            // States are added in document order, which is the order ListAnimResources and
            // ExportBody later follow.
            foreach (XmlNode stateNode in XmlHelper.GetChildNodes(node, "state"))
            {
                m_states.Add(State.Import(stateNode, config));
            }
        }

        public void Export(XmlDocument document, XmlNode parent)
        {
            XmlNode node = XmlHelper.CreateAndAddChildElement(document, parent, "behaviour");
            ExportBody(document, node);
        }

        public static Behaviour Import(XmlNode node, RepertoireConfig config)
        {
            Behaviour behaviour = new Behaviour();
            behaviour.ImportBody(node, config);
            return behaviour;
        }
    }
}
