using System;

namespace Home.Core.Args
{
    /// <summary>
    /// Describes one command-line argument: "-longName value" or "-shortName value" ('/' works
    /// as a prefix too). A bool argument may stand alone, which means true.
    /// </summary>
    public class ArgDescriptor
    {
        private string m_longName;
        private string m_shortName;
        private Type m_type;
        private bool m_required;
        private object m_default;
        private string m_description;

        public ArgDescriptor(string longName, string shortName, Type type, bool required, object defaultValue, string description)
        {
            m_longName = longName;
            m_shortName = shortName;
            m_type = type;
            m_required = required;
            m_default = defaultValue;
            m_description = description;
        }

        public string LongName { get { return m_longName; } }
        public string ShortName { get { return m_shortName; } }
        public Type Type { get { return m_type; } }
        public bool Required { get { return m_required; } }
        public object Default { get { return m_default; } }
        public string Description { get { return m_description; } }

        /// <summary>
        /// The parsed value, or the default when the argument was not given.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// True once the argument was found on the command line.
        /// </summary>
        public bool Provided { get; set; }

        public bool Matches(string name)
        {
            return string.Equals(name, m_longName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(name, m_shortName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
