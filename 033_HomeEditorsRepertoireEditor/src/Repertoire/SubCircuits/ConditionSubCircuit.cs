/*
 * Defines the Condition sub-circuit type, a node with paired input and output pins for state,
 * action and behaviour. Its inner circuit is rooted at a Result module. RegisterType fills the
 * shared static Metadata fields with the six pins and the node type, and the pin properties and
 * Validate read those fields. Validate uses the parent circuit's connections to reject three
 * cases: a condition linked to another condition, an input wired without its matching output (or
 * the reverse), and a condition carrying more than one kind of signal. It then merges the
 * inherited validation.
 */
using System.Collections.Generic;
using Home.Editors;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;

// Repertoire Sub circuit module

namespace Home.Editors.RepertoireEditor.Repertoire.SubCircuits
{
    public class ConditionSubCircuit : SubCircuitModuleType, IValidatable
    {
        /// <summary>
        /// Static holder shared by every ConditionSubCircuit instance; its fields stay null until
        /// RegisterType runs.
        /// </summary>
        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ElementType.Pin s_inActionPin;
            public static ElementType.Pin s_outActionPin;
            public static ElementType.Pin s_inBehaviourPin;
            public static ElementType.Pin s_outBehaviourPin;
            public static ElementType.Pin s_inStatePin;
            public static ElementType.Pin s_outStatePin;
        }

        public ConditionSubCircuit()
            : base("conditionType", "Condition", "Condition", PaletteCategory.Logic)
        {}

        /// <summary>
        /// Each static pin property passes straight through to its Metadata field, so setting one
        /// replaces that pin for every instance and for Validate.
        /// </summary>
        public static ElementType.Pin InActionPin
        {
            get { return Metadata.s_inActionPin; }
            set { Metadata.s_inActionPin = value; }
        }

        public static ElementType.Pin OutActionPin
        { 
            get { return Metadata.s_outActionPin; } 
            set { Metadata.s_outActionPin = value; }
        }

        public static ElementType.Pin InBehaviourPin
        {
            get { return Metadata.s_inBehaviourPin; }
            set { Metadata.s_inBehaviourPin = value; }
        }

        public static ElementType.Pin OutBehaviourPin
        {
            get { return Metadata.s_outBehaviourPin; }
            set { Metadata.s_outBehaviourPin = value; }
        }
        
        public static ElementType.Pin InStatePin
        {
            get { return Metadata.s_inStatePin; }
            set { Metadata.s_inStatePin = value; }
        }

        public static ElementType.Pin OutStatePin
        {
            get { return Metadata.s_outStatePin; }
            set { Metadata.s_outStatePin = value; }
        }

        /// <summary>
        /// Inputs and outputs are registered at matching indices for each kind: state 0, action 1,
        /// behaviour 2. Validate pairs the pins by kind through the Metadata fields, not by index.
        /// </summary>
        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            // Create the pin for the type
            Metadata.s_inStatePin = RegisterInputPin(string.Empty, new StatePin(), 0, false, false);
            Metadata.s_inActionPin = RegisterInputPin(string.Empty, new ActionPin(), 1, false, false);
            Metadata.s_inBehaviourPin = RegisterInputPin(string.Empty, new BehaviourPin(), 2, false, false);
            Metadata.s_outStatePin = RegisterOutputPin(string.Empty, new StatePin(), 0, false, false);
            Metadata.s_outActionPin = RegisterOutputPin(string.Empty, new ActionPin(), 1, false, false);
            Metadata.s_outBehaviourPin = RegisterOutputPin(string.Empty, new BehaviourPin(), 2, false, false);

            // The inner circuit is rooted at a Result module labelled Result, which
            // GetResultModule later looks for.
            RegisterRoot(ResultModule.Metadata.s_type, "Result");

            RegisterImage(Resources.ConditionImage);

