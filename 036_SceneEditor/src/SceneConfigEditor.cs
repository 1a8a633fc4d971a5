/*
 * Sets up scene documents for the game editor and defines the checks they run around reading and
 * writing. Before a file is read, SceneDocument checks that its path lies under the build folder.
 * It also compares the version taken from the file's root xmlns with the configured scene version,
 * and throws one of the two exception types here when either check fails. After reading, it adapts
 * sound objects. Before writing, it switches the collection to the registered scene schema. When a
 * sub sound zone is removed, it also removes the parent left with no such children.
 * SceneConfigEditor creates these documents and refreshes the design view title whenever a
 * document's dirty state changes.
 */
using System;
using System.Collections.Generic;
using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.PropertyEditing;

using Pridaren.Dom.Editors;
using Pridaren.Dom;
using Pridaren.Editors.Plugins;
using System.Windows.Forms;

using Home.Core;
using Home.Editors;
using Home.Object;
using ChildEventArgs = Pridaren.Dom.ChildEventArgs;

namespace SceneEditor
{
    /// <summary>
    /// Project config editor.
    /// </summary>
    public class SceneConfigEditor : GameEditor
    {
        protected override bool Init(PluginDictionary plugins)
        {
            m_plugins = plugins;
            return base.Init(plugins);
        }

        public SceneConfigEditor(
            string exportFileExtension,
            string designFileExtension
            )
            : base(exportFileExtension, designFileExtension)
        {
        }

        /// <summary>
        /// Also accepts any object that can be adapted to IImportable; all other objects are judged
        /// by the base editor.
        /// </summary>
        protected override bool CanInsert(DomObject domObject)
        {
            if (domObject.CanCreateInterface<IImportable>())
                return true;
            else
                return base.CanInsert(domObject);
        }

        protected override DomObject Insert(DomObject domObject)
        {
            return base.Insert(domObject);
        }

        public override DomCollection CreateCollection(Uri uri, bool isNew)
        {
            // Collections are built by SceneDocument.CreateCollection; the uri is passed on but
            // isNew is ignored.
            return SceneDocument.CreateCollection(uri);
        }

        protected override DomDocument CreateDocument(DomCollection collection)
        {
            // Every document this editor creates is a SceneDocument, which hooks its read and
            // write checks in its constructor.
            SceneDocument result = new SceneDocument(collection, this);
            // Each dirty-state change refreshes the design view text, so its unsaved marker stays
            // current.
            result.DirtyChanged += new EventHandler(OnDocumentDirtyChanged);

            return result;
        }

        private void OnDocumentDirtyChanged(object sender, EventArgs e)
        {
            UpdateDesignViewText();
        }

        protected override void OnDocumentOpened(DomDocument document, bool read)
        {
            base.OnDocumentOpened(document, read);
        }

        private PluginDictionary m_plugins;
    }

    /// <summary>
    /// Thrown when a scene document's version does not match the editor's version.
    /// </summary>
    public class SceneDocumentVersionException : System.InvalidOperationException
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public SceneDocumentVersionException()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">The message to pass with the exception</param>
        /// <param name="document">The document where the exception occurred</param>
        /// <param name="version">The version of the document</param>
        /// <param name="result">the result of the version checking</param>
        public SceneDocumentVersionException(string message, SceneDocument document, string version, SceneDocument.VersionResult result)
            : base(message)
        {
            // The parameterless constructor leaves all three fields unset, so Document is null and
            // Result is kEarlierVersion, the first enum value.
            m_document = document;
            m_documentVersion = version;
            m_versionResult = result;
        }

        /// <summary>
        /// Getter for the Document that this exception belongs to
        /// </summary>
        public SceneDocument Document
        {
            get { return m_document; }
        }

        /// <summary>
        /// Getter for the path where this document resides
        /// </summary>
        public string DocumentPath
        {
            // Reads through the stored document, so it needs the constructor that takes a
            // document.
            get { return m_document.PathName; }
        }

        /// <summary>
        /// Getter for the current version of the document
        /// </summary>
        public string CurrentVersion
        {
            get { return m_documentVersion; }
        }

        /// <summary>
        /// Getter for the result of the version check
        /// </summary>
        public SceneDocument.VersionResult Result
        {
            get { return m_versionResult; }
        }

