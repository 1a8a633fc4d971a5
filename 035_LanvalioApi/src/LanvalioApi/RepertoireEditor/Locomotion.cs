using System;
using Home.Editors.RepertoireEditor;
using Pin = Home.Editors.RepertoireEditor.ElementType.Pin;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Scripting.Attributes;
using Belravel.Atf.Controls.Adaptable.Graphs;
using Belravel.Atf.Dom;
using LanvalioApi.RepertoireEditor.Animation;
using Argument = Home.Scripting.Attributes.ArgumentAttribute;
using CheckArgumentRange = Home.Scripting.Attributes.CheckArgumentRangeAttribute;

namespace LanvalioApi.RepertoireEditor
{
    /// <summary>
    /// This class represents the locomotion parts of a <see cref="Repertoire"/>.
    /// <para/>
    /// A Locomotion is a high level construct that wraps up an animation (Skeletal or BlendTree) plus the 
    /// rules to enable and disable it during game play, <see cref="Threshold"/>.
    /// </summary>
    [LANVALIOLibraryAttribute("Repertoire")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LanvalioClassDoc("Locomotion", "Locomotion defines movement within repertoires")]
    [LanvalioVersion("1.65")]
    [LanvalioAuthor("author@tools.example")]
    public class Locomotion : BaseModule
    {
        private Home.Editors.RepertoireEditor.Repertoire.Modules.LocomotionModule m_module;

        internal Locomotion(Home.Editors.RepertoireEditor.Repertoire.Modules.LocomotionModule module)
            :
            base(module)
        {
            m_module = module;
        }

        internal static Locomotion Create(Home.Editors.RepertoireEditor.Module module, Pin pin, string name)
        {
            // Refusing null or empty here stops a nameless module from reaching the namer and the
            // circuit.
            if(string.IsNullOrEmpty(name))
                throw new Exception("Name value must not be empty");

            // The new locomotion is placed in the same circuit as the module it hangs from; the
            // source module must already sit inside a circuit.
            var circuit = module.DomNode.Parent.As<Circuit>();
            var m = new DomNode(Home.Editors.RepertoireEditor.Repertoire.Modules.LocomotionModule.Metadata.s_type).As<Home.Editors.RepertoireEditor.Repertoire.Modules.LocomotionModule>();
            m.Name = name;
            // Id is derived from the name through the shared namer, so repeating a name gives a
            // distinct Id while Name keeps the requested text.
            m.Id = Home.Editors.RepertoireEditor.Helpers.UniqueNameHelper.Namer.Name(name);

            // The module is added to the circuit before the connection that references it, so the
            // connection never points at a node outside the circuit.
            circuit.Modules.Add(m);

            // Connects the caller's pin to this locomotion's InPin; the direction matters because
            // the getters look only at connections leaving OutPin.
            var c = new DomNode(Home.Editors.RepertoireEditor.Schema.connectionType.Type).As<Connection>();
            c.OutputModule = module;
            c.OutputPin = pin;
            c.InputModule = m;
            c.InputPin = Home.Editors.RepertoireEditor.Repertoire.Modules.LocomotionModule.InPin;
            circuit.Connections.Add(c);

            // Runs after both the module and its connection exist, so the synchronization sees the
            // finished wiring.
            m.Synchronize();

            return new Locomotion(m);
        }

        /// <summary>
        /// Return the Skeletal Animation associated to this locomotion. If none exists then null is returned.
        /// </summary>
        [LanvalioMethodDoc("GetSkeletalAnimation", "Returns the associated skeletal animation for this locomotion")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author@tools.example")]
        [return: LanvalioReturnValueDoc("SkeletalAnimation", "The associated skeletal animation for this locomotion")]
        public SkeletalAnimation GetSkeletalAnimation()
        {
            // Every public member calls this check first, so scripts are stopped before they read
            // or change the module when the operation is not allowed.
            IsOperationValid();

            var circuit = m_module.DomNode.Parent.As<Circuit>();
            // A module that has been detached from its circuit has no connections to search, so
            // the result is treated as "no animation" instead of throwing.
            if (circuit != null)
            {
                var connection = ConnectionListHelper.GetOutBoundConnectionFor(
                    m_module,
                    Home.Editors.RepertoireEditor.Repertoire.Modules.LocomotionModule.OutPin,
                    circuit.Connections);

                if (connection != null)
                {
                    // The single outbound connection may lead to a blend tree instead, so the type
                    // test makes this return null rather than a wrong wrapper when the attached
                    // animation is of the other kind.
                    if (connection.InputModule.Is<Home.Editors.RepertoireEditor.Repertoire.Modules.Animation.SkeletalAnimationModule>())
                        return new SkeletalAnimation(connection.InputModule.As<Home.Editors.RepertoireEditor.Repertoire.Modules.Animation.SkeletalAnimationModule>());
                }
            }

            return null;
        }

        internal static string s_animationAlreadyExists = "An animation is already connected to this locomotion.";

        /// <summary>
        /// Returns a new <see cref="SkeletalAnimation">SkeletalAnimation</see> ready for use. The new animation is connected to this locomotion.
        /// <para/>
        /// Must be called within a <see cref="RepertoireEditor.Begin">RepertoireEditor.Begin</see> and
        /// <see cref="RepertoireEditor.End">RepertoireEditor.End</see> block.
        /// <para/>
        /// An <see cref="Exception">Exception</see> is throw if an animation is already connected to this Locomotion.
        /// </summary>
        /// <param name="name">The name to be assigned to the animation.</param>
        /// <returns>A new instance of a <see cref="SkeletalAnimation">SkeletalAnimation</see> that is ready for use.</returns>
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioMethodDoc("CreateSkeletalAnimation", "Creates a new skeletal animation for this locomotion")]
        [LanvalioAuthor("author@tools.example")]
        [LanvalioVersion("1.65")]
        [return: LanvalioReturnValueDoc("SkeletalAnimation", "A new skeletal animation within this locomotion")]
        public SkeletalAnimation CreateSkeletalAnimation([LanvalioParameterDoc("name", "The name of the new skeletal animation")] string name)
        {
            // The check comes before the connection test, so the reason reported is about the call
            // itself rather than the existing animation.
            IsOperationValid();

            // Only one animation may hang off OutPin, so a second create is refused here before
            // any node is built; without this check the locomotion would end up with two outbound
            // connections and the Get methods would see only one of them.
            CheckIsConnectedOutBound(m_module, Home.Editors.RepertoireEditor.Repertoire.Modules.LocomotionModule.OutPin, s_animationAlreadyExists);

            return SkeletalAnimation.Create(m_module, Home.Editors.RepertoireEditor.Repertoire.Modules.LocomotionModule.OutPin, name);
        }

