/*
 * Defines an output palette module that clears one register, held as a Register child, and takes a
 * single input pin. RegisterType fills the static Metadata shared by every instance, and the
 * Register property and the insert handler depend on it. Inserting a register child renames the
 * module to "Clear" followed by the register name, and user renaming is turned off. Validation is
 * reachable only through IValidatable. It gives a fatal message when no register is set and an
 * error when the register is not among the document's registers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;
using Home.Editors.RepertoireEditor.Controls;
using Home.Editors.RepertoireEditor.Controls.Registers;
using Home.Editors.RepertoireEditor.Editors.TypeEditors;
using Home.Editors.RepertoireEditor.ObjectEditor.AnimationRegisters;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Repertoire;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;

namespace Home.Editors.RepertoireEditor.Repertoire.Modules.Registers
{
    public class ClearRegisterModule : ModuleType, IValidatable
    {
        /// <summary>
        /// Set by RegisterType and shared by all instances; null until then.
        /// </summary>
        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ChildInfo s_registerChild;
            public static ElementType.Pin s_inPin;
        }

        #region Ctors

        public ClearRegisterModule()
            : base("ClearRegisterType",
                   "ClearRegister",
                   "ClearRegister",
                   PaletteCategory.Output)
        {
        }

        protected override void OnNodeSet()
        {
            // Registered before the base call so that inserts of the Register child rename the
            // module.
            DomNode.ChildInserting += new EventHandler<ChildEventArgs>(ChildInserting);
            base.OnNodeSet();
        }

        #endregion

        #region Event Handlers

        private void ChildInserting(object sender, ChildEventArgs e)
        {
            // Only the Register child triggers a rename; other inserted children are ignored.
            if (e.ChildInfo == Metadata.s_registerChild)
            {
                var registerChild = e.Child.As<RegisterType>();
                Rename(registerChild);
            }
        }

        #endregion

        #region Util Methods

        /// <summary>
        /// Converts the register to text with RegisterTypeConverter and prefixes it, so a register
        /// shown as X gives the name "Clear X". A null register leaves the name unchanged.
        /// </summary>
        private void Rename(RegisterType register)
        {
            if (register != null)
            {
                TypeConverter converter = new RegisterTypeConverter();
                string registerName = (string)converter.ConvertTo(register, typeof(string));
                string newName = string.Format("Clear {0}", registerName);
                Name = newName;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Rebuilds the name from the current child without an insert; does nothing if there is no
        /// child or it is not a RegisterType.
        /// </summary>
        public void ForceRename()
        {
            if (Register != null && Register.Is<RepertoireEditor.Repertoire.SchemaTypes.RegisterType>())
            {
                var register = Register.As<RepertoireEditor.Repertoire.SchemaTypes.RegisterType>();
                Rename(register);
            }
        }
        
        public DomNode Register
        {
            get { return DomNode.GetChild(Metadata.s_registerChild); }
            set { DomNode.SetChild(Metadata.s_registerChild, value); }
        }

        public static ElementType.Pin InPin
        {
            get { return Metadata.s_inPin; }
            set { Metadata.s_inPin = value; }
        }

        #endregion

        #region Base Class Methods

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            // The input pin is built from an OutputPin instance; pin, image and the no-rename flag
            // are all set before base.RegisterType.
            Metadata.s_inPin = RegisterInputPin(string.Empty, new OutputPin(), 0, false, true);
            AllowRename = false;
            RegisterImage(Resources.OutputImage);

            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            // Defined on the type the base call returned, then looked up by the same name to cache
            // its ChildInfo.
            Metadata.s_type.Define(new ChildInfo("Register", Schema.registerType.Type, false));

            Metadata.s_registerChild = Metadata.s_type.GetChildInfo("Register");

            var descriptors = new List<PropertyDescriptor>();
            descriptors.Add(CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module", true, 
                                                              null, null));
            // The Register editor is opened in the SetRegister context.
            descriptors.Add(CreateChildPropertyDescriptor("Register", Metadata.s_registerChild, "Details", "The Register to be cleared", false,
                                                          new RegisterTypeEditor(RegisterControl.RegisterControlContext.SetRegister, false), new RegisterTypeConverter()));

            var descriptorCollection = new PropertyDescriptorCollection(descriptors.ToArray());
            Metadata.s_type.SetTag(descriptorCollection);

            return Metadata.s_type;
        }

        /// <summary>
        /// Explicit implementation, so it can be called only through an IValidatable reference; the
        /// result is never null.
        /// </summary>
        PluginResult IValidatable.Validate()
        {
            var result = new PluginResult();

            if (Register == null)
            {
                // A missing register is Fatal, unlike the Error level used for an unknown
                // register, and it is tagged with both this module and its parent SubCircuit.
                var fatal = new PluginMessage("Register attribute must not be null", PluginResult.PluginLevel.Fatal);
                fatal.SetTag<Module>(this);
                fatal.SetTag<SubCircuit>(GetParentAs<SubCircuit>());
                result.Fatals.Add(fatal);
            }
            else
            {
                var reg = Register.As<RepertoireEditor.Repertoire.SchemaTypes.RegisterType>();
                var root = DomNode.GetRoot();
                var document = root.As<Document>();
                // Falls back to a null object definition when the document has no provider.
                var objectDef = (document.DocumentProvider != null) ? document.DocumentProvider.ObjectDef : null;
                var registers = RegisterHelper.GetAllRegisters(objectDef);
                if (!registers.ContainsKey(reg.Name))
                {
                    var level = PluginResult.PluginLevel.Error;
                    var error = new PluginMessage(string.Format("Register {0} does not exist", reg.Name), level);
                    error.SetTag<SubCircuit>(DomNode.Parent.As<SubCircuit>());
                    result.Error(error);
                }
            }

            return result;
        }
        #endregion
    }
}
