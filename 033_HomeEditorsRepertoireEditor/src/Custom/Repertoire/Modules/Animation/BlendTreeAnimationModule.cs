/*
 * Defines a palette module that plays a blend tree chosen by name, and at validation checks that a
 * blend tree module with that name exists somewhere in the document. RegisterType fills the static
 * Metadata fields that the instance accessors and Validate read. It must therefore run before any
 * instance touches BlendTreeResource. The resource property's editor is built from
 * BlendTreeModule.Metadata.s_type, so BlendTreeModule has to be registered first, or the editor
 * receives null.
 */
using System.Collections.Generic;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.BlendTrees;
using Home.Editors.RepertoireEditor.Editors.TypeEditors;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.PropertyEditing;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.Animation
{
    public class BlendTreeAnimationModule : ModuleType, IValidatable
    {
        public BlendTreeAnimationModule() : base("blendTreeAnimationType", "BlendTreeAnimation", "BlendTreeAnimation", PaletteCategory.Animation) {}

        public string BlendTreeResource
        {
            get { return (string)DomNode.GetAttribute(Metadata.s_blendTreeResourceAttribute); }
            set { DomNode.SetAttribute(Metadata.s_blendTreeResourceAttribute, value); }
        }

        /// <summary>
        /// Static, so one pin descriptor is shared by every instance, and assigning it replaces the
        /// pin for all of them.
        /// </summary>
        public static ElementType.Pin InputPin
        {
            get { return Metadata.s_inputPin; }
            set { Metadata.s_inputPin = value; }
        }

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService,
            IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            // The input pin and image are registered ahead of the base call that builds the node
            // type. The attribute definitions below need the type that call returns.
            Metadata.s_inputPin = RegisterInputPin(string.Empty, new AnimationPin(), 0, false, true);
 
            RegisterImage(Resources.TreeImage);

            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            Metadata.s_type.Define(CreateAttribute<string>("BlendTreeResource", "BlendTreeResource"));
            Metadata.s_blendTreeResourceAttribute = Metadata.s_type.GetAttributeInfo("BlendTreeResource");


            var properties = new List<PropertyDescriptor>();
            properties.Add(CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module"));
            properties.Add(CreateAttributePropertyDescriptor("BlendTreeResource", BlendTreeAnimationModule.Metadata.s_blendTreeResourceAttribute,
                "Details", "The blend tree resource", false, new ModuleTypeEditor(BlendTreeModule.Metadata.s_type), null));

            Metadata.s_type.SetTag(new System.ComponentModel.PropertyDescriptorCollection(properties.ToArray()));

            return Metadata.s_type;
        }

        /// <summary>
        /// Starting from the DOM root, looks up modules whose name equals BlendTreeResource and
        /// whose type is the blend tree module type. A node whose root is not a Document counts as
        /// missing.
        /// </summary>
        private bool ResourceExists()
        {
            bool ret = false;
            DomNode root = DomNode.GetRoot();

            if (root != null && root.Is<Document>())
            {
                Document doc = root.As<Document>();
                Module[] list = doc.GetModulesOfNameAndType(this.BlendTreeResource, BlendTreeModule.Metadata.s_type);
                ret = list.Length > 0;
            }

            return ret;
        }

        #region Validation
        /// <summary>
        /// Returns null when the resource is found, so callers must treat null as "no problems".
        /// Otherwise it returns a result holding a single fatal error that names the missing
        /// resource.
        /// </summary>
        public PluginResult Validate()
        {
            PluginResult ret = null;
            if (!ResourceExists())
            {
                ret = new PluginResult();
                var msg = new PluginMessage(string.Format("BlendTree resource {0} not found", this.BlendTreeResource), PluginResult.PluginLevel.Error);
                msg.SetTag(DomNode.Parent.As<SubCircuit>());
                msg.SetTag(DomNode.As<Module>());
                ret.Fatal(msg);
            }

            return ret;
        }
        #endregion 

        public static class Metadata
        {
            public static DomNodeType s_type;
            public static AttributeInfo s_blendTreeResourceAttribute;
            public static ElementType.Pin s_inputPin;
        }
    }
}
