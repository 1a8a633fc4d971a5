/*
 * Wraps a blend tree animation module from the editor's document model for scripting. Create
 * builds a new module node, adds it to the circuit that holds a given module, and wires a
 * connection from that module's pin into the new module's input pin. GetBlendTree and SetBlendTree
 * share the module's stored resource name. Setting stores a blend tree's name, and getting looks
 * that name up again across the whole document, so the link is kept by name rather than by object.
 * BaseAnimation is an abstract animation base over BaseModule.
 */
using System;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.Animation;
using LanvalioApi.Core.Collections;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SubCircuits.BlendTrees;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Scripting.Attributes;
using Home.Editors.RepertoireEditor.Helpers;
using Belravel.Atf.Dom;

namespace LanvalioApi.RepertoireEditor.Animation
{
    /// <summary>
    /// Blend tree animation used for referencing blend trees
    /// </summary>
    [LanvalioVersion("1.70")]
    [LanvalioAccess(LanvalioAccessType.Write)]
    [LANVALIOLibrary("Animations")]
    [LanvalioAuthor("script.author@studio.example")]
    [LanvalioClassDoc("BlendTreeAnimation", "Blend tree animation used for referencing blend trees")]
    public class BlendTreeAnimation : BaseModule
    {
        /// <summary>
        /// The wrapped module, whose BlendTreeResource string holds the blend tree reference used
        /// by both accessor methods.
        /// </summary>
        private BlendTreeAnimationModule m_module;

        /// <summary>
        /// Constructor for a blend tree animation
        /// </summary>
        /// <param name="module"> BlendTreeAnimationModule </param>
        internal BlendTreeAnimation(BlendTreeAnimationModule module) : base(module)
        {   
            m_module = module;
        }

        internal static BlendTreeAnimation Create(Module module, ElementType.Pin pin, string name)
        {
            // A null or empty name is rejected before any node is created, so the circuit is left
            // unchanged.
            if (String.IsNullOrEmpty(name))
            { throw new Exception("Name value must not be empty"); }

            // The given module's DOM parent must adapt to a Circuit; the new module and its
            // connection are added there.
            Circuit circuit = module.DomNode.Parent.As<Circuit>();

            BlendTreeAnimationModule animationModule = new DomNode(
                BlendTreeAnimationModule.Metadata.s_type).As<BlendTreeAnimationModule>();

            animationModule.Name = name;
            // Name keeps the given text, while Id is whatever the unique namer returns for that
            // text.
            animationModule.Id = UniqueNameHelper.Namer.Name(name);
            circuit.Modules.Add(animationModule);

            Connection connection = new DomNode(Schema.connectionType.Type)
                .As<Connection>();

            // The connection runs from the given module's pin, as output, into the new module's
            // fixed input pin.
            connection.OutputModule = module;
            connection.OutputPin = pin;

            connection.InputModule = animationModule;
            connection.InputPin = BlendTreeAnimationModule.InputPin;
            circuit.Connections.Add(connection);

            // Synchronize runs only after the module is in the circuit and connected.
            animationModule.Synchronize();

            return new BlendTreeAnimation(animationModule);
        }

        /// <summary>
        /// Gets the blend tree associated with this animation module
        /// </summary>
        /// <returns>The blend tree that this blend tree animation references.</returns>
        [LanvalioVersion("1.65")]
        [LanvalioMethodDoc("GetResource", "")]
        [LanvalioAuthor("script.author@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Write)] 
        [return:LanvalioReturnValueDoc("BlendTree","The blend tree that this blend tree animation references.")]
        public BlendTree GetBlendTree()
        {
            IsOperationValid();

            if (!String.IsNullOrEmpty(m_module.BlendTreeResource))
            {
                DomNode equivalentDomNode = m_module.DomNode.GetRoot();
                Document doc = equivalentDomNode.As<Document>();
                // Searches from the document root for modules of blend tree subcircuit type with
                // the stored name; if several match, the first is used.
                Module[] modules = doc.GetModulesOfNameAndType(m_module.BlendTreeResource, BlendTreeSubCircuit.Metadata.s_type);

                if (modules.Length > 0)
                {
                    BlendTreeSubCircuit bt = modules[0].As<BlendTreeSubCircuit>();
                    return new BlendTree(bt);
                }
            }
            // Reached when no reference is set or no module carries that name.
            return null;
        }

        /// <summary>
        /// Sets the blend tree associated with this animation module
        /// </summary>
        /// <param name="blendTree">The blendTree to associate with this blendTree animation</param>
        [LanvalioVersion("1.65")]
        [LanvalioMethodDoc("SetBlendTree", "Set the blend tree reference for this blend tree animation")]
        [LanvalioAuthor("script.author@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Write)]
        public void SetBlendTree([LanvalioParameterDoc("blendTree","The blendTree to associate with this blendTree animation")]BlendTree blendTree)
        {
            IsOperationValid();
            // Checks run before the name is written.
            if (blendTree == null) { throw new NullReferenceException(); }
            CheckCompatibleWith(blendTree);            
            // Only the name is stored; GetBlendTree resolves it again by name.
            m_module.BlendTreeResource = blendTree.Name;
        }
    }
    /// <summary>
    /// A base animation
    /// </summary>
    public abstract class BaseAnimation : BaseModule {
        /// <summary>
        /// Passes the module straight to BaseModule.
        /// </summary>
        public BaseAnimation(Module module) : base(module) { }
    }
}
