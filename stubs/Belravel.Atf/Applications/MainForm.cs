// Stand-in for the outside Belravel.Atf framework: Applications.MainForm, the plain WinForms main window that
// the shell's services fill (menus in the tool strip container's top panel, docked controls in its content
// panel, a status bar at the bottom), and IMainWindow. Written from this project's callers.
using System;
using System.ComponentModel.Composition;
using System.Windows.Forms;

namespace Belravel.Atf.Applications
{
    /// <summary>
    /// A single tool strip container fills the window, holding the menu strip at the top and a
    /// status strip at the bottom. The status strip's label shows status text, and its progress bar
    /// is shown from BeginProgress until EndProgress, with ShowProgress turning a fraction into a
    /// percentage clamped to 0–100. OnLoad raises Loading before the base load and Loaded after it.
    /// </summary>
    public interface IMainWindow
    {
        string Text { get; set; }

        IWin32Window DialogOwner { get; }

        event EventHandler Loading;
        event EventHandler Loaded;
        event EventHandler Closed;
    }

    public interface IStatusService
    {
        void ShowStatus(string status);

        void BeginProgress(string message);

        void ShowProgress(double progress);

        void EndProgress();
    }

    [Export(typeof(Form))]
    [Export(typeof(MainForm))]
    [Export(typeof(IMainWindow))]
    [Export(typeof(IStatusService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MainForm : Form, IMainWindow, IStatusService
    {
        private readonly ToolStripContainer m_toolStripContainer;
        private readonly MenuStrip m_menuStrip = new MenuStrip();
        private readonly StatusStrip m_statusStrip = new StatusStrip();
        private readonly ToolStripStatusLabel m_statusLabel = new ToolStripStatusLabel();
        private readonly ToolStripProgressBar m_progressBar = new ToolStripProgressBar();

        public event EventHandler Loading;
        public event EventHandler Loaded;

        public MainForm()
            : this(new ToolStripContainer())
        {
        }

        public MainForm(ToolStripContainer toolStripContainer)
        {
            m_toolStripContainer = toolStripContainer;
            m_toolStripContainer.Dock = DockStyle.Fill;
            Controls.Add(m_toolStripContainer);
            m_menuStrip.Dock = DockStyle.Top;
            m_toolStripContainer.TopToolStripPanel.Controls.Add(m_menuStrip);
            MainMenuStrip = m_menuStrip;
            m_statusLabel.Spring = true;
            m_statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m_progressBar.Visible = false;
            m_statusStrip.Items.Add(m_statusLabel);
            m_statusStrip.Items.Add(m_progressBar);
            m_toolStripContainer.BottomToolStripPanel.Controls.Add(m_statusStrip);
            Width = 1024;
            Height = 768;
        }

        public ToolStripContainer ToolStripContainer
        {
            get { return m_toolStripContainer; }
        }

        public MenuStrip MenuStrip
        {
            get { return m_menuStrip; }
        }

        public IWin32Window DialogOwner
        {
            get { return this; }
        }

        protected override void OnLoad(EventArgs e)
        {
            Loading?.Invoke(this, EventArgs.Empty);
            base.OnLoad(e);
            Loaded?.Invoke(this, EventArgs.Empty);
        }

        public void ShowStatus(string status)
        {
            m_statusLabel.Text = status;
        }

        public void BeginProgress(string message)
        {
            m_statusLabel.Text = message;
            m_progressBar.Value = 0;
            m_progressBar.Visible = true;
        }

        public void ShowProgress(double progress)
        {
            m_progressBar.Value = Math.Max(0, Math.Min(100, (int)(progress * 100)));
        }

        public void EndProgress()
        {
            m_progressBar.Visible = false;
        }
    }
}

namespace Belravel.Atf.Applications
{
    /// <summary>Lets the user send feedback about the application.</summary>
    public interface IUserFeedbackService
    {
        void ShowFeedbackForm();
    }
}
