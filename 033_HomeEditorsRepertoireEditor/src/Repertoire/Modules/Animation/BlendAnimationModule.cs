using System.Collections.Generic;
using System.ComponentModel;
using Home.Editors.RepertoireEditor.Editors.TypeEditors;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;

namespace Home.Editors.RepertoireEditor.Repertoire.Modules.Animation
{
    /// <summary>A module that represents an animation</summary>
    internal class BlendAnimationModule : ModuleType, IValidatable
    {
        #region Static Smembers

        /// <summary>This editor dom node's type</summary>
        public static class Metadata
        {
            /// <summary>The type identifier</summary>
            public static DomNodeType s_type;

            /// <summary>The override duration attribute</summary>
            public static AttributeInfo s_overrideDurationAttribute;

            /// <summary>The animation resource attribute</summary>
            public static AttributeInfo s_animationResourceAttribute;

            /// <summary>The input pin</summary>
            public static ElementType.Pin s_inputPin;
        }
        #endregion

        /// <summary>Constructor</summary>
        public BlendAnimationModule()
            : base("blendAnimationType", "BlendAnimation", "BlendAnimation", PaletteCategory.Animation)
        {
        }

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether or not to override the duration of the target animation
        /// </summary>
        public bool OverrideDuration
        {
            get { return (bool)DomNode.GetAttribute(Metadata.s_overrideDurationAttribute); }
            set { DomNode.SetAttribute(Metadata.s_overrideDurationAttribute, value); }
        }

        /// <summary>Gets or sets the target animation resource to play</summary>
        public string Resource
        {
            get { return (string)DomNode.GetAttribute(Metadata.s_animationResourceAttribute); }
            set { DomNode.SetAttribute(Metadata.s_animationResourceAttribute, value); }
        }

        /// <summary>The only input pin on this module</summary>
        public static ElementType.Pin InputPin
        {
            get { return Metadata.s_inputPin; }
            set { Metadata.s_inputPin = value; }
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
            // The input pin is registered before base.RegisterType, which presumably builds the
            // node type from the pins and image registered so far; registering it afterwards would
            // leave it off the type.
            Metadata.s_inputPin = RegisterInputPin(string.Empty, new AnimationPin(), 0, false, true);
            RegisterImage(Resources.BlendAnimationImage);
            // Set before base.RegisterType so the flag is in place when the type and its palette
            // entry are created.
            InternalOnly = true;
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            // Attributes can only be defined once the base type exists, so these lines must follow
            // base.RegisterType.
            Metadata.s_type.Define(CreateAttribute<bool>("OverrideDuration", "OverrideDuration"));
            Metadata.s_type.Define(CreateAttribute<string>("Resource", "Resource"));
            // The AttributeInfo lookups use the same names given to CreateAttribute above;
            // renaming one without the other would leave the cached metadata null.
            Metadata.s_overrideDurationAttribute = Metadata.s_type.GetAttributeInfo("OverrideDuration");
            Metadata.s_animationResourceAttribute = Metadata.s_type.GetAttributeInfo("Resource");

            // The order of this list is the order of the properties in the property editor; the
            // Name entry edits the shared module label attribute.
            var outerType = new List<Belravel.Atf.Dom.PropertyDescriptor>
            {
                CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "Override duration of animation", false),
                CreateAttributePropertyDescriptor("OverrideDuration", Metadata.s_overrideDurationAttribute, "Details", "Override duration of animation", false),
                CreateAttributePropertyDescriptor("Resource", Metadata.s_animationResourceAttribute, "Details", "The animation resource", false, new AnimationTypeEditor())
            };

            // Modules are annoying in that nested PropertyDescriptors aren't natively supported.
            // So flatten them out into a single list to store
            Metadata.s_type.SetTag(new PropertyDescriptorCollection(outerType.ToArray()));

            return Metadata.s_type;
        }

        /// <summary>Called to scan animation resources for subject resource</summary>
        private bool ResourceExists()
        {
            bool found = false;

            // Nodes that are not under a Document, or whose document has no provider, find no
            // resources, so validation reports the resource as missing.
            var root = DomNode.GetRoot();
            if (root != null && root.Is<Document>())
            {
                var doc = root.As<Document>();
                if (doc.DocumentProvider != null)
                {
                    var anims = doc.DocumentProvider.GetAnimationResources();
                    // The whole list is scanned without stopping at the first match; matching is
                    // an exact, case-sensitive string comparison.
                    foreach (var res in anims)
                        if (res.Name == Resource)
                            found = true;
                }
            }

            return found;
        }

        #region IValidatable Implementation

        /// <summary>Called when this module needs to be validated. Mainly used to look for animation resource existence</summary>
        /// <returns>Plugin result representing result of animation search</returns>
        public PluginResult Validate()
        {
            PluginResult result = null;
            // A null result means the module passed; callers must treat null as success.
            if (!ResourceExists())
            {
                result = new PluginResult();
                var message = new PluginMessage(string.Format("Animation resource {0} not found", Resource), PluginResult.PluginLevel.Fatal);
                // Tags the message with both the parent subcircuit and this module, so the report
                // can point at either. DomNode.Parent must be set when validating.
                message.SetTag(DomNode.Parent.As<SubCircuit>());
                message.SetTag(DomNode.As<Module>());
                
                result.Fatal(message);
            }
            return result;
        }

        #endregion
    }
}
