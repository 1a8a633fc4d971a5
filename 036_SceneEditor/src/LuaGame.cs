/*
 * Game element whose game attribute is used both as a folder name under the build's MiniGames
 * directory and as an object uuid. A change to that attribute points the RenderLuaGame interface
 * at the folder's proxy.atgi, or at the shared default proxy when the folder is missing, and then
 * resolves the game name from the object definition. Initialise subscribes once to the design
 * view's selection, so the name is fetched again from the object manager whenever this element is
 * selected. Trigger children cannot be deleted, and the player slot count defaults to two on
 * attach.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace SceneEditor
{
    /// <summary>
    /// The schema Game type definition</summary>
    public class LuaGame : HubGame, SceneEditor.Internal.IProtectedChildren, SceneEditor.Elements.IInitialisable
    {
        #region Interface

        #region complex type

        /// <summary>
        /// The Type of this DomObject </summary>
        [Pridaren.Dom.DomComplexType("luaGameType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static Pridaren.Dom.DomComplexType Type;

        #endregion

        #region meta attributes

        [Pridaren.Dom.DomMetaAttribute("game", "luaGameType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static Pridaren.Dom.DomMetaAttribute GameId;
        [Pridaren.Dom.DomMetaAttribute("gameName", "luaGameType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static Pridaren.Dom.DomMetaAttribute GameName;

        #endregion

        #endregion // Interface

        #region methods

        /// <summary>
        /// Relative to the scene editor resources folder.
        /// </summary>
        private const string m_proxyPath = @"Atgi\LuaGame.atgi";
        /// <summary>
        /// Last proxy.atgi path built from the game folder; it is set even when that file does not
        /// exist.
        /// </summary>
        private string m_atgiFile;
        /// <summary>
        /// Guards Initialise so the selection handler is added at most once.
        /// </summary>
        private bool m_initialised = false;

        /// <summary>
        /// Resources folder plus the proxy path, converted to a Windows path and lowercased.
        /// </summary>
        public static string GetDefaultProxyPath()
        {
            string defaultPath = System.IO.Path.Combine(SceneEditor.PathUtilities.GetSceneEditorResources(), m_proxyPath);
            defaultPath = PathUtilities.ConvertToWindowsPath(defaultPath).ToLower();
            return defaultPath;
        }

        /// <summary>
        /// Repeated calls are harmless: only the first call subscribes, and only if the design view
        /// plugin is present.
        /// </summary>
        public void Initialise()
        {
            if (!m_initialised)
            {
                // monitor selection so we can update the editor when the uuid object is updated via the connection tool
                Pridaren.Games.Editors.DesignView designView = LevelEditorApplication.Plugins.GetPlugin<Pridaren.Games.Editors.DesignView>();
                if (designView != null)
                {
                    designView.Context.Selection.Changed += ContextSelectionChanged;
                }

                m_initialised = true;
            }
        }

        /// <summary>
        /// Called after the interface is attached to its internal DomObject.</summary>
        protected override void OnAfterAttach()
        {
            // Writes 2 only while the slot count still holds its default, leaving a value that is
            // already set untouched.
            InternalObject.SetAttributeIfDefault(HubGame.NumPlayerSlots, 2);
            base.OnAfterAttach();
        }

        /// <summary>
        /// Adds no condition of its own to the base check.
        /// </summary>
        protected override bool CanAttach(Pridaren.Dom.DomObject domObject)
        {
            return base.CanAttach(domObject);
        }

        /// <summary>
        /// Called when [attribute changed].
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnAttributeChanged(Pridaren.Dom.AttributeEventArgs e)
        {
            // The new value is used twice: as a folder name and as a uuid.
            if (e.MetaAttribute.Name == GameId.Name)
            {
                // For a value X the folder is <build>/MiniGames/X. If the folder exists but has no
                // proxy.atgi, the render path is left as it was.
                string gameFolder = System.IO.Path.Combine(PathUtilities.GetBuildFolder(), "MiniGames/");
                gameFolder = System.IO.Path.Combine(gameFolder, e.NewValue.ToString());
                RenderLuaGame renderGame = InternalObject.CreateInterface<RenderLuaGame>();
                if (System.IO.Directory.Exists(gameFolder))
                {
                    m_atgiFile = System.IO.Path.Combine(gameFolder, "proxy.atgi");
                    if (System.IO.File.Exists(m_atgiFile))
                    {
                        renderGame.AtgiUri = new Uri(m_atgiFile);
                    }
                }
                else
                {
                    renderGame.AtgiUri = new Uri(GetDefaultProxyPath());
                }

                string uuidString = e.NewValue.ToString();
                // Name resolution follows EmbeddedObject: the header name, localised if the
                // definition has a matching item. An unknown object shows an error and blanks the
                // name, and an invalid uuid blanks it without a message.
                if (Home.Object.Uuid.IsValid(uuidString))
                {
                    Home.Object.Uuid gameUuid = new Home.Object.Uuid(uuidString);
                    Home.Object.IObjectDef gameDef = Home.Object.ObjectManager.Instance.GetObject(gameUuid);
                    if (gameDef != null)
                    {
                        Home.Object.ObjectComponent headerComponent = gameDef.GetComponent("header");
                        string nameString = headerComponent.GetData("name").ToString();
                        Home.Object.ObjectLocalisedItem localisedName = gameDef.GetLocalisedItem(nameString);
                        if (localisedName == null)
                        {
                            InternalObject.SetAttribute(GameName, nameString);
                        }
                        else
                        {
                            string localLanguageName = localisedName.GetLocalisedPhrase(ApplicationLocalisation.Instance.Language);
                            InternalObject.SetAttribute(GameName, localLanguageName);
                        }
                    }
                    else
                    {
                        Home.Editors.Reporting.Error.Show("Could not find object with the specified id");
                        InternalObject.SetAttribute(GameName, string.Empty);
                    }
                }
                else
                {
                    InternalObject.SetAttribute(GameName, string.Empty);
                }
            }
            base.OnAttributeChanged(e);
        }

        /// <summary>
        /// Same selection logic as EmbeddedObject, applied to the game attribute: it runs only when
        /// a selected path ends at this element, clears the cached entry before fetching the name
        /// again, leaves the name alone for an empty value and blanks it when no name is found.
        /// </summary>
        private void ContextSelectionChanged(object sender, EventArgs e)
        {
            Belravel.Atf.Selection<Belravel.Atf.Path<Pridaren.Dom.DomObject>> selection = null;
            if (sender is Belravel.Atf.Selection<Belravel.Atf.Path<Pridaren.Dom.DomObject>>)
                selection = sender as Belravel.Atf.Selection<Belravel.Atf.Path<Pridaren.Dom.DomObject>>;

            if (InternalObject == null || selection == null)
            {
                return;
            }

            bool selected = false;
            // looking for this specific DomObject in Selection
            foreach (Belravel.Atf.Path<Pridaren.Dom.DomObject> path in selection)
            {
                if (path.Last == InternalObject)
                {
                    selected = true;
                    break;
                }
            }
            if (!selected)
            {
                return;
            }

            //Refresh our gameName based on the game attribute
            string uuidString = InternalObject.GetAttribute(GameId).ToString();
            if (string.IsNullOrEmpty(uuidString))
            {
                return;
            }
            if (Home.Object.Uuid.IsValid(uuidString))
            {
                Home.Object.Uuid gameUuid = new Home.Object.Uuid(uuidString);
                Home.Object.ObjectManager.Instance.ClearCache(gameUuid);

                string gameName = Home.Object.ObjectManager.Instance.GetObjectName(gameUuid);
                if (gameName != null)
                {
                    InternalObject.SetAttribute(GameName, gameName);
                    return;
                }
            }
            InternalObject.SetAttribute(GameName, string.Empty);
        }

        /// <summary>
        /// Trigger elements and types derived from them are protected from deletion; any other
        /// child may be removed.
        /// </summary>
        public bool CanDeleteChild(Pridaren.Dom.DomObject o)
        {
            if (HubGame.TriggerElement.Type.IsAssignableFrom(o.Type))
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
