/*
 * Wraps one locomotion state subcircuit in the repertoire graph and its inner locomotion list
 * module for scripting. Create adds a new state to the circuit that holds a given module. It then
 * connects that module's pin to the state's InPin and returns a wrapper. Condition methods work on
 * that inbound connection in the parent circuit. Locomotion, animation and output methods read the
 * connections that leave the list module's pins inside the state's own subcircuit, and keep only
 * targets of the expected module type. Duration and ease curves are stored as DOM nodes on the
 * list module, and every public operation calls IsOperationValid before it does anything else.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvalioApi.Core.Collections;
using LanvalioApi.RepertoireEditor.Conditions;
using LanvalioApi.RepertoireEditor.Animation;
using LanvalioApi.RepertoireEditor.Outputs;
using Home.Editors.RepertoireEditor;
using Home.Scripting.Attributes;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.Adaptable.Graphs;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.Animation;
using Home.Editors.RepertoireEditor.Helpers;
using Pin = Home.Editors.RepertoireEditor.ElementType.Pin;
using Home.Editors.RepertoireEditor.Repertoire.Modules.Animation;
using Home.Editors;
using Home.Editors.RepertoireEditor.Scripting;


namespace LanvalioApi.RepertoireEditor
{
    [LANVALIOLibrary("Repertoire")]
    [LanvalioVersion("1.65")]
    [LanvalioAuthor("author_one@studio.example")]
    [LanvalioClassDoc("LocomotionState", "Locomotion state module used to define locomotions in repertoire")]
    [LanvalioAccess(LanvalioAccessType.Internal)]
    public class LocomotionState : BaseModule
    {
        /// <summary>
        /// The state's subcircuit node: its DOM parent circuit holds the inbound connection used by
        /// the condition methods, and its own inner circuit (GetSubCircuit) holds the list module's
        /// outbound connections.
        /// </summary>
        private LocomotionStateSubCircuit m_locomotionStateSubCircuit;

        /// <summary>
        /// The list module is looked up once here and then reused by every locomotion, animation,
        /// duration, ease and output method.
        /// </summary>
        internal LocomotionState(LocomotionStateSubCircuit locomotionStateSubCircuit)
            : base(locomotionStateSubCircuit)
        {
            m_locomotionStateSubCircuit = locomotionStateSubCircuit;
            m_locomotionListModule = m_locomotionStateSubCircuit.GetLocomotionModule();
        }

        #region Constructor(s) / Creation

        /// <summary>
        /// Create the Locomotion State within the circuit
        /// </summary>
        internal static LocomotionState Create(
            Home.Editors.RepertoireEditor.Module module,
            Pin pin, 
            string name)
        {
            // A null or empty name is rejected before any node is created or added, so this
            // failure leaves the circuit unchanged.
            if (string.IsNullOrEmpty(name))
                throw new Exception("Name value must not be empty");

            // The new state is placed in the same circuit as the source module, which is that
            // module's DOM parent.
            var circuit = module.DomNode.Parent.As<Circuit>();

            // create the state
            LocomotionStateSubCircuit LocomotionStateSubcircuit = new DomNode(LocomotionStateSubCircuit.Metadata.s_type).As<LocomotionStateSubCircuit>();
            // Id comes from the namer applied to name, while Name keeps the caller's text as
            // given.
            LocomotionStateSubcircuit.Id = UniqueNameHelper.Namer.Name(name);
            LocomotionStateSubcircuit.Name = name;

            circuit.Modules.Add(LocomotionStateSubcircuit);

            // This connection from the caller's module pin into InPin is the inbound link that
            // GetCondition and CreateCondition later look up.
            var connection = new DomNode(Schema.connectionType.Type).As<Connection>();
            connection.OutputModule = module;
            connection.OutputPin = pin;
            connection.InputModule = LocomotionStateSubcircuit;
            connection.InputPin = LocomotionStateSubCircuit.InPin;
            circuit.Connections.Add(connection);
            // Synchronize runs after the state has been added and connected, and before the
            // constructor reads the list module from it.
            LocomotionStateSubcircuit.Synchronize();
            return new LocomotionState(LocomotionStateSubcircuit);
        }


        #endregion

        #region Conditions

        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author_one@studio.example")]
        [LanvalioMethodDoc("GetCondition", "Returns the condition of this State")]
        [LanvalioReturnValueDoc("Condition", "The associated condition for this locomotion state")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        public Condition GetCondition()
        {
            IsOperationValid();

            // The inbound connection lives in the circuit that contains the state, not inside the
            // state's own subcircuit.
            var circuit = m_locomotionStateSubCircuit.DomNode.Parent.As<Circuit>();
            var connection = ConnectionListHelper.GetInBoundConnectionFor(m_locomotionStateSubCircuit, LocomotionStateSubCircuit.InPin, circuit.Connections);
            if (connection != null)
            {
                // A condition is returned only when the module feeding InPin is a
                // ConditionSubCircuit; with no inbound connection, or any other source such as a
                // behaviour module, the result is null.
                if (connection.OutputModule.Is<ConditionSubCircuit>())
                {
                    var conditionSubCircuit = connection.OutputModule.As<ConditionSubCircuit>();
                    return new Condition(conditionSubCircuit);
                }
            }
            return null;
        }

        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author_one@studio.example")]
        [LanvalioMethodDoc("CreateCondition", "Creates and associates a condition with this state")]
        [LanvalioReturnValueDoc("Condition", "The associated condition for this locomotion state")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        public Condition CreateCondition([LanvalioParameterDoc("name", "The name of the new condition module")] string name)
        {
            IsOperationValid();

            // A state holds at most one condition, so a second call throws instead of adding
            // another.
            if (GetCondition() != null)
            {
                throw new Exception(Condition.s_conditionAlreadyExists);
            }

            var circuit = m_locomotionStateSubCircuit.DomNode.Parent.As<Circuit>();
            var connection = ConnectionListHelper.GetInBoundConnectionFor(m_locomotionStateSubCircuit, LocomotionStateSubCircuit.InPin, circuit.Connections);
            if (connection != null)
            {
                // A condition can be created only when a BehaviourModule feeds the state directly;
                // with no inbound connection or any other source, null is returned and nothing
                // changes.
                if (connection.OutputModule.Is<BehaviourModule>())
                {
                    var behaviourModule = connection.OutputModule.As<BehaviourModule>();
                    // The direct behaviour-to-state connection is removed first, and
                    // Condition.Create then receives both the behaviour module and this state.
                    connection.DomNode.RemoveFromParent();

                    return Condition.Create(name, 
                        circuit, 
                        behaviourModule, 
                        m_locomotionStateSubCircuit);
                }
            }
            return null;
        }

        #endregion

        #region Locomotions

        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author_one@studio.example")]
        [LanvalioMethodDoc("GetLocomotions", "Gets a list of skeletal animations within this locomotion state")]
        [LanvalioReturnValueDoc("List<SkeletalAnimation>", "A list of skeletal animations for this locomotion state")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        public List<Locomotion> GetLocomotions()
        {
            IsOperationValid();

            // Unlike the condition methods, this reads the state's inner circuit, where the list
            // module's connections are held.
            var circuit = m_locomotionStateSubCircuit.GetSubCircuit();
            var connections = ConnectionListHelper.GetOutBoundConnectionsFor(m_locomotionListModule,
                LocomotionListModule.OutPin, circuit.Connections);

            var locomotions = new List<Locomotion>();
            foreach (var connection in connections)
            {
                // Targets that are not LocomotionModule are skipped, so a state with no such
                // connections yields an empty list rather than null.
                if (connection.InputModule.Is<LocomotionModule>())
                {
                    locomotions.Add(new Locomotion(connection.InputModule.As<LocomotionModule>()));
                }
            }
            return locomotions;
        }

        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author_one@studio.example")]
        [LanvalioMethodDoc("CreateLocomotion", "Create a new locomotion for this locomotion state")]
        [LanvalioReturnValueDoc("Locomotion", "A new locomotion")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        public Locomotion CreateLocomotion([LanvalioParameterDoc("name", "The name of the new locomotion")] string name)
        {
            IsOperationValid();
            // Uses the same list module and OutPin that GetLocomotions reads, so a locomotion
            // created here is returned by later GetLocomotions calls.
            return Locomotion.Create(m_locomotionListModule, LocomotionListModule.OutPin, name);
        }

        #endregion

        #region Skeletal Animations

        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author_one@studio.example")]
        [LanvalioMethodDoc("GetSkeletalAnimations", "Gets a list of skeletal animations within this locomotion state")]
        [LanvalioReturnValueDoc("List<SkeletalAnimation>", "A list of skeletal animations for this locomotion state")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        public List<SkeletalAnimation> GetSkeletalAnimations()
        {
            IsOperationValid();

            // Skeletal and blend tree animations both hang off AnimationPin, so only the module
            // type check below tells them apart.
            var circuit = m_locomotionStateSubCircuit.GetSubCircuit();
            var connections = ConnectionListHelper.GetOutBoundConnectionsFor(m_locomotionListModule,
                LocomotionListModule.AnimationPin, circuit.Connections);

            var animations = new List<SkeletalAnimation>();
            foreach (var connection in connections)
            {
                if (connection.InputModule.Is<SkeletalAnimationModule>())
                {
                    animations.Add(new SkeletalAnimation(connection.InputModule.As<SkeletalAnimationModule>()));
                }
            }
            return animations;
        }

        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioPropertyDoc("SkeletalAnimations", "A dictionary of names to skeletal animation")]
        public LanvalioDictionary<string, SkeletalAnimation> SkeletalAnimations
        {
            get
            {
                // Rebuilt from GetSkeletalAnimations on every read and keyed by each animation's
                // Name, so adding or removing entries in the returned dictionary does not change
                // the graph.
                var animations = new LanvalioDictionary<string, SkeletalAnimation>();
                foreach (var animation in GetSkeletalAnimations())
                {
                    animations[animation.Name] = animation;
                }
                return animations;
            }
        }

        #endregion

        #region Blend Tree Animations

        [LanvalioVersion("1.70")]
        [LanvalioAuthor("author_one@studio.example")]
        [LanvalioMethodDoc("GetBlendTrees", "Gets a list of blend tree animations within this locomotion state")]
        [LanvalioReturnValueDoc("List<BlendTreeAnimation>", "Gets a list of blend tree animations within this locomotion state")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        public List<BlendTreeAnimation> GetBlendTreeAnimations()
        {
            IsOperationValid();

            var circuit = m_locomotionStateSubCircuit.GetSubCircuit();
            var connections = ConnectionListHelper.GetOutBoundConnectionsFor(m_locomotionListModule,
                LocomotionListModule.AnimationPin, circuit.Connections);

            var animations = new List<BlendTreeAnimation>();
            foreach (var connection in connections)
            {
                // Reads the same AnimationPin as GetSkeletalAnimations but keeps only
                // BlendTreeAnimationModule targets.
                if (connection.InputModule.Is<BlendTreeAnimationModule>())
                {
                    animations.Add(new BlendTreeAnimation(connection.InputModule.As<BlendTreeAnimationModule>()));
                }
            }
            return animations;

        }

        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioPropertyDoc("BlendTreeAnimations", "A dictionary of names to blend tree animation")]
        public LanvalioDictionary<string, BlendTreeAnimation> BlendTreeAnimations
        {
            get
            {
                // Rebuilt on every read from GetBlendTreeAnimations and keyed by Name, so adding
                // or removing entries here does not change the graph.
                var animations = new LanvalioDictionary<string, BlendTreeAnimation>();
                foreach (var animation in GetBlendTreeAnimations())
                {
                    animations[animation.Name] = animation;
                }
                return animations;
            }
        }

        #endregion

        #region Duration

        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author_one@studio.example")]
        [LanvalioRemark(RemarkSeverity.Normal, "Posible value types are int, float and float tuple")]
        [LanvalioMethodDoc("SetDuration", "Sets the duration of the locomotion state")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        public void SetDuration([LanvalioParameterDoc("duration", "The duration of the locomotion state")] object duration)
        {
            IsOperationValid();

            // Passing null clears any stored duration, whether it was a single value or a range.
            if (duration == null)
            {
                m_locomotionListModule.Duration = null;
                return;
            }

            // int, float and double are all stored as a single-precision NumberValueType, e.g. 3
            // becomes 3.0f; other numeric types such as long fall through to the exception at the
            // end.
            if (duration is float || duration is double || duration is int)
            {
                var number = new DomNode(Schema.numberValueType.Type).As<NumberValueType>();
                number.Value = Convert.ToSingle(duration);
                m_locomotionListModule.Duration = number.DomNode;
                return;
            }

            // Only a Python tuple with exactly two items is taken as a range; tuples of any other
            // length fall through to the type exception below.
            if (duration is IronPython.Runtime.PythonTuple)
            {
                var tuple = duration as IronPython.Runtime.PythonTuple;
                if (tuple.Count == 2)
                {
                    float min = Convert.ToSingle(tuple[0]);
                    float max = Convert.ToSingle(tuple[1]);
                    // Equal bounds are rejected as well: (1.5, 1.5) throws, while (0.5, 2) is
                    // stored as Min 0.5 and Max 2.
                    if (min >= max)
                    {
                        throw new Exception("Tuple range max must be greater than min, provide args in order (min,max)");
                    }

                    var numberRange = new DomNode(Schema.numberRangeValueType.Type).As<NumberRangeValueType>();
                    numberRange.Min = min;
                    numberRange.Max = max;
                    m_locomotionListModule.Duration = numberRange.DomNode;
                    return;
                }
            }
            // Reached for any unsupported type or a tuple whose length is not two; nothing is
            // stored in those cases.
            throw new Exception("Invalid duration parameter type, supported types are int, float and float tuple");
        }

        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author_one@studio.example")]
        [LanvalioRemark(RemarkSeverity.Normal, "Posible return types are float and float tuple")]
        [LanvalioMethodDoc("GetDuration", "Gets the duration of the state")]
        [LanvalioReturnValueDoc("object", "The duration of this locomotion state")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        public object GetDuration()
        {
            IsOperationValid();

            // A single value comes back as float and a range as a two-float PythonTuple, so
            // SetDuration(3) followed by GetDuration() yields 3.0 rather than the int that was
            // passed in; null means no duration, or a stored node of neither type.
            if (m_locomotionListModule.Duration != null)
            {
                if (m_locomotionListModule.Duration.Is<NumberValueType>())
                {
                    var number = m_locomotionListModule.Duration.As<NumberValueType>();
                    return number.Value;
                }
                if (m_locomotionListModule.Duration.Is<NumberRangeValueType>())
                {
                    var numberRange = m_locomotionListModule.Duration.As<NumberRangeValueType>();
                    return new IronPython.Runtime.PythonTuple(new float[] { numberRange.Min, numberRange.Max });
                }
            }
            return null;
        }

        #endregion

        #region Ease In/Out

        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author_one@studio.example")]
        [LanvalioMethodDoc("CreateSkeletalAnimation", "Gets the ease in value of the state")]
        [LanvalioReturnValueDoc("EaseCurve", "The ease curve")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        public EaseCurve GetEaseIn()
        {
            IsOperationValid();

            // The stored node is wrapped with direction "ease_in"; null is returned when no ease
            // in is set.
            if (m_locomotionListModule.EaseIn != null)
            {
                return new EaseCurve(m_locomotionListModule.EaseIn, "ease_in");
            }
            return null;
        }


        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author_one@studio.example")]
        [LanvalioMethodDoc("SetEaseOut", "Sets the ease in value of the state")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        public void SetEaseIn([LanvalioParameterDoc("easeCurve", "The ease in curve for the locomotion state")] EaseCurve easeCurve)
        {
            IsOperationValid();
            // Direction is overwritten with "ease_in" to match the slot, whatever the curve held
            // before, and then its node is stored; null clears the slot.
            if (easeCurve != null)
            {
                easeCurve.Data.Direction = "ease_in";
                m_locomotionListModule.EaseIn = easeCurve.Data.As<DomNode>();
            }
            else
            {
                m_locomotionListModule.EaseIn = null;
            }
        }

        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author_one@studio.example")]
        [LanvalioMethodDoc("CreateSkeletalAnimation", "Gets the ease out value of the state")]
        [LanvalioReturnValueDoc("EaseCurve", "The ease curve")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        public EaseCurve GetEaseOut()
        {
            IsOperationValid();

            // Mirrors GetEaseIn but reads the EaseOut slot and labels the wrapper "ease_out".
            if (m_locomotionListModule.EaseOut != null)
            {
                return new EaseCurve(m_locomotionListModule.EaseOut, "ease_out");
            }
            return null;
        }


        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author_one@studio.example")]
        [LanvalioMethodDoc("SetEaseOut", "Sets the ease out value of the state")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        public void SetEaseOut([LanvalioParameterDoc("easeCurve", "The ease out curve for the locomotion state")] EaseCurve easeCurve)
        {
            IsOperationValid();

            // Forces Direction to "ease_out" before storing the curve's node; null clears the ease
            // out slot.
            if (easeCurve != null)
            {
                easeCurve.Data.Direction = "ease_out";
                m_locomotionListModule.EaseOut = easeCurve.Data.As<DomNode>();
            }
            else
            {
                m_locomotionListModule.EaseOut = null;
            }
        }

        #endregion

        #region Outputs

        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author_one@studio.example")]
        [LanvalioMethodDoc("GetOutputs", "Gets a list of outputs within this locomotion state")]
        [LanvalioReturnValueDoc("List<Output>", "A list of outputs for this locomotion state")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        public List<Output> GetOutputs()
        {
            IsOperationValid();

            // Outputs are found through connections leaving OutputPin in the state's inner
            // circuit.
            var circuit = m_locomotionStateSubCircuit.GetSubCircuit();
            var connections = ConnectionListHelper.GetOutBoundConnectionsFor(m_locomotionListModule,
                LocomotionListModule.OutputPin, circuit.Connections);

            var outputs = new List<Output>();
            foreach (var connection in connections)
            {
                // Only OutputSubCircuit targets are wrapped; anything else on OutputPin is
                // ignored.
                if (connection.InputModule.Is<OutputSubCircuit>())
                {
                    outputs.Add(new Output(connection.InputModule.As<OutputSubCircuit>()));
                }
            }
            return outputs;
        }

        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author_one@studio.example")]
        [LanvalioMethodDoc("CreateTransition", "Create a new output for this locomotion state")]
        [LanvalioReturnValueDoc("Output", "A new output")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        public Output CreateOutput([LanvalioParameterDoc("name", "The name of the new output")] string name)
        {
            IsOperationValid();
            // Uses the same list module and OutputPin that GetOutputs reads, so the new output
            // appears in later GetOutputs results.
            return Output.Create(m_locomotionListModule, LocomotionListModule.OutputPin, name);
        }

        #endregion

        /// <summary>
        /// Inner list module set by the constructor; it holds the duration and ease nodes and the
        /// pins that locomotions, animations and outputs connect to.
        /// </summary>
        private LocomotionListModule m_locomotionListModule;
    }
}
