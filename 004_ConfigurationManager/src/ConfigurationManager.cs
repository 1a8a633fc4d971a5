using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;

namespace ConfigurationManager
{
    /// <summary>
    /// Class to handle the configuration of the manifest files
    /// and analyse state of manifest files
    /// </summary>
    public class ConfigurationManager
    {
        /// <summary>
        /// Settings key under which recent project paths are stored as one pipe-separated string.
        /// </summary>
        const string m_recentProjectPaths = "RecentProjectPaths";

        // OnFileAnalysed, OnFileCopied used to notify the user that a file copy has been attempted
        // onFileReadOnly used to notify the user that there was a problem copying a file - with retry and change 
        // settings options.
        /// <summary>Delegate for Analyse updates</summary>
        /// <param name="file">Filename of the file being Analysed</param>
        public delegate void FileAnalysed(string file);
        public event FileAnalysed OnFileAnalysed;

        /// <summary>Delegate for Copy updates</summary>
        /// <param name="source">Source file being copied</param>
        /// <param name="dest">Destination file being copied to</param>
        public delegate void FileCopied(string source, string dest);
        public event FileCopied OnFileCopied;

        /// <summary>
        /// Delegate for the file being read only
        /// </summary>
        /// <param name="source">Source file trying to be copied</param>
        /// <param name="dest">Destination of the file that is readonly</param>
        /// <returns>True to retry the copy, False if the file is to be skipped</returns>
        public delegate bool FileReadOnly(string source, string dest);
        public event FileReadOnly OnFileReadOnly;

        /// <summary>
        /// Delegate for any copy exceptions
        /// </summary>
        /// <param name="file">File path that has the exception</param>
        /// <returns>True to retry after the Exception, False the skip the file</returns>
        public delegate bool FileException(string file, Exception exception);
        public event FileException OnFileIOError;
        public event FileException OnFileNotFound;
        public event FileException OnFileError;


        // File path and LANVALIO Roots
        private string m_installRoot;
        private string m_projectPath;

        // Log files
        private readonly string m_defaultLogFile;
        private string m_logFile;

        // Logger
        private log4net.ILog m_logger;

        /// <summary>
        /// Contructor for a Configuration manager
        /// </summary>
        public ConfigurationManager()
        {
			// The install root and local install root paths
			Home.Core.FileUtils.Primer.Initialise(); 
			string directory = Home.Core.PathUtils.GetToolsRoot();
			// Cuts from the last "/" to the end, dropping the final segment, so the install root
			// is the parent of the tools root: "C:/LANVALIO/Tools" gives "C:/LANVALIO". The tools root must
			// contain "/", or LastIndexOf returns -1 and Remove throws.
			directory = directory.Remove( directory.LastIndexOf( "/" ), directory.Length - directory.LastIndexOf( "/" ) );
			m_installRoot = Home.Core.PathUtils.SimplifyPath( directory );

            m_projectPath = Home.Core.PathUtils.SimplifyPath(Home.Core.PathUtils.GetProjectRoot());

            string appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The default log lives beside the executable, not in the project.
            m_defaultLogFile = Path.Combine(appPath, "ConfigManagerLog.txt");
        }

        #region Properties
        /// <summary>
        /// Get the install root for LANVALIO
        /// </summary>
        public string InstallRoot
        {
            get { return m_installRoot; }
        }

        /// <summary>
        /// Get the current project path
        /// </summary>
        public string ProjectPath
        {
            get { return m_projectPath; }
        }

        /// <summary>
        /// Create a logger to do all the logging in the Configuration Manager
        /// </summary>
        public log4net.ILog Logger
        {
            get
            {
                if(m_logger == null)
                {
                    Home.Core.Logging.Helpers.Initialize();
                    // m_logger is assigned before LogFile is set below, because the LogFile setter
                    // reads Logger again; setting LogFile first would re-enter this block and
                    // recurse indefinitely.
                    m_logger = log4net.LogManager.GetLogger(Assembly.GetExecutingAssembly(), "ConfigurationManager");
                    log4net.Repository.ILoggerRepository repository = log4net.LogManager.GetRepository(Assembly.GetExecutingAssembly());
                    repository.Threshold = log4net.Core.Level.All;

                    // Setting the default here truncates any earlier default log and writes a
                    // fresh header for each new instance.
                    LogFile = m_defaultLogFile;
                }

                return m_logger;
            }
        }

