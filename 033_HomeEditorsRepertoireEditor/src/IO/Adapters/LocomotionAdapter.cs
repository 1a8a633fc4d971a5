/*
 * Converts between a runtime locomotion State and the editor's locomotion state sub-circuit.
 * Import adds a LocomotionStateSubCircuit to the parent and fills its inner sub-circuit. The root
 * list module takes the state's name, easing and duration. Each animation, each locomotion (with a
 * skeletal animation module when it has a resource) and the output become modules wired from a
 * specific list-module pin, placed by a CircuitPartition. Export runs the other way: AdaptState
 * copies name, easing and duration, then each connection leaving the list module is sorted by its
 * source pin to rebuild output, animations and locomotions. Because of this, a module only reaches
 * the exported State when it is connected from the expected list-module pin.
 */
using System;
using System.Linq;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Modules.Animation;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.Animation;
using Home.Object;

namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    public static class LocomotionAdapter
    {
        /// <summary>
        /// Import a locomotion state
        /// </summary>
        /// <param name="objectDef">The object def to load from</param>
        /// <param name="state">The state to import</param>
        /// <param name="parentSubCircuit">The parent sub-circuit</param>
        /// <returns>The locomotion state sub-circuit</returns>
        public static LocomotionStateSubCircuit Import(IObjectDef objectDef, State state, SubCircuit parentSubCircuit)
        {
            LocomotionStateSubCircuit locomotionState = new DomNode(LocomotionStateSubCircuit.Metadata.s_type).As<LocomotionStateSubCircuit>();
            locomotionState.Id = Helpers.UniqueNameHelper.Namer.Name(state.Name);
            locomotionState.Name = state.Name;
            parentSubCircuit.Modules.Add(locomotionState);

            SubCircuit locomotionStateSubCircuit = locomotionState.GetSubCircuit();

            if (locomotionStateSubCircuit != null)
            {
                LocomotionListModule locomotionListModule = locomotionStateSubCircuit.Root.As<LocomotionListModule>();

                if (locomotionListModule != null)
                {
                    // One partition is shared by every module placed below; the list module
                    // requests index 1, modules wired straight to it request 2, and resource
                    // modules chained from a locomotion request 3.
                    CircuitPartition circuitPartition = new CircuitPartition(new System.Drawing.Size(2000, 2000), 10, 20);

                    locomotionListModule.Position = circuitPartition.Request(1);
                    locomotionListModule.Synchronize();
                    locomotionListModule.Name = state.Name;

                    if (state.EaseIn != null)
                    {
                        // The adapters return schema wrappers, and the list module stores the
                        // underlying DomNode, which is what AdaptState adapts back to
                        // EaseInOutType or RepertoireValueType on export.
                        locomotionListModule.EaseIn = EaseInOutAdapter.Import(objectDef, state.EaseIn).As<DomNode>();
                    }

                    if (state.EaseOut != null)
                    {
                        locomotionListModule.EaseOut = EaseInOutAdapter.Import(objectDef, state.EaseOut).As<DomNode>();
                    }

                    if (state.Duration != null)
                    {
                        locomotionListModule.Duration = ValueAdapter.Import(objectDef, state.Duration.Value).As<DomNode>();
                    }

                    // Animations
                    foreach (Animation animation in state.Animations)
                    {
                        ModuleType importedModule = null;
                        ElementType.Pin srcPin = null;

                        // An animation for which the adapter yields no module or no source pin is
                        // dropped without a module or connection.
                        AnimationAdapter.Import(objectDef, animation, out importedModule, out srcPin);
                        if (importedModule != null && srcPin != null)
                        {
                            importedModule.Position = circuitPartition.Request(2);
                            importedModule.Synchronize();
                            locomotionStateSubCircuit.Modules.Add(importedModule);
                            // Wires the list module's AnimationPin to the pin chosen by the
                            // animation adapter, which is the link Export follows to find
                            // animations.
                            locomotionStateSubCircuit.Connections.Add(
                                locomotionListModule.Connect(
                                    LocomotionListModule.AnimationPin,
                                    importedModule,
                                    srcPin
                                )
                            );
                        }
                    }

                    // Locomotions
                    foreach (Runtime.Locomotion locomotion in state.Locomotions)
                    {
                        // Name and Id come from the resource string; Speed and Threshold are
                        // copied as they are.
                        LocomotionModule locomotionModule = new DomNode(LocomotionModule.Metadata.s_type).As<LocomotionModule>();
                        locomotionModule.Name = locomotion.Resource;
                        locomotionModule.Id = Helpers.UniqueNameHelper.Namer.Name(locomotion.Resource);
                        locomotionModule.Speed = locomotion.Speed;
                        locomotionModule.Threshold = locomotion.Threshold;
                        locomotionModule.Position = circuitPartition.Request(2);
                        locomotionModule.Synchronize();

                        locomotionStateSubCircuit.Modules.Add(locomotionModule);
                        locomotionStateSubCircuit.Connections.Add(
                                locomotionListModule.Connect(
                                    LocomotionListModule.OutPin,
                                    locomotionModule,
                                    LocomotionModule.InPin
                                )
                            );

                        // Create the resource chain if the resource is set
                        if (!String.IsNullOrEmpty(locomotion.Resource))
                        {
                            SkeletalAnimationModule animationModule = new DomNode(SkeletalAnimationModule.Metadata.s_type).As<SkeletalAnimationModule>();
                            animationModule.Id = Helpers.UniqueNameHelper.Namer.Name(locomotion.Resource);
                            animationModule.Name = locomotion.Resource;
                            animationModule.Resource = locomotion.Resource;
                            animationModule.Position = circuitPartition.Request(3);
                            animationModule.Synchronize();

                            locomotionStateSubCircuit.Modules.Add(animationModule);
                            locomotionStateSubCircuit.Connections.Add(
                                locomotionModule.Connect(
                                    LocomotionModule.OutPin,
                                    animationModule,
                                    SkeletalAnimationModule.InputPin
                                )
                            );
                        }
                    }

                    // Output
                    if (state.Output != null)
                    {
                        // Unlike the modules above, the output module is not added to Modules
                        // here; it is only positioned, synchronised and wired from OutputPin.
                        OutputSubCircuit outputModule = OutputAdapter.Import(objectDef, state.Output, locomotionStateSubCircuit);
                        outputModule.Position = circuitPartition.Request(2);
                        outputModule.Synchronize();
                        locomotionStateSubCircuit.Connections.Add(
                                locomotionListModule.Connect(
                                    LocomotionListModule.OutputPin,
                                    outputModule,
                                    OutputSubCircuit.InputPin
                                )
                            );
                    }
                }
            }

            return locomotionState;
        }

        #region Adapt methods

        /// <summary>
        /// Copies only the name, easing and duration; animations, locomotions and output are added
        /// by Export from the connections.
        /// </summary>
        private static State AdaptState(LocomotionListModule locomotionListModule)
        {
            State state = new State();
            state.Name = locomotionListModule.Name;

            if (locomotionListModule.EaseIn != null)
            {
                state.EaseIn = EaseInOutAdapter.Export(locomotionListModule.EaseIn.As<Repertoire.SchemaTypes.EaseInOutType>());
            }

            if (locomotionListModule.EaseOut != null)
            {
                state.EaseOut = EaseInOutAdapter.Export(locomotionListModule.EaseOut.As<Repertoire.SchemaTypes.EaseInOutType>());
            }

            if (locomotionListModule.Duration != null)
            {
                // Duration is a wrapper object, so it is created before its Value is assigned.
                state.Duration = new Duration();
                state.Duration.Value = ValueAdapter.Export(locomotionListModule.Duration.As<Repertoire.SchemaTypes.RepertoireValueType>());
            }

            return state;
        }

        #endregion

        /// <summary>
        /// Method to take the locomotion state sub-circuit and output a runtime state object
        /// </summary>
        /// <param name="locomotionStateSubCircuit"></param>
        /// <returns></returns>
        public static State Export(LocomotionStateSubCircuit locomotionStateSubCircuit)
        {
            // Returns null when the state module has no inner sub-circuit.
            SubCircuit secondLevelSubCircuit = locomotionStateSubCircuit.GetSubCircuit();
            State state = null;

            if (secondLevelSubCircuit != null)
            {
                LocomotionListModule listModule = secondLevelSubCircuit.Root.As<LocomotionListModule>();

                state = AdaptState(listModule);

                Locomotion locomotion = null;
                OutputSubCircuit outputModule = null;

                // Each connection is tested against all three list-module pins, so exported list
                // order follows the order of the Connections collection, and with several
                // OutputPin connections the last one sets state.Output.
                foreach (Connection connection in secondLevelSubCircuit.Connections)
                {
                    if (connection.OutputModule.Id == listModule.Id &&
                        connection.OutputPin == LocomotionListModule.OutputPin)
                    {
                        outputModule = connection.InputModule.As<OutputSubCircuit>();
                        state.Output = OutputAdapter.Export(outputModule);
                    }

                    if (connection.OutputModule.Id == listModule.Id &&
                        connection.OutputPin == LocomotionListModule.AnimationPin)
                    {
                        state.Animations.Add(AnimationAdapter.Export(connection.InputModule));
                    }

                    // Locomotion data comes only from Speed and Threshold; the module's Name is
                    // not read back, and Resource comes from the chained module.
                    if (connection.OutputModule.Id == listModule.Id &&
                        connection.OutputPin == LocomotionListModule.OutPin)
                    {
                        LocomotionModule locomotionModule = connection.InputModule.As<LocomotionModule>();
                        locomotion = new Locomotion(); ;

                        locomotion.Speed = locomotionModule.Speed;
                        locomotion.Threshold = locomotionModule.Threshold;
                        state.Locomotions.Add(locomotion);

                        // A locomotion module with no outbound connection leaves the resource
                        // unset.
                        Connection animationResourceConnection = Helpers.ConnectionListHelper.GetOutBoundConnectionFor(
                            locomotionModule,
                            LocomotionModule.OutPin,
                            secondLevelSubCircuit.Connections
                        );

                        // A skeletal module supplies Resource; a blend-tree module supplies
                        // BlendTreeResource and sets IsBlendTreeResource; a connection to any
                        // other module type leaves Resource unset.
                        if (animationResourceConnection != null && animationResourceConnection.InputModule.Is<SkeletalAnimationModule>())
                        {
                            SkeletalAnimationModule skeletalAnimationModule = animationResourceConnection.InputModule.As<SkeletalAnimationModule>();
                            locomotion.Resource = skeletalAnimationModule.Resource;
                        }

                        if (animationResourceConnection != null && animationResourceConnection.InputModule.Is<BlendTreeAnimationModule>())
                        {
                            BlendTreeAnimationModule blendTreeAnimationModule = animationResourceConnection.InputModule.As<BlendTreeAnimationModule>();
                            locomotion.IsBlendTreeResource = true;
                            locomotion.Resource = blendTreeAnimationModule.BlendTreeResource;
                        }
                    }
                }
            }

            return state;
        }
    }
}
