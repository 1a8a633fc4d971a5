using Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Editors.TypeConvertors;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    /// <summary>Module Representing a comparison between two arbitrary values</summary>
    public class CompareValueModule : ModuleType, IValidatable
    {
        #region Static Members

        /// <summary>This editor's Dom node type</summary>
        public static class Metadata
        {
            /// <summary>The type identifier</summary>
            public static DomNodeType s_type;

            /// <summary>The comparison child</summary>
            public static ChildInfo s_comparisonChild;

            /// <summary>The output pin</summary>
            public static ElementType.Pin s_valuePin;
        }

        #endregion

        /// <summary>Constructor</summary>
        public CompareValueModule() : base("compareValueType", "CompareValue", "CompareValue", PaletteCategory.Logic)
        {
        }

        /// <summary>
        /// Every child inserted into this node is renamed from its comparison, so the label follows
        /// the comparison content.
        /// </summary>
        protected override void OnNodeSet()
        {
            DomNode.ChildInserting += ChildInserting;
            base.OnNodeSet();
        }


        /// <summary>Called when a child is being inserted</summary>
        /// <param name="sender">The sending entity</param>
        /// <param name="e">The arguments associated or sent with the event</param>
        private void ChildInserting(object sender, ChildEventArgs e)
        {
            // As<> yields null for children that are not comparisons, and Rename then does
            // nothing.
            var comparison = e.Child.As<CompareValueType>();
            Rename(comparison);
        }

        /// <summary>Generates a default name based on its comparison child</summary>
        /// <param name="comparison">The comparison type to generate a name for</param>
        private void Rename(CompareValueType comparison)
        {
            if (comparison != null)
            {
                var converter = new RepertoireValueTypeConverter();
                // For example, values 3 and 5 with comparison type Less give the name "3 Less 5",
                // assuming the converter shows them as their numbers.
                string left = (string)converter.ConvertTo(comparison.LHValue, typeof(string));
                string right = (string)converter.ConvertTo(comparison.RHValue, typeof(string));

                string nodeName = string.Format("{0} {1} {2}", left, comparison.ComparisonType, right);

                // This overwrites any name the user entered; renaming in the editor is also turned
                // off below.
                Name = nodeName;
            }
        }

        public void ForceRename()
        {
            // Renames only when the comparison child exists and is a CompareValueType; otherwise the
            // name is left as it is.
            if (Comparison != null && Comparison.Is<CompareValueType>())
            {
                var comparison = Comparison.As<CompareValueType>();
                Rename(comparison);
            }
        }

        #region Properties

        /// <summary>Gets or sets the Comparison value</summary>
        public DomNode Comparison
        {
            get { return DomNode.GetChild(Metadata.s_comparisonChild); }
            set { DomNode.SetChild(Metadata.s_comparisonChild, value); }
        }

        /// <summary>The only output pin on this module</summary>
        public static ElementType.Pin ValuePin
        {
            get { return Metadata.s_valuePin; }
            set { Metadata.s_valuePin = value; }
        }

        #endregion

        /// <summary>Initialize the custom type for this node</summary>
        /// <param name="loader">The type loader</param>
        /// <param name="paletteService">The palette service to register with</param>
        /// <param name="client">The palette client to register with</param>
        /// <param name="extensionType">The dynamic extension object that represents this dom type in the extension system</param>
        /// <param name="internalBuild"></param>
        /// <returns>This node's dom type</returns>
        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {   // Register basic dom types first
            Metadata.s_valuePin = RegisterOutputPin(string.Empty, new ValuePin(), 0);
            // Renaming is disabled because Rename sets the name from the comparison.
            AllowRename = false;
            RegisterImage(Resources.ComparisonImage);
            InternalOnly = true;
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            // A single comparison child, not a list.
            Metadata.s_type.Define(new ChildInfo("Comparison", Schema.compareValueType.Type, false));
            Metadata.s_comparisonChild = Metadata.s_type.GetChildInfo("Comparison");

            var outerType = new System.Collections.Generic.List<PropertyDescriptor>
            {
                CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module", true),
                CreateChildPropertyDescriptor("Comparison", Metadata.s_comparisonChild, "Details", "Comparison", false, new Controls.Comparisons.CompareValueTypeEditor(), new CompareValueTypeConverter())
            };

            // Modules are annoying in that nested PropertyDescriptors aren't natively supported.
            // So flatten them out into a single list to store
            Metadata.s_type.SetTag(new System.ComponentModel.PropertyDescriptorCollection(outerType.ToArray()));

            return Metadata.s_type;
        }
        /// <summary>Called when this Module needs to be validated</summary>
        /// <returns>Plugin result representing result of validation</returns>
        public PluginResult Validate()
        {
            var result = new PluginResult();
            // The deprecation error is only skipped under the Full profile; every other profile
            // fails validation for this module.
            bool inFullMode = Home.Core.Config.Instance.Profile == Home.Core.Config.ProfileType.Full;
            if (!inFullMode)
            {
                var message = new PluginMessage("'Compare value' modules are deprecated. Please replace with a 'Random Value' module", PluginResult.PluginLevel.Fatal);
                // Only the subcircuit is tagged, not the module itself.
                message.SetTag(DomNode.Parent.As<SubCircuit>());
                result.Fatals.Add(message);
            }

            return result;
        }
    }
}
