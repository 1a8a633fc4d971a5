/*
 * A single-instance Windows Forms viewer that loads XML event, validation and export logs into one
 * tab per report, lists their entries by severity and lets the user filter, copy, view and act on
 * them. Main uses a named mutex plus RemoteArgumentParser.IsRunning to decide whether to start the
 * form. A first instance registers an IPC service for later launches; a later instance passes its
 * arguments to that service and exits. Arguments and DCC messages reach ParseReport, which makes
 * the report the current subject of m_reportEntrySrvr, fills that subject's entry list and
 * rebuilds the tab's list view. That current subject is shared state: it decides which entries,
 * filter flags and tab every other method works on, and CurrentListView reaches the tab through
 * GetLogTable.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Runtime.InteropServices;
using System.Resources;

using System.Timers;

using DccComms;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Security.Principal;
using Localisation;

namespace HomeReport
{
    /// <summary>
    /// Main window and program entry; one instance per user session shows every report it is given.
    /// </summary>
    public class HomeReportForm : Form
    {
        /// <summary>
        /// Owner window passed by -hostwnd; zero means none, and OnClosed then leaves the focus
        /// alone.
        /// </summary>
        protected IntPtr m_hostWnd = new IntPtr(0);
        protected FileInfo m_fiReportFile;

        /// <summary>
        /// Outcome code from -success or a DCC message: 0 shows a success balloon, 1 a failure
        /// balloon, and the default 2 makes AlarmUser do nothing.
        /// </summary>
        protected int success = 2;
        /// <summary>
        /// File name shown in the balloon and tray tooltip; an empty value leaves the "File:" line
        /// out.
        /// </summary>
        protected string exportedfile = "";

        /// <summary>
        /// Instance that OnNewArgs marshals onto, assigned in Main before the IPC service is
        /// registered.
        /// </summary>
        static HomeReportForm form = null;

        /// <summary>
        /// Win32 calls used to make the host window this form's owner and to give it the foreground
        /// on close.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        [DllImport("user32.dll", SetLastError = true)]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll", SetLastError = true)]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        /// The main entry point for the application.
        [STAThread]
        static void Main(string[] args)
        {
            // Create startup mutex
            Mutex mutStartup = null;
            bool bNew;
            // initiallyOwned is true, so the creating process holds the mutex until the IPC
            // service is registered; a process that finds it already present does not own it.
            mutStartup = new Mutex(true, "Local\\HomeReport", out bNew);
            // A named mutex spans processes only on Windows; elsewhere a viewer answering on the
            // IPC port is the running one.
            bNew = bNew && !RemoteArgumentParser.IsRunning();

            // bNew is true only when the mutex was just created and no viewer answers on the IPC
            // port.
            if(bNew)
            {
                // We need to startup!
                form = new HomeReportForm(args);

                // The tray icon is set separately in InitializeComponent and again in AlarmUser.
                form.Icon = Properties.Resources.HR32x32;

                Dictionary<string, string> ipcSinkProperties = new Dictionary<string, string>();
                ipcSinkProperties["portName"] = "HomeReport";
                ipcSinkProperties["name"] = "HomeReportIPC";
                // Restricts access to the channel to the account that started this viewer.
                ipcSinkProperties["authorizedGroup"] = WindowsIdentity.GetCurrent().Name;
                IpcChannel chnl = new IpcChannel( ipcSinkProperties, null, null);
                ChannelServices.RegisterChannel(chnl, false);

                // SingleCall makes a new RemoteArgumentParser for each remote call, so no state is
                // kept between calls.
                RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemoteArgumentParser),
                    "ArgParse", WellKnownObjectMode.SingleCall);

                // Releasing only after the service is registered means a second instance blocked
                // in WaitOne cannot call ArgParse before it exists.
                mutStartup.ReleaseMutex();
                Application.Run(form);

            }
            else
            {
                // Blocks until the first instance has registered its service. If this process
                // created the mutex but IsRunning found another viewer, it already owns it and
                // WaitOne returns at once.
                mutStartup.WaitOne();
                try
                {
                    // An IpcChannel with no port acts only as a client.
                    IpcChannel chnl = new IpcChannel();
                    ChannelServices.RegisterChannel(chnl, false);

                    // The proxy forwards this launch's arguments to the running viewer, which
                    // shows the report in its own window.
                    RemoteArgumentParser rap = (RemoteArgumentParser)Activator.GetObject(
                        typeof(RemoteArgumentParser), "ipc://HomeReport/ArgParse");					
                    rap.DoParseArgs(args);
                }
                finally
                {
                    mutStartup.ReleaseMutex();
                }
            }
        
            // Keeps the mutex object alive while Application.Run executes, so the named mutex
            // still exists when later instances check it.
            GC.KeepAlive(mutStartup);
        }
   
        /// <summary>
        /// One-shot timer that delays sending the selection; GetLogTable replaces it on every call,
        /// and the selection handler enables whichever one it built last.
        /// </summary>
        protected System.Timers.Timer m_tLazySelection = null;

        /// <summary>
        /// Set in the constructor and used by the static ReloadReport.
        /// </summary>
        private static HomeReportForm ms_runningForm = null;
        /// <summary>
        /// Holds one entry list per report subject and tracks which subject is current; most
        /// members read and write through it.
        /// </summary>
        private ReportEntriesServer m_reportEntrySrvr;
        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.GroupBox m_gbEventFilter;
        protected System.Windows.Forms.GroupBox m_gbOptions;
        protected System.Windows.Forms.Button m_btFilterComments;
        protected System.Windows.Forms.Button m_btFilterWarnings;
        protected System.Windows.Forms.Button m_btFilterErrors;
        protected System.Windows.Forms.ContextMenu m_cmReportEntry;
        protected System.Windows.Forms.MenuItem m_miReportEntryAutoFix;
        protected System.Windows.Forms.MenuItem m_miReportEntryCopy;
        protected System.Windows.Forms.MenuItem m_miReportEntryView;
        protected System.Windows.Forms.Button m_btOptionsFindLog;
        private NotifyIcon notifyIcon1;
        private TabControl m_logTabCtrl;

        /// <summary>
        /// The values match the order icons are added in the constructor (Error, Warning,
        /// Information), so (int)category is used directly as an ImageIndex.
        /// </summary>
        public enum ErrorCategory
        {
            kError = 0,
            kWarning = 1,
            kComment = 2,
        }
        /// <summary>
        /// One parsed log line; fields stay as read from the XML, with an empty string for any
        /// missing child element.
        /// </summary>
        protected struct tReportEntry
        {
            public tReportEntry(string strCategory, string strMessage, string strCause, string strCauseDetails, string strHelpUrl, string strAliases)
            {
                // Matching ignores case, and any other value, including an empty string, becomes a
                // comment: "WARNING" gives kWarning, "info" gives kComment.
                if(strCategory.ToLower() == "error")
                    m_eCategory = ErrorCategory.kError;
                else if(strCategory.ToLower() == "warning")
                    m_eCategory = ErrorCategory.kWarning;
                else
                    m_eCategory = ErrorCategory.kComment;
                m_strMessage = strMessage;
                m_strCause = strCause;
                m_strCauseDetails = strCauseDetails;
                m_strHelpUrl = strHelpUrl;
                m_strAliases = strAliases;
            }

            public ErrorCategory m_eCategory;
            public string m_strMessage;
            public string m_strCause;
            public string m_strCauseDetails;
            public string m_strHelpUrl;
            public string m_strAliases;
        };

        /// <summary>
        /// Field initializers run before the constructor body, so rm is ready when
        /// InitializeComponent reads HR32x32 from it.
        /// </summary>
        private ResourceManager rm = new ResourceManager("HomeReport.Properties.Resources", Assembly.GetExecutingAssembly());

        /// <summary>
        /// Sorts the rows of one list view by a column, using that list view's Sorting property as
        /// the direction.
        /// </summary>
        private class HomeReportEntryComparer : IComparer
        {
            protected System.Windows.Forms.ListView m_Owner;
            protected int m_iColumn;
            public HomeReportEntryComparer(System.Windows.Forms.ListView Owner)
            {
                m_Owner = Owner;
                m_iColumn = 0;
            }
            public HomeReportEntryComparer(System.Windows.Forms.ListView Owner, int iColumn)
            {
                m_Owner = Owner;
                m_iColumn = iColumn;
            }
            /// <summary>
            /// Column 0 compares icon indices, so an ascending sort puts errors (0) before warnings
            /// (1) before comments (2). Other columns compare sub-item text with string.Compare.
            /// Any Sorting other than Ascending reverses the result.
            /// </summary>
            public int Compare(object x, object y)
            {
                int iResult = 0;
                if(m_iColumn == 0)
                {
                    iResult = ((ListViewItem)x).ImageIndex - ((ListViewItem)y).ImageIndex;
                }
                else
                {
                    iResult = string.Compare(((ListViewItem)x).SubItems[m_iColumn].Text, ((ListViewItem)y).SubItems[m_iColumn].Text);
                }

                if(m_Owner.Sorting == SortOrder.Ascending)
                    return iResult;
                else
                    return -iResult;
            }
            public int Column
            {
                get
                {
                    return m_iColumn;
                }
                set
                {
                    m_iColumn = value;
                }
            }
        }

        /// <summary>
        /// The image list is set up before ParseArgs because ParseArgs can load a report and build
        /// tabs that use these icons.
        /// </summary>
        public HomeReportForm(string[] aArgs)
        {
            InitializeComponent();

            // The handle will be created behind the scenes without invoking OnLoad.
            // We want this so that we can post messages to the UI thread immediately.
            CreateControl();
            ms_runningForm = this;

            m_reportEntrySrvr = new ReportEntriesServer();

            m_fiReportFile = null;

            // Each icon is added at the index its ErrorCategory value gives, and the same list
            // serves the tabs and the log tables.
            ImageList il = new ImageList();
            il.Images.Add(System.Drawing.SystemIcons.Error);
            il.Images.Add(System.Drawing.SystemIcons.Warning);
            il.Images.Add(System.Drawing.SystemIcons.Information);
            LogTable.SetIcons(il);
            m_logTabCtrl.ImageList = il;
            // Shows zero counts on the buttons until a report is loaded.
            UpdateFilterButtons(0, 0, 0);
            ParseArgs(aArgs);
        }

        /// <summary>
        /// Each argument is tested against every prefix in turn, and the arguments are handled in
        /// order. The -name, -report and -reportFile prefixes are case-sensitive; the others are
        /// matched in lower case.
        /// </summary>
        private void ParseArgs(string[] aArgs)
        {
            foreach(string oArg in aArgs)
            {
                // All double quotes are removed, so -name="My Scene" sets the title to My Scene.
                if(oArg.StartsWith("-name="))
                {
                    Text = oArg.Replace("-name=", "").Replace("\"", "");
                }
                // "-reportFile=x" does not match here, because the character after "report" is 'F'
                // and not '='; the value is the raw XML text.
                if(oArg.StartsWith("-report="))
                {
                    int iStart = "-report=".Length;
                    ParseReport(oArg.Substring(iStart, oArg.Length - iStart), false);
                }
                // The balloon uses success and exportedfile as they are at this point, so
                // -success= and -scenename= only affect it if they come before -reportFile=.
                if(oArg.StartsWith("-reportFile="))
                {
                    int iStart = "-reportFile=".Length;
                    ParseReport(oArg.Substring(iStart, oArg.Length - iStart), true);
                    AlarmUser();
                }
                if(oArg.ToLower().StartsWith("-ipcname="))
                {
                    int iStart = "-ipcname=".Length;
                    string strIpcName = oArg.Substring(iStart);
                }
                if(oArg.ToLower().StartsWith("-ipcsize="))
                {
                    int iStart = "-ipcsize=".Length;
                    uint uiIpcSize = uint.Parse(oArg.Substring(iStart));
                }
                if(oArg.ToLower().StartsWith("-ignored="))
                {
                    int iStart = "-ignored=".Length;
                    uint uiIgnoredErrors = uint.Parse(oArg.Substring(iStart));
                }
                // The value is a decimal window handle.
                if(oArg.ToLower().StartsWith("-hostwnd="))
                {
                    int iStart = "-hostwnd=".Length;
                    m_hostWnd = new IntPtr(int.Parse(oArg.Substring(iStart)));
                    // Index -8 (GWL_HWNDPARENT) makes the host window this form's owner.
                    SetWindowLong(Handle, -8, m_hostWnd.ToInt32());
                }
                if(oArg.ToLower().StartsWith("-dcc="))
                {
                    int iStart = "-dcc=".Length;
                    string strAddress = oArg.Substring(iStart);
                    Singletons.DccComms = DccComms.DccComms.Get(strAddress);
                }
                if(oArg.ToLower().StartsWith("-localisationfile="))
                {
                    int iStart = "-localisationfile=".Length;
                    Singletons.LocalisationFile = oArg.Substring(iStart);
                    Localiser.Init(Singletons.LocalisationFile);
                }
                // Only the file name is kept: "C:\scenes\hall.scn" gives "hall.scn".
                if(oArg.ToLower().StartsWith("-scenename="))
                {
                    int iLen = "-scenename=".Length;
                    exportedfile = (oArg.Substring(iLen));
                    exportedfile = Path.GetFileName(exportedfile);
                }

                // Convert.ToInt32 throws on text that is not a number.
                if(oArg.ToLower().StartsWith("-success="))
                {
                    int iSuccLen = "-success=".Length;
                    success = Convert.ToInt32(oArg.Substring(iSuccLen));
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns the foreground to the window named by -hostwnd once this viewer closes.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if(m_hostWnd.ToInt32() != 0)
            {
                SetForegroundWindow(m_hostWnd);
            }

            base.OnClosed(e);
        }

        // Required method for Designer support - do not modify
        // the contents of this method with the code editor.
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HomeReportForm));
            this.m_gbEventFilter = new System.Windows.Forms.GroupBox();
            this.m_btFilterComments = new System.Windows.Forms.Button();
            this.m_btFilterWarnings = new System.Windows.Forms.Button();
            this.m_btFilterErrors = new System.Windows.Forms.Button();
            this.m_gbOptions = new System.Windows.Forms.GroupBox();
            this.m_btOptionsFindLog = new System.Windows.Forms.Button();
            this.m_cmReportEntry = new System.Windows.Forms.ContextMenu();
            this.m_miReportEntryCopy = new System.Windows.Forms.MenuItem();
            this.m_miReportEntryView = new System.Windows.Forms.MenuItem();
            this.m_miReportEntryAutoFix = new System.Windows.Forms.MenuItem();
            this.m_logTabCtrl = new System.Windows.Forms.TabControl();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.m_gbEventFilter.SuspendLayout();
            this.m_gbOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_gbEventFilter
            // 
            this.m_gbEventFilter.Controls.Add(this.m_btFilterComments);
            this.m_gbEventFilter.Controls.Add(this.m_btFilterWarnings);
            this.m_gbEventFilter.Controls.Add(this.m_btFilterErrors);
            this.m_gbEventFilter.Location = new System.Drawing.Point(0, 0);
            this.m_gbEventFilter.Name = "m_gbEventFilter";
            this.m_gbEventFilter.Size = new System.Drawing.Size(320, 48);
            this.m_gbEventFilter.TabIndex = 1;
            this.m_gbEventFilter.TabStop = false;
            this.m_gbEventFilter.Text = "Filter";
            // 
            // m_btFilterComments
            // 
            this.m_btFilterComments.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.m_btFilterComments.Location = new System.Drawing.Point(214, 16);
            this.m_btFilterComments.Name = "m_btFilterComments";
            this.m_btFilterComments.Size = new System.Drawing.Size(97, 23);
            this.m_btFilterComments.TabIndex = 3;
            this.m_btFilterComments.Text = "Comments";
            this.m_btFilterComments.Click += new System.EventHandler(this.m_btFilterComments_Click);
            // 
            // m_btFilterWarnings
            // 
            this.m_btFilterWarnings.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.m_btFilterWarnings.Location = new System.Drawing.Point(111, 16);
            this.m_btFilterWarnings.Name = "m_btFilterWarnings";
            this.m_btFilterWarnings.Size = new System.Drawing.Size(97, 23);
            this.m_btFilterWarnings.TabIndex = 2;
            this.m_btFilterWarnings.Text = "Warnings";
            this.m_btFilterWarnings.Click += new System.EventHandler(this.m_btFilterWarnings_Click);
            // 
            // m_btFilterErrors
            // 
            this.m_btFilterErrors.BackColor = System.Drawing.SystemColors.Control;
            this.m_btFilterErrors.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.m_btFilterErrors.Location = new System.Drawing.Point(8, 16);
            this.m_btFilterErrors.Name = "m_btFilterErrors";
            this.m_btFilterErrors.Size = new System.Drawing.Size(97, 23);
            this.m_btFilterErrors.TabIndex = 1;
            this.m_btFilterErrors.Text = "Errors";
            this.m_btFilterErrors.UseVisualStyleBackColor = false;
            this.m_btFilterErrors.Click += new System.EventHandler(this.m_btFilterErrors_Click);
            // 
            // m_gbOptions
            // 
            this.m_gbOptions.Controls.Add(this.m_btOptionsFindLog);
            this.m_gbOptions.Location = new System.Drawing.Point(326, 0);
            this.m_gbOptions.Name = "m_gbOptions";
            this.m_gbOptions.Size = new System.Drawing.Size(101, 48);
            this.m_gbOptions.TabIndex = 4;
            this.m_gbOptions.TabStop = false;
            this.m_gbOptions.Text = "Options";
            // 
            // m_btOptionsFindLog
            // 
            this.m_btOptionsFindLog.Enabled = false;
            this.m_btOptionsFindLog.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.m_btOptionsFindLog.Location = new System.Drawing.Point(6, 16);
            this.m_btOptionsFindLog.Name = "m_btOptionsFindLog";
            this.m_btOptionsFindLog.Size = new System.Drawing.Size(88, 23);
            this.m_btOptionsFindLog.TabIndex = 5;
            this.m_btOptionsFindLog.Text = "Find Log";
            this.m_btOptionsFindLog.Click += new System.EventHandler(this.m_btOptionsFindLog_Click);
            // 
            // m_cmReportEntry
            // 
            this.m_cmReportEntry.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_miReportEntryView,
            this.m_miReportEntryCopy,
            this.m_miReportEntryAutoFix});
            // 
            // m_miReportEntryCopy
            // 
            this.m_miReportEntryCopy.Index = 1;
            this.m_miReportEntryCopy.Text = "Copy";
            this.m_miReportEntryCopy.Click += new System.EventHandler(this.m_miReportEntryCopy_Click);
            // 
            // m_miReportEntryView
            // 
            this.m_miReportEntryView.Index = 0;
            this.m_miReportEntryView.Text = "View";
            this.m_miReportEntryView.Click += new System.EventHandler(this.m_miReportEntryView_Click);
            // 
            // m_miReportEntryAutoFix
            // 
            this.m_miReportEntryAutoFix.Index = 2;
            this.m_miReportEntryAutoFix.Text = "Auto-Fix";
            this.m_miReportEntryAutoFix.Click += new System.EventHandler(this.m_miReportEntryAutoFix_Click);
            // 
            // m_logTabCtrl
            // 
            this.m_logTabCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_logTabCtrl.Location = new System.Drawing.Point(0, 57);
            this.m_logTabCtrl.Name = "m_logTabCtrl";
            this.m_logTabCtrl.SelectedIndex = 0;
            this.m_logTabCtrl.Size = new System.Drawing.Size(660, 335);
            this.m_logTabCtrl.TabIndex = 5;
            this.m_logTabCtrl.SelectedIndexChanged += new System.EventHandler(this.m_logTabCtrl_SelectedIndexChanged);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Warning;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(rm.GetObject("HR32x32")));
            this.notifyIcon1.Text = "notifyIcon1";
            this.notifyIcon1.Visible = false;
            this.notifyIcon1.Click += new System.EventHandler(this.notifyIcon1_Click);
            this.notifyIcon1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseClick);
            this.notifyIcon1.BalloonTipClicked += new System.EventHandler(this.notifyIcon1_BalloonTipClicked);
            // 
            // HomeReportForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(656, 389);
            this.Controls.Add(this.m_logTabCtrl);
            this.Controls.Add(this.m_gbOptions);
            this.Controls.Add(this.m_gbEventFilter);
            this.Name = "HomeReportForm";
            this.Text = "Home Error Report";
            this.m_gbEventFilter.ResumeLayout(false);
            this.m_gbOptions.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The buttons always show counts for all entries. A button is highlighted only if a
        /// subject is loaded, its category is shown and it has at least one entry, so a shown
        /// category with zero entries keeps the default colour.
        /// </summary>
        protected void UpdateFilterButtons(uint uiNumErrors, uint uiNumWarnings, uint uiNumComments)
        {
            Color oDefault = SystemColors.Control;
            Color oOn = Color.Cornsilk;

            m_btFilterErrors.Text = "Errors (" + uiNumErrors + ")";
            m_btFilterWarnings.Text = "Warnings (" + uiNumWarnings + ")";
            m_btFilterComments.Text = "Comments (" + uiNumComments + ")";

            if(m_reportEntrySrvr.GetSubject() != null)
            {
                m_btFilterErrors.BackColor = (m_reportEntrySrvr.GetReportEntries().m_bFilterErrors && uiNumErrors > 0) ? oOn : oDefault;
                m_btFilterWarnings.BackColor = (m_reportEntrySrvr.GetReportEntries().m_bFilterWarnings && uiNumWarnings > 0) ? oOn : oDefault;
                m_btFilterComments.BackColor = (m_reportEntrySrvr.GetReportEntries().m_bFilterComments && uiNumComments > 0) ? oOn : oDefault;
            }
        }

        /// <summary>
        /// Rebuilds the current tab's rows from the current subject's entries and saves the three
        /// counts on that subject. It shows any exception in a message box and returns true in
        /// every case.
        /// </summary>
        protected bool UpdateReportList()
        {
            CurrentListView.BeginUpdate();
            Cursor = Cursors.WaitCursor;

            try
            {
                // The rows are rebuilt from scratch, so a filter change or a reload never leaves
                // stale rows.
                CurrentListView.Items.Clear();

                // update the listview of errors
                uint iNumErrors = 0;
                uint iNumWarnings = 0;
                uint iNumComments = 0;

                // Rows are collected first and added with one AddRange inside
                // BeginUpdate/EndUpdate so the list is redrawn once.
                List<ListViewItem> arrToAdd = new List<ListViewItem>();
                ArrayList arrReportEntries = m_reportEntrySrvr.GetEntries();
                foreach(tReportEntry sReportEntry in arrReportEntries)
                {
                    // Counting happens before the filter test, so hidden categories still count on
                    // the buttons.
                    iNumErrors += (sReportEntry.m_eCategory == ErrorCategory.kError) ? (uint)1 : 0;
                    iNumWarnings += (sReportEntry.m_eCategory == ErrorCategory.kWarning) ? (uint)1 : 0;
                    iNumComments += (sReportEntry.m_eCategory == ErrorCategory.kComment) ? (uint)1 : 0;

                    // check if the current selected item is to be filtered				
                    if(sReportEntry.m_eCategory == ErrorCategory.kError && !m_reportEntrySrvr.GetReportEntries().m_bFilterErrors)
                        continue;
                    // A true flag means the category is shown; a false flag skips the entry.
                    if(sReportEntry.m_eCategory == ErrorCategory.kWarning && !m_reportEntrySrvr.GetReportEntries().m_bFilterWarnings)
                        continue;
                    if(sReportEntry.m_eCategory == ErrorCategory.kComment && !m_reportEntrySrvr.GetReportEntries().m_bFilterComments)
                        continue;

                    // The item's own text stays empty; sub-items 1 to 4 are message, cause, cause
                    // details and aliases, and the handlers below read them by these indices.
                    ListViewItem oListItem = new ListViewItem();
                    oListItem.ImageIndex = (int)sReportEntry.m_eCategory;
                    oListItem.SubItems.Add(sReportEntry.m_strMessage);
                    oListItem.SubItems.Add(sReportEntry.m_strCause);
                    oListItem.SubItems.Add(sReportEntry.m_strCauseDetails);
                    oListItem.SubItems.Add(sReportEntry.m_strAliases);
                    arrToAdd.Add(oListItem);

                }
                UpdateFilterButtons(iNumErrors, iNumWarnings, iNumComments);
                CurrentListView.Items.AddRange(arrToAdd.ToArray());

                // Saving the counts lets m_logTabCtrl_SelectedIndexChanged restore the buttons for
                // a tab without recounting.
                ReportEntries arrCurrSubject = m_reportEntrySrvr.GetReportEntries();
                arrCurrSubject.m_errors = iNumErrors;
                arrCurrSubject.m_warnings = iNumWarnings;
                arrCurrSubject.m_comments = iNumComments;

                // Update the icon for the curernt tabbed page
                TabPage oTabPage = (TabPage)m_logTabCtrl.GetControl(m_reportEntrySrvr.GetIndex());
                oTabPage.ImageIndex = m_reportEntrySrvr.SeverestErrorType;
            }
            catch(Exception e)
            {
                MessageBox.Show(e.ToString(), "Error");
            }
            finally
            {
                Cursor = Cursors.Default;
                CurrentListView.EndUpdate();
            }

            return true;
        }

        /// <summary>
        /// GetElementsByTagName searches every descendant and not only direct children, so the
        /// first match at any depth is used. A missing element gives "", and the name is matched
        /// with its case.
        /// </summary>
        protected string GetChildValue(XmlElement CurElem, string strChildName)
        {
            XmlNodeList arrNodeList = CurElem.GetElementsByTagName(strChildName);
            if(arrNodeList.Count == 0)
                return "";
            return arrNodeList[0].InnerText;
        }

        /// <summary>
        /// strReport is a file path when bFilename is true and raw XML otherwise; either way it is
        /// the key of the subject, and so of the tab.
        /// </summary>
        protected bool ParseReport(string strReport, bool bFilename)
        {
            // This function gets called when we receive an error report message, or loading from file.
            bool bParsedOk = false;

            // Making the report the current subject first means every later call, including
            // GetLogTable, works on this report's entries and tab.
            m_reportEntrySrvr.SetSubject(strReport);

            // Clearing the list makes a reload of the same report replace its entries and not add
            // duplicates.
            ArrayList arrReportEntries = m_reportEntrySrvr.GetEntries();
            arrReportEntries.Clear();

            XmlDocument oReportDoc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities.
            oReportDoc.XmlResolver = null;
            try
            {
                if(bFilename)
                {
                    // Load the file and parse it
                    m_fiReportFile = new FileInfo(strReport);
                    // Find Log needs a file on disk, so it is enabled only for reports loaded from
                    // a file.
                    m_btOptionsFindLog.Enabled = true;

                    strReport = File.ReadAllText(strReport);
                    // The length check keeps an empty file from indexing out of range. Surrounding
                    // double quotes and &quot; escapes are removed so quoted report text loads as
                    // XML.
                    if(strReport.Length > 0 && strReport[0] == '\"' && strReport[strReport.Length-1] == '\"')
                        strReport = strReport.Substring(1, strReport.Length-2);
                }
                else
                {
                    m_btOptionsFindLog.Enabled = false;
                }
                // Applied to both sources: &quot; becomes a literal quote before parsing, e.g.
                // cause=&quot;a&quot; becomes cause="a".
                strReport = strReport.Replace("&quot;", "\"");
                oReportDoc.LoadXml(strReport);
            }
            catch(Exception)
            {
                bParsedOk = true;
            }

            if(!bParsedOk)
            {
                // The root name is compared in lower case, so <EventLog> and <eventlog> are
                // treated alike. Any other root adds no entries and leaves an empty tab.
                string strRootName = oReportDoc.DocumentElement.Name.ToLower();

                // An eventlog takes each entry's type from its element name; a validationlog reads
                // it from a <type> child.
                if(strRootName.Equals("eventlog"))
                    bParsedOk = ParseEventLog(oReportDoc, false);
                else if(strRootName.Equals("validationlog"))
                    bParsedOk = ParseEventLog(oReportDoc, true);
                else if(strRootName.Equals("homeexporterlog"))
                    bParsedOk = ParseExportLog(oReportDoc);
            }

            oReportDoc = null;

            // Runs whatever the outcome of parsing, so a report that fails to load still gets its
            // tab, empty.
            UpdateReportList();

            // The tab shown is the subject that MostTroubledSubject returns, which need not be the
            // report just parsed.
            m_logTabCtrl.SelectTab(m_reportEntrySrvr.MostTroubledSubject);
            // Selecting the tab already shown raises no SelectedIndexChanged: bring the current subject
            // and the filter buttons in line with the shown tab here.
            m_logTabCtrl_SelectedIndexChanged(m_logTabCtrl, EventArgs.Empty);
            return !bParsedOk;
        }

        /// <summary>
        /// Adds one entry per child element of the root to the current subject. The child tags read
        /// here are in lower case.
        /// </summary>
        protected bool ParseEventLog(XmlDocument EventLog, bool bTypeTag)
        {
            int iReportCount = EventLog.DocumentElement.ChildNodes.Count;
            for(int i = 0; i < iReportCount; i++)
            {
                XmlElement CurElement = (XmlElement)EventLog.DocumentElement.ChildNodes[i];

                // For an eventlog, <error>, <warning> or any other element name becomes the
                // category.
                string strReportType = bTypeTag ? GetChildValue(CurElement, "type").ToLower() : CurElement.Name.ToLower();
                string strMessage = GetChildValue(CurElement, "message");
                string strCause = GetChildValue(CurElement, "cause");
                string strCauseString = GetChildValue(CurElement, "causestring");
                string strHelpUrl = GetChildValue(CurElement, "helpurl");
                string strAliases = GetChildValue(CurElement, "aliases");
                // Entries are added straight to the current subject's list, which ParseReport has
                // just cleared.
                m_reportEntrySrvr.GetEntries().Add(new tReportEntry(strReportType, strMessage, strCause, strCauseString, strHelpUrl, strAliases));
            }

            return true;
        }

        /// <summary>
        /// Like ParseEventLog but for exporter logs, whose child tags are capitalised; they are
        /// matched with their case, and no help URL is read.
        /// </summary>
        protected bool ParseExportLog(XmlDocument ExportLog)
        {
            int iReportCount = ExportLog.DocumentElement.ChildNodes.Count;
            for(int i = 0; i < iReportCount; i++)
            {
                XmlElement CurElement = (XmlElement)ExportLog.DocumentElement.ChildNodes[i];

                string strReportType = GetChildValue(CurElement, "Type").ToLower();
                string strMessage = GetChildValue(CurElement, "Message");
                string strCause = GetChildValue(CurElement, "Cause");
                string strCauseString = GetChildValue(CurElement, "Details");
                string strAliases = GetChildValue(CurElement, "Aliases");
                // The prefix is removed wherever it occurs in the message.
                strMessage = strMessage.Replace("Imogen:", "");
                // A message that becomes empty is dropped: a message of just "Imogen:" adds no
                // entry.
                if (strMessage.Length > 0)
                {
                    m_reportEntrySrvr.GetEntries().Add(new tReportEntry(strReportType, strMessage, strCause, strCauseString, "", strAliases));
                }
            }

            return true;
        }

        protected delegate void OnDataReceivedDelegate(string[] args);

        /// <summary>
        /// Handles a DCC report message whose parts are the report path, the window title, the
        /// success code and the exported file name. Fewer than four parts throws, and a non-numeric
        /// code makes int.Parse throw.
        /// </summary>
        protected void OnDataReceived(string[] dccMessageParts)
        {
            // Messages can arrive off the UI thread; BeginInvoke queues the same call on the
            // form's thread and returns at once.
            if(InvokeRequired)
            {
                OnDataReceivedDelegate d = OnDataReceived;
                BeginInvoke(d, new object[] { dccMessageParts });
                return;
            }

            string strReportPath = "";

            {
                // success and exportedfile are set before ParseReport, so AlarmUser below uses
                // this message's values.
                strReportPath = dccMessageParts[0];
                Text = dccMessageParts[1];
                success = int.Parse(dccMessageParts[2]);
                exportedfile = dccMessageParts[3];
            }
       
            ParseReport(strReportPath, true);
            Invalidate();
            AlarmUser();
        }

        /// <summary>
        /// Static entry for other code; it needs the constructor to have run, since ms_runningForm
        /// is null until then.
        /// </summary>
        public static void ReloadReport(String[] args)
        {
            ms_runningForm.OnDataReceived(args);
        }

        /// <summary>
        /// Enables the timer that GetLogTable created most recently; its Elapsed handler sends the
        /// selection once, after 50 ms.
        /// </summary>
        protected void m_lvReport_SelectedIndexChanged(object sender, EventArgs e)
        {
            // We want to lazily update the selection in the main editor active
            //   because otherwise the user may see the selection flickering in
            //   the main window. We use m_tLazySelection to do this.
            m_tLazySelection.Enabled = true;
        }

        /// <summary>
        /// Builds a fresh menu each time from the template menu, plus any fixes offered for the
        /// first selected row. If getting the fixes fails, or returns null, no menu is shown.
        /// </summary>
        protected void m_lvReport_MouseUp(object sender, MouseEventArgs e)
        {
            if(e.Button != MouseButtons.Right)
                return;
            if(CurrentListView.SelectedItems.Count == 0)
                return;
            ListViewItem oSelectedItem = CurrentListView.SelectedItems[0];

            // MergeMenu copies the template's items, so the fixes added below never build up in
            // m_cmReportEntry.
            ContextMenu cmReportEntry = new ContextMenu();
            cmReportEntry.MergeMenu(m_cmReportEntry);

            m_miReportEntryAutoFix.Visible = false;

            // The value used here is sub-item 4 of the first selected row.
            string strHelpUrl = oSelectedItem.SubItems[4].Text;
            if(strHelpUrl != "")
            {
                string strXmlFixList;
                try
                {
                    strXmlFixList = Fix.GetFixesXml(strHelpUrl);
                }
                catch(ApplicationException ex)
                {
                    MessageBox.Show(this, ex.Message, "Communication Error");
                    return;
                }
                
                // A null fix list returns before Show, so no menu appears.
                if(strXmlFixList == null)
                    return;
                List<DccMenuItem> arrMenuItems = Fix.GetMenuItems(strXmlFixList);

                // A separator is added only when at least one fix item follows.
                if(arrMenuItems.Count > 0)
                    cmReportEntry.MenuItems.Add(new MenuItem("-"));//put a devider in if context menu has something in

                cmReportEntry.MenuItems.AddRange(arrMenuItems.ToArray());
            }

            cmReportEntry.Show(CurrentListView, new Point(e.X, e.Y));
        }

        /// <summary>
        /// Runs on the list view's thread because of the SynchronizingObject that GetLogTable sets.
        /// </summary>
        protected void m_tLazySelection_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer is a one-shot and is disabled here as well, so the next selection change
            // can start it again.
            m_tLazySelection.Enabled = false;

            List<string> arrSelection = new List<string>();
            // The cause column (sub-item 2) is sent for each selected row; rows with no cause are
            // skipped.
            for(int i = 0; i < CurrentListView.SelectedItems.Count; i++)
            {
                ListViewItem oSelectedItem = CurrentListView.SelectedItems[i];
                string strCause = oSelectedItem.SubItems[2].Text;
                if(strCause != "")
                    arrSelection.Add(strCause);
            }

            // Sends one call either way: the causes to select or, when none remain, a request to
            // clear the selection.
            if(arrSelection.Count > 0)
                Singletons.DccComms.CallAsync("HomeSelect", new object[] { arrSelection.ToArray() });
            else
                Singletons.DccComms.CallAsync("HomeClearSelection");
        }

        /// <summary>
        /// Each filter button flips the show flag of its category on the current subject only,
        /// rebuilds the list and resizes the columns.
        /// </summary>
        protected void m_btFilterErrors_Click(object sender, EventArgs e)
        {
            m_reportEntrySrvr.GetReportEntries().m_bFilterErrors = !m_reportEntrySrvr.GetReportEntries().m_bFilterErrors;
            UpdateReportList();
            ResizeListViewColumns();
        }

        protected void m_btFilterWarnings_Click(object sender, EventArgs e)
        {
            m_reportEntrySrvr.GetReportEntries().m_bFilterWarnings = !m_reportEntrySrvr.GetReportEntries().m_bFilterWarnings;
            UpdateReportList();
            ResizeListViewColumns();
        }

        protected void m_btFilterComments_Click(object sender, EventArgs e)
        {
            SetCommentsFilter(!m_reportEntrySrvr.GetReportEntries().m_bFilterComments);
            UpdateReportList();
            ResizeListViewColumns();
        }

        protected void SetCommentsFilter(bool set)
        {
            m_reportEntrySrvr.GetReportEntries().m_bFilterComments = set;
        }

        /// <summary>
        /// Copies every selected row as four CRLF-terminated lines.
        /// </summary>
        protected void m_miReportEntryCopy_Click(object sender, EventArgs e)
        {
            StringBuilder oOutput = new StringBuilder();
            foreach(ListViewItem oLVItem in CurrentListView.SelectedItems)
            {
                // The enum name without its leading 'k' gives the label: kWarning becomes
                // "Warning".
                oOutput.AppendFormat("Severity: {0}\r\n", ((ErrorCategory)oLVItem.ImageIndex).ToString().Substring(1));
                oOutput.AppendFormat("Message: {0}\r\n", oLVItem.SubItems[1].Text);
                oOutput.AppendFormat("Cause: {0}\r\n", oLVItem.SubItems[2].Text);
                oOutput.AppendFormat("Cause Details: {0}\r\n", oLVItem.SubItems[3].Text);
            }
            Clipboard.SetText(oOutput.ToString());
        }

        /// <summary>
        /// Opens the first selected row in a modal LogEntryForm.
        /// </summary>
        protected void m_miReportEntryView_Click(object sender, EventArgs e)
        {
            if(CurrentListView.SelectedItems.Count == 0)
                return;
            ListViewItem oSelectedItem = CurrentListView.SelectedItems[0];
            LogEntryForm oLogEntryForm = new LogEntryForm();
            oLogEntryForm.ErrorCategory = (ErrorCategory)oSelectedItem.ImageIndex;
            oLogEntryForm.Message = oSelectedItem.SubItems[1].Text;
            oLogEntryForm.Cause = oSelectedItem.SubItems[2].Text;
            oLogEntryForm.Details = oSelectedItem.SubItems[3].Text;
            oLogEntryForm.ShowDialog();
        }

        /// <summary>
        /// Sends one HomeAutoFix call per selected row, each with that row's cause text.
        /// </summary>
        protected void m_miReportEntryAutoFix_Click(object sender, EventArgs e)
        {
            foreach(ListViewItem oSelectedItem in CurrentListView.SelectedItems)
                Singletons.DccComms.CallAsync("HomeAutoFix", oSelectedItem.SubItems[2].Text);
        }

        protected void m_lvReport_ColumnClick(object sender, ColumnClickEventArgs e)
        {
        }

        /// <summary>
        /// The subject is the string ParseReport was given, so it is a path only for reports loaded
        /// from a file. Explorer's /SELECT opens a new window with that file highlighted.
        /// </summary>
        protected void m_btOptionsFindLog_Click(object sender, EventArgs e)
        {
            if(m_reportEntrySrvr.GetSubject() != null)
            {
                Process.Start("explorer.exe", "/N,/SELECT,\"" + Path.GetFullPath(m_reportEntrySrvr.GetSubject()) + "\"");
            }
        }

        private delegate void ParseArgsDelegate(string[] args);

        /// <summary>
        /// Called with arguments from another instance. Invoke is synchronous, so the caller waits
        /// until ParseArgs has run on the UI thread.
        /// </summary>
        internal static void OnNewArgs(string[] args)
        {
            if(form.InvokeRequired)
            {
                form.Invoke(new ParseArgsDelegate(form.ParseArgs), new object[] { args });
                return;
            }
            form.ParseArgs(args);
        }

        /// <summary>
        /// Returns the log table for the current subject and creates the tab page and its LogTable
        /// if either is missing. Each call also replaces m_tLazySelection with a new 50 ms timer.
        /// </summary>
        public LogTable GetLogTable()
        {
            TabPage oTabPage = null;
            // An index at or past TabCount means this subject has no tab yet; the new page is
            // added at the end and labelled with the short subject.
            if(m_logTabCtrl.TabCount > m_reportEntrySrvr.GetIndex())
            {
                oTabPage = (TabPage)m_logTabCtrl.GetControl(m_reportEntrySrvr.GetIndex());
            }
            if(oTabPage == null)
            {
                oTabPage = new TabPage(m_reportEntrySrvr.GetShortSubject());
                m_logTabCtrl.TabPages.Add(oTabPage);
            }
            LogTable oCurrView = null;
            // A tab page with no controls has not been set up yet; otherwise its first control is
            // taken as its LogTable.
            if(oTabPage.Controls.Count < 1)
            {
                oCurrView = new LogTable();
                oTabPage.Controls.Add(oCurrView);
                oCurrView.Dock = DockStyle.Fill;
                // The sort starts on the severity column with Sorting set to None.
                oCurrView.ListView.ListViewItemSorter = new HomeReportEntryComparer(oCurrView.ListView, 0);
                oCurrView.ListView.Sorting = SortOrder.None;
                oCurrView.ListView.MouseUp += m_lvReport_MouseUp;
                oCurrView.ListView.ColumnClick += m_lvReport_ColumnClick;
                oCurrView.ListView.SelectedIndexChanged += m_lvReport_SelectedIndexChanged;
                // ResizeListViewColumns calls back into GetLogTable through CurrentListView. The
                // table is already on the page, so that call takes the else branch and does not
                // recurse again.
                ResizeListViewColumns();
            }
            else
            {
                oCurrView = (LogTable)oTabPage.Controls[0];
            }
            // AutoReset false makes the timer fire once per enable.
            m_tLazySelection = new System.Timers.Timer(50);
            m_tLazySelection.AutoReset = false;
            // Elapsed is raised on the list view's UI thread, so the handler can read
            // SelectedItems directly.
            m_tLazySelection.SynchronizingObject = oCurrView.ListView;
            m_tLazySelection.Elapsed += m_tLazySelection_Elapsed;
            return oCurrView;
        }

        /// <summary>
        /// A width of -2 asks the ListView to size each column to its header.
        /// </summary>
        private void ResizeListViewColumns()
        {
            foreach(ColumnHeader header in CurrentListView.Columns)
            {
                header.Width = -2;
            }
        }

        /// <summary>
        /// Every access goes through GetLogTable, so it can create a tab and always creates a new
        /// selection timer.
        /// </summary>
        public ListView CurrentListView
        {
            get
            {
                return GetLogTable().ListView;
            }
        }

        /// <summary>
        /// Switching tabs makes the selected tab's subject current and restores its buttons from
        /// the counts saved by UpdateReportList.
        /// </summary>
        protected void m_logTabCtrl_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_reportEntrySrvr.SetSubject(m_logTabCtrl.SelectedIndex);
            ReportEntries list = m_reportEntrySrvr.GetReportEntries();
            UpdateFilterButtons(list.m_errors, list.m_warnings, list.m_comments);
        }

        private SortOrder GetNextSortOrder()
        {
            switch(CurrentListView.Sorting)
            {
                case SortOrder.Ascending:
                    return SortOrder.Descending;
                case SortOrder.Descending:
                    return SortOrder.None;
                case SortOrder.None:
                    return SortOrder.Ascending;
            }
            return SortOrder.None;
        }

        /// <summary>
        /// Shows a tray balloon and flashes the window after a report is loaded, unless success is
        /// 2.
        /// </summary>
        private void AlarmUser()
        {
            // The default of 2 means no outcome was given, so nothing is shown.
            if(success == 2)
                return;
            notifyIcon1.BalloonTipText = "";

            if(exportedfile != "")
                notifyIcon1.BalloonTipText += "\nFile: \t" + exportedfile;

            notifyIcon1.BalloonTipText += "\nTime: \t" + DateTime.Now.ToLongTimeString();
            notifyIcon1.BalloonTipText += "\nDate: \t" + DateTime.Now.ToLongDateString();

            notifyIcon1.BalloonTipText += "\n\nView log for details";

            // Only 0 and 1 set a title and icon; any other value keeps the title from an earlier
            // balloon, with the Warning icon set in InitializeComponent as the initial default.
            switch(success)
            {
                case 0:
                    notifyIcon1.BalloonTipTitle = "Export Succeeded";
                    notifyIcon1.BalloonTipIcon = ToolTipIcon.Info;
                    break;

                case 1:
                    notifyIcon1.BalloonTipTitle = "Export Failed";
                    notifyIcon1.BalloonTipIcon = ToolTipIcon.Error;
                    break;
            }
           
            string ntitle = Text + " - " + exportedfile;
            // Titles longer than 60 characters are cut to 58 plus "...", so 70 characters become
            // 61, which keeps the tray tooltip within its length limit.
            if(ntitle.Length > 60)
            {
                ntitle = ntitle.Substring(0, 58) + "...";
            }
            
            // The icon is hidden until the first alarm and stays visible from then on.
            notifyIcon1.Visible = true;

            notifyIcon1.Text = ntitle;
            notifyIcon1.Icon = (Icon)rm.GetObject("HR32x32");

            // The value is in milliseconds: 31,536,000.
            notifyIcon1.ShowBalloonTip(60 * 60 * 24 * 365);//1 year

            // flash our window
            Win32InteropUtils.FlashWindowEx(this, true);
        }

        /// <summary>
        /// Clicking the tray icon or its balloon brings the viewer forward.
        /// </summary>
        private void notifyIcon1_Click(object sender, EventArgs e)
        {
            BringToTop();
        }

        private void notifyIcon1_MouseClick(object sender, MouseEventArgs e)
        {
            BringToTop();
        }

        private void notifyIcon1_BalloonTipClicked(object sender, EventArgs e)
        {
            BringToTop();
        }

        /// <summary>
        /// Setting TopMost and clearing it at once raises the form above other windows without
        /// leaving it pinned there.
        /// </summary>
        private void BringToTop()
        {
            //bring us to the top
            TopMost = true;
            // Focus and Activate then give the form keyboard focus after the raise.
            TopMost = false;

            this.Focus();
            this.Activate();
        }
    }
}