        private SceneDocument m_document;
        private string m_documentVersion;
        private SceneDocument.VersionResult m_versionResult;
    }

    public class SceneNotUnderProjectRootException : System.InvalidOperationException
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public SceneNotUnderProjectRootException()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">The message to pass with the exception</param>
        /// <param name="document">The document where the exception occurred</param>
        public SceneNotUnderProjectRootException(string message, SceneDocument document)
            : base(message)
        {
            // Document stays null when the parameterless constructor was used.
            m_document = document;
        }

        /// <summary>
        /// Getter for the Document that this exception belongs to
        /// </summary>
        public SceneDocument Document
        {
            get { return m_document; }
        }

        /// <summary>
        /// Getter for the path where this document resides
        /// </summary>
        public string DocumentPath
        {
            get { return m_document.PathName; }
        }

        private SceneDocument m_document;
    }

    /// <summary>
    /// Scene document whose reading, writing and child removal are hooked by the handlers below.
    /// </summary>
    public class SceneDocument : GameDocument
    {
        /// <summary>
        /// Result of CheckVersion. Every value except kCurrentVersion makes OnBeforeRead throw.
        /// </summary>
        public enum VersionResult
        {
            kEarlierVersion,
            kCurrentVersion,
            kLaterVersion,
            kInvalidResult,
        };

        public SceneDocument(DomCollection masterCollection, GameEditor editor)
            : base(masterCollection, editor)
        {
            // These handlers are attached once per document, so each read and write of this
            // instance goes through them.
            DocumentReading += new EventHandler(OnBeforeRead);
            DocumentRead += new EventHandler(OnAfterRead);
            DocumentWriting += new EventHandler(OnBeforeWrite);
        }

        public static new DomCollection CreateCollection(Uri uri)
        {
            // Builds the collection exactly as GameDocument does; the root lookup that follows
            // does not change the result.
            DomCollection collection = GameDocument.CreateCollection(uri);
            DomObject root = collection.RootDomObject;
            return collection;
        }

        /// <summary>
        /// The expected version string has the form "major.minor.revision"; each part is parsed
        /// again on every access.
        /// </summary>
        public String CurrentVersion { get { return Config.Instance.SceneVersion; } }
        /// <summary>
        /// For "2.5.1" this gives 2; a non-numeric part makes Int32.Parse throw FormatException,
        /// and fewer than three parts make the index throw.
        /// </summary>
        public int CurrentMajorVersion { get { return Int32.Parse(CurrentVersion.Split('.')[0]); } }
        public int CurrentMinorVersion { get { return Int32.Parse(CurrentVersion.Split('.')[1]); } }
        public int CurrentRevisionVersion { get { return Int32.Parse(CurrentVersion.Split('.')[2]); } }

        protected void OnBeforeRead(object sender, EventArgs e)
        {
            // A null or empty PathName skips the build folder check. Any other path outside the
            // build folder stops the read before the file is opened for its version.
            if ((PathName != null) && (PathName != "") && (!PathUtils.FileIsInBuildFolder(PathName)))
            {
                throw new SceneNotUnderProjectRootException("Path is not under Resource Root " + PathUtils.GetBuildFolder(), this);
            }

            string docVersion;
            // GetFileVersion opens the file at PathName itself, so a missing or malformed file
            // throws from here.
            VersionResult result = CheckVersion(out docVersion);

            // Every result other than kCurrentVersion throws, carrying the file's version string
            // and the result so callers can report it.
            switch (result)
            {
                case VersionResult.kEarlierVersion:
                    {
                        string t = "This scene file is from an earlier version of the editor, it must be updated before it can be loaded.";
                        throw new SceneDocumentVersionException(t, this, docVersion, result);
                    }
                case VersionResult.kLaterVersion:
                    {
                        string t = "This scene file is from an later version of the editor, you must upgrade your editor to load it.";
                        throw new SceneDocumentVersionException(t, this, docVersion, result);
                    }
                case VersionResult.kInvalidResult:
                    {
                        string t = "This file has an invalid version number.";
                        throw new SceneDocumentVersionException(t, this, docVersion, result);
                    }
                case VersionResult.kCurrentVersion:
                    break;
            };
        }

        protected void OnAfterRead(object sender, EventArgs e)
        {
            // Calls CreateInterface on each AmbientSound and then each SoundZone object after
            // load. The returned interfaces are discarded, so only any effect of creating them
            // remains.
            IList<DomObject> foundSounds = MasterCollection.FindType(SceneEditor.Sound.AmbientSound.Type);
            foreach (DomObject obj in foundSounds)
            {
                obj.CreateInterface<SceneEditor.Sound.AmbientSound>();
            }

            foundSounds = MasterCollection.FindType(SceneEditor.Sound.SoundZone.Type);
            foreach (DomObject obj in foundSounds)
            {
                obj.CreateInterface<SceneEditor.Sound.SoundZone>();
            }
        }

        protected void OnBeforeWrite(object sender, EventArgs e)
        {
            // Whatever schema the file was loaded with, it is saved with the schema registered
            // under LevelEditorApplication.SchemaNamespace.
            DomSchema schema = DomSchemaRegistry.GetSchema(LevelEditorApplication.SchemaNamespace);
            this.MasterCollection.Schema = schema;
        }

        protected override void OnChildRemoved(object sender, ChildEventArgs e)
        {
            // Only reacts to removals whose child type is named "subSoundZoneType" and that still
            // have a parent.
            if (((Pridaren.Dom.Internal.DomType)e.OldChild.Type).Name.Name == "subSoundZoneType" && e.Parent != null)
            {
                // See if this parent has no children left, it's now empty and should be removed.
                // We don't want to be deleting folders that sit directly on the root.
                System.Collections.Generic.IList<Pridaren.Dom.DomObject> children = e.Parent.GetChildren(e.OldChild.MetaElement);
                // Counts only the remaining children under the same meta element. For example, if
                // zone Z loses its last sub zone, Z is removed from its own parent; a Z with no
                // parent is kept.
                if (children.Count == 0 && e.Parent.Parent != null)
                    e.Parent.Parent.RemoveChild(e.Parent);
            }
        }

        private VersionResult CheckVersion(out string version)
        {
            // Exact string equality is tested before the null check, so a file version matching
            // CurrentVersion is current without parsing.
            version = GetFileVersion();
            if (CurrentVersion == version) return VersionResult.kCurrentVersion;
            if (version == null) return VersionResult.kInvalidResult;

            string[] splits = version.Split('.');
            if (splits.Length == 3)
            {
                int major = int.Parse(splits[0]);
                int minor = int.Parse(splits[1]);
                int rev = int.Parse(splits[2]);

                // Compares major, then minor, then revision. With current "2.5.1": "2.4.9" is
                // earlier (minor 4 < 5), "3.0.0" is later, and "2.5.0" is earlier.
                if (major < CurrentMajorVersion)
                    return VersionResult.kEarlierVersion;
                if (major > CurrentMajorVersion)
                    return VersionResult.kLaterVersion;
                if (minor < CurrentMinorVersion)
                    return VersionResult.kEarlierVersion;
                if (minor > CurrentMinorVersion)
                    return VersionResult.kLaterVersion;
                if (rev < CurrentRevisionVersion)
                    return VersionResult.kEarlierVersion;
                // Reached when the major and minor numbers are equal and the revision is not
                // lower, so it returns kLaterVersion; exact string matches were already returned
                // above.
                return VersionResult.kLaterVersion;
            }
            return VersionResult.kInvalidResult;
        }

        private string GetFileVersion()
        {
            // Loads the whole file just to read the root element's xmlns attribute; a null
            // resolver keeps DTDs and other external references from being fetched.
            System.Xml.XmlTextReader textReader = new System.Xml.XmlTextReader(PathName);
            textReader.XmlResolver = null;
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(textReader);
            string schemaNamespace = xmlDoc.DocumentElement.GetAttribute("xmlns");

            textReader.Close();
            textReader = null;
            xmlDoc = null;

            // The namespace "gap" is treated as scene version 0.1.0.
            if (schemaNamespace == "gap")
                return "0.1.0";

            // The scene editor schema namespace carries its version as underscore-separated
            // digits, so ".../1_2_3" yields "1.2.3". The match is case-insensitive and unanchored,
            // so text after the version is ignored. Any other namespace returns null, which
            // CheckVersion reports as kInvalidResult.
            string regexStr = @"http://home.soltaza.net/schema/sceneeditor/(?<version>\d+_\d+_\d+)";
            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(schemaNamespace, regexStr, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (m.Groups["version"].Success)
                return m.Groups["version"].Value.Replace('_', '.');

            return null;
        }
    }
}