        /// <summary>
        /// Get or Set the log file
        /// </summary>
        public string LogFile
        {
            // The getter only picks the default path and writes the header when that file is
            // missing; it attaches no appender, which only the setter does.
            get
            {
                // If there is no log file specified, use the default
                if (m_logFile == null)
                {
                    m_logFile = m_defaultLogFile;
                    if(!File.Exists(m_logFile))
                    {
                        WriteLogHeader();
                    }
                }

                return m_logFile;
            }
            set
            {
                // m_logFile must be assigned before WriteLogHeader, which writes to it.
                m_logFile = value;
                if (File.Exists(m_logFile))
                {
                    using (Stream stream = File.OpenWrite(m_logFile))
                    {
                        stream.SetLength(0);
                        stream.Flush();
                    }
                }

                WriteLogHeader();

                // Set the new file
                Home.Core.Logging.Helpers.RemoveAllAppenders(Logger);
                // The header is written before the appender is attached, so it comes first in the
                // file. The pattern logs only the message text, one per line, with no timestamp or
                // level.
                Home.Core.Logging.Helpers.AddFileAppender(Logger, m_logFile,
                    true, "%message%newline");
            }
        }

        /// <summary>
        /// Gets the readonly value of the relative path to the manifest file
        /// </summary>
        public static string ManifestFile
        {
            // Relative both to the install root and to the project's "build" folder; see
            // UpdateConfigPath.
            get { return "Manifest/core.manifest"; }
        }

        #endregion

        /// <summary>
        /// Get the recent project location
        /// </summary>
        /// <returns>Array of recent project paths</returns>
        public string[] GetRecentProjects()
        {
            // Returns null, not an empty array, when nothing is stored, so callers must check for
            // null.
            string paths = Home.Core.SimpleSettings.GetSetting<string>(m_recentProjectPaths);
            if (paths == null)
            {
                return null;
            }

            // Paths are split on '|', which cannot appear in a Windows path.
            return paths.Split("|".ToArray());
        }

        /// <summary>
        /// Clear all the recent projects that have been stored
        /// </summary>
        public void ClearRecentProjects()
        {
            Home.Core.SimpleSettings.SetSetting(m_recentProjectPaths, null);
        }

        /// <summary>
        /// Add to the list of recent projects
        /// </summary>
        /// <param name="projectPath">Project Path to add</param>
        public void AddRecentProject(string projectPath)
        {
            // New paths are appended, so the list runs oldest first. It has no size limit.
            List<string> projectPaths = new List<string>();
            string[] recentPaths = GetRecentProjects();

            if (recentPaths != null)
            {
                projectPaths.AddRange(recentPaths);
            }

            // Need to make sure we don't add a path twice
            if (!IsRecentProject(projectPath))
            {
                // The duplicate check uses comparable forms, so the same folder written
                // differently is not added twice. Stored entries are kept as written.
                projectPaths.Add(projectPath);
            }

            // Now concatenate the string into a path separated by pipes
            String pathString = String.Join("|", projectPaths.ToArray());
            Home.Core.SimpleSettings.SetSetting(m_recentProjectPaths, pathString);
        }

        /// <summary>
        /// Check if this project path has been saved
        /// </summary>
        /// <param name="projectPath">Project path to check</param>
        /// <returns>True if the project path has been used before</returns>
        public bool IsRecentProject(string projectPath)
        {
            // Both sides go through GetComparablePath, so matching uses that form rather than the
            // raw strings.
            string normalisedPath = Home.Core.PathUtils.GetComparablePath(projectPath);

            // Get the recent paths
            string[] recentPaths = GetRecentProjects();
            if(recentPaths == null)
            {
                return false;
            }

            foreach (string path in recentPaths)
            {
                // Since they are all simple and normalised paths, they can be compared easily
                string normalisedRecentPath = Home.Core.PathUtils.GetComparablePath(path);
                if(normalisedPath == normalisedRecentPath)
                {
                    return true;
                }
            }

            return false;
        }

