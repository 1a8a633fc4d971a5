/*
 * Holds a named, typed path to one piece of content and gives it two orderings. CompareTo sorts by
 * Name, while UuidComparer sorts by the UUID that ObjectManager extracts from Path read as a URI.
 */
using System;
using System.Collections.Generic;

using Home.Object;

namespace Home.Internal.Migration.Content
{
    public class ContentItem : IComparable
    {
        public ContentItem( string name, string path, string type )
        {
            m_name = name;
            m_path = path;
            m_type = type;
        }


        public string Path
        {
            get { return m_path; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }
        

        /// <summary>
        /// Throws ArgumentException for null or any non-ContentItem argument; otherwise it orders
        /// by the culture-sensitive string comparison of Name.
        /// </summary>
        public int CompareTo( object obj )
        {
            ContentItem ci = obj as ContentItem;
            if ( ci == null )
            {
                throw new ArgumentException( "Object is not a ContentItem" );
            }

            return Name.CompareTo( ci.Name );
        }
        

        public class UuidComparer : IComparer< ContentItem >
        {
            public int Compare( ContentItem x, ContentItem y )
            {
                Uuid uuidX = ObjectManager.GetUuidFromObjectUri( new Uri( x.Path ) );
                Uuid uuidY = ObjectManager.GetUuidFromObjectUri( new Uri( y.Path ) );

                // If either path yields no UUID, the pair falls back to name order; new Uri throws
                // UriFormatException when Path is not an absolute URI.
                if ( uuidX == null || uuidY == null )
                {
                    return x.Name.CompareTo( y.Name );
                }

                return uuidX.ToGuid().CompareTo( uuidY.ToGuid() );
            }
        }


        string  m_path;
        string  m_name;
        string  m_type;
    }
}
