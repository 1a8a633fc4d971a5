/*
 * Holds the contexts for one language, or one language and country, and converts them to and from
 * a REGION element. The region is identified by a single name attribute. ToString joins the two
 * parts with a hyphen and Export writes that string, while Import splits it back apart, so a
 * region round-trips through its name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;
namespace Home.Editors.RepertoireEditor.Runtime {
    public class Region {
        private string m_language;
        private string m_country;
        private List<Context> m_context;

        public Region(string language, string country) {
            m_language = language;
            m_country = country;
            m_context = new List<Context>();
        }
        public Region(string language) {
            m_language = language;
            m_country = string.Empty;
            m_context = new List<Context>();
        }
        public List<Context> Contexts {
            get { return m_context;}
            set { m_context = value;}
        }
        public string Language {
            get { return m_language;}
            set { m_language = value;}
        }
        public string Country {
            get { return m_country; }
            set { m_country = value; }
        }
        /// <summary>
        /// For example, language en with country GB gives en-GB, and an empty or null country gives
        /// just en.
        /// </summary>
        public override string ToString() {
            StringBuilder builder = new StringBuilder();
            builder.Append( m_language);
            if( !String.IsNullOrEmpty( m_country )) {
                builder.AppendFormat( "-{0}", m_country );
            }
            return builder.ToString();
        }
        /// <summary>
        /// A node not named REGION returns null instead of throwing; a REGION without a name
        /// attribute throws.
        /// </summary>
        public static Region Import(XmlNode node) {
            Region region = null;
            if( node.Name == "REGION" ) {
                XmlAttribute nameAttr = node.Attributes[ "name" ];
                if( nameAttr == null ) {
                    throw new System.Exception("Failed to import emote region, name attribute expected");
                }
                string country_language = nameAttr.Value;
                // A name without a hyphen becomes a language-only region with an empty country.
                // With one hyphen, as in fr-CA, the region is rebuilt with fr as the language and
                // CA as the country.
                region = new Region( country_language );
                if( country_language.Contains(  "-" )) {
                    String[] parts = country_language.Split('-');
                    // More than one hyphen, as in zh-Hant-TW, gives three parts and throws.
                    if( parts.Length != 2 ) {
                        throw new System.Exception("Failed to import emote region, could not parse country/region");
                    }
                    region = new Region( parts[ 0 ],parts[ 1 ]);
                }
                List<XmlNode> contextNodes = XmlHelper.GetChildNodes( node, "CONTEXT" );
                foreach( XmlNode contextNode in contextNodes ) {
                    region.Contexts.Add( Context.Import( contextNode ));
                }
            }

            return region;
        }

        public void Export( XmlDocument document, XmlNode parent ) {
            XmlNode region = XmlHelper.CreateAndAddChildElement( document, parent, "REGION" );
            XmlHelper.AddAttribute( document, region, "name", this.ToString() );
            foreach (Context context in m_context) {
                context.Export( document, region );
            }
        }
    }
}
