/*
 * Holds the shared XML form for comparisons whose subject is identified only by an element name,
 * such as previous state or behaviour age, together with the six subclasses that fix that name.
 * Import reads the comparison operator from the node's attributes, checks that the first child
 * carries the subclass name, and then lets CompareTo read the compared value. Export writes the
 * same three pieces in that order, so an exported node reads back.
 */
using System.Xml;

namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// Base class for compare_previous_state, compare_previous_behaviour and compare_current_behaviour
    /// </summary>
    public class CompareInternal : Comparison
    {
        private ComparisonType m_comparisonType;
        private CompareTo m_compareTo;

        public CompareInternal(string name)
            : base(name)
        {
            m_comparisonType = null;
            m_compareTo = null;
        }

        public CompareTo CompareTo
        {
            get { return m_compareTo; }
            set { m_compareTo = value; }
        }

        public ComparisonType ComparisonType
        {
            get { return m_comparisonType; }
            set { m_comparisonType = value; }
        }

        public override void Import(XmlNode node, RepertoireConfig config)
        {
            m_comparisonType = ComparisonType.Import(node);
            
            // Find and validate the first child node name is correct
            XmlNode childNode = node.FirstChild;
            if (childNode == null)
            {
                throw new System.Exception("Failed to load comparison, identifier node expected");
            }

            // The name check is exact and case-sensitive: for a ComparePreviousState the first
            // child must be named compare_previous_state, otherwise import throws.
            if (string.Compare(childNode.Name, m_name) != 0)
            {
                throw new System.Exception("Comparison import mismatch");
            }

            m_compareTo = new CompareTo();
            m_compareTo.Import(node, config);
        }

        public override void Export(XmlDocument document, XmlNode parent)
        {
            // The checks run between writes, so if the CompareTo check later throws, the
            // comparison attribute and name element already added to parent stay there.
            if (m_comparisonType == null)
            {
                throw new System.Exception("Failed to export compare register, ComparisonType is null");
            }
            m_comparisonType.Export(document, parent);

            // Add register name
            Helpers.XmlHelper.CreateAndAddChildElement(document, parent, m_name);

            if (m_compareTo == null)
            {
                throw new System.Exception("Failed to export compare register, Compare To is null");
            }
            m_compareTo.Export(document, parent);
        }
    }

    public class ComparePreviousState : CompareInternal
    {
        public ComparePreviousState() : base("compare_previous_state") {}
    }

    public class ComparePreviousBehaviour : CompareInternal
    {
        public ComparePreviousBehaviour() : base("compare_previous_behaviour") {}
    }
       
    public class CompareCurrentBehaviour : CompareInternal
    {
        public CompareCurrentBehaviour() : base("compare_current_behaviour") {}
    }

    public class CompareStateAge : CompareInternal
    {
        public CompareStateAge() : base("compare_state_age") {}
    }

    public class CompareBehaviourAge : CompareInternal
    {
        public CompareBehaviourAge() : base("compare_behaviour_age") {}
    }

    public class CompareNetworkAge : CompareInternal
    {
        public CompareNetworkAge() : base("compare_network_age") {}
    }
}
