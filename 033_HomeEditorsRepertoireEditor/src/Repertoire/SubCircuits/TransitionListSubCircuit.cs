/*
 * Defines the Transitions sub-circuit type, which cannot be copied, deleted or renamed and whose
 * inner circuit is rooted at a TransitionList module. Validate's own check is a warning, raised
 * when any connection leaves the root's OutPin, after which the inherited validation is merged.
 * GetTransitions walks those same OutPin connections and returns the TransitionSubCircuit nodes
 * found at their input ends.
 */
using System.Collections.Generic;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;

// Transition list sub circuit module

namespace Home.Editors.RepertoireEditor.Repertoire.SubCircuits
{
    public class TransitionListSubCircuit : SubCircuitModuleType, IValidatable
    {
        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ElementType.Pin s_inPin;
        }

        public TransitionListSubCircuit()
            : base("transitionListFacadeType", "Transitions", "Transitions")
        { }

        public static ElementType.Pin InPin
        {
            get { return Metadata.s_inPin; }
            set { Metadata.s_inPin = value; }
        }

        /// <summary>
        /// Registers one TransitionPin input at index 0, the TransitionList root and the image, and
        /// locks copy, delete and rename before the base registration stores the node type in
        /// Metadata.s_type.
        /// </summary>
        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType,  bool internalBuild)
        {
            // Create the pin for the type
            Metadata.s_inPin = RegisterInputPin(string.Empty, new TransitionPin(), 0, false, true);

            RegisterRoot(TransitionListModule.Metadata.s_type, "Transitions");

            RegisterImage(Resources.TransitionList);
            AllowCopy = false;
            AllowDelete = false;
            AllowRename = false;

            // Register type
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            return Metadata.s_type;
        }

        PluginResult IValidatable.Validate()
        {
            SubCircuit subCircuitFacade = GetSubCircuit();
            PluginResult pluginResult = new PluginResult();

            IList<Connection> connections = ConnectionListHelper.GetOutBoundConnectionsFor(subCircuitFacade.Root, TransitionListModule.OutPin, subCircuitFacade.Connections);
            // One connection is enough to add the warning, and the same single message is used
            // however many connections there are.
            if(connections.Count > 0)
            {
                // Gonna warn this because there is a much easier way to do this now.
                PluginMessage message = new PluginMessage("There is a much better way of achieving animation transitions, please consult the documentation.", 
                    PluginResult.PluginLevel.Warning);
                message.SetTag(subCircuitFacade.As<SubCircuit>());
                pluginResult.Warnings.Add(message);
            }
           

            // The inherited Validate, called by simple name, is merged in whenever it returns a
            // result.
            PluginResult result = Validate();
            if (result != null)
            {
                pluginResult.AddResult(result);
            }

            return pluginResult;
        }

        /// <summary>
        /// Returns an empty list when there is no inner circuit or its root is not a
        /// TransitionListModule. Connections leading to other module types are ignored, so the list
        /// can be shorter than the count Validate checked.
        /// </summary>
        public List<TransitionSubCircuit> GetTransitions()
        {
            List<TransitionSubCircuit> transitionSubCircuits = new List<TransitionSubCircuit>();
            SubCircuit subCircuitFacade = GetSubCircuit();
            if (subCircuitFacade != null)
            {
                if (subCircuitFacade.Root.Is<TransitionListModule>())
                {
                    TransitionListModule transitionListModule = subCircuitFacade.Root.As<TransitionListModule>();
                    IList<Connection> connections = ConnectionListHelper.GetOutBoundConnectionsFor(transitionListModule, TransitionListModule.OutPin, subCircuitFacade.Connections);

                    foreach (Connection connection in connections)
                    {
                        if (connection.InputModule.Is<TransitionSubCircuit>())
                        {
                            transitionSubCircuits.Add(connection.InputModule.As<TransitionSubCircuit>());
                        }
                    }
                }
            }
            return transitionSubCircuits;
        }
    }
}
