/*
 * Loads the editor's type definitions from an XML config file into registries for enums,
 * registers, events, target rigs and emotes, and caches one shared copy. GetInstance loads that
 * copy on its first call and returns it afterwards. Import builds a fresh config from a given path
 * and throws if the file is absent, unreadable or lacks a repertoire_config root. The registries
 * are filled in a fixed order because registers and events resolve their type names against the
 * value types and enums.
 */
using System.Xml;
using System.IO;

namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// Reperoire config class. 
    /// Loads types for events, values, enums and registers from config file
    /// </summary>
    public partial class RepertoireConfig
    {
        public RepertoireConfig()
        {
            m_enums = new RepertoireEnums();
            m_registers = new RepertoireRegisters();
            m_events = new RepertoireEvents();
            m_valueTypes = new RepertoireValueTypes();
            m_targetRigs = new RepertoireTargetRigs();
        }

        public RepertoireValueTypes ValueTypes
        {
            get { return m_valueTypes; }
            set { m_valueTypes = value; }
        }

        public RepertoireEvents Events
        {
            get { return m_events; }
            set { m_events = value; }
        }

        public RepertoireEnums Enums
        {
            get { return m_enums; }
            set { m_enums = value; }
        }

        public RepertoireRegisters Registers
        {
            get { return m_registers; }
            set { m_registers = value; }
        }

        public RepertoireTargetRigs TargetRigs
        {
            get { return m_targetRigs; }
            set { m_targetRigs = value; }
        }

        public static RepertoireConfig GetInstance()
        {
            if (s_instance == null)
            {
                // The relative path is tried against the working directory first. If no file is
                // there, the same relative path is resolved from the folder holding this assembly.
                string configFile = "..\\config\\RepertoireEditorV2Config.xml";
                if (!File.Exists(configFile))
                {
                    // convert file:/// to an OS file system path before taking the folder
                    System.Uri uri = new System.Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
                    string currentDir = Path.GetDirectoryName(uri.LocalPath);

                    configFile = Path.Combine(currentDir, "..\\config\\RepertoireEditorV2Config.xml");
                }

                // The result is stored whichever path was used, so later calls never touch the
                // file system again. If Import throws, nothing is stored and the next call
                // retries.
                s_instance = Import(configFile);
            }

            return s_instance;
        }

        public static RepertoireConfig Import(string filepath)
        {
            RepertoireConfig config = new RepertoireConfig();

            if (!File.Exists(filepath))
            {
                throw new System.Exception("The file does not exist: " + filepath);
            }

            // Create document
            System.Xml.XmlDocument document = new XmlDocument();
            // With no resolver, external resources the XML refers to, such as DTDs, are not
            // fetched during load.
            document.XmlResolver = null;
            try
            {
                document.Load(filepath);
            }
            catch
            {
                // Any load error, including malformed XML, is reported as this single exception
                // naming the path.
                throw new System.Exception("Failed to load xml " + filepath);
            }

            XmlNode configNode = document.SelectSingleNode("repertoire_config");
            if (configNode == null)
            {
                throw new System.Exception("Failed to find repertoire_config root node " + filepath);
            }

            // Import enums
            config.Enums.Import(configNode);

            // Imports registers 
            config.Registers.Import(configNode, config.ValueTypes, config.Enums);

            // Import events
            config.Events.Import(configNode, config.ValueTypes, config.Enums);

            // Import target rigs
            config.TargetRigs.Import(configNode);

            // Import emotes
            config.m_emotes.Import(configNode);

            return config;
        }

        private static RepertoireConfig s_instance;

        private RepertoireEnums m_enums;
        private RepertoireRegisters m_registers;
        private RepertoireEvents m_events;
        private RepertoireValueTypes m_valueTypes;
        private RepertoireTargetRigs m_targetRigs;
    }
}
