using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Belravel.Atf;
using Belravel.Atf.Dom;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;
using Belravel.Atf.Applications;

using Home.Editors.RepertoireEditor.Editors.TypeConvertors;
using Home.Editors.RepertoireEditor.Repertoire.Pins;

namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    /// <summary>
    /// Output module. The Output module connects to nodes with sub circuits inside them. As the
    /// inner sub circuits will fill ModuleAddress  and Logic info we need an entry point 
    /// for this information so it can be passed out of the node via the connections atached to the output module.
    /// OnEntry will be executed when we enter the sub circuit
    /// OnExit will be executed when we leave the sub circuit.
    /// Any node or logic connecting to it will be executed after  OnEntry and before  OnExit pins will be executed.</summary>
    public class OutputModule : ModuleType
    {
        /// <summary>
        /// Static fields are shared by every Output node and stay null until RegisterType has run.
        /// </summary>
        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ElementType.Pin s_onEntryPin;
            public static ElementType.Pin s_onExitPin;
        }

        /// <summary>
        /// No palette category is passed, unlike the logic nodes.
        /// </summary>
        public OutputModule()
            : base("outputType", "Output", "Output")
        { }

        /// <summary>
        /// For some of the internal pins defined by this type, provide C# handles.
        /// This is not strictly necessary, but it may be convenient.</summary>
        public static ElementType.Pin OnEntryPin
        {
            get { return Metadata.s_onEntryPin; }
            set { Metadata.s_onEntryPin = value; }
        }

        public static ElementType.Pin OnExitPin
        {
            get { return Metadata.s_onExitPin; }
            set { Metadata.s_onExitPin = value; }
        }

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            // The order values 0 and 1 place OnEntry before OnExit on the node. Both must be
            // registered before base.RegisterType builds the type.
            Metadata.s_onEntryPin = RegisterOutputPin("OnEntry", new OutputPin(), 0);
            Metadata.s_onExitPin = RegisterOutputPin("OnExit", new OutputPin(), 1);

            RegisterImage(Resources.OutputImage);

            // Copy and delete are blocked so that each sub circuit keeps exactly the one Output
            // node it relies on.
            AllowCopy = false; //should only ever be one
            AllowDelete = false; //should never be deleted

            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            List<PropertyDescriptor> properties = new List<PropertyDescriptor>();
            // Name is exposed as a property, but with the flag set to false where the comparison
            // nodes pass true.
            properties.Add(CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module", false, null, null));
            PropertyDescriptorCollection types = new PropertyDescriptorCollection(properties.ToArray());
            Metadata.s_type.SetTag(types);

            return Metadata.s_type;
        }
    }
}
