using System.Collections.Generic;
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;

namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// A node of a condition tree. A plain BaseNode only groups its children (the root).
    /// </summary>
    public class BaseNode
    {
        private List<BaseNode> m_children = new List<BaseNode>();

        public List<BaseNode> Children { get { return m_children; } }

        public void AddChild(BaseNode child)
        {
            m_children.Add(child);
        }

        /// <summary>
        /// Writes one "condition" element for this node under parent. A plain BaseNode writes its
        /// children straight under parent.
        /// </summary>
        public virtual void Export(XmlDocument document, XmlNode parent)
        {
            foreach (BaseNode child in m_children)
            {
                child.Export(document, parent);
            }
        }
    }

    /// <summary>
    /// And / Or over its children: &lt;condition operator="and"&gt;&lt;condition/&gt;...&lt;/condition&gt;
    /// </summary>
    public class OperatorNode : BaseNode
    {
        public enum Operator
        {
            And,
            Or
        }

        private Operator m_type;

        public OperatorNode(Operator type)
        {
            m_type = type;
        }

        public Operator Type { get { return m_type; } set { m_type = value; } }

        public override void Export(XmlDocument document, XmlNode parent)
        {
            XmlNode node = XmlHelper.CreateAndAddChildElement(document, parent, "condition");
            XmlHelper.AddAttribute(document, node, "operator", m_type.ToString().ToLower());
            base.Export(document, node);
        }
    }

    /// <summary>
    /// One comparison.
    /// </summary>
    public class Condition
    {
        private Comparison m_comparison;

        public Comparison Comparison { get { return m_comparison; } set { m_comparison = value; } }
    }

    /// <summary>
    /// A leaf holding a condition: &lt;condition comparison=".."&gt;&lt;compare_x/&gt;&lt;compare_to/&gt;&lt;/condition&gt;.
    /// The first child element names the comparison.
    /// </summary>
    public class ConditionNode : BaseNode
    {
        private Condition m_value;

        public Condition Value { get { return m_value; } set { m_value = value; } }

        public override void Export(XmlDocument document, XmlNode parent)
        {
            XmlNode node = XmlHelper.CreateAndAddChildElement(document, parent, "condition");
            m_value.Comparison.Export(document, node);
        }
    }

    /// <summary>
    /// The conditions of a state. Root stays null until conditions are imported or set.
    /// </summary>
    public class ConditionTree
    {
        private BaseNode m_root = null;

        public BaseNode Root { get { return m_root; } set { m_root = value; } }

        public bool IsEmpty()
        {
            return m_root == null;
        }

        /// <summary>
        /// The number of levels of conditions under the root; 0 for an empty tree.
        /// </summary>
        public int GetDepth()
        {
            return m_root == null ? 0 : Depth(m_root) - 1;
        }

        private static int Depth(BaseNode node)
        {
            int depth = 0;
            foreach (BaseNode child in node.Children)
            {
                depth = System.Math.Max(depth, Depth(child));
            }
            return depth + 1;
        }

        /// <summary>
        /// The most conditions on any one level under the root; 0 for an empty tree.
        /// </summary>
        public int GetBreadth()
        {
            int breadth = 0;
            List<BaseNode> level = m_root == null ? new List<BaseNode>() : m_root.Children;
            while (level.Count > 0)
            {
                breadth = System.Math.Max(breadth, level.Count);
                List<BaseNode> next = new List<BaseNode>();
                foreach (BaseNode node in level)
                {
                    next.AddRange(node.Children);
                }
                level = next;
            }
            return breadth;
        }

        public void ExportConditionTree(XmlDocument document, XmlNode parent)
        {
            XmlNode conditions = XmlHelper.CreateAndAddChildElement(document, parent, "conditions");
            m_root.Export(document, conditions);
        }

        /// <summary>
        /// Builds a plain root whose children are the given "condition" elements.
        /// </summary>
        public static BaseNode ImportConditionTree(List<XmlNode> conditionNodes, RepertoireConfig config)
        {
            BaseNode root = new BaseNode();
            foreach (XmlNode conditionNode in conditionNodes)
            {
                root.AddChild(ImportCondition(conditionNode, config));
            }
            return root;
        }

        private static BaseNode ImportCondition(XmlNode node, RepertoireConfig config)
        {
            XmlAttribute operatorAttribute = node.Attributes["operator"];
            if (operatorAttribute != null)
            {
                OperatorNode operatorNode = new OperatorNode(operatorAttribute.Value == "or" ? OperatorNode.Operator.Or : OperatorNode.Operator.And);
                foreach (XmlNode child in XmlHelper.GetChildNodes(node, "condition"))
                {
                    operatorNode.AddChild(ImportCondition(child, config));
                }
                return operatorNode;
            }

            XmlNode identifier = null;
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element)
                {
                    identifier = child;
                    break;
                }
            }
            if (identifier == null)
            {
                throw new System.Exception("Failed to load condition, comparison expected");
            }
            Comparison comparison = RegisteredComparisons.CreateComparisonInstance(identifier.Name);
            comparison.Import(node, config);

            ConditionNode conditionNode = new ConditionNode();
            conditionNode.Value = new Condition();
            conditionNode.Value.Comparison = comparison;
            return conditionNode;
        }
    }
}
