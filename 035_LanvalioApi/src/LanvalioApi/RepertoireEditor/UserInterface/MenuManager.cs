/*
 * Keeps the editor's command service, the scripting command client and a name generator in static
 * fields and uses them to register script menus and hand out menu items. The instance constructor
 * is the only code that sets these static fields, so the static methods need a MenuManager to have
 * been constructed first; before that the fields are null. CreateMenu checks the display text with
 * the command service, registers a menu under a generated id, wraps it in a Menu and records it by
 * name in a static dictionary. GetMenu reads from that dictionary, and CreateMenuItem only
 * generates an id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Home.Scripting.Attributes;
using Home.Editors.RepertoireEditor.Scripting.Interface;
using Belravel.Atf;
using Belravel.Atf.Applications;

namespace LanvalioApi.RepertoireEditor.UserInterface
{
    [LanvalioAccess(LanvalioAccessType.Internal)]
    [LanvalioVersion("1.55")]
    [LanvalioAuthor("author_a@mail.example")]
    [LANVALIOLibrary("UserInterface")]
    [LanvalioExample("Resources/Examples/menu_example.py")]
    [LanvalioSeeAlso(typeof(Menu), typeof(MenuItem))]
    [LanvalioClassDoc("MenuManager", "MenuManager is used to add new menus and menu items to the Scene Editor UI, to add a new menu call CreateMenu, to add a new menu item call CreateMenuItem and then pass the returned MenuItem to a menu's AddMenuItem function")]
    public class MenuManager
    {
        internal MenuManager(ScriptingCommandClientATF3 commandClient, CommandService commandService)
        {
            // Every construction replaces the shared static namer and services, even though the
            // static methods never see which instance set them.
            m_uniqueNamer = new UniqueNamer();
            m_commandService = commandService;
            // The namer is replaced before this check, and the null service is stored before the
            // exception is thrown. The client is checked only after the service check passes.
            if (m_commandService == null)
            {
                throw new Exception("Unable to find plugin ICommandService");
            }

            m_commandClient = commandClient;
            if (m_commandClient == null)
            {
                throw new Exception("Unable to find plugin ScriptCommandClient");
            }
        }

        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioMethodDoc("CreateMenu", "Adds a new menu to the top left corner of the Scene Editor UI, the new menu will not appear until a menu item has been added to it (see: Menu.AddMenuItem)")]
        [LanvalioVersion("1.55")]
        [return: LanvalioReturnValueDoc("Menu", "The new menu which was created")]
        public static Menu CreateMenu([LanvalioParameterDoc("name", "The name of the menu to create")] string name)
        {
            // Uniqueness is decided by the command service from the display text, and a duplicate
            // throws before anything is registered.
            bool isMenuUnique = m_commandService.IsMenuTextUnique(name);
            if (!isMenuUnique)
            {
                string reason = string.Format("Failed to register menu {0}, a menu with this name already exists", name);
                throw new Exception(reason);
            }

            // The menu id comes from the fixed base "ScriptMenuId" through the namer, so the
            // display name is never used as the id.
            string menuId = m_uniqueNamer.Name(m_scriptMenuId);

            // The menu is registered with an empty description.
            MenuInfo menuInfo = CommandServices.RegisterMenu(m_commandService, menuId, name, string.Empty);

            Menu menu = new Menu(m_commandClient, m_commandService, menuInfo);

            // The key is the display name, which is how GetMenu finds the menu later; only menus
            // created through this method are stored.
            s_menus.Add(name, menu);

            return menu;
        }

        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioMethodDoc("GetMenu", "Gets an existing menu with the specified name, returns None if no menu with that name can be found, only custom menus can be retrieved, the Scene Editor's core menus such as 'help' can not be accessed")]
        [LanvalioVersion("1.55")]
        [return: LanvalioReturnValueDoc("Menu", "A menu with the specified name, or None if that menu does not exist")]
        public static Menu GetMenu([LanvalioParameterDoc("name", "The name of the menu to get or create")] string name)
        {
            // The lookup uses the dictionary's default comparer on the exact name. A name that was
            // never passed to CreateMenu, such as a core editor menu, gives null.
            if (s_menus.ContainsKey(name))
            {
                return s_menus[name];
            }

            return null;
        }

        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioMethodDoc("CreateMenuItem", "Creates a new menu item, the menu item must be added to a menu before it appears in the Scene Editor UI (see: Menu.AddMenuItem)")]
        [LanvalioVersion("1.55")]
        [return: LanvalioReturnValueDoc("MenuItem", "The new menu item which was created")]
        public static MenuItem CreateMenuItem([LanvalioParameterDoc("displayText", "The display text which will be shown for the menu item")] string displayText)
        {
            // Nothing is registered with the command service here; the item carries only its text
            // and an id generated from the fixed base "ScriptCommandId".
            string menuItemId = m_uniqueNamer.Name(m_scriptCommandId);

            return new MenuItem(displayText, menuItemId);
        }

        #region Private/Internal fields
        private const string m_scriptMenuId = "ScriptMenuId";
        private const string m_scriptCommandId = "ScriptCommandId";

        /// <summary>
        /// These static fields are shared by all callers and are null until the first MenuManager
        /// is constructed.
        /// </summary>
        private static CommandService m_commandService;
        private static ScriptingCommandClientATF3 m_commandClient;
        private static UniqueNamer m_uniqueNamer;
        /// <summary>
        /// The dictionary is static and is only added to, never cleared, in this class.
        /// </summary>
        private static Dictionary<string, Menu> s_menus = new Dictionary<string, Menu>();
        #endregion
    }
}