        #region File Analysing
        /// <summary>
        /// Analyses the state of the build files comparing the LANVALIO install
        /// to the files in the project path
        /// </summary>
        /// <param name="projectPath">The project path to compare</param>
        /// <param name="filesToAnalyse">The list of files to analyse</param>
        /// <returns>The list of files that failed the compare (hash checks)</returns>
        public string[] AnalyseFiles(string projectPath, Home.Core.Entry[] filesToAnalyse)
        {
            // Failed entries are recorded by relative path, not the full project path, so they can
            // be passed straight to UpdateConfigPath or CopyFiles.
            List<string> failedCompareList = new List<string>();

            // Check each entry
            foreach (Home.Core.Entry entry in filesToAnalyse)
            {
                // The possible file path in the project
                string possibleFilePath = Path.Combine(projectPath, entry.RelativePath);
                // Simplfy the file path string without converting to windows slash
                possibleFilePath = Home.Core.PathUtils.SimplifyPath(possibleFilePath);

                if (OnFileAnalysed != null)
                {
                    // Raised before the hash check, so progress counts every entry whether it
                    // passes or not.
                    OnFileAnalysed.Invoke(possibleFilePath);
                }

				if (!CheckHash(possibleFilePath, entry.Hash))
                {
                    // A hashing error that the handler declines to retry also lands here as a
                    // failure.
                    failedCompareList.Add(entry.RelativePath);
                }
            }

            return failedCompareList.ToArray();
        }
        #endregion

        /// <summary>
        /// Updates the config path to be the new path specified, and
        /// copies the specified list of files according to the Manifest
        /// </summary>
        /// <param name="newProjectPath">The new project path being set</param>
        /// <param name="filesToCopy">Relative paths of the files to copy</param>
        public void UpdateConfigPath(string newProjectPath, String[] filesToCopy)
        {
            this.UpdateConfigPath(newProjectPath, filesToCopy, false);
        }

        /// <summary>
        /// Updates the config path to be the new path specified, and
        /// copies the specified list of files according to the Manifest
        /// </summary>
        /// <param name="newProjectPath">The new project path being set</param>
        /// <param name="filesToCopy">Relative paths of the files to copy</param>
        /// <param name="forceOverwrite">Force the files to be overwritten</param>
        public void UpdateConfigPath(string newProjectPath, String[] filesToCopy, bool forceOverwrite)
        {
            // This is a plain string comparison. The install root itself is never added to recent
            // projects, but a differently written form of it would be.
            if (newProjectPath != InstallRoot)
            {
                AddRecentProject(newProjectPath);
            }

            // Uncheck read only on Config.xml
            if (Home.Core.PathUtils.IsReadOnly(Home.Core.Config.ConfigPath))
            {
                // Cleared before Save, which writes this file.
                File.SetAttributes(Home.Core.Config.ConfigPath, FileAttributes.Normal);
            }

            // Set the new ProjectPath on Config file and save it
            Home.Core.Config.Instance.ProjectPath = newProjectPath;
            // Config is saved before any copy, so it points at the new path even if copies later
            // fail.
            Home.Core.Config.Instance.Save(Home.Core.Config.ConfigPath);

            // Copy each Project File to the New Destination (Overwriting Existing)
            CopyFiles(InstallRoot, newProjectPath, filesToCopy, forceOverwrite);

            // Finally, copy the manifest file
            if(filesToCopy.Length > 0)
            {
                // The manifest goes under the project's "build" folder, while its source sits
                // directly under the install root, so "Manifest/core.manifest" lands at
                // "build/Manifest/core.manifest" in the project.
                string buildDir = Path.Combine(newProjectPath, "build");
                string manifestSrc = Path.Combine(InstallRoot, ConfigurationManager.ManifestFile);
                string manifestDest = Path.Combine(buildDir, ConfigurationManager.ManifestFile);

                try
                {
                    // Only copied when at least one file was requested. It is always overwritten,
                    // and any failure is ignored.
                    Home.Core.PathUtils.CopyFile(manifestSrc, manifestDest, true);
                }
                catch
                {
                }
            }
             

            // Updated last, so if an earlier step throws, ProjectPath keeps the old value.
            m_projectPath = newProjectPath;
        }

