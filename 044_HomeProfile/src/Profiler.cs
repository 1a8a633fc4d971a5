/*
 * Writes a text script of ProfileGui commands to a file. A Profiler holds a bit set of enabled
 * panels and an optional object id. Write enables the GUI, clears panels, emits one CreatePanel
 * line per enabled panel that has a name, then emits SetObject if an id is set.
 */
using System.Collections.Generic;
using System.IO;

namespace Home.Profile
{
    public class Profiler
    {
        public enum Panels
        {
            /// <summary>
            /// kNone is a bit of its own, not zero, and has no script name, so Write skips it.
            /// </summary>
            kNone = 1,
            kInfo = 2,
            kMemory = 4,
            kNetwork = 8,
            kCpu = 16,
            kGpu = 32,
        }

        private Dictionary<Panels, string> m_luaNames;

        private Panels m_enabledPanels;
        private string m_objectId;

        /// <summary>
        /// Each call builds a new list, which leaves out kNone.
        /// </summary>
        public static IEnumerable<Panels> PanelKeys
        {
            get
            {
                List<Panels> keys = new List<Panels>();
                keys.Add(Panels.kInfo);
                keys.Add(Panels.kMemory);
                keys.Add(Panels.kNetwork);
                keys.Add(Panels.kCpu);
                keys.Add(Panels.kGpu);
                return keys;
            }
        }

        public Panels EnabledPanels
        {
            get { return m_enabledPanels; }
            set { m_enabledPanels = value; }
        }

        public string ObjectId
        {
            get { return m_objectId; }
            set { m_objectId = value; }
        }

        public Profiler()
        {
            m_enabledPanels = Panels.kNone;
            m_luaNames = new Dictionary<Panels, string>();
            m_luaNames.Add(Panels.kInfo, "info");
            m_luaNames.Add(Panels.kMemory, "memstats");
            m_luaNames.Add(Panels.kNetwork, "network");
            m_luaNames.Add(Panels.kCpu, "cpu");
            m_luaNames.Add(Panels.kGpu, "gpu");
        }

        public void Write(string path)
        {
            // CreateText replaces any existing file at the path.
            using (StreamWriter stream = File.CreateText(path))
            {
                stream.WriteLine("ProfileGui.Enable true");
                stream.WriteLine("ProfileGui.ClearPanels");
                foreach (KeyValuePair<Panels, string> kvp in m_luaNames)
                {
                    // For example, EnabledPanels kMemory|kCpu (20) & kCpu (16) gives 16, so the
                    // line "ProfileGui.CreatePanel cpu" is written.
                    if ((m_enabledPanels & kvp.Key) == kvp.Key)
                    {
                        stream.WriteLine("ProfileGui.CreatePanel " + kvp.Value);
                    }
                }

                if (!string.IsNullOrEmpty(m_objectId))
                {
                    stream.WriteLine("ProfileGui.SetObject " + m_objectId);
                }
            }
        }
    }
}
