using System;

namespace Home.Object
{
    /// <summary>
    /// Metadata Item is the fundamental unit of data stored in object metadata subsystem. It's a basic 
    /// data structure that has a name and value.
    /// </summary>
    public class ObjectMetadataItem
    {
        #region Public Properties

        /// <summary>
        /// Name of metadata item
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set {m_name = value;}
        }

        /// <summary>
        /// Value of metadata item
        /// </summary>
        public virtual string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        /// <summary>
        /// Values splits the text on single spaces and drops empty parts, so "a  b" gives two
        /// entries.
        /// </summary>
        public virtual string[] Values
        {
            get
            {
                // Throws if the value was never set.
                return m_value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            }
            set
            {
                // The setter replaces the text with the words joined by single spaces.
                m_value = string.Join(" ", value);
            }
        }

        #endregion

        #region Overrides

        public override string ToString()
        {
            return Value;
        }
        #endregion

        #region Private Members

        string m_name;

        string m_value;
	
        #endregion
    }
}
