/*
 * Holds a whole repertoire (its behaviours, actions and transitions), plus a version string and a
 * config, and loads and saves it as a repertoire XML file. Import checks the file and root, reads
 * the version, then runs the section importers over each root child, filling the lists of the new
 * repertoire. Export builds the document section by section under a tab-indented writer.
 * ExportEmpty writes an entry-free repertoire created with the config from
 * RepertoireConfig.GetInstance. ListAnimResources collects animation resource names from all three
 * lists without duplicates.
 */
using System.Collections.Generic;
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;
using System.IO;
namespace Home.Editors.RepertoireEditor.Runtime {
    public partial class Repertoire {
        List<Action> m_actions;
        List<Behaviour> m_behaviours;
        List<Transition> m_transitions;
        string m_version;
        RepertoireConfig m_config;
        public Repertoire(RepertoireConfig config) {
            m_actions = new List<Action>();
            m_behaviours = new List<Behaviour>();
            m_transitions = new List<Transition>();
            m_config = config;
            // A new repertoire starts at version 1.00.00; Import replaces this with the file's
            // version attribute.
            m_version = "1.00.00";
        }
        public List<Action> Actions {
            get { return m_actions; }
        }
        public List<Behaviour> Behaviours {
            get { return m_behaviours; }
        }
        public List<Transition> Transitions {
            get { return m_transitions; }
        }

        public string Version {
            get { return m_version; }
            set { m_version = value; }
        }
        /// <summary>
        /// Gathers resources from behaviours, then actions, then transitions, and keeps only the
        /// first occurrence of each name in that order; for example, walk, run, walk gives walk,
        /// run.
        /// </summary>
        public List<string> ListAnimResources() {
            List < string > resources = new List<string>();
            foreach( Behaviour b in m_behaviours ) {
                resources.AddRange( b.ListAnimResources() );
            } 
            foreach( Action a in m_actions ) { 
                resources.AddRange( a.ListAnimResources() );
            }
            foreach( Transition t in m_transitions ) { 
                resources.AddRange( t.ListAnimResources() );
            }
            // Used only as a set of names already seen; the stored count is never read.
            Dictionary<string, int> resourceOccurances = new Dictionary<string, int>();

            List<string> uniqueResources = new List<string>();
            foreach (string resource in resources) {
                if (!resourceOccurances.ContainsKey( resource )) {
                    resourceOccurances[ resource ] = 0;
                    uniqueResources.Add( resource );
                }
            }
            return uniqueResources;
        }
        public static void ExportEmpty(string filepath) {
            Repertoire repertoire = new Repertoire( RepertoireConfig.GetInstance() );
            repertoire.Export( filepath );
        }
        public void Export( string filepath ) {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "\t";
            // The sections are always written in the order behaviours, actions, transitions, blend trees,
            // even when empty. Import does not depend on this order.
            using( XmlWriter writer = XmlWriter.Create( filepath, settings ) ) {
                XmlDocument document = new XmlDocument();
                // The root carries the version attribute that Import requires.
                XmlElement rootNode = document.CreateElement( "repertoire" );
                XmlHelper.AddAttribute( document, rootNode, "version", m_version );
                document.AppendChild( rootNode );
                XmlElement behaviours = document.CreateElement( "behaviours" );
                foreach( Behaviour behaviour in m_behaviours ) {
                    behaviour.Export( document, behaviours );
                }
                rootNode.AppendChild( behaviours );
                XmlElement actions = document.CreateElement( "actions" );
                foreach( Action action in m_actions ) {
                    action.Export( document, actions );
                }
                rootNode.AppendChild( actions );
                XmlElement transitions = document.CreateElement( "transitions" );
                foreach( Transition transition in m_transitions ) {
                    transition.Export( document, transitions );
                }
                rootNode.AppendChild( transitions );
                // Blend trees are written last, directly under the root, after the three lists.
                ExportBlendTrees( document, rootNode );
                document.Save( writer );
            }
        }
        /// <summary>
        /// A missing file, unreadable XML or a root other than repertoire each throw an Exception
        /// naming the path.
        /// </summary>
        public static Repertoire Import( string filepath, RepertoireConfig config ) {
            if( !File.Exists( filepath ) ) {
                throw new System.Exception("The file does not exist: " + filepath );
            }
            XmlDocument document = new XmlDocument();
            // With no resolver set, loading fetches no external DTDs or entities.
            document.XmlResolver = null;
            try {
                document.Load( filepath );
            }
            catch {
                throw new System.Exception( "Failed to load xml " + filepath );
            }
            XmlNode rootnode = document.SelectSingleNode( "repertoire" );
            if( rootnode == null ) {
                throw new System.Exception( "Failed to find repertoire root node " + filepath );
            }
            Repertoire repertoire = new Repertoire( config );
            // The root must carry a version attribute; without one this line throws before any
            // section is read.
            repertoire.Version = rootnode.Attributes[ "version" ].Value;
            // Each child of the root is cast to XmlElement, so the root may hold only elements.
            foreach( XmlElement node in rootnode.ChildNodes ) {

                // Each child is offered to all four importers. Only the one whose section name
                // matches acts, so sections may appear in any order or more than once.
                repertoire.ImportBehaviours( repertoire, node, config );
                repertoire.ImportActions( repertoire, node, config );
                repertoire.ImportTransitions( repertoire, node, config );
                repertoire.ImportBlendTrees( repertoire, node );

            }
            return repertoire;
        }
        /// <summary>
        /// Each section importer checks the element name itself and does nothing for any other
        /// section. Entries are appended in file order to the repertoire passed in, which Import
        /// makes the same object the method runs on.
        /// </summary>
        void ImportBehaviours( Repertoire repertoire, XmlNode node, RepertoireConfig config ) {
            if( node.Name == "behaviours" ) {
                foreach( XmlElement behaviourNode in node.ChildNodes ) {
                    Behaviour behaviour = Behaviour.Import( behaviourNode, config );
                    repertoire.Behaviours.Add(behaviour);
                }
            }
        }
        void ImportActions( Repertoire repertoire , XmlNode node, RepertoireConfig config) {
            if( node.Name == "actions" ) {
                foreach( XmlElement actionNode in node.ChildNodes ) {
                    // A failure inside any entry's Import propagates out of Repertoire.Import, so
                    // no partly filled repertoire is returned.
                    Action action = Action.Import( actionNode ,config);
                    repertoire.Actions.Add( action );
                }
            }
        }
        void ImportTransitions( Repertoire repertoire, XmlNode node, RepertoireConfig config) {
            if( node.Name == "transitions" ) {
                foreach( XmlElement transitionNode in node.ChildNodes ) {
                    Transition transition = Transition.Import( transitionNode, config );
                    repertoire.Transitions.Add( transition );
                }
            }
        }
    }
}
