// Stand-in for the outside Belravel.Atf framework: command metadata (CommandInfo, MenuInfo, CommandState,
// ICommandClient, standard menus, groups and commands, visibility) and the ICommandService contract with the
// CommandServices helpers. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Belravel.Atf.Applications
{
    [Flags]
    public enum CommandVisibility
    {
        None = 0,
        Menu = 1,
        Toolbar = 2,
        ContextMenu = 4,
        ToolStrip = Toolbar,
        All = Menu | Toolbar | ContextMenu,
        Default = Menu | Toolbar
    }

    public enum StandardMenu
    {
        File,
        Edit,
        View,
        Modify,
        Format,
        Window,
        Help
    }

    public enum StandardCommandGroup
    {
        FileNew,
        FileSave,
        FileOther,
        FileRecentlyUsed,
        FileExit,
        EditUndo,
        EditCut,
        EditSelectAll,
        EditCreate,
        EditOther,
        ProjectOps,
        ProjectBuild,
        ViewControls,
        WindowDocuments,
        HelpAbout
    }

    public enum StandardCommand
    {
        FileNew,
        FileOpen,
        FileSave,
        FileSaveAs,
        FileSaveAll,
        FileClose,
        FilePrint,
        FilePageSetup,
        FilePrintPreview,
        FileExit,
        EditUndo,
        EditRedo,
        EditCut,
        EditCopy,
        EditPaste,
        EditDelete,
        EditSelectAll,
        EditDeselectAll,
        EditInvertSelection,
        HelpAbout,
        HelpContents,
        HelpIndex,
        HelpHelpTopics,
        Cut = EditCut,
        Copy = EditCopy,
        Delete = EditDelete
    }

    /// <summary>What a command's menu item and button show right now.</summary>
    public class CommandState
    {
        public CommandState()
        {
        }

        public CommandState(string text, bool check)
        {
            Text = text;
            Check = check;
        }

        public string Text { get; set; }

        public bool Check { get; set; }

        /// <summary>Image shown for the command now; null keeps the registered one.</summary>
        public string ImageName { get; set; }
    }

    public interface ICommandClient
    {
        bool CanDoCommand(object commandTag);

        void DoCommand(object commandTag);

        void UpdateCommand(object commandTag, CommandState commandState);
    }

    /// <summary>Gives the commands for a context menu at a target.</summary>
    public interface IContextMenuCommandProvider
    {
        IEnumerable<object> GetCommands(object context, object target);
    }

    public class CommandInfo
    {
        public CommandInfo(object commandTag, object menuTag, object groupTag, string menuText, string description)
            : this(commandTag, menuTag, groupTag, menuText, description, Keys.None, null, CommandVisibility.Default)
        {
        }

        public CommandInfo(object commandTag, object menuTag, object groupTag, string menuText, string description, Keys shortcut)
            : this(commandTag, menuTag, groupTag, menuText, description, shortcut, null, CommandVisibility.Default)
        {
        }

        public CommandInfo(object commandTag, object menuTag, object groupTag, string menuText, string description, Keys shortcut, string imageName)
            : this(commandTag, menuTag, groupTag, menuText, description, shortcut, imageName, CommandVisibility.Default)
        {
        }

        /// <summary>A command with several shortcuts; the first is the one the menu shows.</summary>
        public CommandInfo(object commandTag, object menuTag, object groupTag, string menuText, string description, Keys[] shortcuts, string imageName, CommandVisibility visibility)
            : this(commandTag, menuTag, groupTag, menuText, description, shortcuts.Length > 0 ? shortcuts[0] : Keys.None, imageName, visibility)
        {
            Shortcuts = shortcuts;
        }

        public CommandInfo(object commandTag, object menuTag, object groupTag, string menuText, string description, Keys shortcut, string imageName, CommandVisibility visibility)
        {
            CommandTag = commandTag;
            MenuTag = menuTag;
            GroupTag = groupTag;
            MenuText = menuText;
            Description = description;
            Shortcut = shortcut;
            ImageName = imageName;
            Visibility = visibility;
        }

        public object CommandTag { get; private set; }

        public object MenuTag { get; set; }

        public object GroupTag { get; set; }

        /// <summary>Menu path; '/' separates submenus.</summary>
        public string MenuText { get; set; }

        public string DisplayedMenuText
        {
            get
            {
                string text = MenuText ?? string.Empty;
                int slash = text.LastIndexOf('/');
                return slash >= 0 ? text.Substring(slash + 1) : text;
            }
        }

        public string Description { get; set; }

        public Keys Shortcut
        {
            get { return m_shortcuts.Count > 0 ? m_shortcuts[0] : Keys.None; }
            set
            {
                m_shortcuts.Clear();
                if (value != Keys.None)
                {
                    m_shortcuts.Add(value);
                }
            }
        }

        public IEnumerable<Keys> Shortcuts
        {
            get { return m_shortcuts; }
            set
            {
                m_shortcuts.Clear();
                m_shortcuts.AddRange(value);
            }
        }

        private readonly List<Keys> m_shortcuts = new List<Keys>();

        /// <summary>Adds a shortcut on top of those the command has.</summary>
        public void AddShortcut(Keys key)
        {
            if (!m_shortcuts.Contains(key))
            {
                m_shortcuts.Add(key);
            }
        }

        public string ImageName { get; set; }

        public CommandVisibility Visibility { get; set; }

        /// <summary>The menu item made for the command, once the command service has built it.</summary>
        public ToolStripMenuItem MenuItem { get; internal set; }

        public ToolStripButton Button { get; internal set; }

        public ICommandClient Client { get; internal set; }

        public override string ToString()
        {
            return MenuText;
        }
    }

    public class MenuInfo
    {
        public MenuInfo(object menuTag, string menuText, string description)
        {
            MenuTag = menuTag;
            MenuText = menuText;
            Description = description;
        }

        public object MenuTag { get; private set; }

        public string MenuText { get; set; }

        public string Description { get; set; }

        public ToolStripMenuItem MenuItem { get; internal set; }

        public ToolStrip ToolStrip { get; internal set; }

        public static readonly MenuInfo File = new MenuInfo(StandardMenu.File, "&File", "File Commands");
        public static readonly MenuInfo Edit = new MenuInfo(StandardMenu.Edit, "&Edit", "Editing Commands");
        public static readonly MenuInfo View = new MenuInfo(StandardMenu.View, "&View", "View Commands");
        public static readonly MenuInfo Modify = new MenuInfo(StandardMenu.Modify, "&Modify", "Modify Commands");
        public static readonly MenuInfo Format = new MenuInfo(StandardMenu.Format, "F&ormat", "Formatting Commands");
        public static readonly MenuInfo Window = new MenuInfo(StandardMenu.Window, "&Window", "Window Management Commands");
        public static readonly MenuInfo Help = new MenuInfo(StandardMenu.Help, "&Help", "Help Commands");
    }

    public interface ICommandService
    {
        void RegisterMenu(MenuInfo info);

        void RegisterCommand(CommandInfo info, ICommandClient client);

        void UnregisterCommand(object commandTag, ICommandClient client);

        MenuInfo GetMenuInfo(object menuTag);

        CommandInfo GetCommandInfo(object commandTag);

        void UpdateMenu(MenuInfo info);

        bool IsMenuTextUnique(string menuText);

        /// <summary>The shortcuts in use, as Keys.ToString() texts.</summary>
        ICollection<string> CommandShortcuts { get; }

        void RunContextMenu(IEnumerable<object> commandTags, Point screenPoint);

        void SetActiveClient(ICommandClient client);
    }

    public static class CommandServices
    {
        public static MenuInfo RegisterMenu(ICommandService service, object menuTag, string menuText, string description)
        {
            MenuInfo info = new MenuInfo(menuTag, menuText, description);
            service.RegisterMenu(info);
            return info;
        }

        public static CommandInfo RegisterCommand(ICommandService service, object commandTag, object menuTag, object groupTag, string menuText, string description, ICommandClient client)
        {
            return RegisterCommand(service, commandTag, menuTag, groupTag, menuText, description, Keys.None, null, CommandVisibility.Default, client);
        }

        public static CommandInfo RegisterCommand(ICommandService service, object commandTag, object menuTag, object groupTag, string menuText, string description, Keys shortcut, string imageName, ICommandClient client)
        {
            return RegisterCommand(service, commandTag, menuTag, groupTag, menuText, description, shortcut, imageName, CommandVisibility.Default, client);
        }

        public static CommandInfo RegisterCommand(ICommandService service, object commandTag, object menuTag, object groupTag, string menuText, string description, Keys shortcut, string imageName, CommandVisibility visibility, ICommandClient client)
        {
            CommandInfo info = new CommandInfo(commandTag, menuTag, groupTag, menuText, description, shortcut, imageName, visibility);
            service.RegisterCommand(info, client);
            return info;
        }

        public static void RegisterCommand(this ICommandService service, object commandTag, ICommandClient client)
        {
            CommandInfo info = service.GetCommandInfo(commandTag) ?? new CommandInfo(commandTag, null, null, commandTag.ToString(), null);
            service.RegisterCommand(info, client);
        }

        /// <summary>
        /// Registers a standard command, shown where the visibility says; the Help commands go in the Help menu.
        /// </summary>
        public static void RegisterCommand(ICommandService service, object commandTag, CommandVisibility visibility, ICommandClient client)
        {
            CommandInfo info = service.GetCommandInfo(commandTag) ?? GetHelpCommandInfo(commandTag) ?? new CommandInfo(commandTag, null, null, commandTag.ToString(), null);
            info.Visibility = visibility;
            service.RegisterCommand(info, client);
        }

        private static CommandInfo GetHelpCommandInfo(object commandTag)
        {
            switch (commandTag as StandardCommand?)
            {
                case StandardCommand.HelpAbout:
                    return new CommandInfo(commandTag, StandardMenu.Help, StandardCommandGroup.HelpAbout, "&About...", "Show the program's name and version");
                case StandardCommand.HelpContents:
                    return new CommandInfo(commandTag, StandardMenu.Help, StandardCommandGroup.HelpAbout, "&Contents", "Open the help", Keys.F1);
                case StandardCommand.HelpIndex:
                    return new CommandInfo(commandTag, StandardMenu.Help, StandardCommandGroup.HelpAbout, "&Index", "Open the help index", Keys.Alt | Keys.F1);
                case StandardCommand.HelpHelpTopics:
                    return new CommandInfo(commandTag, StandardMenu.Help, StandardCommandGroup.HelpAbout, "&Help Topics", "Open the help topics");
            }
            return null;
        }
    }
}
