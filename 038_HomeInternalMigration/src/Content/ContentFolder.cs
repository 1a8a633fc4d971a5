/*
 * Wraps a content directory identified by a rules.txt file. The constructor parses those rules,
 * and the folder's name, its version test and its object and scene lists all come from that file
 * or from folders under Build. Test checks a version string against every parsed rule through
 * Rules.IsValid. Objects and Scenes scan the disk on first read and cache the result. An empty
 * array is also cached when the source folder is missing, so files added later are not seen by the
 * same instance.
 */
using System;
using System.Collections.Generic;

using Home.Core;
using Home.Object;

namespace Home.Internal.Migration.Content
{
    public class ContentFolder
    {
        /// <summary>
        /// Any error from opening or parsing rules.txt, such as a malformed rules line, propagates
        /// out of the constructor, so no ContentFolder is created for a folder whose rules fail to
        /// load.
        /// </summary>
        public ContentFolder( string root )
        {
            m_root = PathUtils.SimplifyPath( root );

            if ( !IsValidRoot( root ) )
            {
                throw new ArgumentException( "Supplied root is not a Content Directory ( no rules.txt file )" );
            }

            m_rules = new Rules();
            System.IO.FileStream fs = new System.IO.FileStream( System.IO.Path.Combine( m_root, s_kRulesFileName ), System.IO.FileMode.Open, System.IO.FileAccess.Read );
            m_rules.Load( fs );
        }


        public bool Test( string version )
        {
            return m_rules.IsValid( version );
        }

        public string Name
        {
            // Reads the "name" key from the header values of the rules file; Dictionary indexing
            // throws KeyNotFoundException if the header has no such key.
            get { return m_rules.Values[ "name" ]; }
        }
        public string Root
        {
            get { return m_root; }
        }


        /// <summary>
        /// Lists each direct subfolder of Build/Objects that holds an editor.oxml and skips
        /// subfolders without one. Each item points at the editor.oxml path. Its display name comes
        /// from the en-GB data of the sibling object.odc, which is loaded with Build as the base
        /// folder.
        /// </summary>
        public ContentItem[] Objects
        {
            get
            {
                if ( m_objects == null )
                {
                    List< ContentItem > objects = new List< ContentItem >();

                    string buildFolder = System.IO.Path.Combine( m_root, "Build" );
                    string objectsPath = System.IO.Path.Combine( buildFolder, "Objects" );
                    if ( !System.IO.Directory.Exists( objectsPath ) )
                    {
                        m_objects = new ContentItem[ 0 ];
                        return m_objects;
                    }

                    string[] folders = System.IO.Directory.GetDirectories( objectsPath );
                    foreach ( string folder in folders )
                    {
                        string editorPath = System.IO.Path.Combine( folder, "editor.oxml" );
                        if ( System.IO.File.Exists( editorPath ) )
                        {
                            Odc odc = ObjectManager.LoadOdc( System.IO.Path.Combine( folder, "object.odc" ), buildFolder );

                            OdcData odcData = null;
                            if ( odc != null )
                            {
                                odcData = odc.GetLanguageData( "en-GB" );
                            }

                            string name;
                            if ( odcData != null )
                            {
                                name = odcData.Name;
                            }
                            else
                            {
                                // Used when the .odc failed to load or has no en-GB entry, so
                                // every listed object still gets a name.
                                name = "No en-GB name in .odc file";
                            }
                            objects.Add( new ContentItem( name, editorPath, "object" ) );
                        }
                    }
                    m_objects = objects.ToArray();
                }

                return m_objects;
            }
        }


        /// <summary>
        /// Scenes come from Build/Environments and all its subfolders. Every .scene file is added
        /// first, then every .scproj file, each named by its file name without the directory and
        /// typed by its extension.
        /// </summary>
        public ContentItem[] Scenes
        {
            get
            {
                if ( m_scenes == null )
                {
                    List< ContentItem > scenes = new List< ContentItem >();

                    string environmentPath = System.IO.Path.Combine( m_root, "Build/Environments" );
                    if ( !System.IO.Directory.Exists( environmentPath ) )
                    {
                        m_scenes = new ContentItem[ 0 ];
                        return m_scenes;
                    }

                    string[] filePaths = System.IO.Directory.GetFiles( environmentPath, "*.scene", System.IO.SearchOption.AllDirectories );
                    foreach ( string file in filePaths )
                    {
                        scenes.Add( new ContentItem( System.IO.Path.GetFileName( file ), file, "scene" ) );
                    }
                    string[] projectPaths = System.IO.Directory.GetFiles( environmentPath, "*.scproj", System.IO.SearchOption.AllDirectories );
                    foreach ( string file in projectPaths )
                    {
                        scenes.Add( new ContentItem( System.IO.Path.GetFileName( file ), file, "scproj" ) );
                    }

                    m_scenes = scenes.ToArray();
                }

                return m_scenes;
            }
        }


        public string RulesDescription
        {
            get { return m_rules.ToString(); }
        }


        /// <summary>
        /// Recursive walk that adds the .scene and .scproj files of a folder, in directory order,
        /// before descending into each subfolder; it appends to the list the caller passes in
        /// rather than returning one.
        /// </summary>
        void RecurseEnvironmentFolder( List< ContentItem > scenes, string folder )
        {
            string[] files = System.IO.Directory.GetFiles( folder );
            foreach ( string file in files )
            {
                if ( System.IO.Path.GetExtension( file ) == ".scene" )
                {
                    scenes.Add( new ContentItem( System.IO.Path.GetFileName( file ), file, "scene" ) );
                }
                if ( System.IO.Path.GetExtension( file ) == ".scproj" )
                {
                    scenes.Add( new ContentItem( System.IO.Path.GetFileName( file ), file, "scproj" ) );
                }
            }

            string[] subFolders = System.IO.Directory.GetDirectories( folder );
            foreach ( string subFolder in subFolders )
            {
                RecurseEnvironmentFolder( scenes, subFolder );
            }
        }


        /// <summary>
        /// Static, so a path can be tested before constructing a folder; it looks only for
        /// rules.txt directly inside root.
        /// </summary>
        public static bool IsValidRoot( string root )
        {
            return System.IO.File.Exists( System.IO.Path.Combine( root, s_kRulesFileName ) );
        }


        private const string    s_kRulesFileName    = "rules.txt";
        
        private string          m_root;
        private Rules           m_rules;
        /// <summary>
        /// Null until the matching property is first read; after that the cached array is returned.
        /// </summary>
        private ContentItem[]   m_objects;
        private ContentItem[]   m_scenes;
    }
}
