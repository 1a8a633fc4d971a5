/*
 * Wraps one localised item so scripts can read its reference and edit its per-language phrases.
 * Language keys come from the item's Phrases with the REF entry left out. Every write goes through
 * SetPhrase, whether made directly or through the dictionary GetPhrases returns, and SetPhrase
 * only updates languages the item already has.
 */
using Home.Object;
using Home.Scripting.Attributes;
using LanvalioApi.Core.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace LanvalioApi.Data.Object
{
    #region LocalisationItem

    [LanvalioVersion("1.75")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LanvalioClassDoc("LocalisationItem", "")]
    [LANVALIOLibrary("Object")]
    [LanvalioSeeAlso(typeof(ObjectManager), typeof(HomeObject))]
    [LanvalioAuthor("author_two@studio.example")]
    public class LocalisationItem
    {
        /// <summary>
        /// The wrapped item; HomeObject.RemoveLocalisationItem reaches it through Data.
        /// </summary>
        private ObjectLocalisedItem m_data;

        internal LocalisationItem( ObjectLocalisedItem data ) 
        {
            m_data = data;
        }

        internal ObjectLocalisedItem Data
        {
            get { return m_data; }
        }

        #region Internal

        /// <summary>
        /// ValueChanged handler for dictionaries returned by GetPhrases: the edited key is taken as
        /// the language, so each edit goes through the same checks as a direct SetPhrase call.
        /// </summary>
        internal void PhrasesValueChanged( string key, string newValue, LanvalioDictionary<string, string> dictionary )
        {
            this.SetPhrase( key, newValue );
        }

        #endregion

        [LanvalioPropertyDoc("Key", "")]
        [LanvalioVersion("1.75")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public string Key
        {
            get { return m_data.Reference; }
        }

        [LanvalioPropertyDoc("SupportedLanguages", "")]
        [LanvalioVersion("1.75")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public string[] SupportedLanguages
        {
            // A new array of language keys is built from Phrases on each read, skipping REF;
            // phrases REF, en and fr give en and fr.
            get
            {
                Dictionary<string, string> languages = new Dictionary<string, string>();
                foreach( KeyValuePair<string,string> phrase in m_data.Phrases )
                {
                    if( phrase.Key != "REF" )
                    {
                        languages.Add( phrase.Key, phrase.Value );
                    }
                }
                
                return languages.Keys.ToArray();
            }
        }

        [LanvalioMethodDoc("HasLanguage", "")]
        [return: LanvalioReturnValueDoc("bool", "")]
        [LanvalioVersion("1.75")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioAuthor("author_two@studio.example")]
        public bool HasLanguage( [LanvalioParameterDoc("language", "")] string language )
        {
            return m_data.HasLanguage( language );
        }

        [LanvalioMethodDoc("GetPhrase", "")]
        [return: LanvalioReturnValueDoc("string", "")]
        [LanvalioVersion("1.75")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioAuthor("author_two@studio.example")]
        public string GetPhrase( [LanvalioParameterDoc("language", "")] string language )
        {
            // Asking for a language the item lacks throws instead of returning null or an empty
            // phrase.
            if ( !this.HasLanguage(language) )
            {
                throw new Exception("");
            }

            return m_data.GetLocalisedPhrase( language );
        }

        [LanvalioMethodDoc("SetPhrase", "")]
        [LanvalioVersion("1.75")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioAuthor("author_two@studio.example")]
        public void SetPhrase( [LanvalioParameterDoc("language", "")] string language, [LanvalioParameterDoc("phrase", "")] string phrase )
        {
            // Writes to KEY are dropped silently. Any other language must already exist on the
            // item, so a new language cannot be added here and an unknown one throws.
            if ( language == "KEY" )
            {
                return;
            }

            if ( !m_data.HasLanguage( language ) )
            {
                throw new Exception( string.Format( "Language \"{0}\" is not supported", language ) );
            }

            m_data.SetLocalisedPhrase( language, phrase );
        }

        [LanvalioMethodDoc("GetPhrases", "")]
        [return: LanvalioReturnValueDoc("LanvalioDictionary<string, string>", "")]
        [LanvalioVersion("1.75")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioAuthor("author_two@studio.example")]
        public LanvalioDictionary<string, string> GetPhrases()
        {
            // Each call returns a new dictionary filled from the current phrases, not a live view.
            // Later changes made elsewhere are not reflected, but edits made through it are pushed
            // back via PhrasesValueChanged.
            Dictionary<string, string> languages = new Dictionary<string, string>();
            foreach ( KeyValuePair<string, string> phrase in m_data.Phrases )
            {
                if ( phrase.Key != "REF" )
                {
                    languages.Add( phrase.Key, phrase.Value );
                }
            }

            LanvalioDictionary<string, string> phrases = new LanvalioDictionary<string, string>( false, languages );
            phrases.ValueChanged += new LanvalioDictionary<string, string>.ValueChangedDel( PhrasesValueChanged );

            return phrases;
        }
    };

    #endregion
}
