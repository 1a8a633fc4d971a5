/*
 * Gives typed access to prototype nodes, each holding a name, modules and connections. It also
 * covers folders that nest further folders and prototypes, so prototypes are organised as a tree
 * read through these adapters.
 */
using System.Windows;
using System.Windows.Forms;
using System.Collections.Generic;

using Belravel.Atf;
using Belravel.Atf.VectorMath;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Controls.Adaptable;
using Belravel.Atf.Controls.Adaptable.Graphs;
using Belravel.Atf.Controls.PropertyEditing;

using Home.Editors.RepertoireEditor.Repertoire.Pins;

namespace Home.Editors.RepertoireEditor
{
    public class Prototype : DomNodeAdapter
    {
        /// <summary>
        /// Name casts the raw attribute value to string; the setter writes straight through to the
        /// DOM node.
        /// </summary>
        public string Name
        {
            get { return (string)DomNode.GetAttribute(Schema.prototypeType.nameAttribute); }
            set { DomNode.SetAttribute(Schema.prototypeType.nameAttribute, value); }
        }

        /// <summary>
        /// Modules and Connections are read from two separate child collections of the same
        /// prototype node.
        /// </summary>
        public IList<Module> Modules
        {
            get { return GetChildList<Module>(Schema.prototypeType.moduleChild); }
        }

        public IList<Connection> Connections
        {
            get { return GetChildList<Connection>(Schema.prototypeType.connectionChild); }
        }
    }

    /// <summary>
    /// A folder's Folders list holds more folders of this same type, which allows nesting to any
    /// depth.
    /// </summary>
    public class PrototypeFolder : DomNodeAdapter
    {
        public string Name
        {
            get { return (string)DomNode.GetAttribute(Schema.prototypeFolderType.nameAttribute); }
            set { DomNode.SetAttribute(Schema.prototypeFolderType.nameAttribute, value); }
        }

        public IList<PrototypeFolder> Folders
        {
            get { return GetChildList<PrototypeFolder>(Schema.prototypeFolderType.prototypeFolderChild); }
        }

        public IList<Prototype> Prototypes
        {
            get { return GetChildList<Prototype>(Schema.prototypeFolderType.prototypeChild); }
        }
    }
}
