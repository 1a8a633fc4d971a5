// Stand-in for the Perforce client API (P4API): one record a command returns, its tagged fields by name. Written from this project's callers.
using System.Collections.Generic;

namespace P4API
{
    public class P4Record
    {
        private Dictionary<string, string> m_fields = new Dictionary<string, string>();

        public Dictionary<string, string> Fields
        {
            get { return m_fields; }
        }
    }
}
