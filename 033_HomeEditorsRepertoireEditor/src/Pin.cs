/*
 * Adapts a pin DOM node for circuit graphs. Name and TypeName are stored as DOM attributes, while
 * Index lives only in a field on the adapter and is not written to the node.
 */
using System.Drawing.Design;
using Belravel.Atf;
using Belravel.Atf.Dom;
using Belravel.Atf.Controls.Adaptable.Graphs;

namespace Home.Editors.RepertoireEditor
{
    public class Pin : DomNodeAdapter, ICircuitPin, IEdgeRoute
    {
        public string Name
        {
            get { return GetAttribute<string>(Schema.pinType.nameAttribute); }
            set { SetAttribute(Schema.pinType.nameAttribute, value); }
        }

        public string TypeName
        {
            get { return GetAttribute<string>(Schema.pinType.typeAttribute); }
            set { SetAttribute(Schema.pinType.typeAttribute, value); }
        }

        private int m_index;
        public int Index
        {
            get { return m_index; }
            set { m_index = value; }
        }

        /// <summary>
        /// A pin takes at most one incoming connection but may feed any number of outgoing ones.
        /// </summary>
        public bool AllowFanIn
        {
            get { return false; }
        }

        public bool AllowFanOut
        {
            get { return true; }
        }
    }
}
