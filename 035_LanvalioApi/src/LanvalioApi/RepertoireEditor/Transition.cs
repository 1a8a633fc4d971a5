/*
 * Gives scripts a wrapper over a transition sub-circuit in the repertoire editor, plus the enum of
 * ease curve blend kinds. A Transition holds the sub-circuit and the transition module inside it.
 * Create builds a new sub-circuit node, adds it to the circuit that owns the source module, wires
 * the given source pin into the sub-circuit's input pin, and resynchronizes. The getters run
 * validation first. The from and to getters resolve animation names stored on the inner module
 * against the document provider's animation list. The skeletal animation getter follows the inner
 * module's animation pin to a connected skeletal animation module.
 */
using System;
using System.Collections.Generic;
using LanvalioApi.Data.Object;
using LanvalioApi.RepertoireEditor.Animation;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.IO.DocumentProvider;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Modules.Animation;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using static Home.Editors.RepertoireEditor.Schema;
using Home.Scripting.Attributes;
using Belravel.Atf.Dom;
using Pin = Home.Editors.RepertoireEditor.ElementType.Pin;

namespace LanvalioApi.RepertoireEditor
{
    /// <summary>
    /// The ease curve blending kinds. <br />
    /// </summary>
    [LanvalioEnumDoc("EaseCurveType", "Determines how a curve blends over time")]
    [LanvalioExample("Resources/Examples/ease_curve_example.py")]
    [LanvalioAuthor("script.author@studio.example")]
    [LanvalioVersion("1.65")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    public enum EaseCurveType
    {
        /// <summary> Defines a linear blend type </summary>
        [LanvalioFieldDoc("linear", "Defines a linear blend type")]
        linear,

        /// <summary> Defines a s curve blend type </summary>
        [LanvalioFieldDoc("s_curve", "Defines a s curve blend type")]
        s_curve
    }

    /// <summary>
    /// A transition module defines a blend between two states, using a transition animation. <br />
    /// </summary>
    [LanvalioClassDoc("Transition", "Create a transition between 2 animations by specifying a transition animation")]
    [LanvalioExample("Resources/Examples/transition_example.py")]
    [LanvalioRemark(RemarkSeverity.Notification, "Transitions can be achieved by other means")]
    [LanvalioAuthor("script.author@studio.example")]
    [LanvalioVersion("1.65")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LANVALIOLibrary("Repertoire")]
    public class Transition : BaseModule
    {
        /// <summary>
        /// Wrapped sub-circuit; used to reach the DOM root for resource lookup and to get the inner
        /// circuit whose connections hold the animation link.
        /// </summary>
        private TransitionSubCircuit m_module;
        /// <summary>
        /// Inner transition module, fetched once at construction; it stores the from and to
        /// animation names and owns the animation output pin.
        /// </summary>
        private TransitionModule m_root;

        internal Transition(TransitionSubCircuit module)
            : base(module)
        {
            m_module = module;
            m_root = module.GetTransitionModule();
        }

        /// <summary>
        /// The name check throws before any DOM change, so an empty name leaves the circuit
        /// untouched; Name keeps the given text while Id comes from the shared namer seeded with
        /// it.
        /// </summary>
        internal static Transition Create(Module module, Pin pin, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new Exception("Name value must not be empty");
            }

            // Relies on the source module's DOM parent being a circuit; the new transition is
            // added to that same circuit.
            Circuit circuit = module.DomNode.Parent.As<Circuit>();
            TransitionSubCircuit newModule = new DomNode(TransitionSubCircuit.Metadata.s_type).As<TransitionSubCircuit>();

            newModule.Name = name;
            newModule.Id = UniqueNameHelper.Namer.Name(name);

            // Add to circuit
            circuit.Modules.Add(newModule);

            // Add automatic connection
            Connection connection = new DomNode(connectionType.Type).As<Connection>();
            // The connection runs from the caller's pin into the sub-circuit's InPin, so the
            // source module feeds the new transition.
            connection.OutputModule = module;
            connection.OutputPin = pin;
            connection.InputModule = newModule;
            connection.InputPin = TransitionSubCircuit.InPin;

            circuit.Connections.Add(connection);

            newModule.Synchronize(); // Resync so the connections also synchronize

            return new Transition(newModule);
        }


        /// <summary>
        /// Returns null in five cases: no sub-circuit, an empty name, a provider that isn't an
        /// object editor provider, no matching resource, or a match that is not a local resource.
        /// The loop never breaks, so the last resource with the name decides; for example, a local
        /// match followed by a non-local one of the same name yields null.
        /// </summary>
        private ObjectResource GetAnimationResource(string name)
        {
            if (m_module == null || string.IsNullOrEmpty(name))
            {
                return null;
            }

            ObjectResource rtn = null;

            var root = m_module.DomNode.GetRoot();
            Document doc = root.As<Document>();

            // The type test also rejects a null provider, so the cast below cannot produce null.
            if (doc != null && doc.DocumentProvider != null && doc.DocumentProvider is ObjectEditorDocumentProvider)
            {
                ObjectEditorDocumentProvider provider = (doc.DocumentProvider) as ObjectEditorDocumentProvider;
                List<Home.Object.ObjectResource> anims = provider.GetAnimationResources();

                foreach (Home.Object.ObjectResource animation in anims)
                {
                    if (animation.Name == name)
                    {
                        // A non-local match still overwrites any earlier hit with null instead of
                        // wrapping it.
                        rtn = animation is Home.Object.ObjectLocalResource ? new ObjectResource(animation as Home.Object.ObjectLocalResource) : null;
                    }
                }
            }

            return rtn;
        }

        /// <summary>
        /// Returns the "to" animation that the transition will blend to
        /// </summary>
        /// <returns> the to animation </returns>
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("script.author@studio.example")]
        [LanvalioMethodDoc("GetToAnimation", "Gets the skeletal animation to blend to")]
        [return: LanvalioReturnValueDoc("ObjectResource", "the to animation resource")]
        public ObjectResource GetToAnimation()
        {
            IsOperationValid();
            // The stored ToAnimation name goes through the same name lookup, so an unset name
            // returns null rather than throwing.
            return GetAnimationResource(m_root.ToAnimation);
        }

