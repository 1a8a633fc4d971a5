using System.Collections.Generic;
using System.Drawing;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;
using Home.Object;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.Runtime;

namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    /// <summary>
    /// Provides static methods to serialize TransitionSubCircuit to Transition and back again.
    /// </summary>
    public static class TransitionAdapter
    {
        #region Import

        /// <summary>
        /// Turns a Transition into a TransitionSubCircuit and adds it to provided Circuit
        /// </summary>
        /// <param name="transition">Transition to convert</param>
        /// <param name="circuit">Circuit to add the TransitionSubCircuit to</param>
        /// <returns>TransitionSubCircuit representing the provided Transition</returns>
        public static TransitionSubCircuit Import(IObjectDef objectDef, Transition transition, Circuit circuit)
        {
            // The node type is read from DomNodeType here, while StateAdapter reads
            // Metadata.s_type.
            TransitionSubCircuit transitionSubCircuit = new DomNode(TransitionSubCircuit.DomNodeType).As<TransitionSubCircuit>();

            // The name follows the form "From to To", so a transition from Idle to Walk is named
            // "Idle to Walk"; the namer then gives it a unique id, because the same pair may occur
            // more than once.
            transitionSubCircuit.Name = string.Format("{0} to {1}", transition.From, transition.To);
            transitionSubCircuit.Id = UniqueNameHelper.Namer.Name(transitionSubCircuit.Name);

            // The module is added to the circuit before its inner sub-circuit is read, the same
            // order StateAdapter uses.
            circuit.Modules.Add(transitionSubCircuit);

            SubCircuit transitionSC = transitionSubCircuit.GetSubCircuit();

            if (transitionSC != null)
            {
                CircuitPartition partition = new CircuitPartition(
                    new Size(2000, 2000),
                    10,
                    20);

                TransitionModule transitionModule = transitionSC.Root.As<TransitionModule>();

                if (transitionModule != null)
                {
                    transitionModule.FromAnimation = transition.From;
                    transitionModule.ToAnimation = transition.To;

                    ModuleType animationModule = null;
                    ElementType.Pin animationPin = null;

                    // A transition has exactly one Via animation; if it cannot be imported, the
                    // transition keeps its From and To but has no animation connected.
                    AnimationAdapter.Import(objectDef, transition.Via, out animationModule, out animationPin);

                    if (animationModule != null && animationPin != null)
                    {
                        // The Via animation goes in column 2 so it sits beside the root module,
                        // which gets no slot of its own here.
                        animationModule.Position = partition.Request(2);

                        // When setting Position the module caches its boundingrectangle, so after any change (ie adding animations) 
                        // we need to call Synchronize to ensure the module size will match its DOM contents
                        animationModule.Synchronize();

                        transitionSC.Modules.Add(animationModule);

                        transitionSC.Connections.Add(transitionModule.Connect(
                            TransitionModule.AnimationPin,
                            animationModule,
                            animationPin));
                    }
                }
            }
            
            return transitionSubCircuit;
        }

        #endregion

        #region Export

        /// <summary>
        /// Converts the provided TransitionSubCircuit to a Transition and adds it to the Repertoire's list of Transitions
        /// </summary>
        /// <param name="transitionSubCircuit">Transition to serialize</param>
        /// <returns>Transition that represents the TransitionSubCircuit</returns>
        public static Transition Export(TransitionSubCircuit transitionSubCircuit)
        {
            SubCircuit transitionSC = transitionSubCircuit.GetSubCircuit();
            Transition t = null;

            if (transitionSC != null)
            {
                List<DomNode> boundingModules = new List<DomNode>();

                boundingModules.AddRange(transitionSC.Modules.AsIEnumerable<DomNode>());

                TransitionModule transitionModule = transitionSC.Root.As<TransitionModule>();

                if (transitionModule!= null)
                {
                    Animation via = null;

                    foreach (Connection bc in transitionSC.Connections)
                    {
                        // Only the first connection from the animation pin is used; any other
                        // connections from that pin are ignored.
                        if (bc.OutputModule == transitionModule && bc.OutputPin == TransitionModule.AnimationPin)
                        {
                            via = AnimationAdapter.Export(bc.InputModule);
                            break;
                        }
                    }

                    // A transition with no connected Via animation is not exported at all and
                    // yields null, so callers must skip null results.
                    if (via != null)
                    {
                        t = new Transition();

                        t.From = transitionModule.FromAnimation;
                        t.To = transitionModule.ToAnimation;
                        t.Via = via;
                    }
                }
            }

            return t;
        }

        #endregion
    }
}
