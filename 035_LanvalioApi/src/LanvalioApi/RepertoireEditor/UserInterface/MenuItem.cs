/*
 * Holds the settings of a script-defined menu entry and attaches it to an editor command.
 * MenuManager.CreateMenuItem builds the item with its display text and a generated id.
 * RegisterCallBacks, called internally with an EditorScriptCommand and its CommandInfo, subscribes
 * two handlers to that command. When the editor asks whether the command can run, the CanExecute
 * event decides. When the command runs, the item flips its checked state if it is Toggleable and
 * then raises Execute. The properties are only stored here, and this class never applies them to
 * the command itself.
 */
using System;
using System.ComponentModel;
using Home.Scripting.Attributes;
using Belravel.Atf.Applications;
using System.Windows.Forms;
using Home.Editors;

namespace LanvalioApi.RepertoireEditor.UserInterface
{
    [LanvalioAccess(LanvalioAccessType.Internal)]
    [LanvalioVersion("1.55")]
    [LanvalioAuthor("author_a@mail.example")]
    [LANVALIOLibrary("UserInterface")]
    [LanvalioExample("Resources/Examples/menu_example.py")]
    [LanvalioSeeAlso(typeof(MenuManager), typeof(Menu))]
    [LanvalioClassDoc("MenuItem", "MenuItem represents an item within a Menu in the Scene Editor UI, it provides access to properties about the menu item such as what icon it uses and whether it has a button associated with it, for a menu item to be visible it must be added to a Menu through AddMenuItem, to create a new MenuItem call MenuManager.CreateMenuItem")]
    public class MenuItem
    {
        /// <summary>
        /// The constructor is internal, so code outside this assembly gets items only from
        /// MenuManager.CreateMenuItem.
        /// </summary>
        internal MenuItem(string displayText, string menuItemId)
        {
            m_displayText = displayText;
            m_menuItemId = menuItemId;
        }

        /// <summary>
        /// Until this is called, neither handler is attached. Calling it again subscribes the
        /// handlers a second time, so each would run twice for one command. m_commandInfo is set
        /// here before Toggle can ever be reached through DoCommand.
        /// </summary>
        internal void RegisterCallBacks(EditorScriptCommand sceneScriptCommand, CommandInfo commandInfo)
        {
            m_commandInfo = commandInfo;

            m_sceneScriptCommand = sceneScriptCommand;
            m_sceneScriptCommand.DoCommand += EditorScriptCommand_DoCommand;
            m_sceneScriptCommand.CanDoCommand += EditorScriptCommand_CanDoCommand;
        }

        /// <summary>
        /// The id is internal and read-only after construction; it keeps the value generated by
        /// MenuManager.
        /// </summary>
        internal string MenuItemId { get { return m_menuItemId; } }

        /// <summary>
        /// With no subscriber, e.CanDo keeps whatever value the editor gave it. With several
        /// subscribers, the multicast call returns the value of the last one.
        /// </summary>
        private void EditorScriptCommand_CanDoCommand(object sender, Home.Editors.CanDoEventArgs e)
        {
            if (CanExecute != null)
            {
                e.CanDo = CanExecute();
            }
        }

        /// <summary>
        /// With no Execute subscriber, nothing happens, not even the toggle. The toggle runs before
        /// Execute, so handlers already see the new checked state.
        /// </summary>
        private void EditorScriptCommand_DoCommand(object sender, EventArgs e)
        {
            if (Execute != null)
            {
                Toggle();
                Execute(sender, e);
            }
        }

        /// <summary>
        /// The checked state is inverted each time. For example, unchecked becomes checked on the
        /// first run and unchecked again on the second. Items that are not Toggleable are left
        /// unchanged.
        /// </summary>
        private void Toggle()
        {
            if (Toggleable)
            {
                m_commandInfo.MenuItem.Checked = !m_commandInfo.MenuItem.Checked;
            }
        }

        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioPropertyDoc("DisplayText", "The text which is displayed for the menu item")]
        [LanvalioVersion("1.55")]
        public string DisplayText
        {
            get { return m_displayText; }
            set { m_displayText = value; }
        }

        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioPropertyDoc("Description", "The menu item description")]
        [LanvalioVersion("1.55")]
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioPropertyDoc("IconPath", "The path to the menu item's icon, or None if an icon is not required")]
        [LanvalioVersion("1.55")]
        public string IconPath
        {
            get { return m_iconPath; }
            set { m_iconPath = value; }
        }

        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioPropertyDoc("Shortcut", "The menu item's keyboard shortcut, or Keys.None if no shortcut is required")]
        [LanvalioVersion("1.55")]
        public Keys Shortcut
        {
            // An unset shortcut has the enum's default value, which is Keys.None.
            get { return m_shortcut; }
            set { m_shortcut = value; }
        }

        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioPropertyDoc("Toggleable", "Whether the menu item can be toggled on and off")]
        [LanvalioVersion("1.55")]
        public bool Toggleable
        {
            get { return m_toggleable; }
            set { m_toggleable = value; }
        }

        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioPropertyDoc("HasToolbarButton", "Whether the menu item should also have a button on the Scene Editor toolbar")]
        [LanvalioVersion("1.55")]
        public bool HasToolbarButton
        {
            get { return m_hasToolbarButton; }
            set { m_hasToolbarButton = value; }
        }

        /// <summary>
        /// Delegate used with the CanExecute event
        /// </summary>
        /// <returns>Return False to disable the menu item</returns>
        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioVersion("1.55")]
        [LanvalioDelegateDoc("CanExecuteHandler", "Delegate used with the CanExecute event")]
        [return: LanvalioReturnValueDoc("bool", "Return False to disable the menu item")]
        public delegate bool CanExecuteHandler();

        /// <summary>
        /// This event is raised only from the command's DoCommand handler, with the command's
        /// sender and event arguments passed through.
        /// </summary>
        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioVersion("1.55")]
        [LanvalioEventDoc("Execute", "Event called when the MenuItem is executed (clicked/ shortcut pressed)")]
        public event EventHandler Execute;

        /// <summary>
        /// This event is raised only from the command's CanDoCommand handler, and its return value
        /// becomes e.CanDo.
        /// </summary>
        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioVersion("1.55")]
        [LanvalioEventDoc("CanExecute", "Event called to determine whether a MenuItem is enabled and can be executed")]
        public event CanExecuteHandler CanExecute;

        #region Private/Internal fields
        /// <summary>
        /// The command and its CommandInfo stay null until RegisterCallBacks runs. The other fields
        /// keep their default values (null, false or Keys.None) until they are set through the
        /// properties.
        /// </summary>
        private EditorScriptCommand m_sceneScriptCommand;
        private CommandInfo m_commandInfo;
        private string m_displayText;
        private string m_description;
        private bool m_toggleable;
        private string m_iconPath;
        private Keys m_shortcut;
        private bool m_hasToolbarButton;
        private string m_menuItemId;
        #endregion
    }
}
