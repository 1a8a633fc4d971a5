/*
 * Upgrades a scene file to a newer schema version by running a chain of registered converters,
 * each taking one version to the next. The constructor reads the input file's version from its
 * root namespace and registers the fixed chain from 0.1.0 to 1.3.0. Convert asks GetTransformRoute
 * for an ordered list of converter keys, runs each step into a fresh temp file, feeds that file to
 * the next step, and copies the last result to the output path. m_input is replaced by each step's
 * temp file, so after a conversion it no longer names the caller's file.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Xml.Xsl;
using System.Xml;

namespace Home.Scene.Updater
{
    public class SceneUpdater
    {
        string m_input;
        string m_output;
        string m_inputFileVersion;
        /// <summary>
        /// Default target for Convert, and the version the registered chain ends at.
        /// </summary>
        string m_currentVersion = "1.3.0";

        #region Converters

        /// <summary>
        /// Keyed by GetConverterKey, e.g. "1.1.0_to_1.3.0"; GetTransformRoute splits these keys
        /// back into their two versions.
        /// </summary>
        Dictionary<string, Converter> m_converters;

        #endregion

        public SceneUpdater(string infile, string outfile)
            : this()
        {
            m_input = infile;
            m_output = outfile;
            // Passing "input" as the output, in any case and with surrounding spaces ignored,
            // makes the conversion overwrite the input file.
            if (m_output.Trim().ToLower() == "input") m_output = m_input;

            // Create converter list
            m_converters = new Dictionary<string, Converter>();

            // get current version
            m_inputFileVersion = GetFileVersion(m_input);
            // GetFileVersion returns null when the file fails to load or its namespace is neither
            // "gap" nor a versioned sceneeditor namespace.
            if (m_inputFileVersion == null) throw new Exception("No default namespace for input file,version information not available.");

            RegisterConverter("0.1.0", "0.5.0", new XsltConverter(Transformations.su_0_1_0_to_0_5_0));
            RegisterConverter("0.5.0", "0.5.1", new XsltConverter(Transformations.su_0_5_0_to_0_5_1));
            RegisterConverter("0.5.1", "0.8.0", new Converter051to080(Transformations.su_0_5_1_to_0_8_0));
            RegisterConverter("0.8.0", "0.8.1", new XsltConverter(Transformations.su_0_8_0_to_0_8_1));
            RegisterConverter("0.8.1", "1.1.0", new XsltConverter(Transformations.su_0_8_1_to_1_1_0));
            RegisterConverter("1.1.0", "1.3.0", new Converter110to130());
        }

        private SceneUpdater() { }

        public void RegisterConverter(string fromVersion, string toVersion, Converter converter)
        {
            string s = GetConverterKey(fromVersion, toVersion);

            // A second registration for the same version pair is ignored, so the first converter
            // registered wins.
            if (!m_converters.ContainsKey(s))
            {
                m_converters.Add(s, converter);
            }
        }

        public void Convert()
        {
            Convert(m_currentVersion);
        }

        public void Convert(string version)
        {
            string targetVersion = m_currentVersion;
            if (version != null) targetVersion = version;

            if (m_inputFileVersion == targetVersion)
            {
                return; // Nothing to convert
            }

            string[] route = GetTransformRoute(m_inputFileVersion, targetVersion);
            string temp = null;
            foreach (string ss in route)
            {
                temp = Path.GetTempFileName();
                // Each step reads the previous step's temp output, so the steps must run in route
                // order.
                m_converters[ss].Convert(m_input, temp);
                m_input = temp;
            }

            // temp stays null only when the route is empty, e.g. when no converter starts at the
            // input version; the output file is then not written.
            if (String.IsNullOrEmpty(temp))
            {
                return;
            }
            else
            {
                File.Copy(temp, m_output, true);
            }
        }

        public string GetFileVersion(string path)
        {
            XmlDocument doc = new XmlDocument();
            XmlTextReader reader = new XmlTextReader(path);
            try
            {
                doc.Load(reader);
            }
            catch (Exception)
            {
                Console.Write("Error loading " + path);
                return null;
            }
            
            string ns = doc.DocumentElement.GetAttribute("xmlns");
            reader.Close();

            if (ns == "gap") return "0.1.0";

            return GetVersionFromNamespace(ns);
        }

        public string GetVersionFromNamespace(string ns)
        {
            if (ns == "gap") return "0.1.0";

            // run regex
            string regex = @"http://home.soltaza.net/schema/sceneeditor/(?<version>\d+_\d+_\d+)";
            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(ns, regex, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // For example, ".../sceneeditor/1_1_0" gives "1.1.0"; case is ignored and the match
            // may lie anywhere in the string.
            if (m.Groups["version"].Success)
            {
                return m.Groups["version"].Value.Replace('_', '.');
            }
            return null;
        }

        public string CurrentVersion
        {
            get
            {
                return m_currentVersion;
            }
        }

        private string GetConverterKey(string fromVersion, string toVersion)
        {
            return fromVersion + "_to_" + toVersion;
        }

        private string[] GetTransformRoute(string inputVersion, string outputVersion)
        {
            string searchVersion = inputVersion;
            string[] route = new string[0];
            int count = 0;
            Dictionary<string, Converter>.KeyCollection keys = m_converters.Keys;
            string[] keysArray = new string[keys.Count];
            keys.CopyTo(keysArray, 0); // Using a list loses the incremental nature of how these things are defined
            int curPos = 0;
            int iterationCount = 0;
            // Cycles through the keys, wrapping back to the start, so a step is found whatever the
            // key order. Tracing 0.8.0 to 1.3.0 with the registered keys, positions 0 to 2 miss,
            // then 0.8.0_to_0.8.1, 0.8.1_to_1.1.0 and 1.1.0_to_1.3.0 match in turn, giving a
            // three-step route.
            while (searchVersion != outputVersion)
            {
                string curKey = keysArray[curPos];
                string[] versions = curKey.Split(new string[] { "_to_" }, 2, StringSplitOptions.None);

                // Fix converter keys
                versions[0] = versions[0].Replace('_', '.');
                versions[1] = versions[1].Replace('_', '.');

                if (versions[0] == searchVersion)
                {
                    ++count;
                    string[] tmp = route;
                    route = new string[count];
                    tmp.CopyTo(route, 0);
                    route[count - 1] = curKey;

                    searchVersion = versions[1];
                    // A match resets the miss count, so the search stops only after a full pass of
                    // the keys finds no step from the current version.
                    iterationCount = 0;
                }
                else
                {
                    ++iterationCount;
                    if (iterationCount >= keysArray.Length)
                    {
                        break;
                    }
                }
                ++curPos;
                if (curPos >= keysArray.Length) curPos = 0;
            }
            if (searchVersion != outputVersion)
            {
                // The partial route is still returned, so Convert runs it and writes the file at
                // the last version reached.
                Console.Write("Cannot transform from version " + inputVersion + " to " + outputVersion
                    + ". Best try will be version " + searchVersion);
            }

            return route;
        }
    }
}
