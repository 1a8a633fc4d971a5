using System;
using System.ComponentModel;
using System.Xml;
using Home.Object.Properties;
using Home.Core;

namespace Home.Object
{
    /// <summary>
    /// Localisation support for the Content Editor
    /// </summary>
    public class ApplicationLocalisation
    {
        /// <summary>
        /// Order of members sets their integer values; reordering changes them.
        /// </summary>
        public enum LanguageType
        {
            kEng,
            kFre,
            kGer,
            kIta,
            kSpa,
            kJap,
            kKor
        }

        /// <summary>
        /// Create an instance of ApplicationLocalisation and make it the shared instance
        /// </summary>
        public ApplicationLocalisation()
        {
            // The latest constructed instance replaces the shared one.
            m_instance = this;

            m_document = new XmlDocument();
            m_document.LoadXml( Resources.Localisation );

            m_language = Config.Instance.CurrentCulture.Name;
        }

        /// <summary>
        /// Get the localised text for a reference
        /// </summary>
        /// <param name="reference">The reference to lookup</param>
        /// <returns>The localised text in the current language</returns>
        public string GetPhrase( string reference )
        {
            XmlNodeList phrases = m_document.DocumentElement.GetElementsByTagName( "PHRASE" );

            foreach ( XmlNode phrase in phrases )
            {
                XmlNode refLang = phrase.SelectSingleNode( "./LANG[@ID = \"REF\"]" );
                // Phrases are matched on the REF text; a PHRASE without a REF LANG child throws
                // here.
                if ( refLang.FirstChild.Value == reference )
                {
                    XmlNode lang = phrase.SelectSingleNode( "./LANG[@ID = \"" + Language + "\"]" );

                    if( lang == null )
                    {
                        // Falls back to en-US when the current language has no entry.
                        lang = phrase.SelectSingleNode("./LANG[@ID = \"en-US\"]");
                    }

                    if ( lang != null )
                    {
                        if(lang.FirstChild != null)
                        {
                            return lang.FirstChild.Value;
                        }
                        else
                        {                            
                            return "";
                        }
                    }
                }
            }
            // An unknown reference is returned prefixed; if "UnlocalisedContent" itself is absent
            // this recurses without end.
            return GetPhrase("UnlocalisedContent") + reference;
        }

        /// <summary>
        /// Get the shared ApplicationLocalisation instance
        /// </summary>
        public static ApplicationLocalisation Instance { get { return m_instance; } }

        public string Language { get { return m_language; } set { m_language = value; } }

        private static ApplicationLocalisation m_instance;
        private XmlDocument m_document;
        private string m_language = "en-US";
    }
}
