/*
 * Wraps one registered editor menu and turns MenuItem objects into commands on it. AddMenuItem
 * passes the item to RegisterItem. RegisterItem loads the item's icon, rejects a shortcut already
 * in use, registers the command with the command service and the script command client, wires the
 * item to a new EditorScriptCommand and then refreshes the menu. The three plugin references are
 * static, so all Menu instances share them and each constructor assigns them again.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Pridaren.Editors.Host.Internal;
using Pridaren.Editors.Services;
using SceneEditor;
using Belravel.Atf.Applications;
using Home.Scripting.Attributes;
using Home.Editors;

namespace LanvalioApi.SceneEditor.UserInterface
{
    [LanvalioVersion("1.55")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LANVALIOLibrary("UserInterface")]
    [LanvalioTest("Tests/UI_test.py")]
    [LanvalioClassDoc("Menu", "Menu represents a menu in the Scene Editor UI, new items can be added to the menu by calling the AddMenuItem function, a new Menu can be created through MenuManager.CreateMenu")]
    [LanvalioAuthor("ui_author@studio.example")]
    [LanvalioSeeAlso(new Type[] { typeof(MenuManager), typeof(MenuItem) })]
    [LanvalioExample("ui_example.py")]
    public class Menu
    {
        private static Pridaren.Editors.Host.Internal.CommandService m_commandService;
        private static ScriptCommandClient m_commandClient;
        private static IImageService m_imageService;
        private readonly MenuInfo m_menuInfo;

        // The MenuInfo comes from the menu registration. Its MenuTag is the tag every item on this
        // menu is registered under, and the tag the menu is looked up by when it is refreshed.
        internal Menu(MenuInfo menuInfo)
        {
            m_menuInfo = menuInfo;
            
            // get access to plugins
            m_commandService = global::SceneEditor.LevelEditorApplication.Plugins.GetPlugin<Pridaren.Editors.Host.Internal.CommandService>();
            m_imageService = global::SceneEditor.LevelEditorApplication.Plugins.GetPlugin<IImageService>();
            m_commandClient = global::SceneEditor.LevelEditorApplication.Plugins.GetPlugin<ScriptCommandClient>();
        }

        // The icon and shortcut checks run before anything is registered. A missing icon file or a
        // shortcut already in use throws and leaves no half-registered command.
        private void RegisterItem(MenuItem menuItem)
        {
            RegisterIcon(menuItem.IconPath);
            CheckShortcut(menuItem.DisplayText, menuItem.Shortcut);

            // Items always show in the menu. For example, HasToolbarButton true gives Menu |
            // Toolbar, while false leaves only Menu.
            CommandVisibility menuItemToolbarVisibility = CommandVisibility.Menu;
            if (menuItem.HasToolbarButton)
            {
                menuItemToolbarVisibility |= CommandVisibility.Toolbar;
            }

            // register our commands
            CommandInfo commandInfo = CommandServices.RegisterCommand(
                m_commandService,
                menuItem.MenuItemId,
                m_menuInfo.MenuTag, 
                null,
                menuItem.DisplayText,
                menuItem.Description,
                menuItem.Shortcut,
                menuItem.IconPath,
                menuItemToolbarVisibility,
                m_commandClient);

            // Each item gets its own EditorScriptCommand, registered under the same MenuItemId
            // that was passed to RegisterCommand. RegisterCallBacks then hooks the item to its
            // events and stores commandInfo for toggling.
            var editorScriptCommand = new EditorScriptCommand();

            // register the custom script command
            m_commandClient.RegisterCommand(menuItem.MenuItemId, editorScriptCommand);
            
            menuItem.RegisterCallBacks(editorScriptCommand, commandInfo);        
            var menuInfo = m_commandService.GetMenuInfo(m_menuInfo.MenuTag);
            
            // update the menu, this should always happen in this case but the result is nullable, 
            if (menuInfo != null)
            {
                m_commandService.UpdateMenu(menuInfo);
            }
        }

        // A null or empty path means no icon. The image service is keyed by the path string as
        // given. An unknown path is resolved against the current directory, loaded as a Bitmap and
        // registered under the original string, so later items with the same path reuse that
        // image.
        private void RegisterIcon(string iconPath)
        {
            if (!string.IsNullOrEmpty(iconPath))
            {
                var pathToImage = m_imageService.GetImage(iconPath);

                if (pathToImage == null)
                {
                    var iconAbsolutePath = Path.GetFullPath(iconPath);
                    var bitmap = new Bitmap(iconAbsolutePath);
                    m_imageService.RegisterImage(iconPath, bitmap);
                }
            }
        }

        // Keys.None means no shortcut and skips the check. The lookup compares the enum's ToString
        // form with CommandShortcuts. A match throws, and the message names the item text, the
        // menu tag and the shortcut.
        private void CheckShortcut(string itemText, Keys itemShortcut)
        {
            // check the shortcut isn't empty
            if (itemShortcut != Keys.None)
            {
                // check the shortcut is not already in use
                if (m_commandService.CommandShortcuts.Contains(itemShortcut.ToString()))
                {
                    string message = string.Format("Failed to register UI item {0} to menu {1}, the keyboard shortcut {2} is already in use.", itemText, m_menuInfo.MenuTag, itemShortcut.ToString());
                    throw new Exception(message);
                }
            }          
        }

        [LanvalioMethodDoc("AddMenuItem", "Add a new item to the menu")]
        [LanvalioVersion("1.55")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioAuthor("ui_author@studio.example")]
        public void AddMenuItem([LanvalioParameterDoc("menuItem", "The item to add to the menu")] MenuItem menuItem)
        {
            RegisterItem(menuItem);
        }
    }
}
