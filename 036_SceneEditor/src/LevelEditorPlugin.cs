/*
 * Sets up the scene editor when the plugin host initializes it. It fetches the image, game-editor
 * and asset-lister plugins, and adds thumbnail resolvers when a thumbnail service is present. It
 * then binds DOM interface types to schema node types. A plain registration ties a wrapper to its
 * own node type, while a Render* registration attaches a rendering adapter to an existing node
 * type, so several kinds of node can share one renderer. Finally it registers a geometry display
 * proxy and prunes each collection the DOM repository inserts, and the base Init runs only after
 * all of this.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using Belravel.Atf;
using Belravel.Atf.Applications;

using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Rendering;
using Pridaren.Editors.Services;
using Pridaren.Editors.Plugins;
using Pridaren.Games.Editors;
using Pridaren.Editors;

using SceneEditor.Elements;
using SceneEditor.Graphics;
using SceneEditor.Settings;
using SceneEditor.Sound;
using Pridaren.Games.Editors.DisplayProxies;
using Belravel.Atf.Controls.PropertyEditing;

namespace SceneEditor
{
    /// <summary>
    /// Application plugin whose work is done in Init; the three plugin references it keeps are
    /// looked up there.
    /// </summary>
    public class LevelEditorPlugin : ApplicationPlugin
    {
        /// <summary>
        /// All registrations below run before base.Init is called, and this method's return value
        /// is whatever base.Init returns.
        /// </summary>
        protected override bool Init(PluginDictionary plugins)
        {
            m_imageService = plugins.GetPlugin<IImageService>();
            m_editor = plugins.GetPlugin<GameEditor>();
            m_assetLister = plugins.GetPlugin<AssetLister>();
            
            // The thumbnail service is optional: without it no resolvers are added and the rest of
            // Init still runs.
            ThumbnailService thumbnails = plugins.GetPlugin<ThumbnailService>();
            if (thumbnails != null)
            {
                thumbnails.RegisterResolver(new ImageThumbnailResolver());
                // Maps the mdl extension to atgi for thumbnails, matching the way MdlXmlPersister
                // remaps .mdl references to .atgi files.
                thumbnails.RegisterResolver(new MappedThumbnailResolver("mdl", "atgi"));
                thumbnails.RegisterResolver(new FileThumbnailResolver());
                thumbnails.RegisterResolver(new Pridaren.Games.Editors.DdsThumbnailResolver());
            }

            //
            // Register DomNode interfaces
            //
            DomInterfaceRegistry.RegisterInterface<Model>();
            DomInterfaceRegistry.RegisterInterface<Entity>();
            DomInterfaceRegistry.RegisterInterface<SceneSettings>();
            DomInterfaceRegistry.RegisterInterface<AgeRatingSettings>();

            DomInterfaceRegistry.RegisterInterface<RectangleRegion>();
            // Render* registrations take an explicit node type: RenderRectangleRegion is attached
            // to the rectangle region's node type rather than to a type of its own.
            DomInterfaceRegistry.RegisterInterface<RenderRectangleRegion>(RectangleRegion.Type);
            DomInterfaceRegistry.RegisterInterface<CircleRegion>();
            DomInterfaceRegistry.RegisterInterface<RenderCircleRegion>(CircleRegion.Type);
            DomInterfaceRegistry.RegisterInterface<Npc>();
            DomInterfaceRegistry.RegisterInterface<HomeCamera>(); //DomNode map cameraType <-> HomeCamera
            DomInterfaceRegistry.RegisterInterface<HomeCameraLookAt>();
            DomInterfaceRegistry.RegisterInterface<HubGame>(); // DomNode map hubGameType <-> HubGame
            DomInterfaceRegistry.RegisterInterface<BowlingGame>(); // DomNode map bowlingGameType <-> BowlingGame
            DomInterfaceRegistry.RegisterInterface<ArcadeGame>(); // DomNode map arcadeGameType <-> ArcadeGame
            DomInterfaceRegistry.RegisterInterface<SitDownGame>(); // DomNode map sitdownGameType <-> SitDownGame
            DomInterfaceRegistry.RegisterInterface<PoolGame>(); // DomNode map poolGameType <-> PoolGame
            DomInterfaceRegistry.RegisterInterface<ChessGame>(); // DomNode map chessGameType <-> ChessGame
            DomInterfaceRegistry.RegisterInterface<DraughtsGame>(); // DomNode map draughtsGameType <-> DraughtsGame
            // One RenderHubGame adapter is bound to five game node types (bowling, pool, chess,
            // draughts and arcade), so they all render through the same code; HubGame and
            // SitDownGame get no renderer in this method.
            DomInterfaceRegistry.RegisterInterface<RenderHubGame>(BowlingGame.Type);
            DomInterfaceRegistry.RegisterInterface<RenderHubGame>(PoolGame.Type);
            DomInterfaceRegistry.RegisterInterface<RenderHubGame>(ChessGame.Type);
            DomInterfaceRegistry.RegisterInterface<RenderHubGame>(DraughtsGame.Type);
            DomInterfaceRegistry.RegisterInterface<RenderHubGame>(ArcadeGame.Type);
            DomInterfaceRegistry.RegisterInterface<LuaGame>(); // DomNode map luaGameType <-> LuaGame
            DomInterfaceRegistry.RegisterInterface<RenderLuaGame>(LuaGame.Type);
            DomInterfaceRegistry.RegisterInterface<SoundUriAsset>();
            DomInterfaceRegistry.RegisterInterface<ScriptedAsset>();
            // Sound Section DomNode map interfaces
            DomInterfaceRegistry.RegisterInterface<AmbientSound>();
            DomInterfaceRegistry.RegisterInterface<PointSound>();
            DomInterfaceRegistry.RegisterInterface<SpherePointSound>();
            DomInterfaceRegistry.RegisterInterface<CubePointSound>();
            DomInterfaceRegistry.RegisterInterface<ConePointSound>();
            DomInterfaceRegistry.RegisterInterface<CylinderPointSound>();

            // Sound Emitter
            DomInterfaceRegistry.RegisterInterface<SoundEmitter>();

            DomInterfaceRegistry.RegisterInterface<SoundZone>();
            DomInterfaceRegistry.RegisterInterface<SubSoundZone>();
            DomInterfaceRegistry.RegisterInterface<RenderSoundZone>(SubSoundZone.Type);
            DomInterfaceRegistry.RegisterInterface<SoundPortal>();
            DomInterfaceRegistry.RegisterInterface<RenderSoundPortal>(SoundPortal.Type);

            // Dependency properties for non-inherited types
            DomInterfaceRegistry.RegisterInterface<RenderPointSound>(PointSound.Type);
            // The four emitter types have no wrapper class here, so they are looked up by
            // qualified name in LevelEditorApplication.SchemaNamespace; these lookups depend on
            // that schema already being in DomSchemaRegistry when Init runs.
            DomInterfaceRegistry.RegisterInterface<RenderPointSound>(DomSchemaRegistry.GetComplexType(new XmlQualifiedName("sphereEmitterType", LevelEditorApplication.SchemaNamespace)));
            DomInterfaceRegistry.RegisterInterface<RenderPointSound>(DomSchemaRegistry.GetComplexType(new XmlQualifiedName("cubeEmitterType", LevelEditorApplication.SchemaNamespace)));
            DomInterfaceRegistry.RegisterInterface<RenderPointSound>(DomSchemaRegistry.GetComplexType(new XmlQualifiedName("coneEmitterType", LevelEditorApplication.SchemaNamespace)));
            DomInterfaceRegistry.RegisterInterface<RenderPointSound>(DomSchemaRegistry.GetComplexType(new XmlQualifiedName("cylinderEmitterType", LevelEditorApplication.SchemaNamespace)));

            DomInterfaceRegistry.RegisterInterface<SoundBank>();
            
            // Nodes that look like models but aren't actual models.
            DomInterfaceRegistry.RegisterInterface<Seat>();
            // Seat and EmbeddedObject nodes reuse RenderModel, so they draw like models while
            // keeping their own wrapper types.
            DomInterfaceRegistry.RegisterInterface<RenderModel>(Seat.Type);

            DomInterfaceRegistry.RegisterInterface<VideoScreen>();
            DomInterfaceRegistry.RegisterInterface<ScreenDataRef>();
            DomInterfaceRegistry.RegisterInterface<RenderVideoScreen>(VideoScreen.Type);

            DomInterfaceRegistry.RegisterInterface<ClubBulletinScreen>();
            DomInterfaceRegistry.RegisterInterface<RenderClubBulletinScreen>(ClubBulletinScreen.Type);

            DomInterfaceRegistry.RegisterInterface<ParticleEffect>();
            DomInterfaceRegistry.RegisterInterface<RenderParticleEffect>(ParticleEffect.Type);

            DomInterfaceRegistry.RegisterInterface<PictureHook>();
            DomInterfaceRegistry.RegisterInterface<EmbeddedObject>();
            DomInterfaceRegistry.RegisterInterface<Light>();
            DomInterfaceRegistry.RegisterInterface<RenderModel>(EmbeddedObject.Type);
            DomInterfaceRegistry.RegisterInterface<Prop>();
            DomInterfaceRegistry.RegisterInterface<TriggerVolume>();

            // Ties the proxy shape name "geometry" to DisplayProxyGeometry, so a display proxy
            // that asks for that shape gets that class.
            DisplayProxyShapeFactory.RegisterProxyShape("geometry", typeof(DisplayProxyGeometry));

            // Subscribed once per Init call; each collection inserted into the DOM repository
            // afterwards is passed to the handler below.
            DomEditor.Repository.CollectionInserted += new EventHandler<CollectionEventArgs>(LevelEditorPlugin_CollectionInserted);

            return base.Init(plugins); // call last to call Init on aggregated plugins
        }

        /// <summary>
        /// Runs CollectionUtilities.PruneCollection on the newly inserted collection as soon as the
        /// repository reports it.
        /// </summary>
        private void LevelEditorPlugin_CollectionInserted(object sender, CollectionEventArgs e)
        {
            CollectionUtilities.PruneCollection(e.NewCollection);
        }

        private GameEditor m_editor;
        private IImageService m_imageService;
        private AssetLister m_assetLister;
    }
}
