/*
 * Defines the task records a setup's Task list can hold, each mapping its properties to XML
 * attributes. TaskBase is an empty base type, so one list holds every kind, and Parse registers
 * each subclass with the serializer. Launch.DoTask picks the behaviour by exact runtime type and
 * resolves macros in the values before use. Every string starts as "", so an attribute missing
 * from the file leaves that empty default rather than null.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Launcher
{
    /// <summary>
    /// Has no members; a plain TaskBase in a file matches no DoTask branch and succeeds as a no-op.
    /// </summary>
    public class TaskBase
    {
    }

    /// <summary>
    /// Sets one variable for the launched process, replacing any earlier value; only Value goes
    /// through macro resolution.
    /// </summary>
    public class SetEnvTask : TaskBase
    {
        private string                 m_name = "";
 [XmlAttributeAttribute("name")]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        private string                 m_value = "";
 [XmlAttributeAttribute("value")]
        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public override string ToString()
        {
            return string.Format("'{0}' -> '{1}'", Name, Value);
        }
    }

    /// <summary>
    /// Appends Value after a ";" when the variable already exists, otherwise sets it, so repeated
    /// tasks build a list such as "C:\a;C:\b".
    /// </summary>
    public class AppendEnvTask : TaskBase
    {
        private string m_name = "";
        [XmlAttributeAttribute("name")]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        private string m_value = "";
        [XmlAttributeAttribute("value")]
        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public override string ToString()
        {
            return string.Format("'{0}' -> '{1}'", Name, Value);
        }
    }

    /// <summary>
    /// Search is a bare name: Search "Ver" with Replace "2" defines "$(Ver)" -&gt; "2", and a later
    /// task with the same Search overwrites it.
    /// </summary>
    public class StringMacroTask : TaskBase
    {
        private string m_search = "";
        [XmlAttributeAttribute("search")]
        public string Search
        {
            get { return m_search; }
            set { m_search = value; }
        }

        private string m_replace = "";
         [XmlAttributeAttribute("replace")]
        public string Replace
        {
            get { return m_replace; }
            set { m_replace = value; }
        }

        public override string ToString()
        {
            return string.Format("'{0}' -> '{1}'", Search, Replace);
        }

    }

    /// <summary>
    /// RegKey, DataKey and DefaultValue are macro-resolved before the registry lookup, and the
    /// value found is stored under the macro named by Search.
    /// </summary>
    public class RegistryMacroTask : TaskBase
    {
        private string m_search = "";
        [XmlAttributeAttribute("search")]
        public string Search
        {
            get { return m_search; }
            set { m_search = value; }
        }

        private string m_regKey = "";
        [XmlAttributeAttribute("regKey")]
        public string RegKey
        {
            get { return m_regKey; }
            set { m_regKey = value; }
        }

        private string m_dataKey = "";
        [XmlAttributeAttribute("dataKey")]
        public string DataKey
        {
            get { return m_dataKey; }
            set { m_dataKey = value; }
        }

        private string m_defaultValue = "";
        [XmlAttributeAttribute("defaultValue")]
        public string DefaultValue
        {
            get { return m_defaultValue; }
            set { m_defaultValue = value; }
        }

        public override string ToString()
        {
            // DefaultValue is not part of this text.
            return string.Format("'{0}' -> '{1}' + {2}", Search, RegKey, DataKey);
        }

    }

    /// <summary>
    /// Exe and Args are macro-resolved, then the program is started and waited on, and its exit
    /// code decides whether the run goes on.
    /// </summary>
    public class LaunchTask : TaskBase
    {
        private string m_exe = "";
        [XmlAttributeAttribute("exe")]
        public string Exe
        {
            get { return  m_exe; }
            set { m_exe = value; }
        }

        private string m_args = "";
 [XmlAttributeAttribute("args")]
        public string Args
        {
            get { return  m_args; }
            set { m_args = value; }
        }

        public override string ToString()
        {
            return string.Format("'{0}' '{1}'", Exe, Args);
        }
    }

    /// <summary>
    /// FileName and Content are macro-resolved, and the file is created or overwritten whole with
    /// that content.
    /// </summary>
    public class WriteFile : TaskBase
    {
        private string m_fileName = "";
        [XmlAttributeAttribute("filename")]
        public string FileName
        {
            get { return  m_fileName; }
            set { m_fileName = value; }
        }

        private string m_content = "";
 [XmlAttributeAttribute("content")]
        public string Content
        {
            get { return m_content; }
            set { m_content = value; }
        }

        public override string ToString()
        {
            return string.Format("'{0}' '{1}'", FileName, Content);
        }
    }

}
