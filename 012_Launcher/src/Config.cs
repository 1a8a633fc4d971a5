/*
 * Defines the XML shape of the launcher configuration and the calls that read and write it. A
 * Config root holds a list of Setup entries, each an ordered list of tasks, and a list of Launcher
 * entries, each naming its setups in one string. Parse builds one XmlSerializer that is told about
 * the task subclasses, so list entries typed as TaskBase are read and written as their concrete
 * classes. Loading deserializes the file into a Config and then hands it to ConfigWrapper, which
 * indexes setups and launchers by id for Launch to look up.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.IO;
using System.Xml.Serialization;

namespace Launcher
{
    #region Top Level Container Structs.

    /// <summary>
    /// The root element is named Config, and each list property becomes a wrapper element whose
    /// children are named by its XmlArrayItem, so setups sit as Setup elements inside a Setups
    /// element.
    /// </summary>
    [XmlRootAttribute("Config")]
    public class Config
    {
        /// <summary>
        /// Starts as an empty list, so a file with no Setups element still gives an empty, non-null
        /// collection to iterate.
        /// </summary>
        private List<Setup> m_setupList = new List<Setup>();
        [XmlArrayItem("Setup")]
        public List<Setup> Setups
        {
            get { return m_setupList; }
            set { m_setupList = value; }
        }

        private List<Launcher> m_launcherList = new List<Launcher>();
        [XmlArrayItem("Launcher")]
        public List<Launcher> Launchers
        {
            get { return m_launcherList; }
            set { m_launcherList = value; }
        }

    }

    public class Launcher
    {
        private string m_name = "";
        [XmlAttribute("id")]
        public string Id
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// This property has no attribute mapping, so it is read and written as a child element,
        /// not an attribute; Launch splits its text on spaces into setup ids.
        /// </summary>
        private string m_setups = "";
        public string Setups
        {
            get { return m_setups; }
            set { m_setups = value; }
        }
    }

    public class Setup
    {
        private string m_name = "";
        [XmlAttribute("id")]
        public string Id
        {
            get { return m_name; }
            set { m_name = value; }
        }

        private string m_description = "";
        [XmlAttribute("description")]
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        /// <summary>
        /// List order is execution order: Launch runs these tasks top to bottom and stops at the
        /// first one that returns nonzero.
        /// </summary>
        private List<TaskBase> m_tasks = new List<TaskBase>();
        [XmlArrayItem("Task")]
        public List<TaskBase> Tasks
        {
            get { return m_tasks; }
            set { m_tasks = value; }
        }

        public override string ToString()
        {
            // For Id "A", Description "" and two tasks this gives "A, , 2 task(s).".
            return string.Format("{0}, {1}, {2} task(s).",
                Id, Description, Tasks.Count);
        }
    }

    #endregion

    // Indexes the loaded setups and launchers by their ids; the first entry with a given id wins.
    public class ConfigWrapper
    {
        private Dictionary<string, Setup> m_setups = new Dictionary<string, Setup>();
        public Dictionary<string, Setup> Setups
        {
            get { return m_setups; }
            set { m_setups = value; }
        }

        private Dictionary<string, Launcher> m_launchers = new Dictionary<string, Launcher>();
        public Dictionary<string, Launcher> Launchers
        {
            get { return m_launchers; }
            set { m_launchers = value; }
        }

        /// <summary>
        /// Runs once, at construction: entries added to the Config lists afterwards do not appear
        /// in these dictionaries, though both still share the same Setup and Launcher objects.
        /// </summary>
        public ConfigWrapper(Config config)
        {
            foreach (Setup setup in config.Setups)
            {
                if (!m_setups.ContainsKey(setup.Id))
                {
                    m_setups.Add(setup.Id, setup);
                }
            }

            foreach (Launcher launcher in config.Launchers)
            {
                if (!m_launchers.ContainsKey(launcher.Id))
                {
                    m_launchers.Add(launcher.Id, launcher);
                }
            }
        }
    }

    public class Parse
    {
        /// <summary>
        /// A new serializer is built on each call; the extra types must cover every TaskBase
        /// subclass that can appear in a file, or reading or writing such a task fails.
        /// </summary>
        private static XmlSerializer GetLauncherConfigSerializer()
        {
            return new XmlSerializer(typeof(Config),
                new Type[] { typeof(SetEnvTask),
                                    typeof(AppendEnvTask),
                                    typeof(StringMacroTask),
                                    typeof(RegistryMacroTask),
                                    typeof(WriteFile),
                                    typeof(LaunchTask) });
        }

        public static ConfigWrapper LoadConfigWrapperFromFile(string filePath)
        {
            return new ConfigWrapper(LoadConfigFromFile(filePath));
        }
        
        public static Config LoadConfigFromFile(string filePath)
        {
            // The reader is created before the try, so a missing or unreadable file throws without
            // the fatal log entry below.
            XmlReader xmlReader = XmlReader.Create(filePath);
            XmlSerializer deserialiser = GetLauncherConfigSerializer();
            try
            {
                return deserialiser.Deserialize(xmlReader) as Config;
            }
            catch (Exception err)
            {
                Program.LauncherLogger.FatalFormat(err.ToString());
                // Rethrowing keeps the original exception and stack after logging, so the caller
                // still sees the failure.
                throw;
            }
        }

        public static void SaveConfigToFile(Config config, string filePath)
        {
            // StreamWriter creates the file or truncates an existing one; the using block flushes
            // and closes it even if Serialize throws.
            using (TextWriter tw = new StreamWriter(filePath))
            {
                XmlSerializer serialiser = GetLauncherConfigSerializer();

                serialiser.Serialize(tw, config);
            }
        }



        /// <summary>
        /// Builds an in-memory sample that holds every task kind except SetEnvTask, in a shape
        /// SaveConfigToFile can write out.
        /// </summary>
        public static Config GetExampleState()
        {

            AppendEnvTask append = new AppendEnvTask();
            append.Name = "name";
            append.Value = "value";

            StringMacroTask macro = new StringMacroTask();
            macro.Search = "macro name";
            macro.Replace = "macro value";

            RegistryMacroTask regMacro = new RegistryMacroTask();
            regMacro.Search = "argsGoesHere";
            regMacro.RegKey = "exeHere";

            LaunchTask launch = new LaunchTask();
            launch.Exe = "exeHere";
            launch.Args = "argsGoesHere";

            WriteFile write = new WriteFile();
            write.FileName = "exeHere";
            write.Content = "blah\nblah\nblah\r\nyeah";

            Setup setup = new Setup();
            setup.Id = "Maya2009";
            setup.Tasks.Add(write);
            setup.Tasks.Add(regMacro);
            // The same object is added twice; serializing writes two separate Task elements, and
            // reloading that output yields two independent copies.
            setup.Tasks.Add(regMacro);
            setup.Tasks.Add(append);
            setup.Tasks.Add(launch);
            setup.Tasks.Add(macro);

            Config sampleLauncher = new Config();
            sampleLauncher.Setups.Add(setup);
            // Three references to one setup with one id; after a save and reload ConfigWrapper
            // would index only the first of the three.
            sampleLauncher.Setups.Add(setup);
            sampleLauncher.Setups.Add(setup);

            Launcher l = new Launcher();
            l.Id = "Maya2009";
            l.Setups = "Maya2009,Maya,Max";
            sampleLauncher.Launchers.Add(l);
            sampleLauncher.Launchers.Add(l);
            sampleLauncher.Launchers.Add(l);
            return sampleLauncher;
        }

    }
}
