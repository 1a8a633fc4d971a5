/*
 * Holds the pipeline model in memory, together with a generic Obj/Param tree of key/value nodes.
 * HomePipeline owns the aliases, DCC commands, processes and named pipelines. Constructing one
 * stores it in a static field, and other types reach its sets through that field, so an instance
 * must be built before they are used. AliasSet is a list keyed by alias name. Its keyed Add
 * replaces values instead of adding duplicates, and it supplies the pairs for GetStringResolver.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Home.Core;
using System.Diagnostics;

namespace PipelineLib
{
    public class Global
    {
        /// <summary>
        /// Default for every name, type, key and value in Obj and Param, so unset fields read as
        /// this string rather than null.
        /// </summary>
        public static string NotInited = "NotInited";
    }

    #region Base classes
    /// <summary>
    /// Node of a generic tree holding a name, a type, key/value params and child nodes. All lookups
    /// are linear and return the first match.
    /// </summary>
    public class Obj
    {
        [XmlAttribute("name")]
        public string Name
        {
            set 
            {
                m_name = value;
            }
            get
            {
                return m_name;
            }
        }
        [XmlAttribute("type")]
        public string Type
        {
            set 
            {
                m_type = value;
            }
            get
            {
                return m_type;
            }
        }
        [XmlElement("Param")]
        public List<Param> Params
        {
            set
            {
                m_params = value;
            }
            get
            {
                return m_params;
            }
        }
        [XmlArrayItem("Object")]
        public List<Obj> Objects
        {
            set 
            {
                m_objs = value;
            }
            get 
            {
                return m_objs;
            }
        }
        /// <summary>
        /// Adds one param per key, each valued NotInited. Existing keys are not checked, so a
        /// repeated key gives two params and lookups only see the first.
        /// </summary>
        public void AddParams(string[] keys)
        {
            foreach (string key in keys)
            {
                AddParam(key, Global.NotInited);
            }
        }
        public void AddParam(string key, string value)
        {
            m_params.Add(new Param(key, value));
        }
        public void AddObject(Obj obj)
        {
            m_objs.Add(obj);
        }
        /// <summary>
        /// The key must already exist; otherwise GetParam yields null and the assignment throws
        /// NullReferenceException.
        /// </summary>
        public void SetParam(string key, string value)
        {
            GetParam(key).Value = value;
        }
        /// <summary>
        /// Exact, case-sensitive key match; the first hit wins.
        /// </summary>
        public Param GetParam(string key)
        {
            foreach (Param param in m_params)
            {
                if (param.Key == key)
                {
                    return param;
                }
            }

            //should not have happend
            return null;
        }

        /// <summary>
        /// Type and name must both match exactly. GetNamedChild and GetTypedChild below match on
        /// one of them only.
        /// </summary>
        public Obj GetChild(string type, string name)
        {
            foreach (Obj obj in m_objs)
            {
                if (obj.Type == type && obj.Name == name)
                {
                    return obj;
                }
            }

            //should not have happend
            return null;
        }

        public Obj GetNamedChild(string name)
        {
            foreach (Obj obj in m_objs)
            {
                if (obj.Name == name)
                {
                    return obj;
                }
            }
            //should not have happend
            return null;
        }
        public Obj GetTypedChild(string type)
        {
            foreach (Obj obj in m_objs)
            {
                if (obj.Type == type)
                {
                    return obj;
                }
            }
            //should not have happend
            return null;
        }

        /// <summary>
        /// Returns the names of all direct children of that type, in order and with duplicates. The
        /// list is empty if there are none.
        /// </summary>
        public List<string> GetChildNamesOfType(string type)
        {
            List<string> list = new List<string>();

            foreach (Obj obj in m_objs)
                if (obj.Type == type)
                    list.Add(obj.Name);

            return list;
        }

        public void ClearChildren()
        {
            m_objs.Clear();
        }

        public void ClearParams()
        {
            m_params.Clear();
        }

        private string m_name = Global.NotInited;
        private string m_type = Global.NotInited;
        private List<Param> m_params = new List<Param>();
        private List<Obj> m_objs = new List<Obj>();
    }
    public class Param
    {
        public Param()
        {
        }
        public Param(string key)
        {
            Key = key;
        }
        public Param(string key, string value)
        {
            Key = key;
            Value = value;
        }
        [XmlAttribute("key")]
        public string Key
        {
            set 
            {
                m_key = value;
            }
            get 
            {
                return m_key;
            }
        }
        [XmlAttribute("value")]
        public string Value
        {
            set 
            {
                m_value = value;
            }
            get 
            {
                return m_value;
            }
        }

        private string m_key = Global.NotInited;
        private string m_value = Global.NotInited;
    }
    #endregion

    #region Top level classes
    [Serializable]
    [XmlRoot("PipelineSetClass")]
    public class HomePipeline
    {
        /// <summary>
        /// Set by every constructor call, so it refers to the most recently constructed instance.
        /// DccCommandReference, ExportSettingsSet and DynamicArgRequest read it.
        /// </summary>
        internal static HomePipeline _instance;
        /// <summary>
        /// Not initialized here, unlike the other sets, so it stays null until assigned.
        /// DccCommandReference.Id dereferences it.
        /// </summary>
        private DccCommandSet _dccCommandSet;
        private AliasSet _aliasSet = new AliasSet();
        private ProcessSet _processSet = new ProcessSet();
        private PipelineSet _pipelineSet = new PipelineSet();

        protected HomePipeline()
        {
            _instance = this;
        }

        /// <summary>
        /// Compares lower-cased names, so the search is case-insensitive, unlike the PipelineSet
        /// indexer. Returns null if nothing matches.
        /// </summary>
        public Pipeline GetNamedPipeline( string pipelinename )
        {
            foreach ( Pipeline pipeline in PipelineSet )
                if ( pipeline.Name.ToLower() == pipelinename.ToLower() )
                    return pipeline;
            return null;
        }

        #region Properties - Used for serialization
        public AliasSet AliasSet
        {
            get { return _aliasSet; }
        }
        [XmlArrayItem("DccCommand")]
        public DccCommandSet DccCommandSet
        {
            get { return _dccCommandSet; }
            set { _dccCommandSet = value; }
        }
        public ProcessSet ProcessSet
        {
            get { return _processSet; }
            set { _processSet = value; }
        }
        public PipelineSet PipelineSet
        {
            get { return _pipelineSet; }
        }
        #endregion

        /// <summary>
        /// Registers the processes in the shared process set, then builds a pipeline with one
        /// reference per process by Id, in array order. For example, processes a and b give a
        /// pipeline whose steps are a then b.
        /// </summary>
        public void AddPipeline( string pipelineName, Process[] processSet )
        {
            ProcessSet.AddRange( processSet );
            Pipeline pipeline = new Pipeline();
            pipeline.Name = pipelineName;
            for ( int i = 0; i < processSet.Length; i++ )
            {
                ProcessReference procRef = new ProcessReference();
                procRef.Id = processSet[ i ].Id;
                pipeline.ProcessSet.Add( procRef );
            }
            AddPipeline( pipeline );
        }

        public void AddPipeline(Pipeline pipeline)
        {
            PipelineSet.Add(pipeline);
        }
        /// <summary>
        /// Builds a new resolver and adds each alias key and value to it in list order.
        /// </summary>
        public StringResolver GetStringResolver()
        {
            StringResolver resolver = new StringResolver();
            foreach (Alias alias in AliasSet)
                resolver.Add(alias.Key, alias.Value);
            return resolver;
        }
    }

    #region AliasSet
    /// <summary>
    /// List of aliases whose keys the keyed Add and Merge keep unique. The inherited list Add does
    /// not check keys.
    /// </summary>
    [Serializable]
    public class AliasSet : List<Alias>
    {
        /// <summary>
        /// Exact, case-sensitive key match; returns null if the key is absent.
        /// </summary>
        public Alias this[string key]
        {
            get
            {
                foreach (Alias item in this)
                    if (item.Key == key)
                        return item;
                return null;
            }
        }
        public AliasSet()
        {
        }
        public AliasSet(Dictionary<string, string> dict)
        {
            foreach (string key in dict.Keys)
                Add(key, dict[key]);
        }
        /// <summary>
        /// Dictionary.Add throws ArgumentException if two entries share a key.
        /// </summary>
        public Dictionary<string, string> GetDict()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            foreach (Alias item in this)
                dict.Add(item.Key, item.Value);

            return dict;
        }
        /// <summary>
        /// Updates an existing alias in place, otherwise appends a new one. Add("$X","1") followed
        /// by Add("$X","2") leaves one alias valued 2.
        /// </summary>
        public void Add(string key, string value)
        {
            Alias alias = this[key];
            if (alias == null)
                base.Add(new Alias(key, value));
            else
                alias.Value = value;
        }
        public void Remove(string key)
        {
            Alias alias = this[key];
            if( alias != null )
                base.Remove( alias );
        }
        public void Merge(string key, string value)
        {
            AliasSet set = new AliasSet();
            set.Add(key, value);
            Merge(set);
        }
        /// <summary>
        /// New keys are added as the same Alias objects from newAliases, so those objects are then
        /// shared by both sets. Existing keys only take the new value.
        /// </summary>
        public void Merge(AliasSet newAliases)
        {
            foreach (Alias alias in newAliases)
            {
                if (this[alias.Key] == null)
                    Add(alias);
                else
                    this[alias.Key].Value = alias.Value;
            }
        }

        /// <summary>
        /// Rebuilds the set through a dictionary, giving new Alias objects. It throws like GetDict
        /// when keys repeat.
        /// </summary>
        internal AliasSet Clone()
        {
            return new AliasSet(GetDict());
        }
    }
    #endregion
    #endregion
}
