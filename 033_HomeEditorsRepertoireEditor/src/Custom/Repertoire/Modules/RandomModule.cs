/*
 * Defines a logic module whose node holds one comparison child and exposes a value output pin. Its
 * displayed name is derived rather than typed. Whenever a comparison child is inserted, the module
 * is renamed to that comparison's left value, operator and right value, and ForceRename repeats
 * this on demand from the current child. Renaming by the user is switched off, and validation only
 * warns when no comparison child is set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Editors.TypeConvertors;
using Home.Editors.RepertoireEditor.Editors.TypeEditors;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;

namespace Home.Editors.RepertoireEditor.Custom.Repertoire.Modules
{
    public class RandomModule:ModuleType, IValidatable
    {
        public RandomModule() : base("RandomValueType", "RandomValue", "RandomValue", PaletteCategory.Logic) {}

        protected override void OnNodeSet()
        {
            // The handler stays attached for the node's lifetime. Every child insertion reaches
            // it, and children that are not comparisons fall through Rename's null check.
            DomNode.ChildInserting += ChildInserting;
            base.OnNodeSet();
        }

        private void ChildInserting(object sender, ChildEventArgs e)
        {
            // Reads the incoming child itself, so the name can be computed from its values even
            // though the event fires before the child is attached.
            var comparison = e.Child.As<CompareValueType>();
            Rename(comparison);
        }

        private void Rename(CompareValueType comparison)
        {
            if (comparison != null)
            {
                TypeConverter converter = new RepertoireValueTypeConverter();
                var lhs = (string)converter.ConvertTo(comparison.LHValue, typeof(string));
                var rhs = (string)converter.ConvertTo(comparison.RHValue, typeof(string));

                // For example, if the converter turns the sides into "Speed" and "10" and the
                // comparison type prints as Greater, the module name becomes "Speed Greater 10".
                var name = string.Format("{0} {1} {2}", lhs, comparison.ComparisonType, rhs);
                Name = name;
            }
        }

        public void ForceRename()
        {
            // Does nothing when there is no comparison child or when the child does not adapt to a
            // compare value.
            if (Comparison != null && Comparison.Is<CompareValueType>())
            {
                var c = Comparison.As<CompareValueType>();
                Rename(c);
            }
        }

        public DomNode Comparison
        {
            get { return DomNode.GetChild(Metadata.s_comparisonChild); }
            set { DomNode.SetChild(Metadata.s_comparisonChild, value); }
        }

        public static ElementType.Pin ValuePin
        {
            get { return Metadata.s_valuePin; }
            set { Metadata.s_valuePin = value; }
        }

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService,
            IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            Metadata.s_valuePin = RegisterOutputPin(string.Empty, new Home.Editors.RepertoireEditor.Repertoire.Pins.ValuePin(), 0);

            // Off because Name is overwritten from the comparison on every insertion and on
            // ForceRename.
            AllowRename = false;
            RegisterImage(Resources.ComparisonImage);

            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            Metadata.s_type.Define(new ChildInfo("Comparison", Schema.compareValueType.Type));
            Metadata.s_comparisonChild = Metadata.s_type.GetChildInfo("Comparison");

            var properties = new List<Belravel.Atf.Dom.PropertyDescriptor>();
            properties.Add(CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module", true));
            properties.Add(CreateChildPropertyDescriptor("Value", RandomModule.Metadata.s_comparisonChild,
                        "Details", "Value", false, new RandomValueTypeEditor(), new CompareValueTypeConverter()));

            Metadata.s_type.SetTag(new PropertyDescriptorCollection(properties.ToArray()));


            return Metadata.s_type;
        }

        /// <summary>
        /// Returns null when a comparison is present. A missing comparison yields a Warning-level
        /// message passed through Error and tagged only with the parent sub-circuit.
        /// </summary>
        public PluginResult Validate()
        {
            PluginResult result = null;
            if (Comparison == null)
            {
                result = new PluginResult();
                var warning = new PluginMessage("Comparison attribute is null", PluginResult.PluginLevel.Warning);
                warning.SetTag(DomNode.Parent.As<SubCircuit>());
                result.Error(warning);
            }

            return result;
        }

        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ChildInfo s_comparisonChild;
            public static ElementType.Pin s_valuePin;
        }
    }
}
