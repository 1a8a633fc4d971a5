using System;
using System.Collections.Generic;
using Pridaren.Editors;
using Pridaren.Editors.Host.Internal;
using Pridaren.Editors.Services;
using SceneEditor;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Home.Scripting;
using Home.Scripting.Attributes;
using Home.Editors;

namespace LanvalioApi.SceneEditor.UserInterface
{
    /// <summary>
    /// Static entry point that creates script menus and items with unique internal ids.
    /// </summary>
    [LanvalioVersion("1.55")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LANVALIOLibrary("UserInterface")]
    [LanvalioTest("Tests/UI_test.py")]
    [LanvalioClassDoc("MenuManager", "MenuManager is used to add new menus and menu items to the Scene Editor UI, to add a new menu call CreateMenu, to add a new menu item call CreateMenuItem and then pass the returned MenuItem to a menu's AddMenuItem function")]
    [LanvalioAuthor("ui_author@studio.example")]
    [LanvalioSeeAlso(new Type[] { typeof(Menu), typeof(MenuItem) })]
    [LanvalioExample("ui_example.py")]
    public static class MenuManager
    {
        // Base names given to the unique namer; registered ids are derived from them and are never
        // shown to users.
        private const string m_scriptMenuId = "ScriptMenuId";
        private const string m_scriptCommandId = "ScriptCommandId";

        /// <summary>
        /// Used to register new commands
        /// </summary>
        private readonly static Pridaren.Editors.Host.Internal.CommandService m_commandService;

        /// <summary>
        /// Used to add an ICommandClient to the command service, this is required for registering commands
        /// </summary>
        private readonly static ScriptCommandClient m_commandClient;

        // Shared by menus and items so that every registered id in the session is distinct.
        private readonly static UniqueNamer m_uniqueNamer;
        private static Dictionary<string, Menu> m_menus;

        // The first use fails with a TypeInitializationException if either plugin is missing, and
        // the manager stays unusable afterwards.
        static MenuManager()
        {
            m_menus = new Dictionary<string, Menu>();

            m_commandService = global::SceneEditor.LevelEditorApplication.Plugins.GetPlugin<Pridaren.Editors.Host.Internal.CommandService>();
            m_uniqueNamer = new UniqueNamer();

            if (m_commandService == null)
            {
                // The plugin is checked before the command client is fetched, so this error is
                // raised first when both are absent.
                throw new System.Exception("Unable to find plugin ICommandService");
            }

            m_commandClient = LevelEditorApplication.Plugins.GetPlugin<ScriptCommandClient>(); 
            if (m_commandClient == null)
            {
                throw new System.Exception("Unable to find plugin ScriptCommandClient");
            }
        }

        /// <summary>
        /// Creates a menu with the specified name, this can then be retrieved through GetMenu and Menu items can be added.
        /// </summary>
        /// <param name="name">The name of the menu to create</param>
        /// <returns>The new menu which was created</returns>
        /// <exception cref="System.Exception">Thrown if a menu with the specified already exists</exception>
        [LanvalioMethodDoc("CreateMenu", "Adds a new menu to the top left corner of the Scene Editor UI, the new menu will not appear until a menu item has been added to it (see: Menu.AddMenuItem)")]
        [LanvalioVersion("1.55")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [return: LanvalioReturnValueDoc("Menu", "The new menu which was created")]
        public static Menu CreateMenu([LanvalioParameterDoc("name", "The name of the menu to create")] string name)
        {
            // The service returns true when the name is free; the variable name reads the other
            // way.
            var menuExists = m_commandService.IsMenuTextUnique(name);

            if (!menuExists)
            {
                string format = string.Format("Failed to register menu {0}, a menu with this name already exists", name);
                throw new System.Exception(format);
            }

            // The tag is unique per call even when two menus are created with the same display
            // text.
            var registeredMenuComparrisonName = m_uniqueNamer.Name(m_scriptMenuId);
      
            // Registered with the command service before the local table, so a duplicate key in
            // m_menus would leave an orphan menu registered.
            var menuInfo = CommandServices.RegisterMenu(m_commandService, registeredMenuComparrisonName, name, string.Empty);
            var menu = new Menu(menuInfo);

            // The display name is the lookup key, so GetMenu finds only menus created here and
            // matches the name exactly.
            m_menus.Add(name, menu);
            return menu;
        }

        [LanvalioMethodDoc("GetMenu", "Gets an existing menu with the specified name, returns None if no menu with that name can be found, only custom menus can be retrieved, the Scene Editor's core menus such as 'help' can not be accessed")]
        [LanvalioVersion("1.55")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [return: LanvalioReturnValueDoc("Menu", "A menu with the specified name, or None if that menu does not exist")]
        public static Menu GetMenu([LanvalioParameterDoc("name", "The name of the menu to get or create")] string name)
        {
            // A null name makes ContainsKey throw instead of returning null.
            if (m_menus.ContainsKey(name))
            {
                return m_menus[name];
            }

            return null;
        }

        /// <summary>
        /// Creates a menu item which can then be added to a menu through Menu.AddMenuItem
        /// </summary>
        /// <param name="displayText">The display text which will be shown for the menu item</param>
        /// <returns>The new menu item which was created</returns>
        [LanvalioMethodDoc("CreateMenuItem", "Creates a new menu item, the menu item must be added to a menu before it appears in the Scene Editor UI (see: Menu.AddMenuItem)")]
        [LanvalioVersion("1.55")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [return: LanvalioReturnValueDoc("MenuItem", "The new menu item which was created")]
        public static MenuItem CreateMenuItem([LanvalioParameterDoc("displayText", "The display text which will be shown for the menu item")] string displayText)
        {
            // Each call consumes a new id, so two items with the same text still register as
            // separate commands.
            var registeredCommandName = m_uniqueNamer.Name(m_scriptCommandId);
            return new MenuItem(displayText, registeredCommandName);
        }
    }
}
