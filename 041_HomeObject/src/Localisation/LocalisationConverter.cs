/*
 * Copies localisation text from an XML file in the localisation 1.0.0 namespace into object
 * definitions. Each GROUP's name attribute is an object Uuid. That object's localised items are
 * all removed and rebuilt from the GROUP's PHRASE elements, and the object is then written out.
 * Progress and diagnostic messages go out through ProgressChanged. The namespace manager set up by
 * ConvertAll or Convert must exist before GroupToObjectLocalisation runs.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;

namespace Home.Object.Localisation
{
    public class LocalisationConverter
    {
        public event ProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// Create a new instance of the LocalisationConverter
        /// </summary>
        /// <param name="sourcefile"></param>
        public LocalisationConverter( string sourcefile )
        {
            // ObjectManager's shared instance is created here if absent, since both conversions
            // load objects through it.
            m_sourceFile = sourcefile;

            // Make sure the singleton instance exists
            if ( ObjectManager.Instance == null )
            {
                ObjectManager.Create( false );
            }
        }

        public void ConvertAll()
        {
            XmlDocument source = new XmlDocument();
            source.Load( m_sourceFile );

            m_nsmgr = new XmlNamespaceManager( source.NameTable );
            m_nsmgr.AddNamespace( "l", "http://home.soltaza.net/schema/localisation/1_0_0" );

            // "//l:GROUP" finds GROUP elements at any depth, with l bound to the localisation
            // namespace above.
            XmlNodeList groups = source.DocumentElement.SelectNodes( "//l:GROUP", m_nsmgr );
            int count = groups.Count;
            int i = 0;
            foreach ( XmlNode group in groups )
            {
                Uuid uuid = new Uuid( group.Attributes["name"].Value );
                IObjectDef o = ObjectManager.Instance.GetObject( uuid );
                if ( o != null )
                {
                    RemoveObjectLocalisation( o );
                    GroupToObjectLocalisation( group, o );
                    o.Write();
                }
                else
                {
                    // A missing object is reported and skipped, and nothing is written for it.
                    OnProgress( Percentage( i, count ), string.Format( "Missing object: {0}", uuid.ToString()  ) );
                }

                // i is used before it is incremented, so four groups report 0, 25, 50 and 75
                // percent.
                OnProgress( Percentage( i, count ), null );
                ++i;
            }
        }

        public void Convert( Uuid uuid )
        {
            IObjectDef o = ObjectManager.Instance.GetObject( uuid );
            if ( o == null )
            {
                OnProgress( 100, string.Format( "Failed to open: {0}", uuid.ToString() ) );
                return;
            }

            XmlDocument source = new XmlDocument();
            source.Load( m_sourceFile );

            m_nsmgr = new XmlNamespaceManager( source.NameTable );
            m_nsmgr.AddNamespace( "l", "http://home.soltaza.net/schema/localisation/1_0_0" );

            // The path is relative to the root element, so only GROUP elements that are its direct
            // children are found. When none matches, nothing is reported.
            string xpath = string.Format( "l:GROUP[@name=\"{0}\"]", uuid.ToString() );

            XmlNode group = source.DocumentElement.SelectSingleNode( xpath, m_nsmgr );
            if ( group != null )
            {
                RemoveObjectLocalisation( o );
                GroupToObjectLocalisation( group, o );
                o.Write();
                OnProgress( 100, string.Format( "Converted Object: {0}", uuid.ToString() ) );
            }
        }

        private void GroupToObjectLocalisation( XmlNode group, IObjectDef o )
        {
            XmlNodeList phrases = group.SelectNodes( "l:PHRASE", m_nsmgr );
            foreach ( XmlNode phrase in phrases )
            {
                // Every PHRASE needs a LANG with ID "REF". Its text becomes the new item's
                // reference, and the loop below skips it, so it is not stored as a phrase.
                string xpath = string.Format( "l:LANG[@ID=\"REF\"]" );
                XmlNode refLang = phrase.SelectSingleNode( xpath, m_nsmgr );
                XmlNodeList langs = phrase.SelectNodes( "l:LANG", m_nsmgr );
                ObjectLocalisedItem item = o.CreateLocalisedItem( refLang.InnerText );

                foreach ( XmlNode lang in langs )
                {
                    if ( lang != refLang )
                    {
                        string langCode = lang.Attributes["ID"].Value;
                        string phraseText = lang.InnerText;
                        item.SetLocalisedPhrase( langCode, phraseText );
                    }
                }

                o.AddLocalisedItem( item );
            }
        }

        private void RemoveObjectLocalisation( IObjectDef o )
        {
            // Items are copied first so removing them doesn't alter the sequence being iterated.
            // Each item's phrases are reported as "key:value" lines at 0% before removal.
            List<ObjectLocalisedItem> itemsToRemove = new List<ObjectLocalisedItem>( o.LocalisedItems );

            foreach ( ObjectLocalisedItem item in itemsToRemove )
            {
                string dbgMsg = "";
                foreach ( KeyValuePair<string,string> pair in item.Phrases )
                {
                    dbgMsg += string.Format( "{0}:{1}\n", pair.Key, pair.Value );
                }
                OnProgress( 0, dbgMsg );
                o.RemoveLocalisedItem( item );
            }
        }

        private void OnProgress( int percentageComplete, string msg )
        {
            ProgressChangedEventArgs args = new ProgressChangedEventArgs( percentageComplete, msg );
            // Handlers are optional; with none attached, the event is skipped.
            if ( ProgressChanged != null )
            {
                ProgressChanged( this, args );
            }
        }

        private int Percentage( int count, int total )
        {
            // Float arithmetic, then truncation: 1 of 3 gives 33.
            return (int)( ( count * 100f ) / total );
        }

        private string m_sourceFile;
        private XmlNamespaceManager m_nsmgr;
    }
}
