using System;
using System.Collections.Generic;
using System.Xml;

namespace Localisation
{
    /// <summary>
    /// Reads phrases from a localisation file laid out as
    /// /Localisation/Regions/Region[@name]/Tools/Tool[@name]/Dictionary/Page[@name]/Phrases/Phrase,
    /// each Phrase carrying a semantic attribute and its text in its first child element.
    /// </summary>
    public static class Localiser
    {
        private static XmlDocument ms_doc;
        private static string ms_language = "English";

        public static void Init(string path)
        {
            Init(path, "English");
        }

        /// <summary>
        /// Loads the file at once, so a missing or malformed file throws here.
        /// </summary>
        public static void Init(string path, string language)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);
            ms_doc = doc;
            ms_language = language;
        }

        /// <summary>
        /// The phrases of one page (key) of one tool (section) in the current language, in file
        /// order: their texts, or with semantics set their semantic names. Empty before Init or
        /// when nothing matches.
        /// </summary>
        public static List<string> GetStrings(string section, string key, bool semantics)
        {
            List<string> strings = new List<string>();
            if (ms_doc == null)
            {
                return strings;
            }
            XmlElement page = null;
            foreach (XmlElement region in ms_doc.SelectNodes("/Localisation/Regions/Region"))
            {
                if (region.GetAttribute("name") != ms_language)
                    continue;
                foreach (XmlElement tool in region.SelectNodes("Tools/Tool"))
                {
                    if (tool.GetAttribute("name") != section)
                        continue;
                    foreach (XmlElement candidate in tool.SelectNodes("Dictionary/Page"))
                    {
                        if (candidate.GetAttribute("name") == key)
                            page = candidate;
                    }
                }
            }
            if (page == null)
            {
                return strings;
            }
            foreach (XmlElement phrase in page.SelectNodes("Phrases/Phrase"))
            {
                if (semantics)
                {
                    strings.Add(phrase.GetAttribute("semantic"));
                }
                else
                {
                    XmlElement text = phrase.FirstChild as XmlElement;
                    strings.Add(text != null ? text.InnerText : phrase.InnerText);
                }
            }
            return strings;
        }
    }
}
