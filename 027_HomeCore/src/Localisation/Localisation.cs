using System;
using System.Collections.Generic;
using System.Xml;

namespace Home.Localisation
{
    /// <summary>
    /// A table of phrases per language, loaded from the XML phrase tables the tools embed as
    /// resources: PHRASE elements, each with a LANG element per language and the key in the LANG
    /// whose ID is "REF". Used by the scene model (046) and the object editor (032).
    /// </summary>
    public class Localisation
    {
        private Dictionary<string, Dictionary<string, string>> m_phrases = new Dictionary<string, Dictionary<string, string>>();
        private string m_currentLanguage = "en-US";
        private string m_defaultTextIfPhraseNotFound = string.Empty;

        /// <summary>
        /// The language GetPhrase(key) and PhraseExists look in.
        /// </summary>
        public string CurrentLanguage
        {
            get { return m_currentLanguage; }
            set { m_currentLanguage = value; }
        }

        /// <summary>
        /// Put before the key of a phrase that is not found.
        /// </summary>
        public string DefaultTextIfPhraseNotFound
        {
            get { return m_defaultTextIfPhraseNotFound; }
            set { m_defaultTextIfPhraseNotFound = value; }
        }

        /// <summary>
        /// Adds the phrases of an XML phrase table; a later table replaces phrases with the same key
        /// and language. Returns false when the text is not such a table.
        /// </summary>
        public bool LoadLocalisationsFromResource(string resource)
        {
            XmlDocument document = new XmlDocument();
            try
            {
                document.LoadXml(resource);
            }
            catch (XmlException)
            {
                return false;
            }
            catch (ArgumentNullException)
            {
                return false;
            }

            foreach (XmlNode phrase in document.DocumentElement.GetElementsByTagName("PHRASE"))
            {
                XmlNode refNode = phrase.SelectSingleNode("./LANG[@ID = \"REF\"]");
                if (refNode == null)
                {
                    continue;
                }
                string key = refNode.InnerText;
                foreach (XmlNode lang in phrase.SelectNodes("./LANG"))
                {
                    string id = lang.Attributes["ID"].Value;
                    if (id == "REF")
                    {
                        continue;
                    }
                    Dictionary<string, string> table;
                    if (!m_phrases.TryGetValue(id, out table))
                    {
                        table = new Dictionary<string, string>();
                        m_phrases.Add(id, table);
                    }
                    table[key] = lang.InnerText;
                }
            }
            return true;
        }

        /// <summary>
        /// True when the key has a phrase in the current language.
        /// </summary>
        public bool PhraseExists(string key)
        {
            return PhraseExists(key, m_currentLanguage);
        }

        public bool PhraseExists(string key, string language)
        {
            Dictionary<string, string> table;
            return language != null && m_phrases.TryGetValue(language, out table) && table.ContainsKey(key);
        }

        public string GetPhrase(string key)
        {
            return GetPhrase(key, m_currentLanguage);
        }

        public string GetPhrase(string key, string language)
        {
            if (PhraseExists(key, language))
            {
                return m_phrases[language][key];
            }
            return m_defaultTextIfPhraseNotFound + key;
        }

        /// <summary>
        /// The phrase in the language, else in the fallback language.
        /// </summary>
        public string GetPhrase(string key, string language, string fallbackLanguage)
        {
            if (!PhraseExists(key, language) && PhraseExists(key, fallbackLanguage))
            {
                return GetPhrase(key, fallbackLanguage);
            }
            return GetPhrase(key, language);
        }
    }
}
