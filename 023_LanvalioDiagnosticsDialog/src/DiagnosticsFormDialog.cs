// UseGUI Includes
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using LanvalioDiagnosticsDialog.Queries;
using LanvalioDiagnosticsDialog.Requirements;
using Home.Core;
using Home.Editors;
using Home.Editors.AboutBox;
using Platform = LanvalioDiagnosticsDialog.Requirements.Platform;

namespace LanvalioDiagnosticsDialog
{
    /// <summary>
    /// LANVALIO Diagnostic Tool.
    /// </summary>
    public partial class DiagnosticsFormDialog : Form
    {
        /// <summary>
        /// Holds the requirements grouped by the app whose group box shows them.
        /// InitialiseRequirements fills it, InitialiseUi builds one group per key from it, and
        /// RunAllTests and GetMissingComponentNames walk it; a requirement that names several
        /// matching apps sits in each of their lists.
        /// </summary>
        private Dictionary<App, List<Requirement>> m_reqs = new Dictionary<App, List<Requirement>>();
        /// <summary>
        /// Create LANVALIO Diagnostics dialog.
        /// </summary>
        public DiagnosticsFormDialog()
        {
            // Creates the designer controls; it must run first because the next lines set the
            // title and the checkbox that it creates.
            this.InitializeComponent();
            this.Text = "Home Diagnostics " + Config.Instance.LanvalioVersion;
            
            
            // Should we show the dialog when Maya is launched?
            this.chkDontShowAgain.Checked = !SimpleSettings.GetSetting<bool>("SHOULD_SHOW_DIAGNOSTICS"); // Stored setting is 'should show' and this form uses 'don't'. Therefore the '!'.
        }

        /// <summary>
        /// Call once in order to perform initialisation and then run diagnostics.
        /// </summary>
        public void Setup()
        {
            // App.Global makes the app filter in InitialiseRequirements accept every requirement
            // that suits the local platform.
            this.Setup(App.Global);

            // Focus Hack:
            // This form is displayed while Maya is loading but focus moves to maya main window. -_-
            // @see http://stackoverflow.com/questions/1592876/make-a-windows-form-be-on-top-of-all-other-windows-using-winforms
            this.TopMost = true;
            // Setting TopMost and then clearing it raises the window above the others once without
            // keeping it pinned there.
            this.TopMost = false;
        }
        
        /// <summary>
        /// Call once in order to perform initialisation and then run diagnostics.
        /// </summary>
        /// <param name="app">Setup and display LANVALIO diagnostics relevant to only the supplied application.</param>
        public void Setup(App app)
        {
            // Order matters: InitialiseUi builds its group boxes from m_reqs, so the requirements
            // must be filtered first, and the tests run only after each requirement is bound to
            // its control.
            this.InitialiseRequirements(app);
            this.InitialiseUi();
            this.RunAllTests();
        }

