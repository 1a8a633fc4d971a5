/*
 * Registers script-defined menu items as editor commands under a menu's tag. For each item it
 * registers the icon image and rejects a shortcut already in use. It then registers the command
 * with the command service, shown in the menu and optionally on the toolbar. An
 * EditorScriptCommand is registered with the scripting client under the same item id and handed to
 * the item for its callbacks. Finally the menu is refreshed.
 */
using System;
using System.IO;
using Home.Editors.RepertoireEditor.Scripting.Interface;
using Home.Scripting.Attributes;

using Belravel.Atf;
using Belravel.Atf.Applications;


namespace LanvalioApi.RepertoireEditor.UserInterface
{
    /// <summary>
    /// Menu represents a menu in the Scene Editor UI, 
    /// new items can be added to the menu by calling
    /// the AddMenuItem function, a new Menu can be created
    /// through MenuManager.CreateMenu
    /// </summary>
    [LANVALIOLibrary("UserInterface")]
    [LanvalioVersion("1.55")]
    [LanvalioAuthor("author_two@studio.example")]
    [LanvalioClassDoc("Menu", "Menu represents a menu in the Scene Editor UI, new items can be added to the menu by calling the AddMenuItem function, a new Menu can be created through MenuManager.CreateMenu")]
    [LanvalioSeeAlso(typeof(MenuManager), typeof(MenuItem))]
    [LanvalioExample("Resources/Examples/menu_example.py")]
    [LanvalioAccess(LanvalioAccessType.Internal)]
    public class Menu
    {
        /// <summary>
        /// These two fields are static, so each Menu constructor call replaces the service and
        /// client used by every Menu instance.
        /// </summary>
        private static CommandService m_commandService;
        private static ScriptingCommandClientATF3 m_commandClient;
        private readonly MenuInfo m_menuInfo;

        internal Menu(ScriptingCommandClientATF3 commandClient, CommandService commandService, MenuInfo menuInfo){
            m_menuInfo = menuInfo;
            m_commandService = commandService;
            m_commandClient = commandClient;
        }
        /// <summary>
        /// The icon and shortcut steps run before any command registration, so a missing icon file
        /// or a shortcut clash throws before the item is registered.
        /// </summary>
        private void RegisterItem(MenuItem menuItem)
        {
            RegisterIcon(menuItem.IconPath);
            CheckShortcut(menuItem.DisplayText, menuItem.Shortcut);

            // Items always appear in the menu; HasToolbarButton adds toolbar visibility as an
            // extra flag.
            CommandVisibility visibility = CommandVisibility.Menu;
            if (menuItem.HasToolbarButton)
            {
                visibility |= CommandVisibility.Toolbar;
            }
            
            var commandInfo = CommandServices.RegisterCommand(m_commandService, 
                menuItem.MenuItemId,
                m_menuInfo.MenuTag,
                null,// separator
                menuItem.DisplayText,
                menuItem.Description,
                menuItem.Shortcut,
                menuItem.IconPath,
                visibility,
                m_commandClient);

            var editorScriptCommand = new Home.Editors.EditorScriptCommand();
                
            // The scripting client registration uses the same MenuItemId as the command service
            // registration, linking the two.
            m_commandClient.RegisterCommand(menuItem.MenuItemId, editorScriptCommand);
            menuItem.RegisterCallBacks(editorScriptCommand, commandInfo);
            // The menu info is fetched again by tag and pushed back only if the service finds it.
            var updatedMenuInfo = m_commandService.GetMenuInfo(m_menuInfo.MenuTag);
            if (updatedMenuInfo != null) 
                m_commandService.UpdateMenu(updatedMenuInfo);
        }
        private void RegisterIcon(string iconPath)
        {
            if (!string.IsNullOrEmpty(iconPath))
            {
                // A relative path is resolved against the current directory to load the file, but
                // the image is registered under the original iconPath string, which is the same
                // value passed to RegisterCommand.
                string sFullPath = Path.GetFullPath(iconPath);
                var bitmap = new System.Drawing.Bitmap(sFullPath);
                ResourceUtil.RegisterImage(iconPath, bitmap);
            }

        }
        private void CheckShortcut(string itemText, System.Windows.Forms.Keys itemShortcut)
        {
            // A value of zero means no shortcut; otherwise the text form of the Keys flags is
            // compared, e.g. Control|S becomes "S, Control".
            if (itemShortcut != 0)
            {
                string shortcutString = itemShortcut.ToString();
                if (m_commandService.CommandShortcuts.Contains(shortcutString))
                {
                    string errorString =       
                        String.Format("Failed to register UI item {0} to menu {1}, the keyboard shortcut {2} is already in use.", itemText, m_menuInfo.MenuTag, shortcutString);
                    throw new Exception(errorString);
                }
            }
        }
        /// <summary>
        /// Adds a menu item to the Menu
        /// </summary>
        [LanvalioVersion("1.55")]
        [LanvalioAuthor("author_two@studio.example")]
        [LanvalioMethodDoc("AddMenuItem", "Add a new item to the menu")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        public void AddMenuItem(
            [LanvalioParameterDoc("menuItem", "The item to add to the menu")]MenuItem menuItem)
        {
            RegisterItem(menuItem);

        }
    }
}
