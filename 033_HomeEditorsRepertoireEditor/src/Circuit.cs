/*
 * Wraps a DOM node as a circuit graph and exposes its module, connection and annotation children
 * as typed lists. OnNodeSet creates the list adapters when the node is attached, so all three
 * properties return null before that. The IGraph view leaves out hidden modules and every
 * connection that touches one. The plain Modules and Connections lists still include them.
 */
using System.Collections.Generic;
using Belravel.Atf.Dom;
using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Controls.Adaptable;
using Belravel.Atf.Controls.Adaptable.Graphs;

namespace Home.Editors.RepertoireEditor
{
    public class Circuit : DomNodeAdapter, IGraph<Module, Connection, ICircuitPin>, IAnnotatedDiagram
    {
        protected override void OnNodeSet()
        {
            // Each list is bound to the child field that the schema names for the circuit type.
            m_modules = new DomNodeListAdapter<Module>(DomNode, Schema.circuitType.moduleChild);
            m_connections = new DomNodeListAdapter<Connection>(DomNode, Schema.circuitType.connectionChild);
            m_annotations = new DomNodeListAdapter<Annotation>(DomNode, Schema.circuitType.annotationChild);
        }

        public IList<Module> Modules
        {
            get { return m_modules; }
        }

        public IList<Connection> Connections
        {
            get { return m_connections; }
        }

        public IList<Annotation> Annotations
        {
            get { return m_annotations; }
        }

      	#region IGraph Members

        IEnumerable<Module> IGraph<Module, Connection, ICircuitPin>.Nodes
        {
            get
            {
                foreach (Module module in m_modules)
                {
                    if (!module.Hidden)
                        yield return module;
                }
            }
        }

        IEnumerable<Connection> IGraph<Module, Connection, ICircuitPin>.Edges
        {
            get
            {
                foreach (Connection connection in m_connections)
                {
                    // A connection is drawn only when both of its modules are visible, so hiding
                    // one module drops every edge attached to it.
                    if (!connection.InputModule.Hidden && !connection.OutputModule.Hidden)
                        yield return connection;
                }
            }
        }

        #endregion


        #region IAnnotatedDiagram members

        IEnumerable<IAnnotation> IAnnotatedDiagram.Annotations
        {
            get
            {
                // Annotations are exposed as IAnnotation through a cast enumeration, not through a
                // second list.
                return Annotations.AsIEnumerable<IAnnotation>();
            }
        }


        #endregion

        private DomNodeListAdapter<Module> m_modules;
        private DomNodeListAdapter<Connection> m_connections;
        private DomNodeListAdapter<Annotation> m_annotations;
    }
}
