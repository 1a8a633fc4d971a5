/*
 * Looks up localised UI text in an XML resource that is loaded once into a lazily created
 * singleton. Each PHRASE element holds LANG children keyed by an ID attribute. The child with ID
 * "REF" names the phrase. The child matching the current language supplies the text, and "en-US"
 * is the fallback. The language comes from Config's current culture when the singleton is built
 * and can be changed later through Language. A reference that can't be resolved comes back as the
 * "UnlocalisedContent" phrase followed by the reference, and HasLocalisedPhrase tests for that
 * result.
 */
using System.Xml;
using Home.Core;

namespace SceneEditor
{
    public class ApplicationLocalisation
    {
        private static ApplicationLocalisation m_instance;
        private XmlDocument m_document;
        private string m_language = "en-US";

        /// <summary>
        /// Private, so the only way to get an instance is the Instance getter. It also assigns
        /// m_instance itself.
        /// </summary>
        private ApplicationLocalisation()
        {
            m_instance = this;
            m_document = new XmlDocument();
            m_document.LoadXml(Properties.Resources.Localisation);
            m_language = Config.Instance.CurrentCulture.Name;
        }

        public bool HasLocalisedPhrase(string reference)
        {
            string phrase = GetPhrase(reference);
            // Does two full lookups. A phrase counts as localised whenever its text differs from
            // the unlocalised marker plus the reference; for example, "Save" becomes the marker
            // text followed by "Save".
            return phrase != GetPhrase("UnlocalisedContent") + reference;
        }

        /// <summary>
        /// Scans every PHRASE element in document order for each call. If the document has no
        /// "UnlocalisedContent" phrase, the unresolved path below calls itself again without end.
        /// </summary>
        public string GetPhrase(string reference)
        {
            //Loop through phrase nodes
            XmlNodeList toolbarMenus = m_document.DocumentElement.GetElementsByTagName("PHRASE");
            foreach (XmlNode menu in toolbarMenus)
            {
                //Get the value of the reference language node
                XmlNode refLangNode = menu.SelectSingleNode("./LANG[@ID = \"REF\"]");
                // Every PHRASE needs a REF LANG child with a text node, or this dereference
                // throws.
                if (refLangNode.FirstChild.Value == reference)
                {
                    //We have found the phrase, now find the requested language
                    XmlNode selectedLangNode = menu.SelectSingleNode("./LANG[@ID = \"" + Language + "\"]");

                    if (selectedLangNode == null)
                    {
                        // nominated language not found, revert to en-us
                        selectedLangNode = menu.SelectSingleNode("./LANG[@ID = \"en-US\"]");
                    }

                    // If the phrase has neither the requested language nor en-US, the loop goes on
                    // to later PHRASE elements with the same reference. If none matches, the
                    // unlocalised marker is returned.
                    if (selectedLangNode != null)
                    {
                        if (selectedLangNode.FirstChild != null)
                        {
                            return selectedLangNode.FirstChild.Value;
                        }
                        else
                        {
                            // An empty LANG element yields an empty string, not the unlocalised
                            // marker.
                            return "";
                        }
                    }
                }
            }
            //No reference in document or current locale
            return GetPhrase("UnlocalisedContent") + reference;
        }

        public static ApplicationLocalisation Instance
        {
            get
            {
                // The instance is created on first access, so the XML resource is parsed and the
                // culture is read at that moment.
                if (m_instance == null) m_instance = new ApplicationLocalisation();
                return m_instance;
            }
        }

        public string Language
        {
            get { return m_language; }
            set { m_language = value; }
        }
    }
}
