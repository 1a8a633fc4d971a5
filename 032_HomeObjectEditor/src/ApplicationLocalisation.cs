/*
 * Provides one shared Localisation loaded from the embedded resource. It is set to the configured
 * culture and falls back to en-US text when the current language lacks a phrase. Instance creates
 * it on first access, and the forms and commands use GetPhrase for captions and messages.
 */
namespace Home.ObjectEditor
{
    using System;

    using Home.Core;
    using Home.Localisation;
    using Home.ObjectEditor.Properties;

    public class ApplicationLocalisation
    {
        private Localisation m_localisation;
        private static ApplicationLocalisation m_instance;

        /// <summary>
        /// Assigns the static instance itself, so building one directly replaces whatever Instance
        /// returned before. It throws if the embedded localisation data fails to load.
        /// </summary>
        public ApplicationLocalisation()
        {
            m_instance = this;
            m_localisation = new Localisation();
            m_localisation.CurrentLanguage = Config.Instance.CurrentCulture.Name;
            m_localisation.DefaultTextIfPhraseNotFound = "UnlocalizedContent";

            if (!m_localisation.LoadLocalisationsFromResource(Resources.Localisation))
            {
                throw new Exception("Could not load localisation");
            }
        }

        public static ApplicationLocalisation Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new ApplicationLocalisation();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Looks up the key in the current language first and then asks for the en-US text. What
        /// comes back when en-US also lacks the key is up to Localisation, whose not-found text is
        /// set to "UnlocalizedContent" in the constructor.
        /// </summary>
        public string GetPhrase(string key)
        {
            if (m_localisation.PhraseExists(key))
            {
                return m_localisation.GetPhrase(key);
            }
            else
            {
                return m_localisation.GetPhrase(key, "en-US");
            }
        }

        public Localisation Localisation
        {
            get
            {
                return m_localisation;
            }
        }
    }
}