        /// <summary>
        /// Builds the full requirement list, then keeps those whose platforms include the local one
        /// and files them under their apps. With appFilter App.Global every surviving requirement
        /// is kept; otherwise only global ones and those listing appFilter are kept.
        /// </summary>
        private void InitialiseRequirements(App appFilter)
        {
            // Global FOR ALL apps.
            App[] APPS_GLOBAL = {App.Global};

            // No args for these tests.
            string[] NO_ARGS = new string[] { };

            // Arrays listing the platforms a requirement is of concern to.
            // Used, for example, to ignore 'x86' reqs on an x64 OS.
            Platform[] PLATFORM_32_ONLY = { Platform.Platform32 };
            // Each Requirement copies these arrays into its own list, so one array can be shared
            // by many requirements.
            Platform[] PLATFORM_64_ONLY = { Platform.Platform64 };
            Platform[] PLATFORM_ALL     = { Platform.Platform32, Platform.Platform64 };

            //
            // Requirements: Global OS / Software.
            //
            List<Requirement> globalReqs = new List<Requirement>();
            // One requirement per configured MSVC runtime. An LanvalioPlatform of exactly "x86" limits
            // it to 32-bit; any other value limits it to 64-bit.
            foreach (Msvc msvcDesc in Config.Instance.MsvcList)
            {
                // Passed to QueryWindows.MsvcInstalled in this order: MSVC version, redist
                // platform, redist version, LANVALIO platform.
                string[] msvcArgs = new string[] { msvcDesc.MsvcVersion, msvcDesc.RedistPlatform, msvcDesc.RedistVersion, msvcDesc.LanvalioPlatform };
                // The display name joins the description and the redist platform; for example, a
                // description "VC 2010" with RedistPlatform "x64" gives "VC 2010 (vcredist_x64)".
                globalReqs.Add(new Requirement(
                    String.Format("{0} (vcredist_{1})", msvcDesc.Description, msvcDesc.RedistPlatform),
                    QueryWindows.MsvcInstalled,
                    msvcArgs,
                    "Download",
                    new System.Uri(msvcDesc.Uri),
                    APPS_GLOBAL,
                    msvcDesc.LanvalioPlatform == "x86" ? PLATFORM_32_ONLY : PLATFORM_64_ONLY
                    ));
            }

            // The fixed global requirements use PLATFORM_ALL, so they pass the platform filter on
            // either bitness and appear under the Global group.
            globalReqs.Add(new Requirement(
                               "MS .NET Framework 4.0",
                               QueryWindows.DotNet40Installed,
                               NO_ARGS,
                               "Download",
                               new System.Uri("http://www.microsoft.com/en-us/download/details.aspx?id=17718"),
                               APPS_GLOBAL,
                               PLATFORM_ALL
                               ));
            globalReqs.Add(new Requirement(
                "Direct X End-User Runtimes (August 2007)",
                QueryWindows.DirectXInstalled,
                NO_ARGS,
                "Download",
                new System.Uri("http://www.microsoft.com/downloads/details.aspx?displaylang=en&familyid=CB7397F3-0949-487B-9247-8FEE451BF952"),
                APPS_GLOBAL,
                PLATFORM_ALL
                ));
            // No help link name or URI is given for OpenGL, unlike the others.
            globalReqs.Add(new Requirement(
                "OpenGL (2.0 or above)",
                QueryWindows.OpenGl20Installed,
                NO_ARGS,
                null,
                null,
                APPS_GLOBAL,
                PLATFORM_ALL
                ));

            //
            // Requirements: PS3 Game Program
            //
            globalReqs.Add(new Requirement(
                "SN Target Manager for PS3 " + Config.Instance.TmRecVer,
                QueryMisc.Ps3TmInstalled,
                NO_ARGS,
                "Download",
                Config.Instance.TmUri,
                APPS_GLOBAL,
                PLATFORM_ALL
                ));
            // PythonInstalled passes only when the version parsed from python -V equals Config's
            // PythonRecVer exactly.
            globalReqs.Add(new Requirement(
                "Python " + Config.Instance.PythonRecVer,
                QueryMisc.PythonInstalled,
                NO_ARGS,
                "Download",
                Config.Instance.PythonUri,
                APPS_GLOBAL,
                PLATFORM_ALL
                ));
            
            //
            // Requirements: Maya
            //
            globalReqs.Add(new Requirement(
                "Autodesk Maya 2010 (32-bit)",
                QueryDcc.Maya2010Installed,
                NO_ARGS,
                "Home Page",
                new System.Uri("http://usa.autodesk.com/maya/"),
                new App[]{App.Maya_2010_32},
                PLATFORM_32_ONLY
                ));
            // Each Maya entry belongs to one Maya app and one bitness, so on a 32-bit OS only the
            // 32-bit entries remain, each in a group of its own.
            globalReqs.Add(new Requirement(
                "Autodesk Maya 2012 (32-bit)",
                QueryDcc.Maya2012Installed,
                NO_ARGS,
                "Home Page",
                new System.Uri("http://usa.autodesk.com/maya/"),
                new App[]{App.Maya_2012_32},
                PLATFORM_32_ONLY
                ));
            globalReqs.Add(new Requirement(
                "Autodesk Maya 2013 (32-bit)",
                QueryDcc.Maya2013Installed,
                NO_ARGS,
                "Home Page",
                new System.Uri("http://usa.autodesk.com/maya/"),
                new App[]{App.Maya_2013_32},
                PLATFORM_32_ONLY
                ));

            // The 64-bit entries reuse the same query methods as the 32-bit ones; only their app
            // and platform lists differ.
            globalReqs.Add(new Requirement(
                "Autodesk Maya 2010 (64-bit)",
                QueryDcc.Maya2010Installed,
                NO_ARGS,
                "Home Page",
                new System.Uri("http://usa.autodesk.com/maya/"),
                new App[]{App.Maya_2010_64},
                PLATFORM_64_ONLY
                ));
            globalReqs.Add(new Requirement(
                "Autodesk Maya 2012 (64-bit)",
                QueryDcc.Maya2012Installed,
                NO_ARGS,
                "Home Page",
                new System.Uri("http://usa.autodesk.com/maya/"),
                new App[]{App.Maya_2012_64},
                PLATFORM_64_ONLY
                ));
            globalReqs.Add(new Requirement(
                "Autodesk Maya 2013 (64-bit)",
                QueryDcc.Maya2013Installed,
                NO_ARGS,
                "Home Page",
                new System.Uri("http://usa.autodesk.com/maya/"),
                new App[]{App.Maya_2013_64},
                PLATFORM_64_ONLY
                ));

            // Apply all filters
            this.m_reqs.Clear();
            // The platform is checked before the app filter, so a requirement for the other
            // bitness is dropped whatever appFilter says.
            foreach (Requirement req in globalReqs)
            {
                // Remove FileReqs that don't support our platform.
                if (req.SupportsLocalPlatform())
                {
                    foreach (App app in req.Apps)
                    {
                        // Worked case with appFilter Maya_2012_64: a requirement with Apps
                        // {Global} passes by isFilteringThis and is filed under Global; one with
                        // {Maya_2012_64} passes by isFilteringCommon; one with {Maya_2010_64}
                        // fails all three and is dropped.
                        bool isFilteringAll = (appFilter == App.Global);
                        bool isFilteringThis = (app == App.Global);
                        // This tests the requirement's whole app list, so when any of its apps
                        // matches the filter, the requirement is filed under every app it lists.
                        bool isFilteringCommon = req.Apps.Contains(appFilter);

                        if (isFilteringAll || isFilteringThis || isFilteringCommon)
                        {
                            // Lists are created on first use, so only apps with at least one kept
                            // requirement get a key and later a group box.
                            if (!this.m_reqs.ContainsKey(app))
                                this.m_reqs.Add(app, new List<Requirement>());

                            this.m_reqs[app].Add(req);
                        }
                    }
                }
            }
        }

