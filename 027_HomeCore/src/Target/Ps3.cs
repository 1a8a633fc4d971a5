using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Home.Core.Target
{
    /// <summary>
    /// Runs HomeDeveloper.self from the build folder on the connected kit, through the target-run
    /// tool of the SN installation (bin/ps3run.exe under the folder SN_PS3_PATH names), with the
    /// given command line switches. A switch whose value is null is passed on its own.
    /// </summary>
    public class Ps3
    {
        public Ps3(Dictionary<string, string> parameters)
        {
            m_parameters = parameters;
        }

        /// <summary>
        /// A whole command line, passed on as it is.
        /// </summary>
        public Ps3(string arguments)
            : this(new Dictionary<string, string> { { arguments, null } })
        {
        }

        /// <summary>
        /// The switches as one command line, in the order they were added.
        /// </summary>
        public string Arguments
        {
            get
            {
                StringBuilder arguments = new StringBuilder();
                foreach (KeyValuePair<string, string> parameter in m_parameters)
                {
                    arguments.Append(' ').Append(parameter.Key);
                    if (parameter.Value != null)
                    {
                        arguments.Append(' ').Append(parameter.Value);
                    }
                }
                return arguments.ToString().Trim();
            }
        }

        public void Launch()
        {
            string self = Path.Combine(PathUtils.GetBuildFolder(), "HomeDeveloper.self");
            // Without the SN installation the callers report "Could not find SN installation".
            string snPs3Path = System.Environment.GetEnvironmentVariable("SN_PS3_PATH");
            string tool = string.IsNullOrEmpty(snPs3Path) ? "" : Path.Combine(snPs3Path, "bin/ps3run.exe");
            if (!File.Exists(tool))
            {
                throw new System.InvalidOperationException("Could not find SN installation: no bin/ps3run.exe under SN_PS3_PATH \"" + snPs3Path + "\"");
            }
            System.Diagnostics.Process.Start(tool, string.Format("-r \"{0}\" {1}", self, Arguments));
        }

        private Dictionary<string, string> m_parameters;
    }
}
