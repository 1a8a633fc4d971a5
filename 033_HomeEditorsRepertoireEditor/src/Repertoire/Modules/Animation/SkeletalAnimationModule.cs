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
    public class SkeletalAnimationModule : ModuleType, IValidatable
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
        public SkeletalAnimationModule()
            : base("skeletalAnimationType", "SkeletalAnimation", "SkeletalAnimation", PaletteCategory.Animation)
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
            // The input pin and image are registered before base.RegisterType so they are part of
            // the created type.
            Metadata.s_inputPin = RegisterInputPin(string.Empty, new AnimationPin(), 0, false, true);
            RegisterImage(Resources.SkeletalAnimationImage);

            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            // Attributes are defined on the type returned by the base registration, so this must
            // come after it.
            Metadata.s_type.Define(CreateAttribute<bool>("OverrideDuration", "OverrideDuration"));
            Metadata.s_type.Define(CreateAttribute<string>("Resource", "Resource"));
            // The lookup names must match the names passed to CreateAttribute above.
            Metadata.s_overrideDurationAttribute = Metadata.s_type.GetAttributeInfo("OverrideDuration");
            Metadata.s_animationResourceAttribute = Metadata.s_type.GetAttributeInfo("Resource");

            var outerType = new List<Belravel.Atf.Dom.PropertyDescriptor>
            {
                CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module", false),
                CreateAttributePropertyDescriptor("OverrideDuration", Metadata.s_overrideDurationAttribute, "Details", "Override the duration of the animation resource", false),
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

            var root = DomNode.GetRoot();
            if (root != null && root.Is<Document>())
            {
                var doc = root.As<Document>();
                if (doc.DocumentProvider != null)
                {
                    var anims = doc.DocumentProvider.GetAnimationResources();
                    foreach (var res in anims)
                        if (res.Name == Resource)
                            found = true;
                }
            }

            return found;
        }

        /// <summary>Helper function to check if the root document is provided</summary>
        /// <returns>True if the document is provided, false otherwise</returns>
        private bool IsObjectProvided()
        {
            // True only when the document is served by an ObjectEditorDocumentProvider; any other
            // provider, or no document at all, gives false.
            var root = DomNode.GetRoot();
            if (root != null && root.Is<Document>())
            {
                var doc = root.As<Document>();
                if (doc.DocumentProvider != null && doc.DocumentProvider is IO.DocumentProvider.ObjectEditorDocumentProvider)
                    return true;
            }
            return false;
        }

        #region IValidatable Implementation

        /// <summary>Called when this module needs to be validated. Mainly used to look for animation resource existence</summary>
        /// <returns>Plugin result representing result of animation search</returns>
        public PluginResult Validate()
        {
            PluginResult result = null;

            // The resource check only runs under the object editor provider; under any other
            // provider the module always passes and null is returned.
            if (IsObjectProvided() && !ResourceExists())
            {
                result = new PluginResult();
                string emptyMessage = "Animation resource not specified.";
                // An empty or null Resource gets its own message rather than "Animation resource
                // not found.".
                string message = string.IsNullOrEmpty(Resource) ? emptyMessage : string.Format("Animation resource {0} not found.", Resource);
                var newMessage = new PluginMessage(message, PluginResult.PluginLevel.Fatal);
                // DomNode.Parent must be set when validating, or this line throws.
                newMessage.SetTag(DomNode.Parent.As<SubCircuit>());
                newMessage.SetTag(DomNode.As<Module>());

                result.Fatal(newMessage);
            }
            return result;
        }

        #endregion
    }
}