        /// <summary>
        /// Returns the "from" animation that the transition will blend from
        /// </summary>
        /// <returns> the from animation </returns>
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("script.author@studio.example")]
        [LanvalioMethodDoc("GetFromAnimation", "Gets the skeletal animation to blend from")]
        [return: LanvalioReturnValueDoc("ObjectResource", "The from animation resource")]
        public ObjectResource GetFromAnimation()
        {
            IsOperationValid();
            // Mirrors the to getter but reads FromAnimation; both names are matched exactly
            // against resource names.
            return GetAnimationResource(m_root.FromAnimation);
        }

        /// <summary>
        /// Gets the transition animation
        /// </summary>
        /// <returns> the transition animation </returns>
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioMethodDoc("GetSkeletalAnimation", "Gets the skeletal animation that blends between the specified ToAnimation/FromAnimation")]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("script.author@studio.example")]
        [return: LanvalioReturnValueDoc("SkeletalAnimation", "The transition skeletal animation")]
        public SkeletalAnimation GetSkeletalAnimation()
        {
            IsOperationValid();

            // Returns null when there is no inner circuit, no outbound link from the animation
            // pin, or a linked module that is not a skeletal animation module.
            var subCirc = m_module.GetSubCircuit();

            if (subCirc != null)
            {
                var conn = ConnectionListHelper.GetOutBoundConnectionFor(m_root, TransitionModule.AnimationPin, subCirc.Connections);
                if (conn != null && conn.InputModule.Is<SkeletalAnimationModule>())
                {
                    // A fresh wrapper is built on every call around the connected module.
                    return new SkeletalAnimation(conn.InputModule.As<SkeletalAnimationModule>());
                }
            }

            return null;
        }
    }
}
