// Stand-in for the outside Belravel.Atf framework: UniqueNamer, which hands out names not yet taken by adding a
// numeric suffix. Written from this project's callers.
using System.Collections.Generic;

namespace Belravel.Atf
{
    public class UniqueNamer
    {
        private readonly HashSet<string> m_names = new HashSet<string>();
        private readonly char m_separator;

        public UniqueNamer()
            : this('_')
        {
        }

        public UniqueNamer(char separator)
        {
            m_separator = separator;
        }

        /// <summary>Returns name if free, otherwise name + separator + the first free number; the result is then taken.</summary>
        public string Name(string name)
        {
            if (name == null)
            {
                name = string.Empty;
            }
            string result = name;
            if (m_names.Contains(result))
            {
                string stem = name;
                int sep = name.LastIndexOf(m_separator);
                int n;
                if (sep >= 0 && int.TryParse(name.Substring(sep + 1), out n))
                {
                    stem = name.Substring(0, sep);
                }
                int i = 1;
                do
                {
                    result = stem + m_separator + i++;
                }
                while (m_names.Contains(result));
            }
            m_names.Add(result);
            return result;
        }

        public bool IsTaken(string name)
        {
            return m_names.Contains(name);
        }

        public void Retire(string name)
        {
            m_names.Remove(name);
        }

        public void Clear()
        {
            m_names.Clear();
        }
    }
}
