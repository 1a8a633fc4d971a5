/*
 * Loads and saves a whole emote file: an EMOTES root holding global CONTEXT entries and
 * per-language REGION entries. Import checks the path, the XML and the root, then hands each
 * CONTEXT child to Context.Import and each REGION child to Region.Import. Export walks the two
 * lists the other way, contexts first, and writes tab-indented XML. ExportEmpty runs Export on a
 * fresh instance to write a file with only an empty root.
 */
using Home.Editors.RepertoireEditor.Runtime.Helpers;
using System.Collections.Generic;
using System.IO;
using System.Xml;
namespace Home.Editors.RepertoireEditor.Runtime {
    public class Emotes {
        private List<Region> m_regions;
        private List<Context> m_contexts;
        public Emotes() {
            m_regions = new List<Region>();
            m_contexts = new List<Context>();
        }
        public List<Region> Regions {
            get { return m_regions;}
            set { m_regions = value;}
        }
        public List<Context> Contexts {
            get { return m_contexts;}
            set { m_contexts = value;}
        }
        /// <summary>
        /// True when neither list has entries; a region or context that itself holds nothing still
        /// counts as an entry.
        /// </summary>
        public bool IsEmpty() {
            return m_contexts.Count == 0 && m_regions.Count == 0;
        }
        /// <summary>
        /// A null or empty path returns null rather than throwing. A missing file, unreadable XML
        /// or a root other than EMOTES each throw an Exception naming the path.
        /// </summary>
        public static Emotes Import(string filepath) {
            if (string.IsNullOrEmpty( filepath )) {
                return null;
            }
            if(!File.Exists(filepath)) {
                throw new System.Exception("The file does not exist: " + filepath);
            }
            XmlDocument document = new XmlDocument();
            // With no resolver set, loading fetches no external DTDs or entities the file refers
            // to.
            document.XmlResolver = null;
            try {
                document.Load( filepath );
            }
            catch {
                throw new System.Exception("Failed to load xml " + filepath );
            }
            // The query runs from the document, so EMOTES must be the root element.
            XmlNode rootnode = document.SelectSingleNode( "EMOTES" );
            if( rootnode == null ) {
                throw new System.Exception("Failed to find emotes root node " + filepath );
            }
            Emotes emotes = new Emotes();
            List<XmlNode> contextNodes = XmlHelper.GetChildNodes( rootnode, "CONTEXT" );
            foreach (XmlNode contextNode in contextNodes) {
                Context context = Context.Import( contextNode );
                emotes.Contexts.Add( context );
            }
            List<XmlNode> regionNodes = XmlHelper.GetChildNodes( rootnode, "REGION" );
            foreach (XmlNode regionNode in regionNodes) {
                Region region = Region.Import( regionNode );
                emotes.Regions.Add( region );
            }
            return emotes;
        }
        public static void ExportEmpty(string filepath) {
            Emotes emotes = new Emotes();
            emotes.Export( filepath );
        }
        public void Export( string filepath ) {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "\t";
            using( XmlWriter writer = XmlWriter.Create( filepath,settings ) ) {
                XmlDocument document = new XmlDocument();
                XmlElement rootNode = document.CreateElement( "EMOTES" );
                document.AppendChild(rootNode);
                foreach( Context context in m_contexts ) {
                    context.Export(document, rootNode);
                }
                foreach( Region region in m_regions) {
                    region.Export(document,rootNode);
                }
                document.Save( writer );
            }
        }
    }
}