        /// <summary>
        /// Return the BlendTree Animation associated to this locomotion. If none exists then
        /// null is returned.
        /// </summary>
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioMethodDoc("GetBlendTreeAnimation", "Returns the associated blend tree animation for this locomotion")]
        [LanvalioAuthor("author@tools.example")]
        [LanvalioVersion("1.65")]
        [return: LanvalioReturnValueDoc("GetBlendTreeAnimation", "The associated blend tree animation for this locomotion")]
        public BlendTreeAnimation GetBlendTreeAnimation()
        {
            IsOperationValid();

            var circuit = m_module.DomNode.Parent.As<Circuit>();
            if (circuit != null)
            {
                var connection = ConnectionListHelper.GetOutBoundConnectionFor(
                    m_module,
                    Home.Editors.RepertoireEditor.Repertoire.Modules.LocomotionModule.OutPin,
                    circuit.Connections);

                if (connection != null)
                {
                    // Mirrors the skeletal getter: a skeletal animation on OutPin yields null
                    // here, so a null from one getter does not mean the pin is free.
                    if(connection.InputModule.Is<Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.Animation.BlendTreeAnimationModule>())
                        return new BlendTreeAnimation(connection.InputModule.As<Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.Animation.BlendTreeAnimationModule>());
                }
            }

            return null;
        }

        /// <summary>
        /// Returns an instance of a <see cref="BlendTreeAnimation">BlendTreeAnimation</see> ready for use. The new animation is connected to this locomotion.
        /// <para/>
        /// Must be called within a <see cref="RepertoireEditor.Begin">RepertoireEditor.Begin</see> and
        /// <see cref="RepertoireEditor.End">RepertoireEditor.End</see> block.
        /// <para/>
        /// An <see cref="Exception">Exception</see> is throw if an animation is already connected to this Locomotion.
        /// </summary>
        /// <param name="name">The name to be assigned to the animation.</param>
        /// <returns>A new instance of a <see cref="BlendTreeAnimation">BlendTreeAnimation</see> that is ready for use.</returns>
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author@tools.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioMethodDoc("CreateBlendTreeAnimation", "Creates a new blend tree animation for this locomotion")]
        [return: LanvalioReturnValueDoc("BlendTreeAnimation", "A new blend tree animation within this locomotion")]
        public BlendTreeAnimation CreateBlendTreeAnimation([LanvalioParameterDoc("name", "The name of the new blend tree animation")] string name)
        {
            IsOperationValid();

            // The skeletal and blend-tree creators share the same OutPin and the same message, so
            // an existing skeletal animation also blocks creating a blend tree, and the reverse.
            CheckIsConnectedOutBound(m_module, Home.Editors.RepertoireEditor.Repertoire.Modules.LocomotionModule.OutPin, s_animationAlreadyExists);

            return BlendTreeAnimation.Create(m_module, Home.Editors.RepertoireEditor.Repertoire.Modules.LocomotionModule.OutPin, name);
        }

        /// <summary>
        /// Gets or sets the Locomotion speed.
        /// </summary>
        [LanvalioVersion("1.65")]
        [LanvalioPropertyDoc("Speed", "The speed for the locomotion to be played")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public float Speed
        {
            get
            {
                IsOperationValid();
                return m_module.Speed;
            }
            set
            {
                IsOperationValid();
                // The value is written as given, with no range check, so negative or zero speeds
                // are passed on unchanged.
                m_module.Speed = value;
            }
        }

        /// <summary>
        /// Gets or sets the Threshold for when to transition into this Locomotion while blending.
        /// </summary>
        [LanvalioPropertyDoc("Threshold", "The speed threshold which this locomotion is triggered")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioVersion("1.65")]
        public float Threshold
        {
            get
            {
                IsOperationValid();
                return m_module.Threshold;
            }
            set
            {
                IsOperationValid();
                // No ordering against Speed or other locomotions is enforced here; any float is
                // stored.
                m_module.Threshold = value;
            }
        }
    }
}
