/*
 * Loads the tools configuration XML into one shared object and exposes its values as properties.
 * The Instance getter builds that object on first use from ConfigPath, initialising the
 * file-utility primer first if needed. The constructor loads the document, and Initialise reads
 * each optional node by XPath into a field, leaving defaults where a node is absent. Save reopens
 * an existing file and writes back only the project path, LANVALIO version and profile name.
 * SetInvariantCulture records the thread's culture on the shared instance and switches the thread
 * to the invariant culture; CurrentCulture later returns the recorded one.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;

namespace Home.Core
{
    /// <summary>
    /// Represents the HomeToolsConfig.xml file, which
    /// contains the root project path.
    /// </summary>
    public class Config
    {
        // Singleton !
        private static Config m_instance;
        /// <summary>
        /// Holds one Msvc per Diagnostics/MSVC element, in document order; it is empty, not null,
        /// when there are none.
        /// </summary>
        private List<Msvc> m_msvcList = new List<Msvc>();
        /// <summary>
        /// The two download URIs and recommended versions stay null when their attributes are
        /// absent; a malformed value makes Uri or Version throw out of Initialise, so the
        /// constructor fails.
        /// </summary>
        private System.Uri m_pythonUri;
        private Version m_pythonRecVer;
        private Version m_tmRecVer;
        private System.Uri m_tmUri;

        /// <summary>
        /// The string settings below stay null when their node is missing from the file.
        /// </summary>
        private string m_projectPath;
        private string m_lanvalioVersion;
        /// <summary>
        /// Stays 0 when the Object version attribute is absent; a value that is not an integer
        /// makes int.Parse throw FormatException during construction.
        /// </summary>
        private int m_objectVersion;
        private string m_sceneVersion;
        private string m_atgiVersion;
        private string m_wikiUrl;
        // Other parts name the two profiles by other names; they are aliases of these values:
        // internal: Internal, INTERNAL, internalMode, Dev, Developer, Admin, Full, Delivery,
        // kHomeProfile, INTERNAL_TOOL_ONLY, PERSONAL_SERVER;
        // external: External, Retail, Release, Trial, Pack, GamePad.
        public enum ProfileType
        {
            kInternal,
            kExternal,
            Internal = kInternal, INTERNAL = kInternal, internalMode = kInternal, Dev = kInternal,
            Developer = kInternal, Admin = kInternal, Full = kInternal, Delivery = kInternal,
            kHomeProfile = kInternal, INTERNAL_TOOL_ONLY = kInternal, PERSONAL_SERVER = kInternal,
            External = kExternal, Retail = kExternal, Release = kExternal, Trial = kExternal,
            Pack = kExternal, GamePad = kExternal,
        }
        /// <summary>
        /// Defaults to kInternal, the enum's zero value, when the profile attribute is absent or
        /// matches neither mapped name.
        /// </summary>
        private ProfileType m_profileType;
        /// <summary>
        /// These two flags are true only when their attribute is exactly "1"; values such as "true"
        /// or "yes" leave them false.
        /// </summary>
        private bool m_silent;
        private bool m_legacyAllowPhotonMapping;
        private string m_atgiNamespace;
        private string m_sceneEditorNamespace;
        private string m_objectNamespace;
        private string m_objectCatalogueNamespace;
        private string m_gameObjectNamespace;
        /// <summary>
        /// Null when SupportedLanguages is missing; otherwise it holds the inner text of each of
        /// that node's children, in order.
        /// </summary>
        private List<string> m_supportedLanguages;
        // Aliases used by other parts: None and Dummy = kNone, Perforce = kPerforce.
        public enum SourceControlType
        {
            kNone,
            kPerforce,
            None = kNone, Dummy = kNone, Perforce = kPerforce,
        }
        /// <summary>
        /// Defaults to kNone when the attribute is absent or unrecognised.
        /// </summary>
        private SourceControlType m_sourceControlType;
        private string m_sourceControlProvider;
        private string m_sourceControlLibrary;
        /// <summary>
        /// Null when SupportedSceneTypes is missing; keyed by the SceneType parsed from each
        /// entry's Name.
        /// </summary>
        private Dictionary<SceneType, SceneTypeData> m_supportedSceneTypes;

        /// <summary>
        /// These tables map each enum value to the lowercase string used in the XML; the parse
        /// helpers read them and Save writes the profile string back, so the strings must match the
        /// file format.
        /// </summary>
        private Dictionary<ProfileType, string> m_profileTypes;
        private Dictionary<SourceControlType, string> m_scmTypes;
        private System.Globalization.CultureInfo m_currentCulture;

        

        /// <summary>
        /// Constructor
        /// </summary>
        public Config(string configPath)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources that the document references, such as a DTD,
            // are not fetched during Load.
            doc.XmlResolver = null;
            // Load throws if the file is missing or is not well-formed XML, so no partly built
            // Config is returned.
            doc.Load(configPath);
            Initialise(doc);
        }
        /// <summary>
        /// Saves the thread's current culture on the shared instance, building it if needed, before
        /// switching the thread to the invariant culture; a second call records InvariantCulture
        /// itself, so the first culture is lost.
        /// </summary>
        public static void SetInvariantCulture()
        {
            Instance.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Writes to path by rewriting an existing file rather than creating one, so every node it
        /// does not assign keeps its current content.
        /// </summary>
        public void Save(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // The file must already exist and contain the three nodes assigned below; otherwise
            // Load or an assignment on a null node throws before anything is written.
            doc.Load(path);

            // Only project root, LANVALIO version and profile are written back; the other nodes looked
            // up here are not assigned.
            XmlNode projectRootNode = doc.SelectSingleNode(@"/HomeToolsConfig/ProjectRoots/Path");
            XmlNode lanvalioVersion = doc.SelectSingleNode(@"/HomeToolsConfig/Versions/Lanvalio/@Version");
            XmlNode atgiVersion = doc.SelectSingleNode(@"/HomeToolsConfig/Versions/Atgi/@Version");
            XmlNode sceneVersion = doc.SelectSingleNode(@"/HomeToolsConfig/Versions/Scene/@Version");
            XmlNode objectVersion = doc.SelectSingleNode(@"/HomeToolsConfig/Versions/Object/@Version");
            XmlNode profileNode = doc.SelectSingleNode(@"/HomeToolsConfig/Profile/@ProfileName");
            XmlNode sourceControl = doc.SelectSingleNode(@"/HomeToolsConfig/SourceControlOptions/@SourceControlManager");
            XmlNode sourceControlProvider = doc.SelectSingleNode(@"/HomeToolsConfig/SourceControlOptions/@SourceControlProvider");
            XmlNode sourceControlLibrary = doc.SelectSingleNode(@"/HomeToolsConfig/SourceControlOptions/@SourceControlLibrary");
            XmlNode atgiNamespace = doc.SelectSingleNode(@"/HomeToolsConfig/Namespaces/Atgi/@value");
            XmlNode sceneEditorNamespace = doc.SelectSingleNode(@"/HomeToolsConfig/Namespaces/SceneEditor/@value");
            XmlNode objectNamespace = doc.SelectSingleNode(@"/HomeToolsConfig/Namespaces/Object/@value");
            XmlNode objectCatalogueNamespace = doc.SelectSingleNode(@"/HomeToolsConfig/Namespaces/ObjectCatalogue/@value");
            XmlNode gameObjectNamespace = doc.SelectSingleNode(@"/HomeToolsConfig/Namespaces/GameObject/@value");
            XmlNode supportedLanguages = doc.SelectSingleNode(@"/HomeToolsConfig/SupportedLanguages");
            XmlNode supportedSceneTypes = doc.SelectSingleNode(@"/HomeToolsConfig/SupportedSceneTypes");

            projectRootNode.InnerText = ProjectPath;
            lanvalioVersion.Value = LanvalioVersion;
            // Aliases share values with the two base members, so, for example, Profile =
            // ProfileType.Retail writes "external".
            profileNode.Value = m_profileTypes[Profile];
            
            doc.Save(path);
        }

        private void Initialise(XmlDocument doc)
        {
            // The name tables are built first because SetProfileType and SetSourceControlType,
            // called later in this method, search them.
            m_profileTypes = new Dictionary<ProfileType, string>();
            m_profileTypes.Add(ProfileType.kInternal, "internal");
            m_profileTypes.Add(ProfileType.kExternal, "external");

            m_scmTypes = new Dictionary<SourceControlType, string>();
            m_scmTypes.Add(SourceControlType.kNone, "none");
            m_scmTypes.Add(SourceControlType.kPerforce, "perforce");
            

            // XPath expressions ending in @name select attribute nodes, which is why the matches
            // below are cast to XmlAttribute; any lookup may return null, and each field is set
            // only when its node exists.
            XmlNode projectRootNode = doc.SelectSingleNode(@"/HomeToolsConfig/ProjectRoots/Path");
            XmlNode lanvalioVersion = doc.SelectSingleNode(@"/HomeToolsConfig/Versions/Lanvalio/@Version");
            XmlNode atgiVersion = doc.SelectSingleNode(@"/HomeToolsConfig/Versions/Atgi/@Version");
            XmlNode sceneEditorVersion = doc.SelectSingleNode(@"/HomeToolsConfig/Versions/Scene/@Version");
            XmlNode objectVersion = doc.SelectSingleNode(@"/HomeToolsConfig/Versions/Object/@Version");
            XmlNode wikiUrlNode = doc.SelectSingleNode(@"/HomeToolsConfig/Help/@WikiUrl");
            XmlNode profileNode = doc.SelectSingleNode(@"/HomeToolsConfig/Profile/@ProfileName");
            XmlNode silentNode = doc.SelectSingleNode(@"/HomeToolsConfig/ExportOptions/@Silent");
            XmlNode legacyNode = doc.SelectSingleNode(@"/HomeToolsConfig/Legacy/@AllowPhotonMapping");
            XmlNodeList msvcList = doc.SelectNodes(@"/HomeToolsConfig/Diagnostics/MSVC");
            XmlNode pythonDownloadUri = doc.SelectSingleNode(@"/HomeToolsConfig/Diagnostics/Python/@uri");
            XmlNode pythonRecVer = doc.SelectSingleNode(@"/HomeToolsConfig/Diagnostics/Python/@recVer");
            XmlNode tmDownloadUri = doc.SelectSingleNode(@"/HomeToolsConfig/Diagnostics/TargetManager/@uri");
            XmlNode tmRecVer = doc.SelectSingleNode(@"/HomeToolsConfig/Diagnostics/TargetManager/@recVer");
            XmlNode sourceControl = doc.SelectSingleNode(@"/HomeToolsConfig/SourceControlOptions/@SourceControlManager");
            XmlNode sourceControlProvider = doc.SelectSingleNode(@"/HomeToolsConfig/SourceControlOptions/@SourceControlProvider");
            XmlNode sourceControlLibrary = doc.SelectSingleNode(@"/HomeToolsConfig/SourceControlOptions/@SourceControlLibrary");
            XmlNode atgiNamespaceNode = doc.SelectSingleNode(@"/HomeToolsConfig/Namespaces/Atgi/@value");
            XmlNode sceneEditorNamespace = doc.SelectSingleNode(@"/HomeToolsConfig/Namespaces/SceneEditor/@value");
            XmlNode objectNamespace = doc.SelectSingleNode(@"/HomeToolsConfig/Namespaces/Object/@value");
            XmlNode objectCatalogueNamespace = doc.SelectSingleNode(@"/HomeToolsConfig/Namespaces/ObjectCatalogue/@value");
            XmlNode gameObjectNamespace = doc.SelectSingleNode(@"/HomeToolsConfig/Namespaces/GameObject/@value");
            XmlNode langNode = doc.SelectSingleNode(@"/HomeToolsConfig/SupportedLanguages");
            XmlNode sceneTypesNode = doc.SelectSingleNode(@"/HomeToolsConfig/SupportedSceneTypes");

            if (projectRootNode != null)
            {
                // The project path is element text, not an attribute, so InnerText is read.
                m_projectPath = projectRootNode.InnerText;
            }
            if (lanvalioVersion != null)
            {
                XmlAttribute attr = lanvalioVersion as XmlAttribute;
                m_lanvalioVersion = attr.Value;
            }
            if (atgiVersion != null)
            {
                XmlAttribute attr = atgiVersion as XmlAttribute;
                m_atgiVersion = attr.Value;
            }
            if (wikiUrlNode != null)
            {
                XmlAttribute attr = wikiUrlNode as XmlAttribute;
                m_wikiUrl = attr.Value;
            }
            if (sceneEditorVersion != null)
            {
                XmlAttribute attr = sceneEditorVersion as XmlAttribute;
                m_sceneVersion = attr.Value;
            }
            if (objectVersion != null)
            {
                XmlAttribute attr = objectVersion as XmlAttribute;
                m_objectVersion = int.Parse(attr.Value);
                
            }
            if (atgiNamespaceNode != null) {
                XmlAttribute attr = atgiNamespaceNode as XmlAttribute;
                m_atgiNamespace = attr.Value;
            }
            if (sceneEditorNamespace != null) {
                XmlAttribute attr = sceneEditorNamespace as XmlAttribute;
                m_sceneEditorNamespace = attr.Value;
            }
            if (objectNamespace != null)
            {
                XmlAttribute attr = objectNamespace as XmlAttribute;
                m_objectNamespace = attr.Value;
            }
            if (objectCatalogueNamespace != null)
            {
                XmlAttribute attr = objectCatalogueNamespace as XmlAttribute;
                m_objectCatalogueNamespace = attr.Value;
            }
            if (gameObjectNamespace != null)
            {
                XmlAttribute attr = gameObjectNamespace as XmlAttribute;
                m_gameObjectNamespace = attr.Value;
            }

            if (profileNode != null) {
                XmlAttribute profile = profileNode as XmlAttribute;
                // Matching is case-sensitive: "internal" selects kInternal, while "Internal"
                // leaves the default.
                SetProfileType(profile.Value);
            }

            if (silentNode != null)
            {
                XmlAttribute silent = silentNode as XmlAttribute;
                m_silent = String.Equals(silent.Value, "1", StringComparison.InvariantCulture);
            }

            if (legacyNode != null)
            {
                XmlAttribute legacy = legacyNode as XmlAttribute;
                m_legacyAllowPhotonMapping = String.Equals(legacy.Value, "1", StringComparison.InvariantCulture);
            }

            // SelectNodes returns an empty list when nothing matches, so this loop needs no null
            // check.
            foreach (XmlNode node in msvcList)
            {
                Msvc msvc = new Msvc(node);
                m_msvcList.Add(msvc);
            }

            if (pythonDownloadUri != null)
            {
                XmlAttribute downloadUriAttrV = pythonDownloadUri as XmlAttribute;
                m_pythonUri = new Uri(downloadUriAttrV.Value);
            }

            if(pythonRecVer != null) {
                XmlAttribute recVerAttrV = pythonRecVer as XmlAttribute;
                m_pythonRecVer = new Version(recVerAttrV.Value);
            }

            if (tmDownloadUri != null)
            {
                XmlAttribute downloadUriAttrV = tmDownloadUri as XmlAttribute;
                m_tmUri = new Uri(downloadUriAttrV.Value);
            }

            if (tmRecVer != null)
            {
                XmlAttribute recVerAttrV = tmRecVer as XmlAttribute;
                m_tmRecVer = new Version(recVerAttrV.Value);
            }

            if (sourceControl != null)
            {
                XmlAttribute sourceControlAttr = sourceControl as XmlAttribute;
                // Unlike the profile, the source control name is lowercased before matching, so
                // "Perforce" selects kPerforce.
                SetSourceControlType(sourceControlAttr.Value);
            }
            if (sourceControlProvider != null)
            {
                XmlAttribute sourceControlProvAttr = sourceControlProvider as XmlAttribute;
                m_sourceControlProvider = sourceControlProvAttr.Value;
            }
            if (sourceControlLibrary != null)
            {
                XmlAttribute sourceControlLibAttr = sourceControlLibrary as XmlAttribute;
                m_sourceControlLibrary = sourceControlLibAttr.Value;
            }

            if (langNode != null)
            {
                m_supportedLanguages = new List<string>();
                foreach (XmlNode childNode in langNode.ChildNodes)
                {
                    m_supportedLanguages.Add(childNode.InnerText);
                }
            }

            if (sceneTypesNode != null)
            {
                // The catch swallows every exception from this block. A Type without a Name,
                // DisplayName or ExportName child throws NullReferenceException, and a repeated
                // scene type makes Add throw; either one ends the loop but keeps the entries added
                // so far.
                try
                {
                    m_supportedSceneTypes = new Dictionary<SceneType, SceneTypeData>();
                    XmlNodeList types = sceneTypesNode.SelectNodes("Type");
                    foreach (XmlNode typeNode in types)
                    {
                        string name = typeNode.SelectSingleNode("Name").InnerText;
                        string displayName = typeNode.SelectSingleNode("DisplayName").InnerText;
                        string exportName = typeNode.SelectSingleNode("ExportName").InnerText;
                        SceneTypeData data = new SceneTypeData(name, displayName, exportName);
                        SceneType sceneType;
                        // Enum.TryParse is case-sensitive here and also accepts numeric strings;
                        // names that match no SceneType are skipped without error.
                        if (Enum.TryParse<SceneType>(name, out sceneType))
                        {
                            m_supportedSceneTypes.Add(sceneType, data);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }


        }

        private void SetSourceControlType(string type)
        {
            // Every entry is checked with no break; because the table strings differ, at most one
            // can match.
            foreach(KeyValuePair<SourceControlType, string> kvp in this.m_scmTypes) {
                if(type.ToLower() == kvp.Value) {
                    this.m_sourceControlType = kvp.Key;
                }
            }
        }

        private void SetProfileType(string type)
        {
            // Same scan as SetSourceControlType, but with an exact, case-sensitive comparison.
            foreach (KeyValuePair<ProfileType, string> kvp in this.m_profileTypes)
            {
                if (type == kvp.Value)
                {
                    this.m_profileType = kvp.Key;
                }
            }
        }

        public static Config Instance
        {
            get
            {
                // Builds the shared config from ConfigPath on first read, after initialising the
                // file-utility primer if it is not yet initialised.
                if (m_instance == null)
                {
                    if (!Core.FileUtils.Primer.IsInitialised)
                    {
                        Core.FileUtils.Primer.Initialise();
                    }
                    m_instance = new Config(ConfigPath);
                }
                return m_instance;
            }
            // Assigning null makes the next read reload the file; assigning another Config
            // replaces the shared one for all callers.
            set { m_instance = value; }
        }

        public static string ConfigPath
        {
            get
            {
                // Always resolved under the config folder of PathUtils.GetToolsRoot();
                // Path.Combine keeps the forward slash in the relative part as written.
                return Path.Combine(PathUtils.GetToolsRoot(), @"config/HomeToolsConfig.xml");
            }
        }

        public static string HelpLocationsPath
        {
            get
            {
                // Like ConfigPath, these only build paths in the tools config folder; nothing is
                // read here.
                return Path.Combine(PathUtils.GetToolsRoot(), @"config/helpLocations.txt");
            }
        }

        public static string HelpTreePath
        {
            get
            {
                return Path.Combine(PathUtils.GetToolsRoot(), @"config/helpTree.txt");
            }
        }

        /// <summary>
        /// Gets and sets the ProjectRoot path
        /// </summary>
        public string ProjectPath
        {
            get
            {
                return this.m_projectPath;
            }
            // Changes are held in memory only until Save writes them back; LanvalioVersion and
            // Profile behave the same way.
            set
            {
                this.m_projectPath = value;
            }
        }

        /// <summary>
        /// Gets and sets the LANVALIO version
        /// </summary>
        public string LanvalioVersion
        {
            get
            {
                return this.m_lanvalioVersion;
            }
            set
            {
                this.m_lanvalioVersion = value;
            }
        }

        /// <summary>
        /// Gets the Scene version
        /// </summary>
        public string SceneVersion
        {
            get
            {
                return this.m_sceneVersion;
            }
        }

        /// <summary>
        /// Gets the Object version
        /// </summary>
        public int ObjectVersion
        {
            get
            {
                return this.m_objectVersion;
            }
        }

        /// <summary>
        /// Gets the ATGI version
        /// </summary>
        public string AtgiVersion
        {
            get
            {
                return this.m_atgiVersion;
            }
        }

        public string WikiUrlRoot
        {
            get
            {
                return this.m_wikiUrl;
            }
        }

        public ProfileType Profile
        {
            get
            {
                return this.m_profileType;
            }
            set
            {
                this.m_profileType = value;
            }
        }

        public bool Silent
        {
            get
            {
                return this.m_silent;
            }
        }
        public bool LegacyAllowPhotonMapping
        {
            get
            {
                return this.m_legacyAllowPhotonMapping;
            }
            // This setter changes only the in-memory value; Save does not write this flag.
            set
            {
                this.m_legacyAllowPhotonMapping = value;
            }
        }


        public List<Msvc> MsvcList
        {
            get
            {
                // Returns the live list, so changes a caller makes are seen by every user of the
                // instance.
                return this.m_msvcList;
            }
        }

        public Uri PythonUri
        {
            get
            {
                return this.m_pythonUri;
            }
        }

        public Version PythonRecVer
        {
            get
            {
                return this.m_pythonRecVer;
            }
        }

        public Version TmRecVer
        {
            get
            {
                return this.m_tmRecVer;
            }
        }

        public Uri TmUri
        {
            get
            {
                return this.m_tmUri;
            }
        }

        public SourceControlType SourceControl
        {
            get
            {
                return this.m_sourceControlType;
            }
        }
        
        public string AtgiNamespace {
            get
            {
                return this.m_atgiNamespace;
            }
        }

        public string SceneEditorNamespace
        {
            get
            {
                return this.m_sceneEditorNamespace;
            }
        }

        public string ObjectNamespace
        {
            get
            {
                return this.m_objectNamespace;
            }
        }

        public string ObjectCatalogueNamespace
        {
            get
            {
                return this.m_objectCatalogueNamespace;
            }
        }

        public string GameObjectNamespace
        {
            get
            {
                return this.m_gameObjectNamespace;
            }
        }

        public List<string> SupportedLanguages
        {
            get
            {
                // Null when the file had no SupportedLanguages node.
                return this.m_supportedLanguages;
            }
        }

        public Dictionary<SceneType, SceneTypeData> SupportedSceneTypes
        {
            get
            {
                // Null when the file had no SupportedSceneTypes node, and it may hold fewer types
                // than the file lists (see Initialise).
                return m_supportedSceneTypes;
            }
        }

        public string SourceControlProvider
        {
            get
            {
                return this.m_sourceControlProvider;
            }
        }

        public string SourceControlLibrary
        {
            get
            {
                return this.m_sourceControlLibrary;
            }
        }

        public string PackageOutputFolder
        {
            get
            {
                // Derived from PathUtils.GetProjectRoot() on each read, not from ProjectPath, so
                // setting ProjectPath does not change it.
                return Path.Combine(PathUtils.GetProjectRoot(), "Build/Packages");
            }
        }
        public System.Globalization.CultureInfo CurrentCulture
        {
            get
            {
                // Returns the culture saved by SetInvariantCulture, or the thread's current
                // culture when none has been saved.
                if (m_currentCulture == null)
                {
                    return System.Threading.Thread.CurrentThread.CurrentCulture;
                }
                return m_currentCulture;
            }
            set
            {
                m_currentCulture = value;
            }
        }
    } // Config
} // Core