        private void InitialiseUi()
        {
            // Create requirement groups and controls.
            foreach (App app in this.m_reqs.Keys)
            {
                // Creates one auto-sized group box per app key, titled by Apps.AppToString.
                GroupBox groupbox = new GroupBox();
                groupbox.Text = Apps.AppToString(app);
                groupbox.Padding = new Padding(5, 5, 5, 5);
                groupbox.AutoSizeMode = AutoSizeMode.GrowOnly;
                groupbox.AutoSize = true;
                groupbox.Dock = DockStyle.Top;
                this.panelRequirementsContainer.Controls.Add(groupbox);
                // Windows Forms docks children in reverse z-order, so moving each new Top-docked
                // box to index 0 stacks the groups top to bottom in the order the keys are
                // enumerated.
                this.panelRequirementsContainer.Controls.SetChildIndex(groupbox, 0);

                foreach (Requirement req in this.m_reqs[app])
                {
                    RequirementControl reqUi = new RequirementControl();
                    reqUi.Bind(req);
                    reqUi.Dock = DockStyle.Top;
                    groupbox.Controls.Add(reqUi);
                    // The same index-0 move keeps the requirement controls in list order within
                    // the group.
                    groupbox.Controls.SetChildIndex(reqUi, 0);
                }
            }
        }
        /// <summary>
        /// Runs every kept requirement one after another while showing progress, and logs each
        /// test's duration to a new log file that is saved and shown at the end.
        /// </summary>
        private void RunAllTests()
        {
            // Setup logging file.
            Logger.StartNewFile();

            // Count requirements; for progress bar setup.
            int reqCount = 0;
            // Counting up front makes the bar's Maximum equal the total number of tests; a
            // requirement filed under two apps counts, and runs, twice.
            foreach (App app in this.m_reqs.Keys)
            {
                foreach (Requirement req in this.m_reqs[app])
                {
                    reqCount++;
                }
            }

            ProgressBarFormWrapper bar = new ProgressBarFormWrapper();
            bar.Start();
            bar.Minimum = 0;
            // Because n is set after each test, Value reaches Maximum exactly when the last test
            // finishes; with no requirements both stay at 0.
            bar.Maximum = reqCount;
            
            int n = 0;
            foreach (App app in this.m_reqs.Keys)
            {
                foreach (Requirement req in this.m_reqs[app])
                {
                    bar.Title = String.Format("Running LANVALIO Diagnostics. Please wait...", req.Name);
                    bar.Description = String.Format("Checking: {0}...", req.Name);

                    // Stopwatch start.
                    System.DateTime start = System.DateTime.Now;

                    // Execute Test.
                    req.RunTest();

                    // Stopwatch stop.
                    System.DateTime stop = System.DateTime.Now;
                    // The span is cast to whole milliseconds, so 15.7 ms is logged as 15; each log
                    // line is the name, a tab, then that number.
                    System.TimeSpan delta = stop - start;

                    // Log time taken.                    
                    Logger.WriteLine(string.Format("{0}\t{1}", req.Name, (long)delta.TotalMilliseconds));
     
                    n++;
                    bar.Value = n;
                }
            }

            bar.Stop();
            
            // Save and launch log file.
            Logger.SaveAndShowFile();
        }

