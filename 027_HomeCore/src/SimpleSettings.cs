/*
 * Keeps a process-wide table of keys and objects, loaded lazily from an XML file in the user's
 * application data folder on the first get or set. Every SetSetting rewrites the whole file
 * through SaveFile. Load rebuilds the table from the same list of key-value pairs, and both use
 * the path from GetFilePath.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;


namespace Home.Core
{
    public class SimpleSettings
    {
        private const string kFileName = "settings.xml";

        static Dictionary<string, object> ms_items;

        static public T GetSetting<T>(string key)
        {
            if (ms_items == null)
            {
                ms_items = Load();
            }

            // A key that was never saved yields default(T), such as 0 for int or null for string,
            // rather than an error.
            if (!ms_items.ContainsKey(key))
            {
                return default(T);
            }
            else
            {
                // Convert.ChangeType turns the stored object into T, so a value stored as the
                // string "5" can be read as an int. Values that cannot be converted throw.
                return (T)Convert.ChangeType(ms_items[key], typeof(T));
            }
        }

        static public void SetSetting(string key, object value)
        {
            if (ms_items == null)
            {
                ms_items = Load();
            }

            ms_items[key] = value;

            SaveFile();
        }

        static private string GetFilePath()
        {
            Assembly assembly = Assembly.GetEntryAssembly();
            if (assembly == null)
            {
                // This has been seen to happen (running unit tests) due to a change
                // in the .NET Framework.
                // Fallback case is to just use the current executing assembly instead
                assembly = Assembly.GetExecutingAssembly();
            }
            AssemblyName name = assembly.GetName();
            Version version = name.Version;
            string fileVersion = version.Major+"."+version.Minor;
            string appData = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            return String.Format("{0}\\Lanvalio\\{1}\\AppSettings.xml", appData, fileVersion);
        }

        static private void SaveFile()
        {
            string path = GetFilePath();
            List<LanvalioKeyValuePair> list = new List<LanvalioKeyValuePair>(ms_items.Count);
            foreach(string key in ms_items.Keys)
            {
                list.Add(new LanvalioKeyValuePair(key, ms_items[key]));
            }

            XmlSerializer serializer = new XmlSerializer(typeof(List<LanvalioKeyValuePair>));
            StringWriter stringWriter = new StringWriter();

            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            // An empty prefix and namespace stop the serializer from writing its default xsi and
            // xsd namespace declarations on the root element.
            namespaces.Add("", "");

            string dir = Path.GetDirectoryName(path);
            if (Directory.Exists(dir) == false)
            {
                Directory.CreateDirectory(dir);
            }

            // The XML is built in memory before the file is opened, so a serialization failure
            // leaves the existing file unchanged.
            serializer.Serialize(stringWriter, list, namespaces);
            using (StreamWriter writer = new StreamWriter(path))
            {
                writer.WriteLine(stringWriter.ToString());
                writer.Close();
            }
        }

        static private Dictionary<string, object> Load()
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            string path = GetFilePath();
            string xml = null;

            if (File.Exists(path) == false)
            {
                return result;
            }

            using (StreamReader reader = new StreamReader(path))
            {
                xml = reader.ReadToEnd();
            }

            XmlSerializer serializer = new XmlSerializer(typeof(List<LanvalioKeyValuePair>));
            StringReader stringReader = new StringReader(xml);
            List<LanvalioKeyValuePair> list = (List<LanvalioKeyValuePair>)serializer.Deserialize(stringReader);

            foreach (LanvalioKeyValuePair pair in list)
            {
                // Add throws ArgumentException if a key appears twice in the file. A missing file
                // gives an empty table instead.
                result.Add(pair.Key, pair.Value);
            }

            return result;
        }


    }

    [Serializable]
    public class LanvalioKeyValuePair
    {
        public string Key;
        public object Value;

        public LanvalioKeyValuePair() { }
        public LanvalioKeyValuePair(string key, object value)
        {
            this.Key = key;
            this.Value = value;
        }
    }
}
