/*
 * Defines a logic node that compares string values, with its name derived from its single
 * Comparison child and exposing one output value pin. RegisterType first adds the pin and image
 * and obtains the node type from the base class. It then defines the Comparison child on that type
 * and attaches Name and Comparison descriptors, the latter editing only string and
 * string-selection values. When a DomNode is attached, OnNodeSet listens for inserted children and
 * renames the node from any CompareType child. ForceRename does the same for the current child,
 * and Validate produces an error result only when no comparison exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;
using Belravel.Atf.Applications;

using Home.Editors.RepertoireEditor.Controls.Comparisons;
using Home.Editors.RepertoireEditor.Editors.TypeConvertors;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;

namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    public class ComparePreviousStateModule : ModuleType, IValidatable
    {
        /// <summary>
        /// Static handles common to all instances. Registration must fill s_comparisonChild before
        /// the Comparison property can be used.
        /// </summary>
        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ChildInfo s_comparisonChild;
            public static ElementType.Pin s_valuePin;
        }

        public ComparePreviousStateModule()
            : base("comparePreviousStateType", "ComparePreviousState", "ComparePreviousState", PaletteCategory.Logic)
        { }

        /// <summary>
        /// Called after DomNode is set on this element.</summary>
        protected override void OnNodeSet()
        {
            // Subscribes to insertions on this node each time a node is set, so only children
            // inserted afterwards trigger a rename.
            DomNode.ChildInserting += ChildInserting;
            base.OnNodeSet();
        }

        private void ChildInserting(object sender, ChildEventArgs e)
        {
            // A child that is not a CompareType adapts to null, and Rename leaves the name alone.
            CompareType comparison = e.Child.As<CompareType>();
            Rename(comparison);
        }

        private void Rename(CompareType comparison)
        {
            if (comparison != null)
            {
                TypeConverter valueConverter = new RepertoireValueTypeConverter();
                // Builds the name as the comparison type, a space, then the converted value. For
                // example, "NotEqual" with value "Open" gives "NotEqual Open".
                string nameValue = (string)valueConverter.ConvertTo(comparison.Value, typeof(string));
                string newName = string.Format("{0} {1}", comparison.Type, nameValue);
                // Name is set by code because RegisterType turns off user renaming.
                Name = newName;

            }
        }

        /// <summary>
        /// Refreshes the name from the current child. It is a no-op when the child is missing or
        /// not a CompareType.
        /// </summary>
        public void ForceRename()
        {
            if (this.Comparison != null && this.Comparison.Is<CompareType>())
            {
                CompareType comparison = this.Comparison.As<CompareType>();
                Rename(comparison);
            }

        }

        public DomNode Comparison
        {
            get
            {
                // Returns null until a comparison child is set.
                return this.DomNode.GetChild(Metadata.s_comparisonChild);
            }
            set
            {
                this.DomNode.SetChild(Metadata.s_comparisonChild, value);
            }
        }

        /// <summary>
        /// For some of the internal pins defined by this type, provide C# handles.
        /// This is not strictly necessary, but it may be convenient.</summary>
        public static ElementType.Pin ValuePin
        {
            get { return Metadata.s_valuePin; }
            set { Metadata.s_valuePin = value; }
        }

        public override DomNodeType RegisterType(
            XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            // Only an output pin is registered, so nothing connects into this node.
            Metadata.s_valuePin = RegisterOutputPin(string.Empty, new ValuePin(), 0);
            AllowRename = false;  //name will be decided by comparison
            RegisterImage(Resources.ComparisonImage);

            // The type returned here is what the Comparison child is defined on, so this call must
            // come first.
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            // define sub child regions of schema type which are defined in derived class
            Metadata.s_type.Define(new ChildInfo("Comparison", Schema.comparisonType.Type, false));
            // Read back by name so the property and the descriptor use one ChildInfo.
            Metadata.s_comparisonChild = Metadata.s_type.GetChildInfo("Comparison");

            // Limits the comparison editor to string and string-selection values.
            List<DomNodeType> valueTypes = new List<DomNodeType>();
            valueTypes.Add(Schema.stringValueType.Type);
            valueTypes.Add(Schema.stringSelectionValueType.Type);

            // define information related to C# class properties on each sub-element  
            List<PropertyDescriptor> properties = new List<PropertyDescriptor>();
            properties.Add(CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module", true, null, null));
            // The Comparison descriptor couples the child with its editor and its converter.
            properties.Add(CreateChildPropertyDescriptor("Comparison", Metadata.s_comparisonChild, "Details", "Comparison", false, new GenericCompareTypeEditor(m_config, valueTypes), new CompareTypeConverter()));
            
            PropertyDescriptorCollection types = new PropertyDescriptorCollection(properties.ToArray());
            // The descriptors are tagged onto the node type, shared by all instances.
            Metadata.s_type.SetTag(types);

            return Metadata.s_type;
        }

        /// <summary>
        /// A present comparison yields null, so callers must treat null as a pass.
        /// </summary>
        public PluginResult Validate()
        {
            PluginResult result = null;
            if (Comparison == null)
            {
                result = new PluginResult();

                // find associated sub circuit for this module
                SubCircuit subCircuit = this.DomNode.Parent.As<SubCircuit>();

                // signal error
                PluginMessage pluginMessage = new PluginMessage("Comparison attribute is null",
                    PluginResult.PluginLevel.Error);
                // Associates the error with the parent sub circuit.
                pluginMessage.SetTag(subCircuit);
                // Reported at Error level.
                result.Error(pluginMessage);
            }

            return result;
        }
    }
}
