/*
 * Holds one process-wide working directory in a single static instance. Callers must run an
 * Initialise overload first, because reading PrimaryWorkingDir before that throws, while
 * IsInitialised checks the field directly and never throws.
 */
using System;
using System.IO;

namespace Home.Core.FileUtils
{
    public class Primer
    {
        private String _primaryWorkingDir = null;

        internal string PrimaryWorkingDir
        {
            get
            {
                // Null means no Initialise call has stored a directory in the current instance
                // yet, so the read fails fast instead of handing back null.
                if (_primaryWorkingDir == null)
                {
                    throw new Exception("Working directory not set in FileUtils, please call FileUtils.Primer.Initialise() at the start of your domain app.");
                }
                return _primaryWorkingDir;
            }
            set
            {
                _primaryWorkingDir = value;
            }
        }

        private static Primer m_Instance = new Primer();

        internal static Primer Instance
        {
            get { return Primer.m_Instance; }
        }

        public static void Initialise()
        {
            string workingDir = System.IO.Directory.GetCurrentDirectory();

            Initialise(workingDir);
        }

        /// <summary>
        /// A null or non-existent directory is rejected before anything is stored, so this path
        /// only records a folder that existed at the time of the call.
        /// </summary>
        public static void Initialise(System.String workingDir)
        {
            if (workingDir == null)
            {
                throw new Exception("Null directories not allowed.");
            }

            if (!Directory.Exists(workingDir))
            {
                throw new Exception("FileUtils initialisation: Working Directory: " + workingDir + " does not exist.");
            }
            Primer.m_Instance._primaryWorkingDir = workingDir;
        }

        public static bool IsInitialised
        {
            get
            {
                return !(m_Instance._primaryWorkingDir == null);
            }
        }

        internal static void ReInit()
        {
            // The fresh instance discards any directory set earlier, and Initialise then fills it
            // from the process's current directory.
            m_Instance = new Primer(); 
            Primer.Initialise();
        }
    }
}
