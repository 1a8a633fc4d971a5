/*
 * Sets up the scene editor and guards its edits. GameEditor is a document editor plugin. Its Init
 * registers DOM interfaces, content types for image and geometry extensions, display proxy shapes
 * and palette entries, while RegisterPersisters maps scene, scene project and "mdl" extensions to
 * persisters, and GameDocument builds each collection and document. GameObjectUtils resets a game
 * object's transform parts and combines translate, rotate and scale into one matrix. GameValidator
 * rejects DOM transactions: transform edits or deletions that the current "Audio Mode" forbids,
 * children a parent's schema annotation excludes, removal of the game root or its folders, and
 * removal of a prefab override from inside another.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using Belravel.Atf;
using Belravel.Atf.Applications;

using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Internal;
using Pridaren.Dom.Rendering;
using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;
using Pridaren.Games.Editors;
using Pridaren.Games.Editors.DisplayProxies;
using Pridaren.Games.Editors.Linears;
using Pridaren.Games.Viewers;

using Home.Profile;
using Home.Editors;
using Home.Object;
using Home.Scene;
using Home.Scene.Interfaces;

using SceneEditor.Graphics;
using SceneEditor.Internal;
using SceneEditor.Modes;

namespace SceneEditor
{
    /// <summary>
    /// Editor plugin for one open scene project at a time, opened through the design file extension
    /// only.
    /// </summary>
    public class GameEditor : DomDocumentEditor
    {
        /// <summary>
        /// Namespace looked up in DomSchemaRegistry at the start of RegisterInterfaces.
        /// </summary>
        public const string SchemaNamespace = "gap";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="exportFileExtension">Extension used for export data</param>
        /// <param name="designFileExtension">Extension used for design data</param>
        public GameEditor(string exportFileExtension, string designFileExtension)
        {
            // The export extension is only stored and exposed through ExportFileExtension; only
            // the design extension reaches the document client info below.
            m_exportFileExtension = exportFileExtension;
            m_designFileExtension = designFileExtension;

            // Built once here and returned unchanged by EditorInfo; MultiDocument false means the
            // editor holds one document at a time.
            m_editorInfo = new DocumentClientInfo();
            m_editorInfo.Extensions = new[] { m_designFileExtension };
            m_editorInfo.MultiDocument = false;
            m_editorInfo.NewIconName = StandardIcon.Document;
            m_editorInfo.OpenIconName = StandardIcon.Folder;
            m_editorInfo.FileType = ApplicationLocalisation.Instance.GetPhrase("Scene Project");
        }

        public string ExportFileExtension { get { return m_exportFileExtension; } }
        public string DesignFileExtension { get { return m_designFileExtension; } }

        /// <summary>
        /// Registration happens only when the base initialisation succeeds; on failure this returns
        /// false and none of the interfaces, content types, proxy shapes or palette types are
        /// registered.
        /// </summary>
        protected override bool Init(PluginDictionary plugins)
        {
            if (base.Init(plugins))
            {
                RegisterInterfaces();
                RegisterAssetTypes(plugins);
                RegisterProxyShapes();
                // Palette work is optional: with no DomPalette plugin, neither palette
                // registration nor renderable asset info population runs, for game objects or
                // prefabs.
                DomPalette domPalette = plugins.TryGetPlugin<DomPalette>();
                if (domPalette != null)
                {
                    // Every complex type derived from the game object type goes on the palette and
                    // gets its renderable asset info filled in.
                    DomComplexType[] gameObjectTypes = DomSchemaRegistry.GetComplexTypes(Home.Scene.Interfaces.GameObject.Type);
                    domPalette.RegisterTypes(gameObjectTypes);
                    foreach (DomComplexType goType in gameObjectTypes)
                        Home.Scene.Interfaces.GameObject.PopulateRenderableAssetInfo(goType);

                    // Prefab types get renderable asset info too, but are not added to the
                    // palette.
                    DomComplexType[] prefabTypes = DomSchemaRegistry.GetComplexTypes(Home.Scene.Interfaces.Prefab.Type);
                    foreach (DomComplexType goType in prefabTypes)
                        Home.Scene.Interfaces.GameObject.PopulateRenderableAssetInfo(goType);
                }
                return true;
            }
            return false;
        }

        protected override void RegisterPersisters()
        {
            // Persisters are keyed by extension without its leading dot, matching the bare "mdl"
            // below; an extension such as ".abc" becomes "abc".
            string projectExtension = SceneConverter.SceneProjectExtension.TrimStart('.');
            string sceneExtension = SceneConverter.SceneExtension.TrimStart('.');
            DomPersister.RegisterPersister(new ScenePersister(sceneExtension));
            // Scene files and scene project files share the same persister class, differing only
            // in the extension each instance is registered for.
            DomPersister.RegisterPersister(new ScenePersister(projectExtension));
            DomPersister.RegisterPersister(new MdlXmlPersister("mdl"));
        }

        public override DocumentClientInfo EditorInfo
        {
            get { return m_editorInfo; }
        }

        /// <summary>
        /// The isNew flag is ignored; new and loaded collections are both built from the uri by
        /// GameDocument.
        /// </summary>
        public override DomCollection CreateCollection(Uri uri, bool isNew)
        {
            return GameDocument.CreateCollection(uri);
        }

        /// <summary>
        /// Asks the DesignView plugin to refresh its control text; does nothing when the plugin
        /// lookup yields null.
        /// </summary>
        internal void UpdateDesignViewText()
        {
            Pridaren.Games.Editors.DesignView designView = Plugins.GetPlugin<Pridaren.Games.Editors.DesignView>();
            if (designView != null)
                designView.SetControlText();
        }

        protected override DomDocument CreateDocument(DomCollection collection)
        {
            // The document is given this editor, so it can reach the editor that created it.
            DomDocument document = new GameDocument(collection, this);
            return document;
        }

        protected override void OnDocumentClosed(DomDocument document)
        {
            // Clears the shared DomEditor repository whenever any document closes, whichever
            // document it was.
            Pridaren.Dom.Editors.DomEditor.Repository.Clear();
        }

        protected override Type DocumentType
        {
            get { return typeof(GameDocument); }
        }

        /// <param name="e">DomCollectionEventArgs; newCollection must not be null and must have a valid root DomObject</param>
        protected override void OnCollectionInserted(object sender, CollectionEventArgs e)
        {
            // the dom editor can handle new collections that have the appropriate interface
            //  if the new documents are not loaded via this editor, then the namer is not set up properly
            //  this fixes those cases.
            IGame game = e.NewCollection.RootDomObject.CreateInterface<IGame>();
            // Collections whose root cannot supply IGame keep whatever namer they already had.
            if (game != null)
            {
                e.NewCollection.Namer = new DomUniqueNamer();
            }
        }

        /// <summary>
        /// Registers the DomObject interfaces used by this plugin.</summary>
        private void RegisterInterfaces()
        {
            var schema = DomSchemaRegistry.GetSchema(SchemaNamespace);

            // Calls without a type argument register the interface on its own; calls with a schema
            // type attach the interface to that type, so one interface can be added to several
            // types, as BoundingBoxConstraint is below.
            DomInterfaceRegistry.RegisterInterface<Home.Scene.Interfaces.Game>();
            DomInterfaceRegistry.RegisterInterface<Home.Scene.Interfaces.Asset>();
            DomInterfaceRegistry.RegisterInterface<Home.Scene.Interfaces.AssetFolder>();
            DomInterfaceRegistry.RegisterInterface<SceneAssetFolder>();
            DomInterfaceRegistry.RegisterInterface<Home.Scene.Interfaces.GameObject>();
            DomInterfaceRegistry.RegisterInterface<Home.Scene.Interfaces.ObjectRef>();
            DomInterfaceRegistry.RegisterInterface<Home.Scene.Interfaces.FolderRef>();
            DomInterfaceRegistry.RegisterInterface<Home.Scene.Interfaces.Locator>();
            DomInterfaceRegistry.RegisterInterface<Home.Scene.Interfaces.GameObjectFolder>();
            DomInterfaceRegistry.RegisterInterface<Home.Scene.Interfaces.GameObjectGroup>();
            DomInterfaceRegistry.RegisterInterface<Home.Scene.Interfaces.Grid>();
            DomInterfaceRegistry.RegisterInterface<Home.Scene.Interfaces.Prefab>();
            DomInterfaceRegistry.RegisterInterface<Home.Scene.Interfaces.PrefabFolder>();
            DomInterfaceRegistry.RegisterInterface<Home.Scene.Interfaces.PrefabInstance>();
            DomInterfaceRegistry.RegisterInterface<Home.Scene.Interfaces.PrefabOverride>();
            // Registered after PrefabInstance itself, attaching the property editor interface to
            // prefab instance objects.
            DomInterfaceRegistry.RegisterInterface<Pridaren.Dom.Editors.PrefabInstanceProperties>(Home.Scene.Interfaces.PrefabInstance.Type);

            DomInterfaceRegistry.RegisterInterface<Home.Scene.Interfaces.PrototypeFolder>();
            DomInterfaceRegistry.RegisterInterface<Home.Scene.Interfaces.PrototypeCategory>();

            DomInterfaceRegistry.RegisterInterface<Home.Scene.Interfaces.Layer>();
            DomInterfaceRegistry.RegisterInterface<Home.Scene.Interfaces.Bookmark>();
            DomInterfaceRegistry.RegisterInterface<Home.Scene.Interfaces.GameObjectProperties>(Home.Scene.Interfaces.GameObject.Type);

            // Game objects, game-object folders and folder refs share bounding box constraints and
            // render names; the transform constraint is attached to game objects only.
            DomInterfaceRegistry.RegisterInterface<TransformConstraint>(Home.Scene.Interfaces.GameObject.Type);
            DomInterfaceRegistry.RegisterInterface<BoundingBoxConstraint>(Home.Scene.Interfaces.GameObject.Type);
            DomInterfaceRegistry.RegisterInterface<BoundingBoxConstraint>(Home.Scene.Interfaces.GameObjectFolder.Type);
            DomInterfaceRegistry.RegisterInterface<BoundingBoxConstraint>(Home.Scene.Interfaces.FolderRef.Type);
            DomInterfaceRegistry.RegisterInterface<RenderNameable>(Home.Scene.Interfaces.GameObject.Type);
            DomInterfaceRegistry.RegisterInterface<RenderNameable>(Home.Scene.Interfaces.GameObjectFolder.Type);
            DomInterfaceRegistry.RegisterInterface<RenderNameable>(Home.Scene.Interfaces.FolderRef.Type);

            // Rotate pivot, transform, display proxy and the four manipulators are attached to
            // game objects alone, while CullBoundable goes only to folders and folder refs.
            DomInterfaceRegistry.RegisterInterface<RenderRotatePivot>(Home.Scene.Interfaces.GameObject.Type);
            DomInterfaceRegistry.RegisterInterface<RenderBoundable>(Home.Scene.Interfaces.GameObject.Type);
            DomInterfaceRegistry.RegisterInterface<RenderBoundable>(Home.Scene.Interfaces.GameObjectFolder.Type);
            DomInterfaceRegistry.RegisterInterface<RenderBoundable>(Home.Scene.Interfaces.FolderRef.Type);
            DomInterfaceRegistry.RegisterInterface<RenderTransform>(Home.Scene.Interfaces.GameObject.Type);
            DomInterfaceRegistry.RegisterInterface<CullBoundable>(Home.Scene.Interfaces.GameObjectFolder.Type);
            DomInterfaceRegistry.RegisterInterface<CullBoundable>(Home.Scene.Interfaces.FolderRef.Type);
            DomInterfaceRegistry.RegisterInterface<DisplayProxy>(Home.Scene.Interfaces.GameObject.Type);
            DomInterfaceRegistry.RegisterInterface<TranslateManipulator>(Home.Scene.Interfaces.GameObject.Type);
            DomInterfaceRegistry.RegisterInterface<LockableRotateManipulator>(Home.Scene.Interfaces.GameObject.Type);
            DomInterfaceRegistry.RegisterInterface<ScaleManipulator>(Home.Scene.Interfaces.GameObject.Type);
            DomInterfaceRegistry.RegisterInterface<TranslatePivotManipulator>(Home.Scene.Interfaces.GameObject.Type);

            // Control points get transform rendering and a translate manipulator; polylines
            // instead get a point-insert manipulator and a constraint that invalidates the linear.
            DomInterfaceRegistry.RegisterInterface<Home.Scene.Interfaces.ControlPoint>();
            DomInterfaceRegistry.RegisterInterface<RenderTransform>(Home.Scene.Interfaces.ControlPoint.Type);
            DomInterfaceRegistry.RegisterInterface<Home.Scene.Interfaces.PolyLine>();
            DomInterfaceRegistry.RegisterInterface<TranslateManipulator>(Home.Scene.Interfaces.ControlPoint.Type);
            DomInterfaceRegistry.RegisterInterface<InsertPointManipulator>(Home.Scene.Interfaces.PolyLine.Type);
            DomInterfaceRegistry.RegisterInterface<InvalidateLinearConstraint>(Home.Scene.Interfaces.PolyLine.Type);

            // Video screens and club bulletin screens each get their own properties interface plus
            // the same point translate and scale manipulators; embedded objects get only their
            // properties interface.
            DomInterfaceRegistry.RegisterInterface<VideoScreen>();
            DomInterfaceRegistry.RegisterInterface<VideoScreenProperties>(VideoScreen.Type);
            DomInterfaceRegistry.RegisterInterface<TranslatePointManipulator>(VideoScreen.Type);
            DomInterfaceRegistry.RegisterInterface<ScalePointManipulator>(VideoScreen.Type);

            DomInterfaceRegistry.RegisterInterface<EmbeddedObject>();
            DomInterfaceRegistry.RegisterInterface<EmbeddedObjectProperties>(EmbeddedObject.Type);

            DomInterfaceRegistry.RegisterInterface<ClubBulletinScreen>();
            DomInterfaceRegistry.RegisterInterface<ClubBulletinScreenProperties>(ClubBulletinScreen.Type);
            DomInterfaceRegistry.RegisterInterface<TranslatePointManipulator>(ClubBulletinScreen.Type);
            DomInterfaceRegistry.RegisterInterface<ScalePointManipulator>(ClubBulletinScreen.Type);
        }

        /// <summary>
        /// Skipped entirely when no ContentTypeService plugin is present. Extensions are given
        /// without a dot, and spelling variants such as "tif"/"tiff" and "jpg"/"jpeg" are each
        /// listed, so both spellings map to "image".
        /// </summary>
        private static void RegisterAssetTypes(PluginDictionary plugins)
        {
            ContentTypeService contentTypeService = plugins.TryGetPlugin<ContentTypeService>();
            if (contentTypeService != null)
            {
                contentTypeService.SetContentType("bmp", "image");
                contentTypeService.SetContentType("tif", "image");
                contentTypeService.SetContentType("tiff", "image");
                contentTypeService.SetContentType("png", "image");
                contentTypeService.SetContentType("gif", "image");
                contentTypeService.SetContentType("dds", "image");
                contentTypeService.SetContentType("jpg", "image");
                contentTypeService.SetContentType("jpeg", "image");
                contentTypeService.SetContentType("atgi", "geometry");
            }
        }

        private void RegisterProxyShapes()
        {
            // Shape names map to proxy classes; "box" and "cube" both map to DisplayProxyCube, so
            // either name yields the same shape.
            DisplayProxyShapeFactory.RegisterProxyShape("cube", typeof(DisplayProxyCube));
            DisplayProxyShapeFactory.RegisterProxyShape("sphere", typeof(DisplayProxySphere));
            DisplayProxyShapeFactory.RegisterProxyShape("cone", typeof(DisplayProxyCone));
            DisplayProxyShapeFactory.RegisterProxyShape("cylinder", typeof(DisplayProxyCylinder));
            DisplayProxyShapeFactory.RegisterProxyShape("billboard", typeof(DisplayProxyBillboard));
            DisplayProxyShapeFactory.RegisterProxyShape("box", typeof(DisplayProxyCube));
        }
        
        /// <summary>
        /// Stored at construction and never changed.
        /// </summary>
        private readonly string m_designFileExtension; // extension for file used by DesignView.
        private readonly string m_exportFileExtension; // extension for export file.
        /// <summary>
        /// Filled once in the constructor; EditorInfo returns this same instance each time.
        /// </summary>
        private DocumentClientInfo m_editorInfo;
    }

    /// <summary>
    /// Static helpers that reset individual transform parts of a game object and compose a
    /// transform matrix.
    /// </summary>
    class GameObjectUtils
    {
        /// <summary>
        /// Resets translation, rotation, both pivots and both pivot translations to
        /// default-constructed vectors, and sets scale to one on each axis.
        /// </summary>
        public static void Initialise(GameObject go)
        {
            InitTranslate(go);
            InitRotate(go);
            InitScale(go);
            InitRotatePivot(go);
            InitRotatePivotTranslation(go);
            InitScalePivot(go);
            InitScalePivotTranslation(go);
            // transformation and bounding box are left uninitialised as the bounds need to be updated by the renderer which may not be ready at this point.
        }
        public static void InitTransformation(GameObject go)
        {
            // This uses the matrix's default construction. Callers decide when to call it, because
            // Initialise does not.
            go.Transform = new Belravel.Atf.VectorMath.Matrix4F();
        }

        /// <summary>
        /// Each Init helper below sets exactly one property, so a caller can reset one part without
        /// touching the others.
        /// </summary>
        public static void InitTranslate(GameObject go)
        {
            go.Translation = new Belravel.Atf.VectorMath.Vec3F();
        }
        public static void InitRotate(GameObject go)
        {
            go.Rotation = new Belravel.Atf.VectorMath.Vec3F();
        }
        public static void InitScale(GameObject go)
        {
            // Scale uses 1 on every axis rather than the default vector, so a freshly initialised
            // object keeps its size.
            go.Scale = new Belravel.Atf.VectorMath.Vec3F(1, 1, 1);
        }

        public static void InitRotatePivot(GameObject go)
        {
            go.RotatePivot = new Belravel.Atf.VectorMath.Vec3F();
        }
        public static void InitRotatePivotTranslation(GameObject go)
        {
            go.RotatePivotTranslation = new Belravel.Atf.VectorMath.Vec3F();
        }

        public static void InitScalePivot(GameObject go)
        {
            go.ScalePivot = new Belravel.Atf.VectorMath.Vec3F();
        }
        public static void InitScalePivotTranslation(GameObject go)
        {
            go.ScalePivotTranslation = new Belravel.Atf.VectorMath.Vec3F();
        }

        /// <summary>
        /// Not called by Initialise; a caller must invoke it separately, for the reason given in
        /// Initialise.
        /// </summary>
        public static void InitBoundingBox(GameObject go)
        {
            go.BoundingBox = new Belravel.Atf.VectorMath.Box();
        }
        /// <summary>
        /// Builds the matrix as sca times (rot times tran) using Matrix4F.Multiply. The angles in
        /// rotate go straight to RotX, RotY and RotZ.
        /// </summary>
        public static Belravel.Atf.VectorMath.Matrix4F BuildMatrix(Belravel.Atf.VectorMath.Vec3F translate, Belravel.Atf.VectorMath.Vec3F rotate, Belravel.Atf.VectorMath.Vec3F scale)
        {
            Belravel.Atf.VectorMath.Matrix4F result = new Belravel.Atf.VectorMath.Matrix4F();

            Belravel.Atf.VectorMath.Matrix4F tran = new Belravel.Atf.VectorMath.Matrix4F();
            Belravel.Atf.VectorMath.Matrix4F rot = new Belravel.Atf.VectorMath.Matrix4F();
            Belravel.Atf.VectorMath.Matrix4F sca = new Belravel.Atf.VectorMath.Matrix4F();
            Belravel.Atf.VectorMath.Matrix4F temp = new Belravel.Atf.VectorMath.Matrix4F();

            tran.Set(translate);
            // Rotation is composed X, then Y, then Z, each step multiplying into rot via temp; an
            // angle exactly zero skips its step, so rotate (0, 0, 0) leaves rot as
            // default-constructed.
            if (rotate.X != 0)
                rot.RotX(rotate.X);
            if (rotate.Y != 0)
            {
                temp.RotY(rotate.Y);
                rot.Mul(rot, temp);
            }
            if (rotate.Z != 0)
            {
                temp.RotZ(rotate.Z);
                rot.Mul(rot, temp);
            }
            // Scale is a diagonal matrix; scale (2, 3, 4) puts 2, 3 and 4 on the first three
            // diagonal entries and 1 in the last.
            sca.Set(scale.X, 0, 0, 0,
                    0, scale.Y, 0, 0,
                    0, 0, scale.Z, 0,
                    0, 0, 0, 1);

            // The order matters: rot is multiplied with tran first, then sca is applied to that
            // product, and swapping the arguments changes the result.
            result = Belravel.Atf.VectorMath.Matrix4F.Multiply(rot, tran);
            result = Belravel.Atf.VectorMath.Matrix4F.Multiply(sca, result);

            return result;
        }
    }

    /// <summary>
    /// Plugin to validate DomTransactions</summary>
    public class GameValidator : DomValidator
    {
        /// <summary>
        /// Acts only when the current mode is named "Audio Mode" and the changing value is
        /// translate, rotate or scale. The value is itself a DOM object, so its parent is the
        /// owning object whose selectability is checked.
        /// </summary>
        protected override void OnValueChanging(ValueEventArgs e)
        {
            SceneEditorModePlugin modePlugin = LevelEditorApplication.Plugins.GetPlugin<SceneEditorModePlugin>();
            string currentModeName = modePlugin.CurrentMode.Name;
            string valueName = e.DomObject.MetaElement.Name;
            if (currentModeName == "Audio Mode" && (valueName == "translate" || valueName == "rotate" || valueName == "scale"))
            {
                // A value with no parent is let through; otherwise an owner the current mode
                // cannot select aborts the transaction, naming the owner's type in the message.
                if (e.DomObject.Parent != null && !modePlugin.CurrentMode.IsSelectable(e.DomObject.Parent))
                {
                    var objectType = e.DomObject.Parent.Type.Name.Name;
                    throw new InvalidTransactionException("Unable to " + valueName + " objects of type " + objectType + " in Audio mode");
                }
            }
        }

        /// <summary>
        /// Rejects an insert when the parent type carries a "sceneeditor.exclude" annotation,
        /// matched case-insensitively through ToLower, whose "name" attribute equals the new
        /// child's type name.
        /// </summary>
        protected override void OnChildInserting(ChildEventArgs e)
        {
            foreach (XmlNode sceneEditor in e.Parent.Type.Annotation)
            {
                if (sceneEditor.Name.ToLower() == "sceneeditor.exclude" && e.NewChild.Type.Name.Name == sceneEditor.Attributes["name"].Value)
                    throw new InvalidTransactionException(string.Format("Cannot add {0} under {1}", e.NewChild.Id, e.Parent.Id));
            }

            //If the thing we're inserting can be given a Light interface, create one
            if (e.NewChild.CanCreateInterface<Light>())
            {
                // Reached only after the exclusion loop passes, so rejected children never get a
                // Light interface.
                e.NewChild.CreateInterface<Light>();
            }
        }

        /// <summary>
        /// Checks run in order: game root and its direct children, then nested prefab overrides,
        /// then the Audio Mode rules.
        /// </summary>
        protected override void OnChildRemoving(ChildEventArgs e)
        {
            // Blocks removing the game root itself and any object directly under it, because
            // either the child or its parent supports IGame.
            if (e.OldChild.CanCreateInterface<IGame>() || e.Parent.CanCreateInterface<IGame>())
            {
                throw new InvalidTransactionException(ApplicationLocalisation.Instance.GetPhrase("Can't remove game or any of its folders"));
            }

            // Only blocks removing a prefab override whose parent is also a prefab override; a
            // top-level override can still be removed.
            if( e.OldChild.CanCreateInterface<IPrefabOverride>() && e.Parent.CanCreateInterface<IPrefabOverride>() )
            {
                throw new InvalidTransactionException("Can't delete prefab on instance.");
            }

            // Deletion rules beyond this point apply only while the current mode is named "Audio
            // Mode".
            string currentModeName = LevelEditorApplication.Plugins.GetPlugin<SceneEditorModePlugin>().CurrentMode.Name;
            if (currentModeName == "Audio Mode")
            {
                ValidateRemovingInAudioMode(e.OldChild);
            }
        }

        /// <summary>
        /// Returns normally when the deletion is allowed and throws InvalidTransactionException
        /// otherwise.
        /// </summary>
        private void ValidateRemovingInAudioMode(DomObject childToRemove)
        {
            // Layers may always be deleted in Audio Mode.
            if (childToRemove.CanCreateInterface<ILayer>())
            {
                return;
            }
            else if (childToRemove.CanCreateInterface<GameObjectGroup>())
            {
                var group = childToRemove.CreateInterface<GameObjectGroup>();
                // Each child of a group is checked recursively; an empty group passes. Any failing
                // child is rethrown as one group-level message, hiding the child's own message.
                foreach (DomObject child in group.GetChildren())
                {
                    try
                    {
                        ValidateRemovingInAudioMode(child);
                    }
                    catch (InvalidTransactionException)
                    {
                        throw new InvalidTransactionException("Cannot delete a group which contains a game object not editable in Audio mode");
                    }
                }
            }
            else
            {
                // The walk starts at the object itself, so its own IVisibleInMode is consulted
                // before any ancestor's.
                DomObject gameObject = childToRemove;
                // Climbs until an ancestor supporting IGame or the top is reached; if no
                // IVisibleInMode is found on the way, the deletion falls through to the throw
                // below.
                while (gameObject != null && !gameObject.CanCreateInterface<Pridaren.Games.Editors.IGame>())
                {
                    // When deleting a light keep going until we find the layer it is being deleted from.
                    if (gameObject.CanCreateInterface<IVisibleInMode>())
                    {
                        IVisibleInMode modeInfo = gameObject.CreateInterface<IVisibleInMode>();
                        // The nearest IVisibleInMode decides: "Audio Mode" allows the deletion,
                        // any other value stops the walk and leads to the throw.
                        if (modeInfo.VisibleInMode == "Audio Mode")
                            return;
                        else
                            break;
                    }
                    gameObject = gameObject.Parent;
                }

                // The error names the type. It prefers the "description" attribute of the type's
                // own "pridaren.dom.editors" annotation, and only falls back to the parent's
                // annotation when the type has none. The raw schema name is used when no
                // description is found.
                var objectType = childToRemove.Type.Name.Name;
                var annotation = childToRemove.Type.FindAnnotation("pridaren.dom.editors");
                if (annotation == null && childToRemove.Parent != null)
                    annotation = childToRemove.Parent.Type.FindAnnotation("pridaren.dom.editors");
                if (annotation != null)
                {
                    var typeName = annotation.Attributes["description"];
                    if (typeName != null) objectType = typeName.Value;
                    else
                        if (objectType == "videoScreenType") objectType = "Video Screen";
                }
                // Every non-layer, non-group object that is not visible in Audio Mode ends here,
                // with the type name chosen above.
                throw new InvalidTransactionException("Can't delete objects of type " + objectType + " in Audio mode");
            }
        }
    }
}
