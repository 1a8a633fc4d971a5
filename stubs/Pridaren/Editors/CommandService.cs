// Stand-in for the outside Pridaren framework: CommandService (menus, tool bar and shortcuts of the main form) and DocumentService (recent documents). Written from this project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Pridaren.Editors.Plugins;

namespace Pridaren.Editors.Host.Internal
{
    /// <summary>
    /// Holds the menus and commands of the main form: each command has a text, a shortcut and the
    /// plug-in that does it. TODO(F/G): the registration through G's command service interface and
    /// its menu and command infos comes with G.
    /// </summary>
    public class CommandService
    {
        private class MenuEntry
        {
            public object Tag;
            public string Text;
            public ToolStripMenuItem Item;
        }

        private class CommandEntry
        {
            public object Tag;
            public object MenuTag;
            public string Text;
            public Keys Shortcut;
            public CommandPlugin Client;
            public ToolStripMenuItem Item;
        }

        private Form m_mainForm;
        private List<MenuEntry> m_menus = new List<MenuEntry>();
        private List<CommandEntry> m_commands = new List<CommandEntry>();

        public CommandService(Form mainForm)
        {
            m_mainForm = mainForm;
            if (m_mainForm != null)
            {
                m_mainForm.KeyPreview = true;
                m_mainForm.KeyDown += MainFormKeyDown;
            }
        }

        /// <summary>
        /// The shortcuts in use, as their key texts.
        /// </summary>
        public ICollection<string> CommandShortcuts
        {
            get
            {
                List<string> result = new List<string>();
                foreach (CommandEntry command in m_commands)
                {
                    if (command.Shortcut != Keys.None)
                    {
                        result.Add(command.Shortcut.ToString());
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// True when no menu has the text yet.
        /// </summary>
        public bool IsMenuTextUnique(string text)
        {
            foreach (MenuEntry menu in m_menus)
            {
                if (string.Equals(menu.Text, text, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            return true;
        }

        public void RegisterMenu(object menuTag, string text)
        {
            MenuEntry menu = new MenuEntry();
            menu.Tag = menuTag;
            menu.Text = text;
            m_menus.Add(menu);
        }

        /// <summary>
        /// Adds a command under the menu; the client says whether it can do it and does it.
        /// </summary>
        public void RegisterCommand(object commandTag, object menuTag, string text, Keys shortcut, CommandPlugin client)
        {
            CommandEntry command = new CommandEntry();
            command.Tag = commandTag;
            command.MenuTag = menuTag;
            command.Text = text;
            command.Shortcut = shortcut;
            command.Client = client;
            m_commands.Add(command);
        }

        /// <summary>
        /// Puts the menus and their commands on the main form's menu strip.
        /// </summary>
        public void BuildMenus()
        {
            MenuStrip strip = m_mainForm == null ? null : m_mainForm.MainMenuStrip;
            if (strip == null)
            {
                return;
            }
            strip.Items.Clear();
            foreach (MenuEntry menu in m_menus)
            {
                menu.Item = new ToolStripMenuItem(menu.Text);
                MenuEntry owner = menu;
                menu.Item.DropDownOpening += delegate { UpdateMenu(owner); };
                strip.Items.Add(menu.Item);
            }
            foreach (CommandEntry command in m_commands)
            {
                MenuEntry menu = m_menus.Find(delegate(MenuEntry item) { return Equals(item.Tag, command.MenuTag); });
                if (menu == null)
                {
                    continue;
                }
                command.Item = new ToolStripMenuItem(command.Text);
                command.Item.ShortcutKeys = command.Shortcut;
                CommandEntry target = command;
                command.Item.Click += delegate { DoCommand(target); };
                menu.Item.DropDownItems.Add(command.Item);
            }
        }

        private void UpdateMenu(MenuEntry menu)
        {
            foreach (CommandEntry command in m_commands)
            {
                if (Equals(command.MenuTag, menu.Tag) && command.Item != null)
                {
                    command.Item.Enabled = command.Client.CanDoCommand(command.Tag);
                }
            }
        }

        private static void DoCommand(CommandEntry command)
        {
            if (command.Client.CanDoCommand(command.Tag))
            {
                command.Client.DoCommand(command.Tag);
            }
        }

        private void MainFormKeyDown(object sender, KeyEventArgs e)
        {
            foreach (CommandEntry command in m_commands)
            {
                if (command.Shortcut != Keys.None && command.Shortcut == e.KeyData && command.Item == null)
                {
                    DoCommand(command);
                    e.Handled = true;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Keeps the recently opened documents and reopens them through the document clients.
    /// </summary>
    public class DocumentService : CommandPlugin
    {
        /// <summary>
        /// A recently opened document: its path and kind.
        /// </summary>
        public class DocumentInfo
        {
            public DocumentInfo(string path, string documentType)
            {
                Path = path;
                DocumentType = documentType;
            }

            public string Path { get; private set; }
            public string DocumentType { get; private set; }

            public override string ToString()
            {
                return Path;
            }
        }

        private List<DocumentInfo> m_recentDocuments = new List<DocumentInfo>();

        public IList<DocumentInfo> RecentDocuments
        {
            get { return m_recentDocuments; }
        }

        /// <summary>
        /// Puts the document first among the recent ones.
        /// </summary>
        public void AddRecentDocument(string path, string documentType)
        {
            m_recentDocuments.RemoveAll(delegate(DocumentInfo info) { return string.Equals(info.Path, path, StringComparison.OrdinalIgnoreCase); });
            m_recentDocuments.Insert(0, new DocumentInfo(path, documentType));
        }

        public override bool CanDoCommand(object commandTag)
        {
            DocumentInfo info = commandTag as DocumentInfo;
            return info != null && File.Exists(info.Path);
        }

        public override void DoCommand(object commandTag)
        {
            DocumentInfo info = commandTag as DocumentInfo;
            if (info != null)
            {
                OpenRecentDocument(info);
            }
        }

        /// <summary>
        /// Opens the document with every document client.
        /// </summary>
        protected void OpenRecentDocument(DocumentInfo info)
        {
            if (Plugins == null)
            {
                return;
            }
            foreach (Pridaren.Editors.Services.IDocumentClient client in Plugins.GetPlugins<Pridaren.Editors.Services.IDocumentClient>())
            {
                client.OpenDocument(info.Path, info.DocumentType);
            }
            AddRecentDocument(info.Path, info.DocumentType);
        }
    }
}
