using System;
using System.Collections.Generic;
using System.Linq;
using Home.Core;

namespace LanvalioDiagnosticsDialog.Requirements
{
    /// <summary>
    /// Outcome of one test run. It fails by default; InfoMessage starts empty and AppendMessage
    /// starts null until a test sets them.
    /// </summary>
    public class RequirementResult
    {
        private bool m_result;
        private string m_infoMessage;
        private string m_appendMessage;

        public RequirementResult()
        {
            this.m_result = false;
            this.m_infoMessage = String.Empty;
        }

        public RequirementResult(bool result, string info)
        {
            this.m_result = result;
            this.m_infoMessage = info;
        }

        public string InfoMessage
        {
            set { this.m_infoMessage = value; }
            get { return this.m_infoMessage; }
        }

        public bool Result
        {
            set { this.m_result = value; }
            get { return this.m_result; }
        }

        public string AppendMessage
        {
            get
            {
                return this.m_appendMessage;
            }
            set
            {
                m_appendMessage = value;
            }
        }
    }

    /// <summary>
    /// A basic requirement for using the LANVALIO.
    /// </summary>
    public class Requirement
    {
        /// <param name="result">Test result: OK or Not.</param>
        public delegate void OkChangedHandler(RequirementResult result);
        
        /// <summary>
        /// Receives the argument array given to the constructor, unchanged on every run.
        /// </summary>
        public delegate RequirementResult Test(string[] args);

        private readonly string m_name;
        private readonly Test m_test;
        private readonly string[] m_args;

        private readonly Uri m_helpUri;
        private readonly string m_helpName;

        private readonly List<Platform> m_platforms = new List<Platform>();
        private readonly List<App> m_apps;

        /// <summary>
        /// Stays false until RunTest, so an untested requirement reads as not OK.
        /// </summary>
        private bool m_isOk = false;
        private OkChangedHandler m_okChanged;
        
        /// <summary>
        /// Event type for when a requirement changes its IsOk state.
        /// </summary>
        public event OkChangedHandler OkChanged
        {
            add { this.m_okChanged += value; }
            remove { this.m_okChanged -= value; }
        }

        /// <param name="platforms">Limits platform the test is relevant to.</param>
        public Requirement(string name, Test test, string[] args, string helpName, Uri helpUri, App[] apps, Platform[] platforms)
        {
            this.m_name = name;
            this.m_test = test;
            this.m_args = args;
            this.m_helpUri = helpUri;
            this.m_helpName = helpName;
            // Copying the arrays into new lists means later edits to the caller's arrays have no
            // effect; a null apps or platforms array throws here.
            this.m_apps = new List<App>(apps);
            this.m_platforms = new List<Platform>(platforms);
        }
        
        /// <summary>
        /// Name of this requirement.
        /// </summary>
        public String Name
        {
            get { return m_name; }
        }
        
        /// <summary>
        /// Help link name.
        /// </summary>
        public String HelpName
        {
            get { return this.m_helpName; }
        }

        /// <summary>
        /// Help link URI.
        /// </summary>
        public Uri HelpUri
        {
            get { return this.m_helpUri; }
        }

        /// <summary>
        /// Was the test successful?
        /// </summary>
        public bool IsOk
        {
            get { return this.m_isOk; }
        }


        /// <summary>
        /// The applications the requirements relate too.
        /// </summary>
        public List<App> Apps
        {
            get { return this.m_apps; }
        }
        
        /// <summary>
        /// Perform the test.
        /// </summary>
        public bool RunTest()
        {
            // Each run overwrites IsOk with the latest result.
            RequirementResult result = this.m_test(this.m_args);
            this.m_isOk = result.Result;

            // OkChanged is raised on every run, whether or not IsOk changed; the null check covers
            // having no subscribers.
            if (this.m_okChanged != null)
                this.m_okChanged.Invoke(result);

            return result.Result;
        }

        /// <summary>
        /// Does this test support the platform the LANVALIO is running on, e.g. x64 or x86.
        /// </summary>
        internal bool SupportsLocalPlatform()
        {
            // The 32-bit check wins if both flags are set. If neither is set, every requirement is
            // unsupported and the dialog shows none.
            if (Home.Core.Platform.Is32bit)
                return this.m_platforms.Contains(Platform.Platform32);

            if (Home.Core.Platform.Is64bit)
                return this.m_platforms.Contains(Platform.Platform64);

            return false;
        }
    }
}
