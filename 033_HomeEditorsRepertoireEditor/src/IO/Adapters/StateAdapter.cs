using System.Collections.Generic;
using System.Drawing;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;
using Home.Object;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.Runtime;

namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    /// <summary>
    /// Provides static methods to serialize StateSubCircuit to State and back again.
    /// </summary>
    public static class StateAdapter
    {
        #region Import

        /// <summary>
        /// Turns a State into a StateSubCircuit and adds it to SubCircuit
        /// </summary>
        /// <param name="state">State to convert</param>
        /// <param name="subCircuit">SubCircuit to add the StateSubCircuit to</param>
        /// <returns>StateSubCircuit representing the provided State</returns>
        public static StateSubCircuit Import(IObjectDef objectDef, State state, SubCircuit subCircuit)
        {
            // A fresh DOM node of the state sub-circuit type is created and adapted; the node owns
            // the data and the adapter is only a view onto it.
            StateSubCircuit stateSubCircuit = new DomNode(StateSubCircuit.Metadata.s_type).As<StateSubCircuit>();

            // The id goes through the shared namer so that two states with the same name still get
            // distinct ids, while the display name below keeps the name exactly as it was.
            stateSubCircuit.Id = UniqueNameHelper.Namer.Name(state.Name);
            stateSubCircuit.Name = state.Name;

            // The state is added to the parent before its inner sub-circuit is read, so the inner
            // circuit is looked up from a node that already sits in the document.
            subCircuit.Modules.Add(stateSubCircuit);
                
            // If there is no inner sub-circuit, nothing more is built and the returned state stays
            // empty apart from its id and name.
            SubCircuit stateSC = stateSubCircuit.GetSubCircuit();

            if (stateSC != null)
            {
                StateModule stateModule = stateSC.Root.As<StateModule>();

                if (stateModule != null)
                {
                    // One partition serves the whole layout of this state, so every module placed
                    // below gets a slot that does not overlap the others.
                    CircuitPartition partition = new CircuitPartition(
                        new Size(2000, 2000),
                        10,
                        20);

                    // The root module takes a slot from column 1, and its animations and output
                    // take slots from column 2, so the graph reads from left to right.
                    stateModule.Position = partition.Request(1);
                    
                    // When setting Position the module caches its boundingrectangle, so after any change (ie adding animations) 
                    // we need to call Synchronize to ensure the module size will match its DOM contents
                    stateModule.Synchronize();

                    stateModule.Name = state.Name;

                    // Ease in, ease out and duration are all optional; a null on the runtime side
                    // leaves the matching DOM property unset, and export relies on that same null
                    // test.
                    if (state.EaseIn != null)
                    {
                        stateModule.EaseIn = EaseInOutAdapter.Import(objectDef, state.EaseIn).As<DomNode>();
                    }

                    if (state.EaseOut != null)
                    {
                        stateModule.EaseOut = EaseInOutAdapter.Import(objectDef, state.EaseOut).As<DomNode>();
                    }

                    if (state.Duration != null)
                    {
                        stateModule.Duration = ValueAdapter.Import(objectDef, state.Duration.Value).As<DomNode>();
                    }

                    foreach (Animation animation in state.Animations)
                    {
                        ModuleType animationSubCircuit = null;
                        ElementType.Pin animationOutputPin = null;

                        // An animation that fails to produce both a module and an output pin is
                        // skipped without a word, so the imported state can hold fewer animations
                        // than the runtime state.
                        AnimationAdapter.Import(objectDef, animation, out animationSubCircuit, out animationOutputPin);
                        if (animationSubCircuit != null && animationOutputPin != null)
                        {
                            // Every animation asks for its own slot in column 2, so they stack in
                            // the order of the runtime list; export later sorts by vertical
                            // position, which keeps that order on a round trip.
                            animationSubCircuit.Position = partition.Request(2);

                            // When setting Position the module caches its boundingrectangle, so after any change (ie adding animations) 
                            // we need to call Synchronize to ensure the module size will match its DOM contents
                            animationSubCircuit.Synchronize();

                            stateSC.Modules.Add(animationSubCircuit);

                            stateSC.Connections.Add(stateModule.Connect(StateModule.AnimationPin, animationSubCircuit, animationOutputPin));
                        }
                    }

                    if (state.Output != null)
                    {
                        // The output sub-circuit is handed the parent subCircuit, not stateSC;
                        // only its connection is added to stateSC here.
                        OutputSubCircuit outputSubCircuit = OutputAdapter.Import(objectDef, state.Output, subCircuit);

                        outputSubCircuit.Position = partition.Request(2);

                        // When setting Position the module caches its boundingrectangle, so after any change (ie adding animations) 
                        // we need to call Synchronize to ensure the module size will match its DOM contents
                        outputSubCircuit.Synchronize();

                        stateSC.Connections.Add(stateModule.Connect(StateModule.OutputPin, outputSubCircuit, OutputSubCircuit.InputPin));
                    }
                }
            }
            
            return stateSubCircuit;
        }

        /// <summary>
        /// Turns a StateModule into a State
        /// </summary>
        /// <param name="stateModule">StateModule to adapt</param>
        /// <returns>State representing the provide StateModule</returns>
        private static State AdaptState(StateModule stateModule)
        {
            // Only the scalar fields are copied here; animations and output come from the
            // connections and are added by Export.
            State state = new State();

            state.Name = stateModule.Name;

            if (stateModule.EaseIn != null)
            {
                state.EaseIn = EaseInOutAdapter.Export(stateModule.EaseIn.As<EaseInOutType>());
            }

            if (stateModule.EaseOut != null)
            {
                state.EaseOut = EaseInOutAdapter.Export(stateModule.EaseOut.As<EaseInOutType>());
            }

            if (stateModule.Duration != null)
            {
                // The runtime duration is a wrapper object, so it is created before its Value is
                // set.
                state.Duration = new Runtime.Duration();
                state.Duration.Value = ValueAdapter.Export(stateModule.Duration.As<RepertoireValueType>());
            }

            return state;
        }

        #endregion

        #region Export

        /// <summary>
        /// Converts the provided StateSubCircuit to a State and adds it to the Repertoire's list of States
        /// </summary>
        /// <param name="stateSubCircuit">StateSubCircuit to serialize</param>
        /// <returns>State represent the StateSubCircuit</returns>
        public static State Export(StateSubCircuit stateSubCircuit)
        {
            SubCircuit stateSC = stateSubCircuit.GetSubCircuit();
            // Stays null when there is no inner sub-circuit, so callers must be ready for a null
            // State.
            State s = null;

            if (stateSC != null)
            {
                StateModule stateModule = stateSC.Root.As<StateModule>();

                s = AdaptState(stateModule);

                // Connections are sorted by the vertical position of the module they feed, so the
                // order of animations in the runtime file follows their layout on the canvas and
                // not the order in which they were added.
                IList<Connection> sortedConnections = ConnectionListHelper.SortByInBoundModuleVerticalPosition(stateSC.Connections);

                foreach (Connection connection in sortedConnections)
                {
                    // Modules are matched by Id and not by reference, which ties this test to ids
                    // being unique within the circuit.
                    if (connection.OutputModule.Id == stateModule.Id && connection.OutputPin == StateModule.OutputPin)
                    {
                        // connecting to a subcircuit so grab the root module
                        OutputSubCircuit outputModule = connection.InputModule.As<OutputSubCircuit>();

                        // Only one output is kept; if several output connections exist, the last
                        // one in sorted order wins.
                        s.Output = OutputAdapter.Export(outputModule);
                    }

                    if (connection.OutputModule.Id == stateModule.Id && connection.OutputPin == StateModule.AnimationPin)
                    {
                        // no need to unwrap sub circuit since we are connecting to the 'root' module
                        s.Animations.Add(AnimationAdapter.Export(connection.InputModule)); 
                    }
                }
            }

            return s;
        }

        #endregion
    }
}