        /// <summary>
        /// Collects the names of requirements whose last run failed. IsOk starts false, so a
        /// requirement never run counts as missing; before Setup the list is empty because m_reqs
        /// is; and a requirement filed under several apps adds its name once per app.
        /// </summary>
        public List<string> GetMissingComponentNames()
        {
            List<string> names = new List<string>();
            foreach (App app in this.m_reqs.Keys)
            {
                foreach (Requirement req in m_reqs[app])
                {
                    if (!req.IsOk)
                    {
                        names.Add(req.Name);
                    }
                }
            }

            return names;
        }

        private void refreshButton_Click(object sender, System.EventArgs e)
        {
            // Reruns the same requirements in place without rebuilding the groups, and starts a
            // new log file each time.
            this.RunAllTests();
        }

        private void aboutToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // Shown modally with the configured LANVALIO version.
            AboutBox about = new AboutBox("LANVALIO Diagnostics", "Home Development Kit", Config.Instance.LanvalioVersion);
            
            about.ShowDialog();
        }

        /// <summary>
        /// Set whether dialog is shown when user launches app.
        /// </summary>
        private void chkDontShowAgain_Click(object sender, System.EventArgs e)
        {
            // Stored setting is 'should show' and this form uses 'don't'. Therefore the '!'.
            SimpleSettings.SetSetting("SHOULD_SHOW_DIAGNOSTICS", !this.chkDontShowAgain.Checked);
        }
    }
}
