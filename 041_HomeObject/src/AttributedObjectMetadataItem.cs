using System;
using System.Collections.Generic;

namespace Home.Object
{
    /// <summary>
    /// AttributedObjectMetadataItem can display a seperate string value for each attribute (value)
    /// in relation to a specific attribute name. Use this for items that need a differtent value
    /// for each of its attributes, which mostt likely would be the main attribute.
    /// </summary>
    public class AttributedObjectMetadataItem : ObjectMetadataItem
    {
        /// <summary>
        /// constructor
        /// </summary>
        public AttributedObjectMetadataItem() : base()
        {
            // Holds one value per attribute value, so a single item can carry several languages or
            // territories.
            m_attributedValues = new Dictionary<string, string>();
        }

        /// <summary>
        /// sets/gets the current value of the attribute (using the attribute key)
        /// </summary>
        public string AttributeValue
        {
            get
            {
                // Reading the key before it is set throws, which also makes Value and Values
                // throw.
                if (m_attributeValue == null)
                {
                    throw new InvalidOperationException("Attribute Value not set yet.");
                }
                return m_attributeValue;
            }
            set
            {
                m_attributeValue = value;
            }
        }

        /// <summary>
        /// sets the current attribute key. The attribute key is the most unique key
        /// in the metadataItem.
        /// </summary>
        public string AttributeName
        {
            get
            {
                return m_attributeName;
            }
            set
            {
                m_attributeName = value;
            }
        }

        #region ObjectMetadataItem Members

        /// <summary>
        /// gets the value in relation to the attribute value set earlier on 
        /// </summary>
        public override string Value
        {
            get
            {
                // Throws KeyNotFoundException if no value was stored under the current attribute
                // value.
                return m_attributedValues[AttributeValue];
            }
            set
            {
                // Changing AttributeValue afterwards switches which stored value Value reads and
                // writes; earlier entries are kept.
                m_attributedValues[AttributeValue] = value;
            }
        }

        public override string[] Values
        {
            get
            {
                return m_attributedValues[AttributeValue].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            }
            set
            {
                // Replaces the entry for the current attribute value with the words joined by
                // single spaces, as the base class does.
                m_attributedValues[AttributeValue] = string.Join(" ", value);
            }
        }

        #endregion

        #region Private Members
        Dictionary<string, string> m_attributedValues;
        string m_attributeValue;
        string m_attributeName;
        #endregion
    }
}
