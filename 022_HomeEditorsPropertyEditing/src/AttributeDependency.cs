/*
 * Holds one condition: the name of the attribute that another property depends on and the value
 * that attribute must have. CustomProperties tests these pairs against a DomObject.
 */
namespace Home.Editors.PropertyEditing
{
    public class AttributeDependency
    {
        private string m_attributeDependentOn;
        private object m_expectedValue;

        public AttributeDependency(string attributeDependentOn, object expectedValue)
        {
            AttributeDependentOn = attributeDependentOn;
            ExpectedValue = expectedValue;
        }

        public string AttributeDependentOn
        {
            get { return m_attributeDependentOn; }
            set { m_attributeDependentOn = value; }
        }

        public object ExpectedValue
        {
            get { return m_expectedValue; }
            set { m_expectedValue = value; }
        }
    }
}
