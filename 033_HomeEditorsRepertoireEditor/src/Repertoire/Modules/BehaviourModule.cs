using System.Collections.Generic;
using System.ComponentModel;
using Home.Editors.RepertoireEditor.Editors.TypeConvertors;
using Home.Editors.RepertoireEditor.Editors.TypeEditors;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;

namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    /// <summary>Behaviour module, mainly used as a folder</summary>
    public class BehaviourModule : ModuleType, IValidatable
    {
        #region Static Members

        /// <summary>This editor's Dom node type</summary>
        public static class Metadata
        {
            /// <summary>The type identifier</summary>
            public static DomNodeType s_type;

            /// <summary>The Initial state attribute</summary>
            public static AttributeInfo s_initialStateAttribute;

            /// <summary>The attribute child:</summary>
            public static ChildInfo s_attributeChild;

            /// <summary>The behaviour state notification pin</summary>
            public static ElementType.Pin s_outStatePin;

            /// <summary>The behaviour data output pin</summary>
            public static ElementType.Pin s_outOutputPin;
        }
        #endregion

        /// <summary>List of action attributes</summary>
        private DomNodeListAdapter<RepertoireAttributeType> m_actionAttributes;

        /// <summary>Constructor</summary>
        public BehaviourModule()
            : base("behaviourType", "Behaviour", "Behaviour")
        {
        }

        /// <summary>
        /// Wraps the node's Attribute children in a typed list view. It relies on s_attributeChild,
        /// so RegisterType must run before any node of this type is set.
        /// </summary>
        protected override void OnNodeSet()
        {
            m_actionAttributes = new DomNodeListAdapter<RepertoireAttributeType>(DomNode, Metadata.s_attributeChild);
        }

        #region Properties
        /// <summary>Gets this module's attributes</summary>
        public IList<RepertoireAttributeType> Attributes
        {
            // Returns the live adapter, so adding or removing items changes the DOM children
            // directly.
            get
            {
                return m_actionAttributes;
            }
        }

        /// <summary>Gets or sets the Initial State</summary>
        public string InitialState
        {
            get { return (string)DomNode.GetAttribute(Metadata.s_initialStateAttribute); }
            set { DomNode.SetAttribute(Metadata.s_initialStateAttribute, value); }
        }

        /// <summary>The behaviour state notification pin</summary>
        public static ElementType.Pin StatePin
        {
            get { return Metadata.s_outStatePin; }
            set { Metadata.s_outStatePin = value; }
        }

        /// <summary>The behaviour output pin</summary>
        public static ElementType.Pin OutputPin
        {
            get { return Metadata.s_outOutputPin; }
            set { Metadata.s_outOutputPin = value; }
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
            // The State and Output pins are registered in this order, which fixes their order on
            // the node.
            Metadata.s_outStatePin = RegisterOutputPin("State", new StatePin(), 0);
            // The extra arguments configure the Output pin; their meaning is defined by
            // RegisterOutputPin.
            Metadata.s_outOutputPin = RegisterOutputPin("Output", new OutputTypePin(), 1, false, false);
            RegisterImage(Resources.BehaviourImage);
            // Behaviours may not be copied or deleted, but unlike the list folder they can still
            // be renamed.
            AllowCopy = false;
            AllowDelete = false;
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            Metadata.s_type.Define(CreateAttribute<string>("InitialState", "InitialState"));
            // The Attribute child is defined as a list, so a behaviour can hold any number of
            // attributes, including none.
            Metadata.s_type.Define(new ChildInfo("Attribute", Schema.repertoireAttributeType.Type, true));
            Metadata.s_initialStateAttribute = Metadata.s_type.GetAttributeInfo("InitialState");
            // The child lookup name must match the ChildInfo name defined above.
            Metadata.s_attributeChild = Metadata.s_type.GetChildInfo("Attribute");

            var outerType = new List<Belravel.Atf.Dom.PropertyDescriptor>
            {
                CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module", false),
                CreateAttributePropertyDescriptor("InitialState", Metadata.s_initialStateAttribute, "Details", "If more than one state exists, this one will play first", false),
                CreateChildPropertyDescriptor("Attributes", Metadata.s_attributeChild, "Details", "Developer specified attributes", false, new AttributeTypeEditor(), new AttributeListTypeConverter())
            };

            // Modules are annoying in that nested PropertyDescriptors aren't natively supported.
            // So flatten them out into a single list to store
            Metadata.s_type.SetTag(new PropertyDescriptorCollection(outerType.ToArray()));

            return Metadata.s_type;
        }

        /// <summary>Called when this Module need to be validated</summary>
        /// <returns>Plugin result representing the result of validation</returns>
        PluginResult IValidatable.Validate()
        {
            // Always returns a result object, which is empty when the name is set.
            var result = new PluginResult();
            if (string.IsNullOrEmpty(Name))
            {
                var message = new PluginMessage("Name attribute cannot be empty", PluginResult.PluginLevel.Fatal);
                message.SetTag(DomNode.Parent.As<SubCircuit>());
                message.SetTag(DomNode.As<Module>());
                result.Fatals.Add(message);
            }

            return result;
        }
    }
}
