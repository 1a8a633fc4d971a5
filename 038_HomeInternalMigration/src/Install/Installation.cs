/*
 * Describes an installation rooted at a folder and reads Config.LanvalioVersion once, at
 * construction, from dev/config/HomeToolsConfig.xml below that root.
 */
using System;
using System.IO;
using Home.Core;

namespace Home.Internal.Migration.Install
{
    public class Installation
    {
        public Installation( string root )
        {
            m_root = PathUtils.SimplifyPath( root );
            Initialise();
        }

        /// <summary>
        /// Config is built from ConfigPath, so m_root must be set first; later changes to the file
        /// are not reflected in Version.
        /// </summary>
        void Initialise()
        {
            Config config  = new Config( ConfigPath );
            m_version = config.LanvalioVersion;
        }

        public string Root
        {
            get { return m_root; }
        }

        public string ConfigPath
        {
            get { return Path.Combine( m_root, "dev/config/HomeToolsConfig.xml" ); }
        }

        public string Version
        {
            get { return m_version; }
        }

        string m_root;
        string m_version;
    }
}
