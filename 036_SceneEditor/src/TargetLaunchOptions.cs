using System.Collections.Generic;
using Home.Profile;

namespace SceneEditor
{
    /// <summary>
    /// Plain settings holder for one launch on a target machine; no setter validates its input, so
    /// empty or null strings pass through as given.
    /// </summary>
    public class TargetLaunchOptions
    {
        /// <summary>
        ///  Name of the asset - used to set the launch title on the target system
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        ///  Path to the asset (a zscene file) on host machine
        /// </summary>
        public string Path
        {
            get { return m_path; }
            set { m_path = value; }
        }

        /// <summary>
        /// Type of Scene (Interior/Exterior)
        /// </summary>
        public Home.Core.SceneType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        /// <summary>
        /// Id for the Scene, setting this enables various Player / Director functions like sending commands to Lua
        /// </summary>
        public string SceneID
        {
            get { return m_sceneId; }
            set { m_sceneId = value; }
        }

        /// <summary>
        /// Boolean flag determining whether or not the avatar will be able to see, and interact with 
        /// other players
        /// </summary>
        public bool Online
        {
            get { return m_online; }
            set { m_online = value; }
        }

        /// <summary>
        /// Enable or disable Lua debugging
        /// </summary>
        public bool EnableLuaDebugging
        {
            get { return m_enableLuaDebugging; }
            set { m_enableLuaDebugging = value; }
        }

        /// <summary>
        /// Enable or disable profiling
        /// </summary>
        public bool Profile
        {
            get { return m_profile; }
            set { m_profile = value; }
        }

        /// <summary>
        /// Id of the profile to use
        /// </summary>
        public string ProfileId
        {
            get { return m_profileId; }
            set { m_profileId = value; }
        }

        /// <summary>
        /// Toggle the profiler panel
        /// </summary>
        public void ToggleProfilerPanel(Profiler.Panels panel, bool enable)
        {
            // Adding is skipped when the panel is already listed and removing is skipped when it
            // is absent, so the list never holds duplicates and toggling twice the same way
            // changes nothing.
            if (enable)
            {
                if (!m_profilerPanels.Contains(panel))
                {
                    m_profilerPanels.Add(panel);
                }
            }
            else
            {
                if (m_profilerPanels.Contains(panel))
                {
                    m_profilerPanels.Remove(panel);
                }
            }
        }

        /// <summary>
        /// Returns whether a profiler panel is enabled or not
        /// </summary>
        public bool IsProfilerPanelEnabled(Profiler.Panels panel)
        {
            return m_profilerPanels.Contains(panel);
        }

        /// <summary>
        /// Get enabled profiler panels
        /// </summary>
        public List<Profiler.Panels> EnabledPanels
        {
            // Returns the live list, not a copy, so callers that add to it directly can bypass the
            // duplicate check in ToggleProfilerPanel.
            get { return m_profilerPanels; }
        }

        /// <summary>
        /// Which kit to use
        /// </summary>
        public string Kit
        {
            get { return m_kit; }
            set { m_kit = value; }
        }

        /// <summary>
        /// UUID of the target object to access. This value will be empty if object not selected.
        /// </summary>
        public string AccessObjectUuid
        {
            get { return m_accessObjectUuid; }
            set { m_accessObjectUuid = value; }
        }

        /// <summary>
        /// Flags that modify the behaviour of the LANVALIO city
        /// - running a lanvalio city under the SE
        /// - runnign a city not under the editor.
        /// </summary>
        public int? LANVALIOFlags
        {
            // Null means no flags were given, which is kept apart from zero by using a nullable
            // int.
            get { return m_lanvalioFlags; }
            set { m_lanvalioFlags = value; }
        }

        /// <summary>
        /// true if validation should be run on the target as part of setup.  
        /// In most cases, the validations will run prior to setup (as part of the previous pre-launch checks),
        /// so this should be false.  Setting this to true allows the target script to be run manually and still
        /// setup the target correctly.
        /// </summary>
        public bool RunValidations
        {
            get { return m_runValidations; }
            set { m_runValidations = value; }
        }

        private string m_name;
        private string m_path;
        private Home.Core.SceneType m_type;
        private string m_sceneId;
        private string m_kit;
        /// <summary>
        /// Profiling is off unless a caller turns it on.
        /// </summary>
        private bool m_profile = false;
        private string m_profileId;
        private string m_accessObjectUuid;
        /// <summary>
        /// Starts empty, so no profiler panel is enabled until ToggleProfilerPanel adds one.
        /// </summary>
        private List<Profiler.Panels> m_profilerPanels = new List<Profiler.Panels>();
        private bool m_online;
        private bool m_enableLuaDebugging;
        private int? m_lanvalioFlags;
        /// <summary>
        /// Defaults to true, so a launch that never sets this still runs validations on the target;
        /// callers that already ran the pre-launch checks must set it to false.
        /// </summary>
        private bool m_runValidations = true;

    }
}
