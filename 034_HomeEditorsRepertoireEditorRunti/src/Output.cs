/*
 * Holds the output items run on entry and on exit. It converts them to and from an output element
 * with optional on_entry and on_exit children. Import turns each child element's name into an item
 * through RegisteredOutputItems and lets that item read its own node. Export asks each item to
 * write itself, in list order.
 */
using System.Collections.Generic;
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;
namespace Home.Editors.RepertoireEditor.Runtime {
    public class Output {
        private List<OutputItem> m_onEntry;
        private List<OutputItem> m_onExit;
        public Output() {
            m_onEntry = new List<OutputItem>();
            m_onExit = new List<OutputItem>();
        }
        public List<OutputItem> OnEntry {
            get { return m_onEntry; }
        }
        public List<OutputItem> OnExit {
            get { return m_onExit; }
        }
        public void Export( XmlDocument document, XmlNode parent ) {
            XmlNode output = XmlHelper.CreateAndAddChildElement( document, parent, "output" );
            // An empty list writes no section, and Import treats a missing section as an empty
            // list, so both shapes load the same way.
            if( m_onEntry.Count > 0 ) {
                XmlNode onEntry = XmlHelper.CreateAndAddChildElement( document, output, "on_entry" );
                foreach( OutputItem item in m_onEntry ) {
                    item.Export( document,onEntry );
                }
            }
            if( m_onExit.Count > 0 ) {
                XmlNode onExit = XmlHelper.CreateAndAddChildElement( document, output, "on_exit" );
                foreach( OutputItem item in m_onExit ) {
                    item.Export( document,onExit );
                }
            }
        }
        public static Output Import( XmlNode node, RepertoireConfig config ) {
            Output output = new Output();
            XmlNode onEntry = XmlHelper.GetChildNode( node, "on_entry" );
            if( onEntry != null ) {
                foreach (XmlNode entryNode in onEntry.ChildNodes) {
                    // The element name selects the item type; for example, set_register yields a
                    // SetRegister. An unregistered name throws, and so does any failure inside the
                    // item's own Import, which ends the whole load.
                    OutputItem entryItem = RegisteredOutputItems.CreateOutputItemInstance( entryNode.Name );
                    entryItem.Import( entryNode, config );
                    output.OnEntry.Add( entryItem );
                }
            }
            XmlNode onExit = XmlHelper.GetChildNode( node, "on_exit" );
            if (onExit != null) {
                foreach (XmlNode exitNode in onExit.ChildNodes) {
                    OutputItem exitItem = RegisteredOutputItems.CreateOutputItemInstance( exitNode.Name );
                    exitItem.Import( exitNode, config );
                    output.OnExit.Add( exitItem );
                }
            }
            return output;
        }
    }
}
