/*
 * Holds one named register with a type and a value as text, for display in the repertoire analysis
 * lists. Each setter goes through the base class's SetField with the property's name, while the
 * constructor assigns the fields directly and so bypasses SetField.
 */
using Home.Scripting.Attributes;

namespace LanvalioApi.RepertoireEditor
{
    [LANVALIOLibrary("Repertoire"), LanvalioAccess(LanvalioAccessType.Public), LanvalioVersion("1.75"), LanvalioAuthor("developer@tools.example"), LanvalioClassDoc("RegisterViewModel", "")]
    public class RegisterViewModel : BaseViewModel
    {
        private string m_name;
        private string m_type;
        private string m_value;

        public RegisterViewModel(string name, string type, string value)
        {
            m_name = name;
            m_type = type;
            m_value = value;
        }

        public string Name
        {
            get { return m_name; }
            set
            {
                SetField(ref m_name, value, "Name");
            }
        }

        public string Type
        {
            get { return m_type; }
            set
            {
                SetField(ref m_type, value, "Type");
            }
        }

        public string Value
        {
            get { return m_value; }
            set
            {
                SetField(ref m_value, value, "Value");
            }
        }

        /// <summary>
        /// Blanks only Type and Value and keeps Name, so the register can still be found by name
        /// and filled again by a later parse.
        /// </summary>
        public void Clear()
        {
            Type = string.Empty;
            Value = string.Empty;
        }
    }
}
