/*
 * Wraps a state sub-circuit in the repertoire editor's DOM graph so Python scripts can read and
 * change it. Create builds a new StateSubCircuit next to an existing module in that module's
 * parent circuit and wires the module's pin to the state's InPin. An instance keeps the
 * sub-circuit and the StateModule inside it. Animations and outputs are found by following
 * outbound connections from the StateModule's pins inside the sub-circuit's own circuit. The
 * condition is found through the inbound connection on InPin in the parent circuit, and duration
 * and ease values are DOM nodes stored on the StateModule. Every public member calls
 * IsOperationValid before doing anything else.
 */
using System;
using System.Collections.Generic;
using IronPython.Runtime;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.Animation;
using Belravel.Atf.Dom;
using Pin = Home.Editors.RepertoireEditor.ElementType.Pin;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Modules.Animation;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using static Home.Editors.RepertoireEditor.Schema;
using Home.Scripting.Attributes;
using LanvalioApi.Core.Collections;
using LanvalioApi.RepertoireEditor.Animation;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules;
using LanvalioApi.RepertoireEditor.Conditions;
using LanvalioApi.RepertoireEditor.Outputs;

namespace LanvalioApi.RepertoireEditor
{
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LANVALIOLibrary("Repertoire")]
    [LanvalioExampleAttribute("Resources/Examples/state_example.py")]
    [LanvalioVersion("1.65")]
    [LanvalioAuthor("author@studio.example")]
    [LanvalioClassDoc("State", "A state can be part of a behaviour or an action")]
    public class State : BaseModule
    {
        /// <summary>
        /// The wrapped sub-circuit node. It sits in a parent circuit, where its inbound connection
        /// links it to a condition, behaviour or action, and it owns an inner circuit holding the
        /// state module and its animation and output connections.
        /// </summary>
        private StateSubCircuit m_stateSubCircuit;
        /// <summary>
        /// Read once in the constructor. Its AnimationPin and OutputPin are the starting points for
        /// every animation and output lookup, and its Duration, EaseIn and EaseOut properties hold
        /// the values this class gets and sets.
        /// </summary>
        private StateModule m_stateModule;

        /// <summary>
        /// Wraps an existing sub-circuit without changing the graph. Only the state module is
        /// looked up here.
        /// </summary>
        internal State( StateSubCircuit module )
            : base( module )
        {
            m_stateSubCircuit = module;
            m_stateModule = m_stateSubCircuit.GetStateModule();
        }

        /// <summary>
        /// Adds a new state to the graph beside the given module and returns its wrapper. The
        /// module's DOM parent must be a Circuit. The Id comes from UniqueNameHelper.Namer applied
        /// to the name, while Name keeps the text as given.
        /// </summary>
        internal static State Create( Module module, Pin pin, string name )
        {
            // Null or empty names are rejected before any node is created, so a failed call leaves
            // the graph untouched.
            if ( string.IsNullOrEmpty( name ) )
            {
                throw new Exception( "Name value must not be empty" );
            }

            // The new state goes into the same circuit as the module it is attached to, so both
            // ends of the connection live in one Connections list.
            Circuit activeCircuit = module.DomNode.Parent.As<Circuit>();

            DomNode subCircuitNode = new DomNode( StateSubCircuit.Metadata.s_type );
            StateSubCircuit subCircuit = subCircuitNode.As<StateSubCircuit>();

            subCircuit.Id = UniqueNameHelper.Namer.Name( name );
            subCircuit.Name = name;

            // The sub-circuit is added to the circuit before the connection that refers to it is
            // created and added.
            activeCircuit.Modules.Add( subCircuit );

            DomNode connectionNode = new DomNode( connectionType.Type );
            Connection connection = connectionNode.As<Connection>();

            connection.OutputModule = module;
            // The pin arrives in its general type and is cast to the editor pin type that the
            // connection's OutputPin expects.
            connection.OutputPin = (Pin)pin;

            connection.InputModule = subCircuit;
            connection.InputPin = StateSubCircuit.InPin;

            activeCircuit.Connections.Add( connection );

            // Called only after the module and its connection are both in the circuit.
            subCircuit.Synchronize();

            return new State( subCircuit );
        }

        [LanvalioAccess( LanvalioAccessType.Public)]
        [LanvalioMethodDoc( "GetCondition", "Returns the condition of this State")]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author@studio.example")]
        [return: LanvalioReturnValueDoc( "Condition", "The associated condition for this State" )]
        public Condition GetCondition()
        {
            // Looks in the parent circuit for the inbound connection on InPin. A Condition is
            // returned only when that connection comes from a ConditionSubCircuit. If nothing is
            // connected, or the state is fed directly by a behaviour or action, the result is
            // null.
            IsOperationValid();

            Circuit activeCircuit = m_stateSubCircuit.DomNode.Parent.As<Circuit>();
            Connection connection = ConnectionListHelper.GetInBoundConnectionFor( m_stateSubCircuit, StateSubCircuit.InPin, activeCircuit.Connections );
            
            if ( connection != null )
            {
                if ( connection.OutputModule.Is<ConditionSubCircuit>() )
                {
                    ConditionSubCircuit subCircuit = connection.OutputModule.As<ConditionSubCircuit>();
                    return new Condition( subCircuit );
                }
            }

            return null;
        }

        [LanvalioAccess( LanvalioAccessType.Public)]
        [LanvalioMethodDoc( "CreateCondition", "Creates and associates a condition with this State")]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author@studio.example")]
        [return: LanvalioReturnValueDoc( "Condition", "The associated condition for this State" )]
        public Condition CreateCondition( [LanvalioParameterDoc("name", "The name of the new condition module")] string name )
        {
            IsOperationValid();

            // A state can have at most one condition, so asking for a second one throws instead of
            // adding a duplicate.
            if ( this.GetCondition() != null )
            {
                throw new Exception( Condition.s_conditionAlreadyExists );
            }

            Circuit activeCircuit = m_stateSubCircuit.DomNode.Parent.As<Circuit>();
            // With no condition present, the inbound connection is expected to come straight from
            // a BehaviourModule or an ActionModule. That is the connection Create builds.
            Connection connection = ConnectionListHelper.GetInBoundConnectionFor( m_stateSubCircuit, StateSubCircuit.InPin, activeCircuit.Connections );

            if ( connection != null )
            {
                if ( connection.OutputModule.Is<BehaviourModule>() )
                {
                    BehaviourModule module = connection.OutputModule.As<BehaviourModule>();
                    // The direct link is removed first. Condition.Create then receives the former
                    // source module and this state's sub-circuit.
                    connection.DomNode.RemoveFromParent();

                    return Condition.Create( name, activeCircuit, module, m_stateSubCircuit );
                }
                else if ( connection.OutputModule.Is<ActionModule>() )
                {
                    ActionModule module = connection.OutputModule.As<ActionModule>();
                    connection.DomNode.RemoveFromParent();

                    return Condition.Create( name, activeCircuit, module, m_stateSubCircuit );
                }
            }

            // Reached when nothing feeds InPin or the source is some other module type. The graph
            // is left unchanged and the result is null.
            return null;
        }

        [LanvalioAccess( LanvalioAccessType.Public)]
        [LanvalioMethodDoc( "GetSkeletalAnimations", "Gets a list of skeletal animations within this state" )]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author@studio.example")]
        [return: LanvalioReturnValueDoc( "List<SkeletalAnimation>", "A list of skeletal animations for this state" )]
        public List<SkeletalAnimation> GetSkeletalAnimations()
        {
            IsOperationValid();

            // Searches the state's inner circuit, not the parent, for connections leaving
            // AnimationPin. Blend tree animations hang off the same pin, so only
            // SkeletalAnimationModule targets are kept. New wrappers are built on every call, and
            // the list is empty when nothing matches.
            Circuit circuit = m_stateSubCircuit.GetSubCircuit();
            IList<Connection> outboundConnections = ConnectionListHelper.GetOutBoundConnectionsFor( m_stateModule, StateModule.AnimationPin, circuit.Connections );
            List<SkeletalAnimation> animations = new List<SkeletalAnimation>();

            foreach ( Connection connection in outboundConnections )
            {
                if ( connection.InputModule.Is<SkeletalAnimationModule>() )
                {
                    animations.Add( new SkeletalAnimation( connection.InputModule.As<SkeletalAnimationModule>() ) );
                }
            }

            return animations;
        }

        /// <summary>
        /// A dictionary of skeletal animations
        /// </summary>
        [LanvalioAccess( LanvalioAccessType.Public)]
        [LanvalioVersion("1.70")]
        [LanvalioPropertyDoc( "SkeletalAnimations", "A dictionary of names to skeletal animation")]
        public LanvalioDictionary<string, SkeletalAnimation> SkeletalAnimations
        {
            get
            {
                // A new dictionary is built on each read. If two animations share a name, the one
                // later in connection order overwrites the earlier one. For example, two
                // animations named "Run" give a single "Run" entry.
                LanvalioDictionary<string, SkeletalAnimation> dictionary = new LanvalioDictionary<string, SkeletalAnimation>();

                foreach ( SkeletalAnimation animation in this.GetSkeletalAnimations() )
                {
                    dictionary[animation.Name] = animation;
                }

                return dictionary;
            }
        }

        [LanvalioAccess( LanvalioAccessType.Public)]
        [LanvalioMethodDoc( "CreateSkeletalAnimation", "Creates a new skeletal animation for this state" )]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author@studio.example")]
        [return: LanvalioReturnValueDoc( "SkeletalAnimation", "A new skeletal animation within this state" )]
        public SkeletalAnimation CreateSkeletalAnimation([LanvalioParameterDoc("name","The name of the new skeletal animation")] string name )
        {
            IsOperationValid();
            // The new animation is attached through the same StateModule and AnimationPin that
            // GetSkeletalAnimations reads from, so it shows up in later lookups.
            return Animation.SkeletalAnimation.Create( m_stateModule, StateModule.AnimationPin, name );
        }

        [LanvalioAccess( LanvalioAccessType.Public)]
        [LanvalioMethodDoc( "GetBlendTreeAnimations", "Gets a list of blend tree animations within this state" )]
        [LanvalioVersion("1.70")]
        [LanvalioAuthor("author@studio.example")]
        [return: LanvalioReturnValueDoc( "List<BlendTreeAnimation>", "A list of blend tree animations for this state" )]
        public List<BlendTreeAnimation> GetBlendTreeAnimations()
        {
            IsOperationValid();

            // Same walk as GetSkeletalAnimations over AnimationPin, but only
            // BlendTreeAnimationModule targets are kept, so the two lists never share an entry.
            Circuit circuit = m_stateSubCircuit.GetSubCircuit();
            IList<Connection> outboundConnections = ConnectionListHelper.GetOutBoundConnectionsFor( m_stateModule, StateModule.AnimationPin, circuit.Connections );
            List<BlendTreeAnimation> animations = new List<BlendTreeAnimation>();

            foreach ( Connection connection in outboundConnections )
            {
                if ( connection.InputModule.Is<BlendTreeAnimationModule>() )
                {
                    animations.Add( new BlendTreeAnimation( connection.InputModule.As<BlendTreeAnimationModule>() ) );
                }
            }

            return animations;
        }

        /// <summary>
        /// A dictionary of blend tree animations
        /// </summary>
        [LanvalioAccess( LanvalioAccessType.Public)]
        [LanvalioVersion("1.70")]
        [LanvalioPropertyDoc( "BlendTreeAnimations", "A dictionary of names to blend tree animation" )]
        public LanvalioDictionary<string, BlendTreeAnimation> BlendTreeAnimations
        {
            get
            {
                // Rebuilt on each read. When names repeat, the last animation in connection order
                // wins.
                LanvalioDictionary<string, BlendTreeAnimation> dictionary = new LanvalioDictionary<string, BlendTreeAnimation>();

                foreach ( BlendTreeAnimation animation in this.GetBlendTreeAnimations() )
                {
                    dictionary[animation.Name] = animation;
                }

                return dictionary;
            }
        }

        [LanvalioAccess( LanvalioAccessType.Public)]
        [LanvalioMethodDoc( "CreateBlendTreeAnimation", "Creates a new blend tree animation for this state" )]
        [LanvalioVersion("1.70")]
        [LanvalioAuthor("author@studio.example")]
        [return: LanvalioReturnValueDoc( "BlendTreeAnimation", "A new blend tree animation" )]
        public BlendTreeAnimation CreateBlendTreeAnimation([LanvalioParameterDoc("name","The name of the new skeletal animation")] string name )
        {
            IsOperationValid();
            // Blend trees attach through AnimationPin, the same pin used for skeletal animations.
            return BlendTreeAnimation.Create( m_stateModule, StateModule.AnimationPin, name );
        }

        [LanvalioAccess( LanvalioAccessType.Public)]
        [LanvalioMethodDoc( "GetOutputs", "Gets a list of outputs within this locomotion state" )]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author@studio.example")]
        [return: LanvalioReturnValueDoc( "List<Output>", "A list of outputs for this locomotion state" )]
        public List<Output> GetOutputs()
        {
            IsOperationValid();

            // Outputs come from OutputPin in the inner circuit. Only OutputSubCircuit targets
            // become Output wrappers.
            Circuit circuit = m_stateSubCircuit.GetSubCircuit();
            IList<Connection> outboundConnections = ConnectionListHelper.GetOutBoundConnectionsFor( m_stateModule, StateModule.OutputPin, circuit.Connections );
            List<Output> outputs = new List<Output>();

            foreach ( Connection connection in outboundConnections )
            {
                if ( connection.InputModule.Is<OutputSubCircuit>() )
                {
                    outputs.Add( new Output( connection.InputModule.As<OutputSubCircuit>() ) );
                }
            }

            return outputs;
        }

        [LanvalioAccess( LanvalioAccessType.Public)]
        [LanvalioMethodDoc( "CreateTransition", "Create a new output for this locomotion state" )]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author@studio.example")]
        [return: LanvalioReturnValueDoc( "Output", "A new output" )]
        public Output CreateOutput([LanvalioParameterDoc("name", "The name of the new output")] string name )
        {
            IsOperationValid();
            // The output is attached through the same StateModule and OutputPin that GetOutputs
            // reads from.
            return Output.Create( m_stateModule, StateModule.OutputPin, name );
        }

        /// <summary>
        /// Sets the duration of the state
        /// Possible value types: (int, float, tuple float)
        /// </summary>
        [LanvalioAccess( LanvalioAccessType.Public)]
        [LanvalioMethodDoc( "SetDuration", "Sets the duration of the state" )]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author@studio.example")]
        [LanvalioRemark(RemarkSeverity.Info, "Posible value types are int, float and float tuple")]
        public void SetDuration( [LanvalioParameterDoc("duration", "The duration the action shall play for")] object duration )
        {
            // Accepts null, a single number or a two-item tuple. Null clears the duration. A
            // float, double or int is stored as one single-precision value, so 2 becomes 2.0f and
            // a double such as 0.1 is rounded to the nearest float. Any other value type ends in
            // an exception.
            IsOperationValid();

            if ( duration != null )
            {
                if ( duration is float || duration is double || duration is int )
                {
                    NumberValueType pythonNumber = new DomNode( numberValueType.Type ).As<NumberValueType>();
                    pythonNumber.Value = Convert.ToSingle( duration );

                    m_stateModule.Duration = pythonNumber.DomNode;
                    return;
                }
                else if ( duration is PythonTuple )
                {
                    PythonTuple tuple = duration as PythonTuple;

                    if ( tuple.Count == 2 )
                    {
                        // Both items go through Convert.ToSingle, so anything it accepts works,
                        // numeric strings included. Items it cannot convert throw from Convert
                        // itself.
                        float minimum = Convert.ToSingle( tuple[0] );
                        float maximum = Convert.ToSingle( tuple[1] );

                        // The range must be strictly increasing: (0.5, 2) stores Min 0.5 and Max
                        // 2.0, while (2, 2) and (3, 1) both throw.
                        if ( minimum >= maximum )
                        {
                            throw new Exception( "Tuple range max must be greater than min, provide args in order (min,max)" );
                        }

                        NumberRangeValueType pythonTuple = new DomNode( numberRangeValueType.Type ).As<NumberRangeValueType>();
                        pythonTuple.Min = minimum;
                        pythonTuple.Max = maximum;

                        m_stateModule.Duration = pythonTuple.DomNode;
                        return;
                    }
                }

                // Reached for unsupported value types and for tuples whose length is not 2, such
                // as (1, 2, 3).
                throw new Exception( "Invalid duration parameter type, supported types are float and float tuple" );
            }

            // Only a null argument gets here. It removes the stored duration node.
            m_stateModule.Duration = null;
        }

        /// <summary>
        /// Gets the duration of the state
        /// </summary>
        [LanvalioAccess( LanvalioAccessType.Public)]
        [LanvalioVersion("1.65")]
        [LanvalioMethodDoc( "GetDuration", "Gets the duration of the state" )]
        [LanvalioAuthor("author@studio.example")]
        [LanvalioRemark(RemarkSeverity.Info, "Posible return types are float and float tuple")]
        [return: LanvalioReturnValueDoc( "object", "The duration of this State" )]
        public object GetDuration()
        {
            IsOperationValid();

            // Reverses SetDuration. A single value comes back as a float, and a range comes back
            // as a PythonTuple (min, max). If the duration is unset, or the stored node is neither
            // type, the result is null.
            if ( m_stateModule.Duration != null )
            {
                if ( m_stateModule.Duration.Is<NumberValueType>() )
                {
                    NumberValueType num = m_stateModule.Duration.As<NumberValueType>();
                    return num.Value;
                }
                else if ( m_stateModule.Duration.Is<NumberRangeValueType>() )
                {
                    NumberRangeValueType tuple = m_stateModule.Duration.As<NumberRangeValueType>();
                    float[] floatTuple = new float[2];
                    floatTuple[0] = tuple.Min;
                    floatTuple[1] = tuple.Max;

                    return new PythonTuple( floatTuple );
                }
            }

            return null;
        }

        [LanvalioAccess( LanvalioAccessType.Public)]
        [LanvalioMethodDoc( "CreateSkeletalAnimation", "Gets the ease in value of the state" )]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author@studio.example")]
        [return: LanvalioReturnValueDoc( "EaseCurve", "The ease in curve" )]
        public EaseCurve GetEaseIn()
        {
            IsOperationValid();

            // Builds a new EaseCurve around the stored node, labelled "ease_in". Returns null when
            // no ease-in is set.
            if ( m_stateModule.EaseIn != null )
            {
                return new EaseCurve( m_stateModule.EaseIn, "ease_in" );
            }

            return null;
        }

        [LanvalioAccess( LanvalioAccessType.Public)]
        [LanvalioMethodDoc( "SetEaseOut", "Sets the ease in value of the state" )]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author@studio.example")]
        public void SetEaseIn( [LanvalioParameterDoc("easeCurve", "The ease in curve")] EaseCurve easeCurve )
        {
            IsOperationValid();

            if ( easeCurve != null )
            {
                // The direction is written onto the passed curve's data before its node is stored,
                // so the curve is tagged ease-in whatever it held before. Passing null clears the
                // ease-in.
                easeCurve.Data.Direction = "ease_in";
                m_stateModule.EaseIn = easeCurve.Data.As<DomNode>();
            }
            else
            {
                m_stateModule.EaseIn = null;
            }
        }

        [LanvalioAccess( LanvalioAccessType.Public)]
        [LanvalioMethodDoc( "CreateSkeletalAnimation", "Gets the ease out value of the state" )]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author@studio.example")]
        [return: LanvalioReturnValueDoc( "EaseCurve", "The ease curve" )]
        public EaseCurve GetEaseOut()
        {
            IsOperationValid();

            // Mirrors GetEaseIn for the ease-out node, labelled "ease_out".
            if ( m_stateModule.EaseOut != null )
            {
                return new EaseCurve( m_stateModule.EaseOut, "ease_out" );
            }

            return null;
        }

        [LanvalioAccess( LanvalioAccessType.Public)]
        [LanvalioMethodDoc( "SetEaseOut", "Sets the ease out value of the state" )]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("author@studio.example")]
        public void SetEaseOut( [LanvalioParameterDoc("easeCurve", "The ease out curve")] EaseCurve easeCurve )
        {
            IsOperationValid();

            if ( easeCurve != null )
            {
                // Tags the curve's data "ease_out" before storing its node. Passing null clears
                // the ease-out.
                easeCurve.Data.Direction = "ease_out";
                m_stateModule.EaseOut = easeCurve.Data.As<DomNode>();
            }
            else
            {
                m_stateModule.EaseOut = null;
            }
        }
    }
}
