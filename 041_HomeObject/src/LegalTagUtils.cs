using System;
using System.Collections.Generic;

namespace Home.Object
{
    public static class LegalTagUtils
    {
        // legal tags and their associated text
        private static Dictionary<string, string> m_legalTagTypes;

        static LegalTagUtils()
        {
            InitialiseLegalTagTypes();
        }

        /// <summary>
        /// Function to write the correct legal text to the object's localised text. 
        /// Can be used for checking; will appropriately determine whether the text will need writing.
        /// </summary>
        /// <param name="objectDef"></param>
        /// <returns></returns>
        public static bool WriteLegalTag( IObjectDef objectDef )
        {
            bool updatedText = false;

            // get the legal tag type
            ObjectMetadataItem legalItem = objectDef.Metadata.GetItem( "legal_tag" );
            // Unknown tag names are ignored rather than raising.
            if ( legalItem == null || !m_legalTagTypes.ContainsKey( legalItem.Value ) )
            {
                return false;
            }

            // get the object localised text
            ObjectComponent header = objectDef.GetComponent( "header" );
            if ( header == null )
            {
                return false;
            }
            // The header "description" holds the reference of the localised item to tag.
            string localiseReference = header.GetData( "description" ).ToString();
            foreach ( ObjectLocalisedItem item in objectDef.LocalisedItems )
            {
                if ( item.Reference == localiseReference )
                {
                    // write legal tag/strip out legal tags as appropriate
                    if ( WriteLegalTag( item, legalItem.Value ) )
                    {
                        updatedText = true;
                    }
                    
                }
            }
            return updatedText;
        }

        /// <summary>
        /// Returns the legal text by unique name.
        /// </summary>
        /// <param name="legalTagType">Name of the legal text (e.g. "standard"). For a unique list of valid 
        /// tag strings, see LegalTagUtils.InitialiseTagTypes().</param>
        /// <returns></returns>
        public static string GetLegalTagText( string legalTagType )
        {
            if ( m_legalTagTypes.ContainsKey( legalTagType ) )
            {
                return m_legalTagTypes[legalTagType];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Function to determine whether the text string ends with the legal text.
        /// </summary>
        /// <param name="textToCheck">Text to check</param>
        /// <param name="legalTag">Which kind of legal tag to check for?</param>
        /// <returns></returns>
        public static bool HasLegalTag( string textToCheck, string legalTag )
        {
            // "none" means any known tag should be absent.
            if ( legalTag == "none" )
            {
                return HasNoLegalTag( textToCheck );
            }
            // Throws KeyNotFoundException for an unknown tag name.
            string tagText = m_legalTagTypes[legalTag];
            return textToCheck.EndsWith( tagText );
        }

        /// <summary>
        /// Function to determine whether the text string ends with none of the known legal tags.
        /// </summary>
        /// <param name="textToCheck"></param>
        /// <returns></returns>
        private static bool HasNoLegalTag( string textToCheck )
        {
            foreach ( string key in m_legalTagTypes.Keys )
            {
                // "none" maps to an empty string, which every text ends with, so it must be
                // skipped.
                if ( key == "none" )
                {
                    continue;
                }
                string tagText = m_legalTagTypes[key];
                if ( textToCheck.EndsWith( tagText ) )
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Function to write the correct legal text to the given localised item.
        /// </summary>
        /// <param name="localisedItem"></param>
        /// <param name="legalTag"></param>
        /// <returns></returns>
        private static bool WriteLegalTag( ObjectLocalisedItem localisedItem, string legalTag )
        {
            bool isDirty = false;
            string legalText = m_legalTagTypes[legalTag];

            // Keys are copied because SetLocalisedPhrase may change the dictionary during the
            // loop.
            List<string> keys = new List<string>( localisedItem.Phrases.Keys );
            foreach ( string key in keys )
            {
                // we have no interest in the reference text
                if ( key == "REF" )
                {
                    continue;
                }
                string phrase = localisedItem.Phrases[key];

                // still have no interest if the phrase is an empty string
                if ( string.IsNullOrEmpty( phrase ) )
                {
                    continue;
                }

                // or if it has the phrase already
                if ( !HasLegalTag( phrase, legalTag ) )
                {
                    if ( legalTag == "none" )
                    {
                        RemoveLegalTag( ref phrase );
                    }
                    else
                    {
                        // With "standard", "Hat" becomes "Hat [#Legal]".
                        phrase = phrase + " " + legalText;
                    }

                    localisedItem.SetLocalisedPhrase( key, phrase );
                    isDirty = true;
                }
            }
            return isDirty;
        }

        /// <summary>
        /// Function to strip any trailing legal tag out of the text.
        /// </summary>
        /// <param name="text"></param>
        private static void RemoveLegalTag( ref string text )
        {
            foreach ( string key in m_legalTagTypes.Keys )
            {
                if ( key == "none" )
                {
                    continue;
                }
                string tagText = m_legalTagTypes[key];

                if ( text.EndsWith( tagText ) )
                {
                    // Trailing spaces before the tag go too, so "Hat [#Legal]" becomes "Hat".
                    text = text.Substring( 0, text.Length - tagText.Length );
                    text = text.TrimEnd( new char[] { ' ' } );
                }
            }
        }

        /// <summary>
        /// Create the set of legal tags and their associated strings as currently known by Home.
        /// </summary>
        private static void InitialiseLegalTagTypes()
        {
            if ( m_legalTagTypes == null )
            {
                m_legalTagTypes = new Dictionary<string, string>();
                m_legalTagTypes.Add( "standard", "[#Legal]" );
                m_legalTagTypes.Add( "none", string.Empty );
            }

        }
    }
}
