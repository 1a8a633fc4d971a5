/*
 * Defines the blend tree module type, which carries a string Type attribute defaulting to
 * "skeletal" and a single animation output pin. Validation checks both the attribute and how the
 * containing sub-circuit's root is wired. RegisterType fills the static Metadata that the
 * BlendTreeType accessor and the OutputPin property read, so registration must come first. The
 * wiring check looks at the sub-circuit's root rather than at this node, so it runs from every
 * blend tree module's validation in that sub-circuit.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.PropertyEditing;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.BlendTrees
{
    public class BlendTreeModule : ModuleType, IValidatable
    {
        public BlendTreeModule() : base("BlendTreeModuleType", "BlendTree", "BlendTree")
        {
        }

        public static ElementType.Pin OutputPin
        {
            get { return Metadata.s_outputPin; }
            set { Metadata.s_outputPin = value; }
        }

        public string BlendTreeType
        {
            get { return (string)DomNode.GetAttribute(Metadata.s_typeAttribute); }
            set { DomNode.SetAttribute(Metadata.s_typeAttribute, value); }
        }

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService,
            IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            Metadata.s_outputPin = RegisterOutputPin("Output", new AnimationPin(), 0, false, false);

            RegisterImage(Resources.TreeImage);

            AllowCopy = false;
            AllowDelete = false;

            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            Metadata.s_type.Define(CreateAttribute<string>("Type", "Type"));
            Metadata.s_typeAttribute = Metadata.s_type.GetAttributeInfo("Type");
            // A new node reads "skeletal" until it is set. The empty-Type check in Validate
            // therefore fires only for a value that was explicitly set null or empty.
            Metadata.s_typeAttribute.DefaultValue = "skeletal";

            var properties = new List<Belravel.Atf.Dom.PropertyDescriptor>();
            // Only internal builds expose the Type editor, with choices taken from the
            // BlendTreeType enum names. Other builds attach an empty descriptor collection, so
            // Type is not editable in the property grid.
            if (internalBuild)
            {
                var names = System.Enum.GetNames(typeof(BlendTreeType));
                properties.Add(CreateAttributePropertyDescriptor("Type", BlendTreeModule.Metadata.s_typeAttribute,
                    "Details", "The type of blend tree", false, new EnumUITypeEditor(names), new EnumTypeConverter(names)));
            }
        Metadata.s_type.SetTag(new PropertyDescriptorCollection(properties.ToArray()));

            return Metadata.s_type;
        }

        #region Validation
        /// <summary>
        /// Always returns a result object, which stays empty when every check passes.
        /// </summary>
        PluginResult IValidatable.Validate()
        {
            PluginResult result = new PluginResult();

            if (string.IsNullOrEmpty(BlendTreeType))
            {
                PluginMessage error = new PluginMessage("Type attribute cannot be empty", PluginResult.PluginLevel.Error);
                error.SetTag(DomNode.Parent.As<SubCircuit>());
                error.SetTag(DomNode.As<Module>());
                result.Fatals.Add(error);
            }

            SubCircuit subCircuit = DomNode.Parent.As<SubCircuit>();
            if (subCircuit != null)
            {
                // As yields null when the root is not a blend tree module, and that skips the
                // wiring check entirely.
                BlendTreeModule root = subCircuit.Root.As<BlendTreeModule>();

                if (root != null)
                {
                    Connection conn = ConnectionListHelper.GetOutBoundConnectionFor(root, OutputPin, subCircuit.Connections);
                    // A root with no outbound connection passes. Only a connection to something
                    // other than a blend node is fatal, for example a root wired straight to a
                    // skeletal animation module.
                    if (conn != null && !conn.InputModule.Is<Home.Editors.RepertoireEditor.Repertoire.Modules.BlendNodeModule>())
                    {
                        PluginMessage error = new PluginMessage("Blend tree root must be connected to Blend node module",
                            PluginResult.PluginLevel.Error);
                        error.SetTag(conn.OutputModule);
                        error.SetTag(subCircuit.As<SubCircuit>());
                        result.Fatals.Add(error);
                    }
                }
            }

            return result;
        }
        #endregion 

        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ElementType.Pin s_outputPin;
            public static AttributeInfo s_typeAttribute;
        }
    }
}
