/*
 * Finds content folders under a set of search paths and keeps them in order of discovery.
 * AddSearchPath scans each new path at once, and GetContentFolder looks a folder up by its
 * simplified root. m_content and m_rootPaths are parallel lists, so an index found in one is valid
 * in the other.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Home.Core;

namespace Home.Internal.Migration.Content
{
    public class ContentManager
    {
        /// <summary>
        /// maxDepth counts the directory levels checked. With the default of 2, a search path and
        /// its immediate subfolders are tested for rules.txt, but grandchildren are not: they enter
        /// CheckDirectory at depth 2 and return at once.
        /// </summary>
        public ContentManager( int maxDepth )
        {
            m_searchPaths = new List< string >();
            m_content     = new List< ContentFolder >();
            m_rootPaths   = new List< string >();

            m_maxDepth    = maxDepth;
        }
        public ContentManager()
            : this( 2 )
        {
        }


        public void AddSearchPath( string path )
        {
            // Duplicate detection is exact string comparison, so the same folder spelled
            // differently is scanned again. Its content folders are still not added twice, because
            // CheckDirectory checks m_rootPaths.
            if ( !m_searchPaths.Contains( path ) )
            {
                m_searchPaths.Add( path );
                UpdateContentFolder( path );
            }
        }


        public List< ContentFolder > ContentFolders
        {
            get { return m_content; }
        }

        public ContentFolder GetContentFolder( string root )
        {
            root = PathUtils.SimplifyPath( root );
            int index = m_rootPaths.IndexOf( root );
            if ( index >= 0 )
            {
                return m_content[ index ];
            }
               
            return null;
        }
        

        private void UpdateContentFolders()
        {
            m_content.Clear();
            m_rootPaths.Clear();

            foreach ( string path in m_searchPaths )
            {
                DirectoryInfo info = new DirectoryInfo( path );
                m_depth = -1; // CheckDirectory will be called before work is done
                CheckDirectory( info );
            }
        }
        private void UpdateContentFolder( string path )
        {
            DirectoryInfo info = new DirectoryInfo( path );
            m_depth = -1; // CheckDirectory will be called before work is done
            CheckDirectory( info );
        }

        /// <summary>
        /// m_depth is shared state that is incremented on entry and decremented on every exit path,
        /// so it always equals the current nesting level. A folder holding rules.txt ends the
        /// descent there, so content folders nested inside it are never found.
        /// </summary>
        private void CheckDirectory( DirectoryInfo info )
        {
            m_depth++;
            if ( m_depth < m_maxDepth ) 
            {
                if ( File.Exists( Path.Combine( info.FullName, "rules.txt" ) ) )
                {
                    ContentFolder folder = new ContentFolder( info.FullName );
                    if ( !m_rootPaths.Contains( folder.Root ) )
                    {
                        m_content.Add( folder );
                        m_rootPaths.Add( folder.Root );
                    }
                    m_depth--;
                    return;
                }

                foreach ( DirectoryInfo subDir in info.GetDirectories() )
                {
                    CheckDirectory( subDir );
                }
            }
            m_depth--;
        }


        List< string >          m_searchPaths;
        List< ContentFolder >   m_content;
        List< string >          m_rootPaths;

        int                     m_maxDepth;
        int                     m_depth;
    }
}
