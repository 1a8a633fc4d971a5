// Stand-in for the outside Belravel.Atf framework: Applications.ControlHostService, which docks registered
// controls into the WinForms main form (one tab control per side and one in the centre), and its contracts
// IControlHostService, IControlHostClient, ControlInfo and StandardControlGroup. Written from this project's
// callers.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Belravel.Atf.Applications
{
    public enum StandardControlGroup
    {
        Center,
        CenterPermanent,
        CenterHybrid,
        Document,
        Left,
        Right,
        Top,
        Bottom,
        Floating,
        Hidden
    }

    public class ControlInfo
    {
        public ControlInfo(string name, string description, StandardControlGroup group)
            : this(name, description, group, null)
        {
        }

        public ControlInfo(string name, string description, StandardControlGroup group, Image image)
        {
            Name = name;
            Description = description;
            Group = group;
            Image = image;
        }

        public string Name { get; set; }

        public string Description { get; set; }

        public StandardControlGroup Group { get; set; }

        public Image Image { get; set; }

        public Control Control { get; internal set; }

        public IControlHostClient Client { get; internal set; }

        internal TabPage Page { get; set; }
    }

    public interface IControlHostClient
    {
        void Activate(Control control);

        void Deactivate(Control control);

        bool Close(Control control);
    }

    public interface IControlHostService
    {
        void RegisterControl(Control control, ControlInfo info, IControlHostClient client);

        void UnregisterControl(Control control);

        void Show(Control control);

        IEnumerable<ControlInfo> Controls { get; }

        /// <summary>The main form the controls are docked in.</summary>
        Form MainForm { get; }
    }

    [Export(typeof(IControlHostService))]
    [Export(typeof(ControlHostService))]
    [Export(typeof(IInitializable))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ControlHostService : IControlHostService, IInitializable
    {
        private readonly Form m_mainForm;
        private readonly List<ControlInfo> m_controls = new List<ControlInfo>();
        private readonly Dictionary<StandardControlGroup, TabControl> m_tabs = new Dictionary<StandardControlGroup, TabControl>();
        private Control m_host;
        private ControlInfo m_active;

        [ImportingConstructor]
        public ControlHostService(Form mainForm)
        {
            m_mainForm = mainForm;
        }

        public IEnumerable<ControlInfo> Controls
        {
            get { return m_controls.ToArray(); }
        }

        public Form MainForm
        {
            get { return m_mainForm; }
        }

        public void Initialize()
        {
            EnsureLayout();
        }

        private void EnsureLayout()
        {
            if (m_host != null)
            {
                return;
            }
            MainForm mainForm = m_mainForm as MainForm;
            m_host = mainForm != null ? (Control)mainForm.ToolStripContainer.ContentPanel : m_mainForm;
            // Centre fills what the docked sides leave; sides are added after it so they dock first.
            Add(StandardControlGroup.Center, DockStyle.Fill, 0);
            Add(StandardControlGroup.Bottom, DockStyle.Bottom, 200);
            Add(StandardControlGroup.Top, DockStyle.Top, 150);
            Add(StandardControlGroup.Right, DockStyle.Right, 260);
            Add(StandardControlGroup.Left, DockStyle.Left, 260);
        }

        private void Add(StandardControlGroup group, DockStyle dock, int size)
        {
            TabControl tabs = new TabControl();
            tabs.Dock = dock;
            if (dock == DockStyle.Left || dock == DockStyle.Right)
            {
                tabs.Width = size;
            }
            else if (dock != DockStyle.Fill)
            {
                tabs.Height = size;
            }
            tabs.Visible = false;
            tabs.SelectedIndexChanged += (s, e) => OnTabSelected((TabControl)s);
            m_tabs[group] = tabs;
            if (m_host != null)
            {
                if (dock != DockStyle.Fill)
                {
                    Splitter splitter = new Splitter();
                    splitter.Dock = dock;
                    m_host.Controls.Add(splitter);
                    tabs.VisibleChanged += (s, e) => splitter.Visible = tabs.Visible;
                    splitter.Visible = false;
                }
                m_host.Controls.Add(tabs);
            }
        }

        private TabControl GetTabs(StandardControlGroup group)
        {
            EnsureLayout();
            switch (group)
            {
                case StandardControlGroup.CenterPermanent:
                case StandardControlGroup.CenterHybrid:
                case StandardControlGroup.Document:
                case StandardControlGroup.Floating:
                case StandardControlGroup.Hidden:
                    group = StandardControlGroup.Center;
                    break;
            }
            return m_tabs[group];
        }

        public void RegisterControl(Control control, ControlInfo info, IControlHostClient client)
        {
            if (m_controls.Any(c => c.Control == control))
            {
                return;
            }
            info.Control = control;
            info.Client = client;
            TabPage page = new TabPage(info.Name);
            page.ToolTipText = info.Description;
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            info.Page = page;
            m_controls.Add(info);
            TabControl tabs = GetTabs(info.Group);
            tabs.TabPages.Add(page);
            tabs.Visible = info.Group != StandardControlGroup.Hidden || tabs.TabPages.Count > 1;
            control.Enter += (s, e) => Activate(info);
            // The new control comes to the front and becomes the active one.
            tabs.SelectedTab = page;
            Activate(info);
        }

        public void UnregisterControl(Control control)
        {
            ControlInfo info = m_controls.FirstOrDefault(c => c.Control == control);
            if (info == null)
            {
                return;
            }
            if (m_active == info)
            {
                m_active = null;
                if (info.Client != null)
                {
                    info.Client.Deactivate(control);
                }
            }
            m_controls.Remove(info);
            TabControl tabs = info.Page.Parent as TabControl;
            info.Page.Controls.Remove(control);
            if (tabs != null)
            {
                tabs.TabPages.Remove(info.Page);
                tabs.Visible = tabs.TabPages.Count > 0;
            }
        }

        public void Show(Control control)
        {
            ControlInfo info = m_controls.FirstOrDefault(c => c.Control == control);
            if (info == null)
            {
                return;
            }
            TabControl tabs = info.Page.Parent as TabControl;
            if (tabs != null)
            {
                tabs.Visible = true;
                tabs.SelectedTab = info.Page;
            }
            Activate(info);
        }

        /// <summary>Closes a control through its client; the control is removed if the client agrees.</summary>
        public bool Close(Control control)
        {
            ControlInfo info = m_controls.FirstOrDefault(c => c.Control == control);
            if (info == null)
            {
                return true;
            }
            if (info.Client != null && !info.Client.Close(control))
            {
                return false;
            }
            UnregisterControl(control);
            return true;
        }

        private void OnTabSelected(TabControl tabs)
        {
            if (tabs.SelectedTab == null)
            {
                return;
            }
            ControlInfo info = m_controls.FirstOrDefault(c => c.Page == tabs.SelectedTab);
            if (info != null)
            {
                Activate(info);
            }
        }

        private void Activate(ControlInfo info)
        {
            if (m_active == info)
            {
                return;
            }
            ControlInfo old = m_active;
            m_active = info;
            if (old != null && old.Client != null)
            {
                old.Client.Deactivate(old.Control);
            }
            if (info.Client != null)
            {
                info.Client.Activate(info.Control);
            }
            info.Control.Focus();
        }
    }
}
