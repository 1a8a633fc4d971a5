/*
 * Parses a text stream of bracketed section headers and setting lines into per-section tables. A
 * line with an unescaped colon becomes a key and value in that section's options, and every other
 * line is kept in order as a plain string. A header adds the section to both tables at once, so
 * Sections, GetOptions and GetStrings line up. Load must run before the lookups, which throw on an
 * unknown section.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.IO;

namespace Home.Core
{
    public class Settings : ISettings
    {
        private Dictionary<string, Dictionary<string, string>> m_options;
        private Dictionary<string, List<string>> m_strings;

        public Settings() 
        {
            m_options = new Dictionary<string, Dictionary<string, string>>();
            m_strings = new Dictionary<string, List<string>>();
        }

        public void Load(Stream stream)
        {
            using (var reader = new StreamReader(stream))
            {
                // Start at the global area - to be overriden by individual blocks.
                var blockNameRE = new Regex(@"^\[(.*)\]$", RegexOptions.CultureInvariant);

                var section = "";
                int lineNb = 1;
                string line = null;
                Match match = null;

                while ((line = reader.ReadLine()) != null)
                {
                    // Trim whitespace from front or back of line.
                    line = line.Trim();

                    // Ignore empty lines or those beginning with '#'.
                    if (!String.IsNullOrEmpty(line) && !line.StartsWith("#"))
                    {
                        // A trimmed line such as "[General]" makes "General" the current section.
                        // A name already seen, in this Load call or an earlier one on the same
                        // object, throws InvalidDataException.
                        match = blockNameRE.Match(line);

                        // True on a section header.
                        if (match.Success)
                        {
                            section = match.Groups[1].ToString();

                            if (m_options.ContainsKey(section) || m_strings.ContainsKey(section))
                            {
                                throw new InvalidDataException(String.Format("Two sections call: {0}", section));
                            }

                            m_options.Add(section, new Dictionary<string, string>());
                            m_strings.Add(section, new List<string>());
                        }
                        else
                        {
                            // Setting lines that come before any header have an empty section, so
                            // ParseSetting returns false and the load stops with an exception.
                            bool result = ParseSetting(section, line);
                            if (!result)
                            {
                                throw new InvalidDataException(String.Format("Invalid line number {0} in settings file", lineNb));
                            }
                            ++lineNb;
                        }
                    }
                }
            }
        }

        public string[] Sections
        {
            get
            {
                // Section names come only from the options table, but both tables always receive
                // the same keys, so this lists every section that was read.
                string[] sectionArray = new string[m_options.Count];
                m_options.Keys.CopyTo(sectionArray, 0);
                return sectionArray;
            }
        }

        public Dictionary<string, string> GetOptions(string section)
        {
            return m_options[section];
        }

        public List<string> GetStrings(string section)
        {
            return m_strings[section];
        }

        private bool ParseSetting(string section, string line)
        {
            if (String.IsNullOrEmpty(section))
            {
                return false;
            }

            int firstColonPos = -1;

            char lastChar = '\0';

            for (int i = 0; i < line.Length; i++)
            {
                char curChar = line[i];

                // The loop stops at the first unescaped ':', so the line is split there.
                // Example: "a\:b: c" gives key "a:b" and value "c".
                if (curChar == ':' && lastChar != '\\')
                {
                    firstColonPos = i;
                    break;
                }

                lastChar = curChar;
            }

            // A colon at position 0 is not taken as a separator, so a line such as ":x" is stored
            // whole as a string. A key repeated within one section makes Dictionary.Add throw
            // ArgumentException.
            if (firstColonPos > 0)
            {
                m_options[section].Add(line.Substring(0, firstColonPos).Trim().Replace("\\:", ":"),
                                       line.Substring(firstColonPos + 1).Trim().Replace("\\:", ":"));
                return true;
            }
            else
            {
                // Escapes are undone only after the split, so "a\:b" with no other colon is stored
                // as the string "a:b".
                m_strings[section].Add(line.Replace("\\:", ":"));
                return true;
            }
        }
    }
}
