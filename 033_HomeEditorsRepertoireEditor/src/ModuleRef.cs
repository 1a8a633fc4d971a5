/*
 * Lets code treat a module-reference node as a typed link to a Module.
 */
using System.Diagnostics.CodeAnalysis;

using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;

using Home.Editors.RepertoireEditor.Repertoire.Pins;

namespace Home.Editors.RepertoireEditor
{
    /// <summary>
    /// DOM node adapter for the module reference node type</summary>
    public class ModuleRef : DomNodeAdapter
    {
        /// <summary>
        /// The getter resolves refAttribute as a Module adapter, and the setter stores the given
        /// module in that attribute.
        /// </summary>
        public Module Module
        {
            get { return GetReference<Module>(Schema.moduleRefType.refAttribute); }
            set { SetReference(Schema.moduleRefType.refAttribute, value); }
        }
    }
}
