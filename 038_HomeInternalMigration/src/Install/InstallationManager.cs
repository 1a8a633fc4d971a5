/*
 * Finds Home installations under search paths and makes one of them active for a content folder.
 * Each new search path is scanned at once for directories holding dev\config\HomeToolsConfig.xml,
 * and each new root found becomes an Installation in the public list. Activating an installation
 * replaces a version-dependent set of files in the content folder's build directory with hard
 * links to, or copies of, the installation's build files. After the files, every registered switch
 * process runs with value true, in the order added, and OnMessage reports each step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Home.Core;
using Home.Core.Versioning;
using Home.Internal.Migration.Content;
using Home.Internal.Migration.SwitchProcess;

namespace Home.Internal.Migration.Install
{
    public class InstallationManager
    {
        public delegate void SendMessage(string message);
        public event SendMessage OnMessage;

        /// <summary>
        /// Compared against the call counter m_depth rather than true nesting; see CheckDirectory.
        /// </summary>
        const int m_maxDepth = 2;
        private List<string> m_searchPaths;
        private List<Installation> m_installations;
        private List<string> m_rootPaths;


        private List<ISwitchProcess> m_processes;

        public InstallationManager()
        {
            m_installations = new List<Installation>();
            m_searchPaths = new List<string>();
            m_rootPaths = new List<string>();
            m_processes = new List<ISwitchProcess>();
        }

        /// <summary>
        /// A path already added is ignored and not rescanned, so adding it again after its contents
        /// change finds nothing new.
        /// </summary>
        public void AddSearchPath(string path)
        {
            if (!m_searchPaths.Contains(path))
            {
                m_searchPaths.Add(path);
                UpdateInstallation(path);
            }
        }

        public List<Installation> Installations
        {
            get { return m_installations; }
        }

        public void AddSwitchProcess(ISwitchProcess process)
        {
            this.m_processes.Add(process);
        }

        /// <summary>
        /// Picks file names from the installation version: versions comparing below 1.55 get the
        /// 11-name list that starts with config.xml, others get the 8-name list without it.
        /// </summary>
        private string[] GetFilesForLANVALIOVersion(string version)
        {
            LanvalioVersion versionp = new LanvalioVersion(version);
            LanvalioVersion baseVersion = new LanvalioVersion("1.55");

            if (versionp < baseVersion)
                return new string[]{
                    "config.xml"
                    ,"HomeDeveloper.self"
                    ,"COREDATA.BAR"
                    ,"CVDATA.BAR"
                    ,"DEV_ARCHIVE.BAR"
                    ,"DYNFILES.BAR"
                    ,"OBJECTS_DEFAULT_INVENTORY.BAR"
                    ,"SCENE_APARTMENT.BAR"
                    ,"SHADERS.BAR"
                    ,"SPURIOUS.BAR"
                    ,"POOL_BOWLING.BAR"};
            else
                return new string[]{
                    "HomeDeveloper.self"
                    ,"COREDATA.BAR"
                    ,"CVDATA.BAR"
                    ,"DEV_ARCHIVE.BAR"
                    ,"LOCAL_CORE_OBJECTS.BAR"
                    ,"SCENE_APARTMENT.BAR"
                    ,"SHADERS.BAR"
                    ,"POOL_BOWLING.BAR"};
        }

        public void SetActiveInstallation(Installation i, ContentFolder cf)
        {
            String[] fileNames = GetFilesForLANVALIOVersion(i.Version);

            string installPath = Path.Combine(i.Root, "build");
            string contentPath = Path.Combine(cf.Root, "build");

            int count = 1;
            int total = fileNames.Length;

            foreach (string file in fileNames)
            {
                string installFile = Path.Combine(installPath, file);
                string contentFile = Path.Combine(contentPath, file);


                // A hard link cannot be created where a file already exists, so the old content
                // file is removed first.
                if (File.Exists(contentFile))
                {
                    if (OnMessage != null)
                        OnMessage(string.Format("Deleting File {0} of {1} ({2})", count, total, Path.GetFileName(contentFile)));

                    File.Delete(contentFile);
                }


                // A failed link, for example across volumes, falls back to an overwriting copy; a
                // missing installFile makes File.Copy throw, which ends the method before any
                // switch process runs.
                if (!CreateHardLink(installFile, contentFile))
                {
                    if (OnMessage != null)
                        OnMessage(string.Format("Copying File {0} of {1} ({2})", count, total, Path.GetFileName(installFile)));

                    File.Copy(installFile, contentFile, true);
                }

                count++;

            }

            // Each process receives true whatever its Default says, and neither its return value
            // nor its Errors is checked.
            foreach (var process in m_processes)
            {
                process.Run(true, i, cf);
            }

            if (OnMessage != null)
                OnMessage("Complete");
        }

        /// <summary>
        /// Calls fsutil hardlink create, which takes the new link first and the existing file
        /// second, hence dst before src; blocks until exit and treats only exit code 0 as success.
        /// </summary>
        private bool CreateHardLink(string src, string dst)
        {
            Process process = new Process();
            ProcessStartInfo psi = new ProcessStartInfo("fsutil");
            psi.Arguments = string.Format("hardlink create \"{0}\" \"{1}\"", dst.ToWindowsPath(), src.ToWindowsPath());
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            psi.RedirectStandardOutput = true;
            process.StartInfo = psi;


            process.Start();
            process.WaitForExit();

            return process.ExitCode == 0;
        }

        /// <summary>
        /// Counts CheckDirectory calls since the scan began and is never decremented.
        /// </summary>
        private int m_depth;
        private void UpdateInstallation(string path)
        {
            m_depth = 0;
            DirectoryInfo di = new DirectoryInfo(path);
            CheckDirectory(di);
        }

        /// <summary>
        /// Example: the search root is call 1 and may recurse, but every child is call 2 or later,
        /// so children are checked yet never descended. A directory holding the config file is not
        /// searched further, and a root already known is skipped.
        /// </summary>
        private void CheckDirectory(DirectoryInfo info)
        {
            m_depth++;
            string tryFile = Path.Combine(info.FullName, "dev\\config\\HomeToolsConfig.xml");
            if (File.Exists(tryFile))
            {
                if (!m_rootPaths.Contains(info.FullName))
                {
                    Installation i = new Installation(info.FullName);
                    m_installations.Add(i);
                    m_rootPaths.Add(info.FullName);
                }
            }
            else
            {
                if (m_depth < m_maxDepth)
                {
                    foreach (DirectoryInfo newInfo in info.GetDirectories())
                        CheckDirectory(newInfo);
                }
            }
        }
    }
}
