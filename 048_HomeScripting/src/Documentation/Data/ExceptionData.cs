using System.Xml.Serialization;

namespace Home.Scripting.Documentation.Data
{
  /// <summary>
  /// Takes the ExceptionData and pulls out preinent data.
  /// </summary>
  public class ExceptionData
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor. Both attributes start empty, not
        /// null.
        /// </summary>
        public ExceptionData() 
        {
            Type = string.Empty;
            Description = string.Empty;
        }

        /// <summary>
        /// Stores both values as given. A null argument leaves that XML attribute out when
        /// serialized.
        /// </summary>
        public ExceptionData(string type, string description)
        {
            Type = type;
            Description = description;
        }

        /// <summary>
        /// Gets or sets the type of exception.
        /// </summary>
        /// <value>The type of exception.</value>
        [XmlAttribute("Type")]
        public string Type
        {
          get
          {
            return m_type;
          }
          set
          {
            m_type = value;
          }
        }

        /// <summary>
        /// Gets or sets the description of exception.
        /// </summary>
        /// <value>The description of exception.</value>
        [XmlAttribute("Description")]
        public string Description
        {
          get
          {
            return m_description;
          }
          set
          {
            m_description = value;
          }
        }

    #region Private Members
        private string m_type;
        private string m_description;    
    #endregion
    }
}