            // Register type
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            return Metadata.s_type;
        }

        // Look at connected modules to see if they agree
        PluginResult IValidatable.Validate()
        {
            // Gathers fatal messages into a fresh result. Each message is tagged with this module
            // and with the enclosing circuit as a SubCircuit.
            PluginResult pluginResult = new PluginResult();

            // These checks run only when this module sits inside a Circuit and appears in at least
            // one of its connections, so an unconnected condition adds no messages of its own.
            Circuit circuit = base.GetParentAs<Circuit>();
            if (circuit != null)
            {
                bool found = ConnectionListHelper.ContainsConnectionWithModule(As<Module>(), circuit.Connections);
                if (found)
                {
                    // Any connection between this module and another ConditionSubCircuit is fatal.
                    bool connectionFound = ConnectionListHelper.IsModuleConnectedWithType<ConditionSubCircuit>(As<Module>(), circuit.Connections);
                    if (connectionFound)
                    {
                        PluginMessage message = new PluginMessage("Two condition nodes are connected, please disconnect",
                            PluginResult.PluginLevel.Fatal);
                        message.SetTag(As<Module>());
                        message.SetTag(circuit.As<SubCircuit>());
                        pluginResult.Fatals.Add(message);
                    }

                    // One entry per pin, all starting false. ArePinsConnected is given the
                    // dictionary, and the checks below read its entries back as each pin's
                    // connected state.
                    Dictionary<ElementType.Pin, bool> pinList = new Dictionary<ElementType.Pin, bool>();
                    pinList[Metadata.s_inActionPin] = false;
                    pinList[Metadata.s_outActionPin] = false;
                    pinList[Metadata.s_inBehaviourPin] = false;
                    pinList[Metadata.s_outBehaviourPin] = false;
                    pinList[Metadata.s_inStatePin] = false;
                    pinList[Metadata.s_outStatePin] = false;

                    ConnectionListHelper.ArePinsConnected(As<Module>(), circuit.Connections, pinList);

                    bool hasMismatchedPins = false;
                    bool actionOn = false, behaviourOn = false, stateOn = false;

                    // A pair counts as used only when its in and out ends agree. If they differ,
                    // the pair is flagged as a mismatch and its kind stays off. For example, state
                    // in connected with state out unconnected gives a mismatch and leaves stateOn
                    // false.
                    if (pinList[Metadata.s_inActionPin] != pinList[Metadata.s_outActionPin])
                    {
                        hasMismatchedPins = true;
                    }
                    else
                    {
                        actionOn = pinList[Metadata.s_inActionPin];
                    }
                    if (pinList[Metadata.s_inBehaviourPin] != pinList[Metadata.s_outBehaviourPin])
                    {
                        hasMismatchedPins = true;
                    }
                    else
                    {
                        behaviourOn = pinList[Metadata.s_inBehaviourPin];
                    }
                    if (pinList[Metadata.s_inStatePin] != pinList[Metadata.s_outStatePin])
                    {
                        hasMismatchedPins = true;
                    }
                    else
                    {
                        stateOn = pinList[Metadata.s_inStatePin];
                    }

                    // Only one mismatch message is added, however many pairs differ.
                    if (hasMismatchedPins)
                    {
                        PluginMessage message = new PluginMessage("Condition connection mismatch, please re-connect",
                            PluginResult.PluginLevel.Fatal);
                        message.SetTag(As<Module>());
                        message.SetTag(circuit.As<SubCircuit>());
                        pluginResult.Fatals.Add(message);
                    }

                    // Counts the kinds whose in and out pins are both connected. With action and
                    // behaviour both fully wired, numberSet is 2 and the re-use fatal is added;
                    // one kind or none passes.
                    int numberSet = 0;
                    if (actionOn) numberSet++;
                    if (behaviourOn) numberSet++;
                    if (stateOn) numberSet++;
                    if(numberSet > 1)
                    {
                        PluginMessage message = new PluginMessage("Condition re-use is not allowed",
                            PluginResult.PluginLevel.Fatal);
                        message.SetTag(As<Module>());
                        message.SetTag(circuit.As<SubCircuit>());
                        pluginResult.Fatals.Add(message);
                    }
                }
            }

            // Inside an explicit implementation, Validate by simple name resolves to an inherited
            // member, so the base checks run even without a circuit parent. Their non-null result
            // is merged in.
            PluginResult result = Validate();
            if (result != null)
            {
                pluginResult.AddResult(result);
            }

            return pluginResult;
        }

        /// <summary>
        /// Returns the inner circuit's root only when it exists and is a ResultModule; otherwise,
        /// or when there is no inner circuit, returns null.
        /// </summary>
        public ResultModule GetResultModule()
        {
            SubCircuit subCircuitFacade = GetSubCircuit();
            if (subCircuitFacade != null)
            {
                if (subCircuitFacade.Root != null && subCircuitFacade.Root.Is<ResultModule>())
                {
                    return subCircuitFacade.Root.As<ResultModule>();
                }
            }
            return null;
        }
    }
}
