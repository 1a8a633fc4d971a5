/*
 * Holds the script-facing settings of one menu entry and passes editor command events on to script
 * handlers. MenuManager.CreateMenuItem gives it display text and a unique id. Menu.AddMenuItem
 * then reads its settings, registers a command and calls RegisterCallBacks. After that, the
 * editor's CanDoCommand and DoCommand events reach CanExecute and Execute. The setters only store
 * values, so settings changed after registration are not passed on by this code.
 */
using Home.Editors;
using Home.Scripting.Attributes;
using Belravel.Atf.Applications;
using System;
using System.Windows.Forms;
using Home.Scripting;

namespace LanvalioApi.SceneEditor.UserInterface
{
    [LanvalioVersion("1.55")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LANVALIOLibrary("UserInterface")]
    [LanvalioTest("Tests/UI_test.py")]
    [LanvalioClassDoc("MenuItem", "MenuItem represents an item within a Menu in the Scene Editor UI, it provides access to properties about the menu item such as what icon it uses and whether it has a button associated with it, for a menu item to be visible it must be added to a Menu through AddMenuItem, to create a new MenuItem call MenuManager.CreateMenuItem")]
    [LanvalioAuthor("ui_author@studio.example")]
    [LanvalioSeeAlso(new Type[] { typeof(MenuManager), typeof(Menu) })]
    [LanvalioExample("ui_example.py")]
    public class MenuItem
    {
        // Both fields stay null until RegisterCallBacks runs. Toggle reads m_commandInfo, so it
        // relies on the item having been registered first.
        private EditorScriptCommand m_sceneScriptCommand;
        private CommandInfo m_commandInfo;

        private string m_displayText;
        private string m_description;
        private bool m_toggleable;
        private string m_iconPath;
        private Keys m_shortcut;
        private bool m_hasToolbarButton;
        // This is the unique name from CreateMenuItem. The command and its script command are both
        // registered under it.
        private string m_menuItemId;

        internal MenuItem(string displayText, string menuItemId)
        {
            m_displayText = displayText;
            m_menuItemId = menuItemId;
        }

        // Called by Menu.RegisterItem after the command exists. It stores commandInfo for toggling
        // and subscribes the private handlers, which is the only way editor events reach Execute
        // and CanExecute.
        internal void RegisterCallBacks(EditorScriptCommand sceneScriptCommand, CommandInfo commandInfo)
        {
            m_commandInfo = commandInfo;
            m_sceneScriptCommand = sceneScriptCommand;
            m_sceneScriptCommand.DoCommand += EditorScriptCommand_DoCommand;
            m_sceneScriptCommand.CanDoCommand += EditorScriptCommand_CanDoCommand;
        }

        /// <summary>
        /// MenuItemId is used internally as the name this item was registered with to the CommandService
        /// </summary>
        internal string MenuItemId
        {
            get { return m_menuItemId; }
        }

        // With no CanExecute subscriber, e.CanDo is left as it arrived. With several subscribers,
        // the multicast call returns only the last handler's result; for example, handlers
        // returning false and then true leave the item enabled.
        private void EditorScriptCommand_CanDoCommand(object sender, CanDoEventArgs e)
        {
            if (CanExecute != null)
            {
                e.CanDo = CanExecute();
            }
        }

        // The checked state flips before Execute runs, so handlers see the new state. When Execute
        // has no subscribers, nothing happens, not even the toggle.
        private void EditorScriptCommand_DoCommand(object sender, EventArgs e)
        {
            if (Execute != null)
            {
                Toggle();
                Execute(sender, e);
            }
        }

        // Flips the Checked state of the menu item held in commandInfo; a non-toggleable item is
        // left unchanged.
        private void Toggle()
        {
            if (Toggleable)
            {
                m_commandInfo.MenuItem.Checked = !m_commandInfo.MenuItem.Checked;
            }
        }

        [LanvalioPropertyDoc("DisplayText", "The text which is displayed for the menu item")]
        [LanvalioVersion("1.55")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public string DisplayText
        {
            get { return m_displayText; }
            set { m_displayText = value; }
        }

        [LanvalioPropertyDoc("Description", "The menu item description")]
        [LanvalioVersion("1.55")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        // Read during registration: null or empty means no icon, and any other value is a file
        // path that is loaded if the image service does not have it yet.
        [LanvalioPropertyDoc("IconPath", "The path to the menu item's icon, or None if an icon is not required")]
        [LanvalioVersion("1.55")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public string IconPath
        {
            get { return m_iconPath; }
            set { m_iconPath = value; }
        }

        // Read during registration; a shortcut already listed by the command service makes
        // AddMenuItem throw.
        [LanvalioPropertyDoc("Shortcut", "The menu item's keyboard shortcut, or Keys.None if no shortcut is required")]
        [LanvalioVersion("1.55")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public Keys Shortcut
        {
            get { return m_shortcut; }
            set { m_shortcut = value; }
        }

        // Checked only in Toggle, each time the item runs with an Execute handler attached.
        [LanvalioPropertyDoc("Toggleable", "Whether the menu item can be toggled on and off")]
        [LanvalioVersion("1.55")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public bool Toggleable
        {
            get { return m_toggleable; }
            set { m_toggleable = value; }
        }

        // Read only during registration, where true adds Toolbar to the command's visibility.
        [LanvalioPropertyDoc("HasToolbarButton", "Whether the menu item should also have a button on the Scene Editor toolbar")]
        [LanvalioVersion("1.55")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public bool HasToolbarButton
        {
            get { return m_hasToolbarButton; }
            set { m_hasToolbarButton = value; }
        }

        /// <summary>
        /// Event called when the MenuItem is executed (clicked/ shortcut pressed)
        /// </summary>
        [LanvalioEventDoc("Execute", "Event called when the MenuItem is executed (clicked/ shortcut pressed)")]
        [LanvalioVersion("1.55")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public event EventHandler Execute;

        /// <summary>
        /// Event called to determine whether a MenuItem is enabled and can be executed
        /// </summary>
        [LanvalioEventDoc("CanExecute", "Event called to determine whether a MenuItem is enabled and can be executed")]
        [LanvalioVersion("1.55")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public event CanExecuteHandler CanExecute;

        /// <summary>
        /// Delegate used with the CanExecute event
        /// </summary>
        /// <returns>Return False to disable the menu item</returns>
        [LanvalioDelegateDoc("CanExecuteHandler", "Delegate used with the CanExecute event")]
        [return: LanvalioReturnValueDoc("bool", "Return False to disable the menu item")]
        [LanvalioVersion("1.55")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public delegate bool CanExecuteHandler();
    }
}
