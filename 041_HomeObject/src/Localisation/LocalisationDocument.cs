/*
 * Builds and edits a localisation file held as a DomCollection whose root is LOCALISATION in the
 * localisation 1.0.0 namespace. Open reads an existing file and CreateNew starts an empty one;
 * both go through the private constructor. Object localisation is merged in as GROUP, PHRASE and
 * LANG elements. Groups are found by the object's Uuid text, phrases by their REF text and
 * languages by ID, so repeated adds update rather than duplicate. Objects that fail to load are
 * recorded in Errors instead of throwing, and nothing is saved until Write.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Pridaren.Dom;
using System.IO;
using System.Collections;

/// <summary>
/// Pairs an object Uuid with a message for an object that could not be added to a localisation
/// document.
/// </summary>
public class LocalisationDocumentError
{
    public LocalisationDocumentError( Home.Object.Uuid uuid, string message )
    {
        m_uuid = uuid;
        m_message = message;
    }
    public Home.Object.Uuid Uuid
    {
        get
        {
            return m_uuid;
        }
        set
        {
            m_uuid = value;
        }
    }
    public string Message
    {
        get
        {
            return m_message;
        }
        set
        {
            m_message = value;
        }
    }

    private Home.Object.Uuid m_uuid;
    private string m_message;
}

namespace Home.Object.Localisation
{
    public class LocalisationDocument
    {
        public static LocalisationDocument Open( Uri uri )
        {           
            // Only a local file path is checked; a missing file throws before any collection is
            // built.
            if ( !File.Exists( uri.LocalPath ) )
            {
                throw new FileNotFoundException( string.Format( "File not found: {0}", uri.LocalPath ) );
            }
            DomCollection collection = CreateCollection( uri, false );
            // Reads the file into the collection; CreateNew skips this and starts empty.
            collection.Read( null );

            return new LocalisationDocument( collection );
        }

        public static LocalisationDocument CreateNew( Uri uri )
        {
            DomCollection collection = CreateCollection( uri, true );

            LocalisationDocument document = new LocalisationDocument( collection ); 
            
            return document;
        }
        
        private static DomCollection CreateCollection( Uri uri, bool isNew )
        {
            string nsT = "http://home.soltaza.net/schema/localisation/1_0_0";
            XmlQualifiedName xqn = new XmlQualifiedName( "LOCALISATION", nsT );
            DomCollection collection = new DomCollection( uri, xqn );
            collection.Namer = new DomUniqueNamer();
            return collection;
        }

        private LocalisationDocument( DomCollection collection )
        {
            m_collection = collection;
            m_errors = new List<LocalisationDocumentError>();
        }
        
        public void Write()
        {
            m_collection.Write( null );
        }
        
        /// <summary>
        /// Only subdirectories are scanned, and only those named with a valid Uuid; others are
        /// skipped silently. Objects that fail to load are recorded through AddError and the scan
        /// carries on.
        /// </summary>
        public void AddObjectDirectory( string path )
        {
            string[] files = Directory.GetDirectories( path );
            foreach ( string objpath in files )
            {
                string fileuuid = Path.GetFileName( objpath );
                if ( Uuid.IsValid( fileuuid ) )
                {
                    Uuid uuid = new Uuid( fileuuid );
                    IObjectDef o = ObjectManager.Instance.GetObject( uuid );
                    if ( o != null )
                    {
                        AddObjectLocalisation( o );
                    }
                    else
                    {
                        string message = "Error loading object";
                        AddError( uuid, message );
                    }
                }            
            }
        }
        
        public void AddObjectLocalisation( IObjectDef o )
        {
            // FindId with the Uuid text locates an existing group; otherwise a new GROUP is
            // appended under the root.
            DomObject groupObj = MasterCollection.FindId( o.Uuid.ToString() );
            if ( groupObj == null )
            {
                groupObj = MasterCollection.RootDomObject.CreateChild( "GROUP" );
                MasterCollection.RootDomObject.AddChild( "GROUP", groupObj );
            }

            if ( groupObj != null )
            {
                groupObj.SetAttribute( "name", o.Uuid.ToString() );
                groupObj.SetAttribute( "type", "object" );

                    foreach ( ObjectLocalisedItem item in o.LocalisedItems )
                    {
                        // Phrases are matched by their REF LANG value. A newly created PHRASE gets
                        // a REF LANG only if item.Phrases contains a "REF" key.
                        DomObject phraseObj = GetPhrase( groupObj, item.Reference );
                        if ( phraseObj == null )
                        {
                            phraseObj = groupObj.CreateChild( "PHRASE" );
                            groupObj.AddChild( "PHRASE", phraseObj );
                        }
                        foreach ( KeyValuePair<string, string> itemPhrase in item.Phrases )
                        {
                            DomObject langObj = GetLang( phraseObj, itemPhrase.Key );
                            if ( langObj == null )
                            {
                                langObj = phraseObj.CreateChild( "LANG" );
                                langObj.SetAttribute( "ID", itemPhrase.Key );
                                phraseObj.AddChild( "LANG", langObj );

                            }

                            // An empty or null text removes the LANG element, so clearing a
                            // translation deletes it rather than leaving an empty entry.
                            langObj.Value = itemPhrase.Value;
                            if ( string.IsNullOrEmpty( itemPhrase.Value ) )
                            {
                                phraseObj.RemoveChild( langObj );
                            }
                        }
                    }
            }
        }
       
        /// <summary>
        /// Does the same merge for one phrase given directly. reference is used only to find the
        /// PHRASE, so the REF LANG is written only when phrases has a "REF" key.
        /// </summary>
        public void AddObjectLocalisation( Uuid uuid, string reference, Dictionary<string, string> phrases )
        {
            DomObject groupObj = GetOrCreateGroup( uuid );
            groupObj.SetAttribute( "name", uuid.ToString() );
            groupObj.SetAttribute( "type", "object" );

            DomObject phraseObj = GetOrCreatePhrase( groupObj, reference );

            foreach ( KeyValuePair<string, string> itemPhrase in phrases )
            {
                string langCode = itemPhrase.Key;
                string phrase = itemPhrase.Value;

                DomObject langObj = GetOrCreateLang( phraseObj, langCode );
                langObj.Value = phrase;
                if ( string.IsNullOrEmpty( itemPhrase.Value ) )
                {
                    phraseObj.RemoveChild( langObj );
                }

            }
        }

        /// <summary>
        /// Finds the group by Uuid text or appends a new GROUP under the root; the caller sets its
        /// attributes.
        /// </summary>
        private DomObject GetOrCreateGroup( Uuid uuid )
        {
            DomObject groupObj = MasterCollection.FindId( uuid.ToString() );
            if ( groupObj == null )
            {
                groupObj = MasterCollection.RootDomObject.CreateChild( "GROUP" );
                MasterCollection.RootDomObject.AddChild( "GROUP", groupObj );
            }
            return groupObj;
        }

        private DomObject GetOrCreatePhrase( DomObject groupObj, string reference )
        {
            DomObject phraseObj = GetPhrase( groupObj, reference );
            if ( phraseObj == null )
            {
                phraseObj = groupObj.CreateChild( "PHRASE" );
                groupObj.AddChild( "PHRASE", phraseObj );
            }
            return phraseObj;
        }
        
        private DomObject GetOrCreateLang( DomObject phraseObj, string langCode )
        {
            DomObject langObj = GetLang( phraseObj, langCode );
            if ( langObj == null )
            {
                langObj = phraseObj.CreateChild( "LANG" );
                langObj.SetAttribute( "ID", langCode );
                phraseObj.AddChild( "LANG", langObj );
            }
            return langObj;
        }
                        
        /// <summary>
        /// Scans linearly and returns the first PHRASE with a LANG whose ID is "REF" and whose
        /// value equals refString, or null. Every LANG is expected to carry an ID attribute and a
        /// value.
        /// </summary>
        private DomObject GetPhrase( DomObject group, string refString )
        {

            IList<DomObject> phrases = group.GetChildren( "PHRASE" );
            foreach ( DomObject phrase in phrases )
            {
                IList<DomObject> langs = phrase.GetChildren( "LANG" );
                foreach ( DomObject lang in langs )
                {
                    if ( lang.GetAttribute( "ID" ).ToString() == "REF" && lang.Value.ToString() == refString )
                    {
                        return phrase;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first LANG whose ID equals langCode, compared case-sensitively, or null.
        /// </summary>
        private DomObject GetLang( DomObject phrase, string langCode )
        {
            IList<DomObject> langs = phrase.GetChildren( "LANG" );
            foreach ( DomObject lang in langs )
            {
                if ( lang.GetAttribute( "ID" ).ToString() == langCode )
                {
                    return lang;
                }
            }
            return null;
        }

        public void AddError( Uuid uuid, string msg )
        {
            m_errors.Add( new LocalisationDocumentError( uuid, msg ) );
        }

        public DomCollection MasterCollection
        {
            get
            {
                return m_collection;
            }

        }
        
        /// <summary>
        /// Returns the live list, so errors added later show up and callers can change it.
        /// </summary>
        public List<LocalisationDocumentError> Errors
        {
            get
            {
                return m_errors;
            }

        }
        
        private DomCollection m_collection;
        private List<LocalisationDocumentError> m_errors;
    }
}
