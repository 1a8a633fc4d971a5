/*
 * Keeps named export presets for one pipeline and reads and writes them as XML. Each
 * ExportSettings records which process groups are ticked, using include and exclude lists, holds
 * its own alias values, and reports the ticked groups found in a given pipeline. ExportSettingsSet
 * is the list of presets. It also holds a current index and the id of its pipeline, which it
 * resolves through the shared HomePipeline instance. Loading accepts two layouts. An older "Obj"
 * document is converted into one preset and then joined with presets from a per-pipeline file
 * under the tools root. The newer "ExportSettingsSet" layout is the one Save writes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;

namespace PipelineLib
{
    [Serializable]
    public class ExportSettings
    {
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set { _isReadOnly = value; }
        }
        public List<string> IncludeGroups
        {
            get { return _includeGroups; }
            set { _includeGroups = value; }
        }
        public List<string> ExcludeGroups
        {
            get { return _excludeGroups; }
            set { _excludeGroups = value; }
        }
        public AliasSet Aliases
        {
            get { return _aliases; }
            set { _aliases = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        private List<string> _includeGroups = new List<string>();
        private List<string> _excludeGroups = new List<string>();
        private AliasSet _aliases = new AliasSet();
        private string _name;
        private bool _isReadOnly;
        private string _description = "";

        public ExportSettings()
        {
        }
        public ExportSettings(string name)
        {
            _name = name;
        }
        /// <summary>
        /// Copies the group lists and the aliases into new collections, so ticking groups or
        /// editing aliases on the copy leaves the original untouched.
        /// </summary>
        public ExportSettings Clone()
        {
            ExportSettings settings = new ExportSettings();
            settings._includeGroups = new List<string>(_includeGroups);
            settings._excludeGroups = new List<string>(_excludeGroups);
            settings._aliases = _aliases.Clone();
            settings._name = _name;
            settings._isReadOnly = _isReadOnly;
            settings._description = _description;

            return settings;
        }

        /// <summary>
        /// Only the exclude list decides. A group in neither list, such as one added to the
        /// pipeline after the preset was made, counts as ticked.
        /// </summary>
        public bool IsGroupTicked(string groupName)
        {
            return !ExcludeGroups.Contains(groupName);
        }
        /// <summary>
        /// Moves the name between the two lists so that it ends up in exactly one of them, at most
        /// once. Ticking an already ticked group changes nothing.
        /// </summary>
        public void SetGroupTicked(string groupName, bool value)
        {
            if (value)
            {
                if (ExcludeGroups.Contains(groupName))
                    ExcludeGroups.Remove(groupName);
                if (!IncludeGroups.Contains(groupName))
                    IncludeGroups.Add(groupName);
            }
            else
            {
                if (IncludeGroups.Contains(groupName))
                    IncludeGroups.Remove(groupName);
                if (!ExcludeGroups.Contains(groupName))
                    ExcludeGroups.Add(groupName);
            }
        }

        /// <summary>
        /// Walks the pipeline's process references in order and returns each non-null, ticked group
        /// once, in first-seen order. For processes with groups A, null, B, A, where B is excluded,
        /// the result is just A.
        /// </summary>
        public List<string> GetGroupNames(Pipeline pipe)
        {
            List<string> groupNames = new List<string>();

            foreach (ProcessReference proc in pipe.ProcessSet)
            {
                if (proc.Group != null && !groupNames.Contains(proc.Group) && IsGroupTicked(proc.Group))
                    groupNames.Add(proc.Group);
            }

            return groupNames;
        }
    }
    /// <summary>
    /// Implements IXmlSerializable so it can read both XML layouts. XmlSerializer writes the root
    /// element itself and calls WriteXml for the attributes and children.
    /// </summary>
    [Serializable]
    [XmlRoot("ExportSettingsSet")]
    public class ExportSettingsSet : List<ExportSettings>, IXmlSerializable
    {
        private string _pipelineId;
        /// <summary>
        /// Index into this list of the preset in use. It is not range-checked when it is set or
        /// read from XML.
        /// </summary>
        private int _currentSettings;

        public ExportSettingsSet()
        {
        }

        public ExportSettingsSet(string pipelineId)
        {
            _pipelineId = pipelineId;
        }

        public string PipelineId
        {
            get { return _pipelineId; }
            set { _pipelineId = value; }
        }
        public Pipeline Pipeline
        {
            // Looks the id up, case-sensitively, in the pipeline set of the most recently
            // constructed HomePipeline. It yields null when no pipeline has that name.
            get { return HomePipeline._instance.PipelineSet[_pipelineId]; }
        }
        public int CurrentSettingsIndex
        {
            get { return _currentSettings; }
            set { _currentSettings = value; }
        }
        public ExportSettings CurrentSettings
        {
            // Indexes the list directly, so an empty set or an out-of-range index throws
            // ArgumentOutOfRangeException.
            get { return this[_currentSettings]; }
            set 
            {
                // The object must already be in this list, matched by reference. The stored index
                // is that of its first occurrence.
                if (!Contains(value))
                    throw new InvalidOperationException("Settings object not contained by this settings set");
                _currentSettings = IndexOf(value);
            }
        }
        /// <summary>
        /// Starts with an empty pipeline id, which ReadXml replaces. The reader is closed even if
        /// parsing throws.
        /// </summary>
        public static ExportSettingsSet Load(string filename)
        {
            XmlReader reader = XmlReader.Create(filename);
            ExportSettingsSet exportSettingsSet = new ExportSettingsSet("");
            try
            {
                exportSettingsSet.ReadXml(reader);
            }
            finally
            {
                reader.Close();
            }
            return exportSettingsSet;
        }
        public void Save(string filename)
        {
            // Serializing this type goes through WriteXml below, so the file always gets the new
            // layout, even when it was loaded from the old one.
            XmlSerializer serializer = new XmlSerializer(typeof(ExportSettingsSet));
            TextWriter tw = new StreamWriter(filename);

            try
            {
                serializer.Serialize(tw, this);
            }
            finally
            {
                tw.Close();
            }
        }
        #region IXmlSerializable
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }
        public void ReadXml(XmlReader reader) 
        {
            if (reader.IsStartElement("Obj"))
            {
                //Old format serialization
                ReadOldFormat(reader);

                // The old layout must carry a profileName param. Its value becomes the pipeline id
                // used to find the companion preset file.
                if (string.IsNullOrEmpty(PipelineId))
                    throw new InvalidOperationException("Failed to load pipeline id from old format Xml document");

                // Presets stored for this pipeline id under config/ExportPresets in the tools root
                // are appended after the converted one. Without that file, only the converted
                // preset is kept.
                string filename = Path.Combine(Home.Core.PathUtils.GetToolsRoot(), "config/ExportPresets/") + PipelineId + ".xml";

                FileInfo fInfo = new FileInfo(filename);
                if (!fInfo.Exists)
                    return;

                ExportSettingsSet loadSet = Load(filename);
                foreach (ExportSettings item in loadSet)
                {
                    // A name that clashes case-insensitively with a preset already present gets a
                    // numeric suffix before it is added.
                    if (Contains(item.Name))
                        item.Name = GenerateUniqueSetName(item.Name);
                    Add(item);
                }

                return;
            }
            else if (reader.IsStartElement("ExportSettingsSet"))
            {
                //New format serialization
                if (reader.MoveToAttribute("pipelineId"))
                    PipelineId = reader.Value;
                // int.Parse throws FormatException if the attribute is not an integer.
                if (reader.MoveToAttribute("currentSettings"))
                    _currentSettings = int.Parse(reader.Value);

                // Returns from the attribute to the element, so that IsEmptyElement and
                // ReadStartElement act on the root.
                reader.MoveToElement();
                // An empty root has no end tag, so ReadEndElement would fail on it. This must be
                // recorded before ReadStartElement moves past the element.
                bool isEmptyRoot = reader.IsEmptyElement;
                reader.ReadStartElement("ExportSettingsSet");
                if (isEmptyRoot)
                    return;
                // Deserializes consecutive ExportSettings children in document order and stops at
                // the first sibling with another name.
                while (reader.IsStartElement("ExportSettings"))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(ExportSettings));
                    Add((ExportSettings)serializer.Deserialize(reader));
                }
                reader.ReadEndElement();
                return;
            }

            throw new InvalidOperationException("Xml document does not conform to known types");            
        }
        /// <summary>
        /// Case-insensitive name lookup. It sits beside the inherited Contains(ExportSettings),
        /// which CurrentSettings uses.
        /// </summary>
        private bool Contains(string name)
        {
            foreach (ExportSettings item in this)
                if (string.Compare(item.Name, name, true) == 0)
                    return true;

            return false;
        }
        /// <summary>
        /// Tries name_1, name_2 and so on, always built from the original name, and returns the
        /// first that no preset uses. With Bake_1 taken it returns Bake_2. The name passed in is
        /// never returned unchanged.
        /// </summary>
        private string GenerateUniqueSetName(string name)
        {
            bool unique = false;
            string uniqueName = name;
            int counter = 0;
            while (!unique)
            {
                counter++;
                uniqueName = string.Format("{0}_{1}", name, counter.ToString());
                unique = !Contains(uniqueName);
            }

            return uniqueName;
        }
        /// <summary>
        /// Converts an old document into a single preset appended to this set. It sets the pipeline
        /// id and resets the current index to 0. If the profileName or presetName param is missing,
        /// SelectSingleNode returns null and the Value access throws.
        /// </summary>
        private void ReadOldFormat(XmlReader reader)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(reader);

            //Create pipeline-ID
            PipelineId = doc.SelectSingleNode("./Obj/Param[@key='profileName']/@value").Value;
            _currentSettings = 0;

            //Create presets
            ExportSettings expSet = new ExportSettings("");

            //export settings name
            expSet.Name = doc.SelectSingleNode("./Obj/Param[@key='presetName']/@value").Value;
            // The _Old suffix marks the converted preset. A clash still adds a counter, for
            // example Fast_Old_1.
            expSet.Name = expSet.Name = expSet.Name + "_Old";
            if (Contains(expSet.Name))
                expSet.Name = GenerateUniqueSetName(expSet.Name);


            //create ExcludeGroup and IncludeGroup components
            XmlNodeList groupsCmdRefs = doc.SelectNodes("/Obj/Objects/Object[@type='pipelineIds']/Param[@value='1']/@key");
            foreach (XmlNode groupNode in groupsCmdRefs)
            {
                expSet.IncludeGroups.Add(groupNode.Value);
            }

            XmlNodeList groupsCmdNotRefs = doc.SelectNodes("./Obj/Objects/Object[@type='pipelineIds']/Param[@value='0']/@key");
            foreach (XmlNode groupNode in groupsCmdNotRefs)
            {
                expSet.ExcludeGroups.Add(groupNode.Value);
            }

            //Aliases
            //convert non-compliant aliases to their new names and state
            //e.g. $BAKE_FLAGS has been depricated
            XmlNodeList aliases = doc.SelectNodes("//Object[@type='aliases']/Param");
            // Aliases go through the keyed Add, so a repeated key keeps its last value.
            foreach (XmlElement alias in aliases)
            {
                string name = alias.Attributes["key"].Value;
                string value = alias.Attributes["value"].Value;
                // convert $BAKE_FLAGS into $LIGHTING_TECHNIQUE and give it's value the appropiate state
                if (name == "$BAKE_FLAGS")
                {
                    name = "$LIGHTING_TECHNIQUE";
                    // The new value depends only on whether the old value contains
                    // $LOM_PREPROCESS=1: if it does the result is lom, otherwise rnm.
                    value = value.Contains("$LOM_PREPROCESS=1") ? "lom" : "rnm";
                }

                expSet.Aliases.Add(name, value);
            }

            Add(expSet);
        }

        /// <summary>
        /// Writes only attributes and child elements, since the caller has already opened the root
        /// element. currentSettings is written as stored.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("pipelineId", PipelineId);
            writer.WriteAttributeString("currentSettings", CurrentSettingsIndex.ToString());

            XmlSerializer serializer = new XmlSerializer(typeof(ExportSettings));
            foreach (ExportSettings item in this)
            {
                serializer.Serialize(writer, item);
            }
        }
        #endregion
        /// <summary>
        /// Same case-insensitive match as the private Contains, done here with
        /// InvariantCultureIgnoreCase.
        /// </summary>
        private bool NameExists(string name)
        {
            foreach ( ExportSettings item in this )
                if( string.Equals(item.Name, name, StringComparison.InvariantCultureIgnoreCase))
                    return true;

            return false;
        }
        /// <summary>
        /// Proposes Custom, then Custom 1 up to Custom 999, and returns the first unused name. If
        /// all of these are taken, it returns Custom.
        /// </summary>
        public string GetNewName()
        {
            for( int i = 0; i < 1000; i++ )
            {
                string suffix = (i == 0) ? "" : " " + i;

                string name = "Custom" + suffix;
                if (!NameExists(name))
                    return name;
            }

            return "Custom";
        }
    }
}
