using Pridaren.Dom;
using System.Collections.Generic;
using System.Xml;
using Pridaren.Games.Editors;
using static ApplicationLocalisation;
using Home.Scene.Properties;
using Pridaren.Dom.Editors;
namespace Home.Scene.Interfaces
{
    /// <summary>
    /// Implementation that wraps internal DomObject for complexType named 'gameType'
    /// </summary>
    public partial class Game :
        DomObjectInterface, IGame
    {
        /// <summary>
        /// Registrar for meta-data</summary>
        [DomComplexType("gameType", XmlNamespace.Gap, Mandatory=true)]
        public static DomComplexType Type;
        /// <summary>
        /// Meta-data accessor</summary>
        [DomMetaAttribute("name", "gameType", XmlNamespace.Gap)]
        internal static DomMetaAttribute NameAttribute;
        /// <summary>
        /// Meta-data accessor</summary>
        [DomMetaAttribute("lanvalio_version", "gameType", XmlNamespace.Gap)]
        internal static DomMetaAttribute LanvalioVersionAttribute;
        /// <summary>
        /// Meta-data accessor</summary>
        [DomMetaElement("toc", "gameType", XmlNamespace.Gap)]
        internal static DomMetaElement TocElement;
        /// <summary>
        /// Meta-data accessor</summary>
        [DomMetaElement("gameObjectFolder", "gameType", XmlNamespace.Gap)]
        internal static DomMetaElement GameObjectFolderElement;
        /// <summary>
        /// Meta-data accessor</summary>
        [DomMetaElement("assetFolder", "gameType", XmlNamespace.Gap)]
        internal static DomMetaElement AssetFolderElement;
        /// <summary>
        /// Meta-data accessor</summary>
        [DomMetaElement("prefabFolder", "gameType", XmlNamespace.Gap)]
        internal static DomMetaElement PrefabFolderElement;
        /// <summary>
        /// Meta-data accessor</summary>
        [DomMetaElement("prototypeFolder", "gameType", XmlNamespace.Gap)]
        internal static DomMetaElement PrototypeFolderElement;
        /// <summary>
        /// Meta-data accessor</summary>
        [DomMetaElement("layers", "gameType", XmlNamespace.Gap)]
        internal static DomMetaElement LayerElement;
        /// <summary>
        /// Meta-data accessor</summary>
        [DomMetaElement("bookmarks", "gameType", XmlNamespace.Gap)]
        internal static DomMetaElement BookmarkElement;
        /// <summary>
        /// Meta-data accessor</summary>
        [DomMetaElement("grid", "gameType", XmlNamespace.Gap)]
        internal static DomMetaElement GridElement;
        /// <summary>
        /// Meta-data accessor</summary>
        [DomMetaElement("broadphaseExtentMin", "gameType", XmlNamespace.Gap)]
        internal static DomMetaElement BroadphaseMinElement;
        /// <summary>
        /// Meta-data accessor</summary>
        [DomMetaElement("broadphaseExtentMax", "gameType", XmlNamespace.Gap)]
        internal static DomMetaElement BroadphaseMaxElement;
        /// <summary>
        /// Meta-data accessor</summary>
        [DomMetaElement("lpid", "gameType", XmlNamespace.Gap)]
        internal static DomMetaElement LpidElement;
        /// <summary>
        /// Meta-data accessor</summary>
        [DomMetaElement("presence", "gameType", XmlNamespace.Gap)]
        internal static DomMetaElement PresenceElement;
        /// <summary>
        /// Meta-data accessor</summary>
        [DomMetaElement("sceneType", "gameType", XmlNamespace.Gap)]
        public static DomMetaElement SceneTypeElement;

        #region Child accessors
        /// <summary>
        /// Called after the internal DomObject has been attached to its DomNode parent.
        /// The interface implementation may override to perform additional initialization.</summary>
        protected override void OnAfterAttach()
        {
            // These children are created whenever a game is attached, so documents saved without
            // them still get broadphase extents, lpid and presence.
            this.InternalObject.GetOrCreateChild(BroadphaseMinElement);
            this.InternalObject.GetOrCreateChild(BroadphaseMaxElement);
            this.InternalObject.GetOrCreateChild(LpidElement);
            this.InternalObject.GetOrCreateChild(PresenceElement);

            // The base call runs after the children exist, so code running there sees a complete
            // game.
            base.OnAfterAttach();
        }
        #endregion

        /// <summary>
        /// Gets the folder from the table of contents</summary>
        /// <typeparam name="T">Type of folder to get</typeparam>
        /// <returns>Folder</returns>
        public T GetFolder<T>() where T : class, IDomObjectInterface
        {
            // Returns null when there is no TOC or when no entry resolves to a T.
            T folder = default(T);
            // get the toc
            DomObject toc = this.InternalObject.GetChild(TocElement);
            if (toc != null)
            {
                // get the toc entries
                IList<DomObject> entries = toc.GetChildren("entry");
                foreach (DomObject entry in entries)
                {
                    // get the location relative to application/data directory
                    DomUri location = entry.GetAttribute("location") as DomUri;
                    if (location != null)
                    {
                        // find the default body based
                        DomObject folderBody = location.Resolve();

                        // check if we found it
                        if (folderBody != null)
                        {
                            // The first entry whose target can be wrapped as T is returned; later
                            // entries of the same type are never reached.
                            folder = folderBody.CreateInterface<T>();
                            if (folder != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return folder;
        }

        /// <summary>
        /// Sets the folder in the table of contents</summary>
        /// <param name="folderName">Name of folder. ie 'assetFolder' or 'gameObjectFolder'</param>
        /// <param name="folderInterface">DomObject wrapper for body information</param>
        public void SetFolder(string folderName, IDomObjectInterface folderInterface)
        {
            // Throws on a null folder interface because InternalObject is read from it.
            CreateEntry(folderName, folderInterface.InternalObject);
        }

        /// <summary>Returns the ability to create sub document</summary>
        public bool CanCreateSubDocument
        {
            get { return true; }
        }

        /// <summary>Creates the sub document collection</summary>
        /// <param name="fileName">File name</param>
        /// <returns>Created DomCollection</returns>
        public DomCollection CreateSubDocumentCollection(string fileName)
        {
            // new Uri needs an absolute path; a relative file name throws UriFormatException.
            System.Uri uri = new System.Uri(fileName);
            XmlQualifiedName rootElementName = new XmlQualifiedName("game", XmlNamespace.Gap);
            DomCollection newDocument = new DomCollection(uri, rootElementName);

            string language = Localisation.CurrentLanguage;
            string defaultLanguage = "en-US";

            //Adds the required name, objects & folders to a new GAP file
            Game game = newDocument.RootDomObject.CreateInterface<Game>();
            game.Name = Localisation.GetPhrase("Game Document", language, defaultLanguage);

            IGameObjectFolder gameObjects = game.GetOrCreateChild<IGameObjectFolder>(GameObjectFolderElement);
            gameObjects.Name = Localisation.GetPhrase("Game Objects", language, defaultLanguage);
            gameObjects.Visible = true;
            // The TOC entry is named explicitly; GetFolder finds folders by target type, not by
            // this name.
            game.SetFolder("gameObjectFolder", gameObjects);

            game.GetOrCreateChild<Grid>(GridElement);

            // Assets, prototypes, layers and bookmarks point back at this document's folders, so
            // the sub-document shares them instead of copying them.
            game.SetFolder("assetFolder", this.GetFolder<IAssetFolder>());
            game.SetFolder("prototypeFolder", this.GetFolder<IPrototypeFolder>());
            game.SetFolder("rootLayer", this.GetFolder<ILayer>());
            // RootBookmark creates a bookmark folder in this document if there is none, so making
            // a sub-document may change this one.
            game.SetFolder("bookmarks", this.RootBookmark);



            return newDocument;
        }

        /// <summary>Gets or sets the name</summary>
        public string Name
        {
            get { return this.InternalObject.GetAttribute(NameAttribute) as string; }
            set { this.InternalObject.SetAttribute(NameAttribute, value); }
        }

        /// <summary>Gets or sets the LANVALIO version</summary>
        public string LanvalioVersion
        {
            get { return this.InternalObject.GetAttribute(LanvalioVersionAttribute) as string; }
            set { this.InternalObject.SetAttribute(LanvalioVersionAttribute, value); }
        }

        /// <summary>Gets grid object for application</summary>
        public IGrid GridObject
        {
            get
            {
                // get the grid object
                IGrid grid = GetChild<IGrid>(GridElement);

                return grid;
            }
        }

        /// <summary>Gets root bookmark</summary>
        public IBookmark RootBookmark
        {
            get
            {
                // The TOC is searched first so a bookmark folder stored elsewhere is still found.
                IBookmark bookmark = GetFolder<IBookmark>();
                if (bookmark == null)
                {
                    // The folder is created and registered on first access, so this getter never
                    // returns null.
                    bookmark = GetOrCreateChild<IBookmark>(BookmarkElement);
                    this.SetFolder("bookmarks", bookmark);
                }

                return bookmark;
            }
        }

        /// <summary>Creates a Locator that references the asset</summary>
        /// <param name="asset">asset to reference</param>
        /// <returns>Locator referencing the asset</returns>
        public ILocator CreateLocator(IAsset asset)
        {
            // create the locator
            DomObject locatorBody = new DomObject(Locator.Type);
            Locator locator = locatorBody.CreateInterface<Locator>();

            // rename the locator
            locator.Name = asset.Name + ApplicationLocalisation.Localisation.GetPhrase("locator");

            // add a reference to the asset
            DomObject objectRef = new DomObject(ObjectRef.Type);
            IDomObjectReference refObject = objectRef.CreateInterface<IDomObjectReference>();
            // The locator refers to the asset through a reference object instead of taking the
            // asset as a child, so the asset stays where it is.
            refObject.InternalReference = asset.InternalObject;

            // redirect accordingly
            locator.AssetRef = refObject;

            return locator;
        }

        /// <summary>Creates a GameObjectGroup</summary>
        /// <returns>GameObjectGroup</returns>
        public IGameObjectGroup CreateGroup()
        {
            // create the group
            DomObject groupBody = new DomObject(GameObjectGroup.Type);
            GameObjectGroup group = groupBody.CreateInterface<GameObjectGroup>();

            // rename the group
            group.Name = "group";

            return group;
        }

        /// <summary>
        /// Gets the children of this logical hierarchy node</summary>
        /// <returns>IEnumerable containing this logical hierarchy's node children</returns>
        public override IEnumerable<DomObject> GetChildren()
        {
            List<DomObject> children = new List<DomObject>();
            // Only game object and prefab folders are shown as children; assets, prototypes,
            // layers and bookmarks are reached through the TOC.
            children.AddRange(this.InternalObject.GetChildren("gameObjectFolder"));
            children.AddRange(this.InternalObject.GetChildren("prefabFolder"));
            return children;
        }

        #region IProject Members

        /// <summary>Gets file path of document</summary>
        public System.Uri FilePath
        {
            get
            {
                // Return the Collection's Uri.
                return this.Collection.Uri;
            }
        }

        #endregion

        /// <summary>Gets the collection object for this DomObject wrapper. Only works for root nodes.</summary>
        public DomCollection Collection
        {
            get { return this.InternalObject.Collection; }
        }

        /// <summary>Creates a collection with a blank GameDocument</summary>
        /// <param name="uri">location of uri where document will be saved</param>
        /// <returns>Blank DomCollection of GameDocument root</returns>
        public static DomCollection CreateCollection(System.Uri uri)
        {
            XmlQualifiedName rootElementName = new XmlQualifiedName("game", XmlNamespace.Gap);
            DomCollection newDocument = new DomCollection(uri, rootElementName);

            // must be loaded before we can access the interface.
            ApplicationLocalisation.Localisation.LoadLocalisationsFromResource(Home.Scene.Properties.Resources.localisation);

            string language = Localisation.CurrentLanguage;
            string defaultLanguage = "en-US";
            
            Game game = newDocument.RootDomObject.CreateInterface<Game>();
            // Each root folder below is created as a child and then given a TOC entry, because
            // GetFolder only finds folders listed in the TOC.
            game.Name = Localisation.GetPhrase("Scene", language, defaultLanguage); ;

            // game objects
            IGameObjectFolder gameObjects = game.GetOrCreateChild<IGameObjectFolder>(GameObjectFolderElement);
            gameObjects.Name = Localisation.GetPhrase("Game Objects", language, defaultLanguage);
            gameObjects.Visible = true;
            game.SetFolder("gameObjectFolder", gameObjects);

            // grid
            game.GetOrCreateChild<Grid>(GridElement);

            // assets
            IAssetFolder assets = game.GetOrCreateChild<IAssetFolder>(AssetFolderElement);
            assets.Name = Localisation.GetPhrase("Assets", language, defaultLanguage);
            game.SetFolder("assetFolder", assets);

            // prototypes
            PrototypeFolder prototypes = game.GetOrCreateChild<PrototypeFolder>(PrototypeFolderElement);
            prototypes.Name = Localisation.GetPhrase("Prototypes", language, defaultLanguage);
            game.SetFolder("prototypeFolder", prototypes);

            // root layer
            ILayer layers = game.GetOrCreateChild<ILayer>(LayerElement);
            layers.Name = Localisation.GetPhrase("Layers", language, defaultLanguage);
            layers.Visible = true;
            // The layers child is registered under the entry name "rootLayer", not its element
            // name "layers".
            game.SetFolder("rootLayer", layers);

            // root bookmark
            IBookmark bookmarks = game.GetOrCreateChild<IBookmark>(BookmarkElement);
            bookmarks.Name = Localisation.GetPhrase("Bookmarks", language, defaultLanguage);
            game.SetFolder("bookmarks", bookmarks);

            return newDocument;
        }
        /// <summary>
        /// Creates entry in the TOC</summary>
        /// <param name="entryName">Name of entry. ie. 'assetFolder'</param>
        /// <param name="location">Target folder of entry</param>
        private void CreateEntry(string entryName, DomObject location)
        {
            DomObject entry = null;
            DomObject toc = this.InternalObject.GetOrCreateChild(TocElement);
            IList<DomObject> entries = toc.GetChildren("entry");
            // The loop does not stop at the first match, so if names repeat the last matching
            // entry is the one reused.
            foreach (DomObject existingEntry in entries)
            {
                string existingName = existingEntry.GetAttribute("name") as string;
                if (existingName == entryName)
                {
                    entry = existingEntry;
                }
            }

            // create this entry if it does not exist
            if (entry == null)
            {
                // A new entry is created only when no entry has this name, so calling SetFolder
                // again with the same name moves the location instead of adding a duplicate.
                entry = toc.CreateChild("entry");
                entry.SetAttribute("name", entryName);
                toc.AddChild("entry", entry);
            }

            // reset the new location
            DomUri newLocationUri = new DomUri(location);
            // The location is replaced each time, so the entry always points to the most recent
            // folder passed in.
            entry.SetAttribute("location", newLocationUri);
        }
    }
}