        /// <summary>
        /// Copies the list of files in the manifest to the build project path
        /// </summary>
        /// <param name="srcPath">Source path for the files</param>
        /// <param name="destPath">Destination path for the files</param>
        /// <param name="filesToCopy">Relative paths of the files to copy</param>
        /// <param name="forceOverwrite">Force the files to be overwritten</param>
        public void CopyFiles(string srcPath, string destPath, string[] filesToCopy, bool forceOverwrite )
        {
            // Copy each Project File to the New Destination (Overwriting Existing)
            foreach (string fileName in filesToCopy)
            {
                string source = Path.Combine(srcPath, fileName);
                source = Home.Core.PathUtils.Simplify(source);

                string dest = Path.Combine(destPath, fileName);
                dest = Home.Core.PathUtils.Simplify(dest);

                if (OnFileCopied != null)
                {
                    // Raised before the copy attempt, so files that are then skipped or fail are
                    // counted too.
                    OnFileCopied.Invoke(source, dest);
                }

                CopyFile(source, dest, forceOverwrite);
            }
        }
        
        /// <summary>
        /// Write the header to the log file
        /// </summary>
        private void WriteLogHeader()
        {
            string logHeader = "----------------------------------------------------------------------------\n" +
                               "       Home Development Kit (LANVALIO) {0}\n" +
                               "       Configuration Manager Log File\n" +
                               "----------------------------------------------------------------------------";
            // {0} is filled with the kit version from Config.
            logHeader = String.Format(logHeader, Home.Core.Config.Instance.LanvalioVersion);
            // Overwrites the whole file with the header.
            File.WriteAllText(m_logFile, logHeader);
        }

        /// <summary>
        /// Check the hash value of the file against the expected hash
        /// </summary>
        /// <param name="filePath">The file path to the file</param>
        /// <param name="fileHash">The expected file hash</param>
        /// <returns>True if the file hash matches the expected hash</returns>
        private bool CheckHash(string filePath, string fileHash)
        {
			// An IOException, including FileNotFoundException, goes to OnFileIOError and anything
			// else to OnFileError, so the IOException catch must stay first. With no subscriber or
			// a false answer, the file counts as a mismatch. Retries recurse for as long as the
			// handler returns true.
			bool retry = false;
			try
			{
                FileInfo fileInfo = new FileInfo(filePath);
                string runtimeHash = fileInfo.Exists ? new Home.Core.Hash.Hash(fileInfo).ToString() : String.Empty;
                return (fileHash == runtimeHash);
			}
			catch (IOException e)
			{
				if (OnFileIOError != null)
				{
					retry = OnFileIOError.Invoke(filePath, e);
				}
			}
			catch (Exception e)
			{
				if (OnFileError != null)
				{
					retry = OnFileError.Invoke(filePath, e);
				}
			}
			if (retry)
			{
				// Retry this operation
				return CheckHash(filePath, fileHash);
			}
            return false;
        }

        /// <summary>
        /// Copies a file from source to dest, using the Copy File Util
        /// </summary>
        /// <param name="sourceFile">File to Copy From</param>
        /// <param name="destFile">File to Copy To</param>
        private void CopyFile(string sourceFile, string destFile, bool forceOverwrite)
        {
			// The read-only prompt runs only when not forcing and a handler is subscribed;
			// otherwise the copy is tried straight away. A false answer skips the file without
			// raising any error event.
			bool retry = false;

            // Only check for read-only files (if we're not forcing the overwrite)
            if((forceOverwrite == false) && Home.Core.PathUtils.IsReadOnly(destFile) && OnFileReadOnly!= null)
            {
                bool overwriteFile = OnFileReadOnly.Invoke(sourceFile, destFile);

                // Scenario we don't want to overwrite it
                if(!overwriteFile)
                {
                    return;
                }
                forceOverwrite = true;
            }

            // Copy the file forcing the overwrite if needs be (we'll have already asked the user)
			try
			{
                Home.Core.PathUtils.CopyFile(sourceFile, destFile, forceOverwrite);
			}
			catch (FileNotFoundException e)
			{
				// Reports the source path, since the missing file is the source; the later
				// handlers report the destination. This catch must precede IOException, its base
				// class.
				if (OnFileNotFound != null)
				{
					retry = OnFileNotFound.Invoke(sourceFile, e);
				}
			}
			catch (IOException e)
			{
				if (OnFileIOError != null)
				{
					retry = OnFileIOError.Invoke(destFile, e);
				}
			}
			catch (Exception e)
			{
				if (OnFileError != null)
				{
					retry = OnFileError.Invoke(destFile, e);
				}
			}
            // A retry reruns the whole method, including the read-only check.
            if (retry)
            {
                // Retry this operation
                CopyFile(sourceFile, destFile, forceOverwrite);
            }
        }
    }
}
