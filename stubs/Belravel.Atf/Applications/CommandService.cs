// Stand-in for the outside Belravel.Atf framework: Applications.CommandService, which builds the main form's
// menus, toolbars and shortcuts from registered menus and commands and routes them to command clients.
// Written from this project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Belravel.Atf.Applications
{
    [Export(typeof(ICommandService))]
    [Export(typeof(CommandService))]
    [Export(typeof(IInitializable))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CommandService : ICommandService, IInitializable
    {
        private readonly Form m_mainForm;
        private readonly List<MenuInfo> m_menus = new List<MenuInfo>();
        private readonly Dictionary<object, CommandInfo> m_commands = new Dictionary<object, CommandInfo>();
        private readonly HashSet<string> m_shortcuts = new HashSet<string>();
        private ICommandClient m_activeClient;
        private MenuStrip m_menuStrip;
        private ToolStrip m_toolStrip;

        [ImportingConstructor]
        public CommandService(Form mainForm)
        {
            m_mainForm = mainForm;
            foreach (MenuInfo info in new[] { MenuInfo.File, MenuInfo.Edit, MenuInfo.View, MenuInfo.Modify, MenuInfo.Format, MenuInfo.Window, MenuInfo.Help })
            {
                RegisterMenu(new MenuInfo(info.MenuTag, info.MenuText, info.Description));
            }
        }

        public bool ContextMenuAutoCompact { get; set; }

        public ICollection<string> CommandShortcuts
        {
            get { return m_shortcuts; }
        }

        public IEnumerable<CommandInfo> Commands
        {
            get { return m_commands.Values; }
        }

        public virtual void Initialize()
        {
            BuildDefaultMenusAndToolbars();
            if (m_mainForm != null)
            {
                m_mainForm.KeyPreview = true;
                m_mainForm.KeyDown += MainFormKeyDown;
            }
        }

        /// <summary>Puts the menu bar and the toolbar on the main form.</summary>
        public void BuildDefaultMenusAndToolbars()
        {
            if (m_menuStrip != null || m_mainForm == null)
            {
                return;
            }
            MainForm mainForm = m_mainForm as MainForm;
            m_menuStrip = mainForm != null ? mainForm.MenuStrip : (m_mainForm.MainMenuStrip ?? new MenuStrip());
            if (m_menuStrip.Parent == null)
            {
                m_mainForm.Controls.Add(m_menuStrip);
            }
            m_toolStrip = new ToolStrip();
            if (mainForm != null)
            {
                mainForm.ToolStripContainer.TopToolStripPanel.Join(m_toolStrip, 1);
            }
            else
            {
                m_mainForm.Controls.Add(m_toolStrip);
            }
            foreach (MenuInfo menu in m_menus)
            {
                AddMenuToStrip(menu);
            }
            foreach (CommandInfo info in m_commands.Values)
            {
                BuildCommand(info);
            }
        }

        public void RegisterMenu(MenuInfo info)
        {
            MenuInfo old = GetMenuInfo(info.MenuTag);
            if (old != null)
            {
                m_menus.Remove(old);
                info.MenuItem = old.MenuItem;
                if (info.MenuItem != null)
                {
                    info.MenuItem.Text = info.MenuText;
                }
            }
            else
            {
                info.MenuItem = new ToolStripMenuItem(info.MenuText);
                info.MenuItem.ToolTipText = info.Description;
                info.MenuItem.DropDownOpening += (s, e) => UpdateItems(((ToolStripMenuItem)s).DropDownItems);
            }
            m_menus.Add(info);
            AddMenuToStrip(info);
        }

        private void AddMenuToStrip(MenuInfo info)
        {
            if (m_menuStrip == null || info.MenuItem == null || m_menuStrip.Items.Contains(info.MenuItem))
            {
                return;
            }
            // The standard Help menu stays last.
            MenuInfo help = GetMenuInfo(StandardMenu.Help);
            int index = help != null && help != info && m_menuStrip.Items.Contains(help.MenuItem) ? m_menuStrip.Items.IndexOf(help.MenuItem) : m_menuStrip.Items.Count;
            m_menuStrip.Items.Insert(index, info.MenuItem);
            info.MenuItem.Visible = info.MenuItem.DropDownItems.Count > 0;
        }

        public MenuInfo GetMenuInfo(object menuTag)
        {
            return m_menus.FirstOrDefault(m => Equals(m.MenuTag, menuTag));
        }

        public void UpdateMenu(MenuInfo info)
        {
            if (info.MenuItem != null)
            {
                info.MenuItem.Text = info.MenuText;
                info.MenuItem.ToolTipText = info.Description;
            }
        }

        public bool IsMenuTextUnique(string menuText)
        {
            string plain = (menuText ?? string.Empty).Replace("&", string.Empty);
            return !m_menus.Any(m => (m.MenuText ?? string.Empty).Replace("&", string.Empty) == plain);
        }

        public CommandInfo GetCommandInfo(object commandTag)
        {
            CommandInfo info;
            m_commands.TryGetValue(commandTag, out info);
            return info;
        }

        public void RegisterCommand(CommandInfo info, ICommandClient client)
        {
            UnregisterCommand(info.CommandTag, null);
            info.Client = client;
            m_commands[info.CommandTag] = info;
            foreach (Keys key in info.Shortcuts)
            {
                m_shortcuts.Add(key.ToString());
            }
            BuildCommand(info);
        }

        public void UnregisterCommand(object commandTag, ICommandClient client)
        {
            CommandInfo info;
            if (!m_commands.TryGetValue(commandTag, out info) || (client != null && info.Client != client))
            {
                return;
            }
            m_commands.Remove(commandTag);
            foreach (Keys key in info.Shortcuts)
            {
                m_shortcuts.Remove(key.ToString());
            }
            if (info.MenuItem != null && info.MenuItem.Owner != null)
            {
                info.MenuItem.Owner.Items.Remove(info.MenuItem);
            }
            if (info.Button != null && info.Button.Owner != null)
            {
                info.Button.Owner.Items.Remove(info.Button);
            }
            info.MenuItem = null;
            info.Button = null;
        }

        public void SetActiveClient(ICommandClient client)
        {
            m_activeClient = client;
        }

        /// <summary>Makes the command's menu item at once (callers read it back); puts it in its menu once the menu bar exists.</summary>
        private void BuildCommand(CommandInfo info)
        {
            object tag = info.CommandTag;
            ToolStripMenuItem item = info.MenuItem;
            if (item == null)
            {
                item = new ToolStripMenuItem(info.DisplayedMenuText);
                item.ToolTipText = info.Description;
                item.Tag = tag;
                item.Click += (s, e) => DoCommand(tag);
                item.Image = ResourceUtil.GetImage16(info.ImageName);
                try
                {
                    item.ShortcutKeys = info.Shortcut;
                }
                catch (Exception)
                {
                    // Keys that WinForms takes as no valid shortcut stay handled by the key handler only.
                }
                info.MenuItem = item;
            }
            if (m_menuStrip == null || item.OwnerItem != null || item.Owner != null)
            {
                return;
            }
            if ((info.Visibility & CommandVisibility.Menu) != 0 && info.MenuTag != null)
            {
                MenuInfo menu = GetMenuInfo(info.MenuTag);
                if (menu == null)
                {
                    menu = new MenuInfo(info.MenuTag, info.MenuTag.ToString(), null);
                    RegisterMenu(menu);
                }
                ToolStripItemCollection items = menu.MenuItem.DropDownItems;
                string text = info.MenuText ?? string.Empty;
                string[] path = text.Split('/');
                for (int i = 0; i < path.Length - 1; i++)
                {
                    ToolStripMenuItem sub = items.OfType<ToolStripMenuItem>().FirstOrDefault(m => m.Tag == null && m.Text == path[i]);
                    if (sub == null)
                    {
                        sub = new ToolStripMenuItem(path[i]);
                        sub.DropDownOpening += (s, e) => UpdateItems(((ToolStripMenuItem)s).DropDownItems);
                        items.Add(sub);
                    }
                    items = sub.DropDownItems;
                }
                InsertInGroup(items, item, info.GroupTag);
                menu.MenuItem.Visible = true;
            }
            if ((info.Visibility & CommandVisibility.Toolbar) != 0 && item.Image != null && m_toolStrip != null && info.Button == null)
            {
                ToolStripButton button = new ToolStripButton(info.DisplayedMenuText, item.Image, (s, e) => DoCommand(tag));
                button.DisplayStyle = ToolStripItemDisplayStyle.Image;
                button.ToolTipText = info.Description ?? info.DisplayedMenuText;
                button.Tag = tag;
                info.Button = button;
                m_toolStrip.Items.Add(button);
            }
        }

        /// <summary>Items of one group stay together; a separator comes between groups.</summary>
        private static void InsertInGroup(ToolStripItemCollection items, ToolStripMenuItem item, object groupTag)
        {
            item.AccessibleDescription = groupTag == null ? string.Empty : groupTag.ToString();
            int last = -1;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].AccessibleDescription == item.AccessibleDescription && !(items[i] is ToolStripSeparator))
                {
                    last = i;
                }
            }
            if (last >= 0)
            {
                items.Insert(last + 1, item);
                return;
            }
            if (items.Count > 0)
            {
                items.Add(new ToolStripSeparator());
            }
            items.Add(item);
        }

        private ICommandClient GetClient(object commandTag)
        {
            CommandInfo info = GetCommandInfo(commandTag);
            if (info == null)
            {
                return null;
            }
            return info.Client ?? m_activeClient;
        }

        private void DoCommand(object commandTag)
        {
            ICommandClient client = GetClient(commandTag);
            if (client != null && client.CanDoCommand(commandTag))
            {
                client.DoCommand(commandTag);
            }
        }

        private void UpdateItems(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                if (item.Tag == null)
                {
                    continue;
                }
                CommandInfo info = GetCommandInfo(item.Tag);
                ICommandClient client = GetClient(item.Tag);
                item.Enabled = client != null && client.CanDoCommand(item.Tag);
                if (client != null && info != null)
                {
                    CommandState state = new CommandState(info.DisplayedMenuText, ((ToolStripMenuItem)item).Checked);
                    client.UpdateCommand(item.Tag, state);
                    item.Text = state.Text;
                    ((ToolStripMenuItem)item).Checked = state.Check;
                    if (state.ImageName != null)
                    {
                        item.Image = ResourceUtil.GetImage16(state.ImageName);
                    }
                }
            }
        }

        private void MainFormKeyDown(object sender, KeyEventArgs e)
        {
            foreach (CommandInfo info in m_commands.Values.ToArray())
            {
                if (info.Shortcuts.Contains(e.KeyData) && (info.MenuItem == null || info.MenuItem.ShortcutKeys != e.KeyData))
                {
                    ICommandClient client = GetClient(info.CommandTag);
                    if (client != null && client.CanDoCommand(info.CommandTag))
                    {
                        client.DoCommand(info.CommandTag);
                        e.Handled = true;
                        return;
                    }
                }
            }
        }

        /// <summary>Shows a context menu of the given commands that can be done now.</summary>
        public void RunContextMenu(IEnumerable<object> commandTags, Point screenPoint)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            foreach (object tag in commandTags)
            {
                if (tag == null)
                {
                    if (menu.Items.Count > 0 && !ContextMenuAutoCompact)
                    {
                        menu.Items.Add(new ToolStripSeparator());
                    }
                    continue;
                }
                CommandInfo info = GetCommandInfo(tag);
                ICommandClient client = GetClient(tag);
                if (info == null || client == null)
                {
                    continue;
                }
                bool enabled = client.CanDoCommand(tag);
                if (!enabled && ContextMenuAutoCompact)
                {
                    continue;
                }
                CommandState state = new CommandState(info.DisplayedMenuText, false);
                client.UpdateCommand(tag, state);
                object commandTag = tag;
                ToolStripMenuItem item = new ToolStripMenuItem(state.Text, ResourceUtil.GetImage16(info.ImageName), (s, e) => DoCommand(commandTag));
                item.Enabled = enabled;
                item.Checked = state.Check;
                menu.Items.Add(item);
            }
            if (menu.Items.Count > 0)
            {
                menu.Show(screenPoint);
            }
        }
    }
}
