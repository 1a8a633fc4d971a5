using System;
using Home.Scripting.Attributes;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.Helpers;

namespace LanvalioApi.RepertoireEditor.Animation
{
    /// <summary>
    /// Represents a single skeletal animation
    /// </summary>
    [LanvalioAccess(LanvalioAccessType.Internal)]
    [LanvalioVersion("1.65")]
    [LANVALIOLibrary("Animations")]
    [LanvalioAuthor("developer@studio.example")]
    [LanvalioClassDoc("SkeletalAnimation", "Skeletal animation used for referencing animation object resources")]
    public class SkeletalAnimation : BaseModule
    {
        private Home.Editors.RepertoireEditor.Repertoire.Modules.Animation.SkeletalAnimationModule m_module;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="module">The skeletal animation module to which skeletal animation refers</param>
        internal SkeletalAnimation(Home.Editors.RepertoireEditor.Repertoire.Modules.Animation.SkeletalAnimationModule module)
            : base(module)
        {
            m_module = module;
        }

        /// <summary>
        /// Gets or sets whether the duration can be overridden through the animation or not.
        /// </summary>
        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioPropertyDoc("OverrideDuration", "Determines whether the duration of the animation can be overriden")]
        public bool OverrideDuration
        {
            get
            {
                // Guards every access to the module; the call runs for its checks, and its result
                // is not used.
                this.IsOperationValid();
                return m_module.OverrideDuration;
            }

            set
            {
                this.IsOperationValid();
                m_module.OverrideDuration = value;
            }
        }

        /// <summary>
        /// Creates a SkeletalAnimation from the provided skeleton module
        /// </summary>
        /// <param name="module">The module that you would like to create the skeletal animation with</param>
        /// <param name="pin">The output pin that the new skeletal animation will attach to</param>
        /// <param name="name">The name of the new skeletal animation module</param>
        /// <returns>The created instance of the skeletal animation</returns>
        internal static SkeletalAnimation Create(Home.Editors.RepertoireEditor.Module module, Home.Editors.RepertoireEditor.ElementType.Pin pin, string name)
        {
            // Checked before any node is built, so an empty name leaves the graph unchanged.
            if (string.IsNullOrEmpty(name))
            {
                throw new Exception("Name value must not be empty");
            }
            // The new module goes into the same circuit as the source module, which must already
            // have a parent circuit.
            Circuit circuit = module.DomNode.Parent.As<Circuit>();
            Home.Editors.RepertoireEditor.Repertoire.Modules.Animation.SkeletalAnimationModule newModule =
                new DomNode(Home.Editors.RepertoireEditor.Repertoire.Modules.Animation.SkeletalAnimationModule.Metadata.s_type)
                    .As<Home.Editors.RepertoireEditor.Repertoire.Modules.Animation.SkeletalAnimationModule>();
            
            newModule.Name = name;
            // Name keeps the requested text, while Id goes through the namer so two modules
            // created with the same name can still get distinct ids.
            newModule.Id = UniqueNameHelper.Namer.Name(name);
            // The module is added to the circuit before the connection that references it is
            // created and added.
            circuit.Modules.Add(newModule);

            Connection skeletonConnection = new DomNode(Home.Editors.RepertoireEditor.Schema.connectionType.Type).As<Connection>();
            // The source module's pin is the output end and the new module's fixed input pin is
            // the input end, so data flows from the existing module into the new animation.
            skeletonConnection.OutputModule = module;
            skeletonConnection.OutputPin = pin;

            skeletonConnection.InputModule = newModule;
            skeletonConnection.InputPin = Home.Editors.RepertoireEditor.Repertoire.Modules.Animation.SkeletalAnimationModule.InputPin;
            
            circuit.Connections.Add(skeletonConnection);
            // Runs only after both the module and its connection are in the circuit.
            newModule.Synchronize();

            return new SkeletalAnimation(newModule);
        }

        /// <summary>
        /// Gets the resource by name - returns null if no resource is found
        /// </summary>
        /// <param name="resourceName">The name of the resource</param>
        /// <returns>Object resource if found, otherwise null</returns>
        private LanvalioApi.Data.Object.ObjectResource GetResourceByName(string resourceName)
        {
            if (!string.IsNullOrEmpty(resourceName))
            {
                // The resource is found through the root document's provider; a module not under
                // such a document yields null.
                var domNode = this.m_module.DomNode.GetRoot();
                var document = domNode.As<Document>();

                if (document != null && document.DocumentProvider != null && 
                    document.DocumentProvider is Home.Editors.RepertoireEditor.IO.DocumentProvider.ObjectEditorDocumentProvider)
                {
                    Home.Editors.RepertoireEditor.IO.DocumentProvider.ObjectEditorDocumentProvider provider = document.DocumentProvider as Home.Editors.RepertoireEditor.IO.DocumentProvider.ObjectEditorDocumentProvider;
                    Home.Object.ObjectLocalResource resource = provider.ObjectDef.GetResource(resourceName) as Home.Object.ObjectLocalResource;
                    // If the named resource is missing or not local, null is returned rather than
                    // a wrapper around null.
                    return resource != null ? new LanvalioApi.Data.Object.ObjectResource(resource) : null;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the object resource of this skeletal animation
        /// </summary>
        /// <returns>An object resource instance if found, otherwise null</returns>
        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioAuthor("developer@studio.example")]
        [return: LanvalioReturnValueDoc("ObjectResource", "The associated object resource")]
        [LanvalioMethodDoc("GetResource", "Returns the associated resource of this skeletal animation")]
        public LanvalioApi.Data.Object.ObjectResource GetResource()
        {
            this.IsOperationValid();
            return this.GetResourceByName(this.m_module.Resource);
        }

        /// <summary>
        /// Method for setting the object resource of the skeletal animation
        /// </summary>
        /// <param name="resource">The object resource of type 'anim'</param>
        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioAuthor("developer@studio.example")]
        [LanvalioMethodDoc("SetResource", "Sets the associated resource of this skeletal animation")]
        public void SetResource([LanvalioParameterDoc("resource", "The object resource to associate with this skeletal animation")]LanvalioApi.Data.Object.ObjectResource resource)
        {
            this.IsOperationValid();
            // Only 'anim' resources are accepted; a null resource fails here with a null reference
            // before the type check.
            if (resource.Type != "anim")
            {
                throw new Exception("Resource must be of type 'anim'");
            }
            // Only the resource name is stored, and GetResource looks it up again by that name
            // each time.
            m_module.Resource = resource.Name;
        }
    }
}
