using Home.Editors.RepertoireEditor.Repertoire;
using System.Collections.Generic;
using System;
using Belravel.Atf.Dom;
using Home.Object;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.Events;
using Home.Editors.RepertoireEditor.Repertoire.Modules.Registers;
using Home.Editors.RepertoireEditor.Repertoire.Modules.Events;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.IO.Adapters;

using ElementType = Home.Editors.RepertoireEditor.ElementType;

namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    /// <summary>
    /// OutputAdapter static class that is used for importing and exporting output lists.
    /// </summary>
    public static class OutputAdapter
    {
        #region Static Handler Dictionaries

        /// <summary>
        /// Import handlers are keyed by the exact runtime type, so an item whose type is a subclass
        /// of a registered type finds no handler.
        /// </summary>
        static Dictionary<Type, ImportOutputItem> s_importHandlers = new Dictionary<Type, ImportOutputItem>();
        /// <summary>
        /// Export handlers are keyed by the module's DomNodeType, and the lookup uses
        /// module.DomNode.Type rather than the CLR adapter type.
        /// </summary>
        static Dictionary<DomNodeType, ExportOutputItem> s_exportHandlers = new Dictionary<DomNodeType, ExportOutputItem>();

        /// <summary>
        /// Static constructor that adds item handlers for repertoire classes
        /// </summary>
        static OutputAdapter()
        {
            //
            // Output Items import handlers
            //
            s_importHandlers[typeof(Runtime.ClearRegister)] = ImportClearRegister;
            // Adding a new output item kind needs an entry here and a matching export entry below;
            // without one it is silently dropped on import or export.
            s_importHandlers[typeof(Runtime.SetNextBehaviour)] = ImportSetNextBehaviour;
            s_importHandlers[typeof(Runtime.SetRegister)] = ImportSetRegister;
            s_importHandlers[typeof(Runtime.SpawnAction)] = ImportSpawnAction;
            s_importHandlers[typeof(Runtime.TriggerEvent)] = ImportTriggerEvent;

            //
            // Output Items export handlers
            //
            s_exportHandlers[ClearRegisterModule.Metadata.s_type] = (module) => ExportClearRegister(module);
            // The lambdas wrap the private export methods so they match the ExportOutputItem
            // delegate signature.
            s_exportHandlers[SetNextBehaviourModule.Metadata.s_type] = (module) => ExportSetNextBehaviour(module);
            s_exportHandlers[SetRegisterModule.Metadata.s_type] = (module) => ExportSetRegister(module);
            s_exportHandlers[SpawnActionModule.Metadata.s_type] = (module) => ExportSpawnAction(module);
            s_exportHandlers[TriggerEventModule.Metadata.s_type] = (module) => ExportTriggerEvent(module);
        }

        #endregion

        #region Import Adapters

        /// <summary>
        /// Import method that converts a Runtime Output into the Repertoire Output SubCircuit
        /// </summary>
        /// <param name="objectDef">IObjectDef with details about Actions, Registers, etc.</param>
        /// <param name="output">Runtime output list that needs to be converted.</param>
        /// <param name="parentSubCircuit">Parent subcircuit for which the output was defined.</param>
        /// <returns></returns>
        public static OutputSubCircuit Import(IObjectDef objectDef, Runtime.Output output, SubCircuit parentSubCircuit)
        {
            // Create the output circuit container.
            var subCircuitModule = new DomNode(OutputSubCircuit.Metadata.s_type).As<OutputSubCircuit>();
            // The id goes through UniqueNameHelper so repeated imports do not produce clashing
            // ids, while the display name stays a plain "Output".
            subCircuitModule.Id = UniqueNameHelper.Namer.Name("Output");
            subCircuitModule.Name = "Output";
            // The container is attached to the parent before its inner circuit is filled, so the
            // modules created below belong to a subcircuit that is already in the document tree.
            parentSubCircuit.Modules.Add(subCircuitModule);

            // Add the output list elements to it.
            var innerSubCircuit = subCircuitModule.GetSubCircuit();
            // If the inner circuit or its root OutputModule is missing, the container is still
            // returned, empty and already added to the parent.
            if (innerSubCircuit != null)
            {
                // Create partition with same card size as others - 1st column for State, 2nd for Output Items
                var partition = new CircuitPartition(new System.Drawing.Size(2000, 3000), 10, 20);

                // The root module is the output module that connects to all of the items.
                var parentModule = innerSubCircuit.Root.As<OutputModule>();
                if (parentModule != null)
                {
                    // Column 1 of the partition holds the root output module, and every item goes
                    // in column 2, so items stack beside the root.
                    parentModule.Position = partition.Request(1);
                    // Synchronize is called after Position is set so the node takes up the new
                    // position.
                    parentModule.Synchronize();

                    // Create command modules
                    foreach (var outputItem in output.OnEntry)
                    {
                        // All OnEntry items are placed before any OnExit items, so in column 2 the
                        // entry items come first and the exit items follow them.
                        ImportOutputItem(objectDef, innerSubCircuit, parentModule, OutputModule.OnEntryPin, outputItem, partition);
                    }
                    foreach (var outputItem in output.OnExit)
                    {
                        ImportOutputItem(objectDef, innerSubCircuit, parentModule, OutputModule.OnExitPin, outputItem, partition);
                    }
                }
            }
            return subCircuitModule;
        }

        /// <summary>
        /// Imports a specific output item.
        /// </summary>
        /// <param name="objectDef">IObjectDef with details about Actions, Registers, etc.</param>
        /// <param name="subCircuit">Parent subcircuit where the command should go</param>
        /// <param name="parent">Parent command module to which the command should connect to</param>
        /// <param name="item">Output item, which needs to be converted.</param>
        /// <param name="partition">Partition in the subcircuit, where the output module will be added.</param>
        /// <returns></returns>
        public static ModuleType ImportOutputItem(IObjectDef objectDef, SubCircuit subCircuit, OutputModule parent, ElementType.Pin outPin, Runtime.OutputItem item, CircuitPartition partition)
        {
            // Returns null for an item type with no handler, and in that case nothing is added to
            // the circuit.
            ModuleType module = null;
            if (s_importHandlers.ContainsKey(item.GetType()))
            {
                module = s_importHandlers[item.GetType()](objectDef, subCircuit, parent, outPin, item, partition);
            }
            return module;
        }

        /// <summary>
        /// Converts the clearRegister xml structure into an Output item XML.
        /// </summary>
        /// <param name="objectDef">IObjectDef with details about Actions, Registers, etc.</param>
        /// <param name="subCircuit">Parent subcircuit where the command should go</param>
        /// <param name="parent">Output module to which the command should connect to</param>
        /// <param name="outPin">Pin on parent (Entry/Exit) where the command should connect to</param>
        /// <param name="item">XML structure that should be converted to a module type.</param>
        /// <param name="partition">Partition in the subcircuit, where the output module will be added.</param>
        /// <returns>Module that was added to the subcircuit</returns>
        public static ModuleType ImportClearRegister(IObjectDef objectDef, SubCircuit subCircuit, OutputModule parent, ElementType.Pin outPin, Runtime.OutputItem item, CircuitPartition partition)
        {
            // Handlers are only reached through the type-keyed lookup, so the cast matches; if one
            // is called directly with another type, the as-cast yields null and the next member
            // access throws.
            var clearRegister = item as Runtime.ClearRegister;
            var clearRegisterModule = new DomNode(ClearRegisterModule.Metadata.s_type).As<ClearRegisterModule>();

            clearRegisterModule.Name = clearRegister.Name;
            // The id is made unique from the register output name; the Name keeps the raw value,
            // so two clears with the same name get different ids.
            clearRegisterModule.Id = UniqueNameHelper.Namer.Name(clearRegister.Name);
            clearRegisterModule.Position = partition.Request(2);
            clearRegisterModule.Synchronize();

            // Convert the register into a repertoire register and then set it on the module if such a (or closest match) can be found.
            var castedRegister = RegisterAdapter.Import(objectDef, clearRegister.Register.Name);
            if (castedRegister != null)
                clearRegisterModule.Register = castedRegister.As<DomNode>();

            subCircuit.Modules.Add(clearRegisterModule);
            // The connection runs from the chosen entry or exit pin on the parent into the
            // module's input; Export later reads these same connections to rebuild the lists.
            subCircuit.Connections.Add(parent.Connect(outPin, clearRegisterModule, ClearRegisterModule.InPin));
            return clearRegisterModule;
        }

        /// <summary>
        /// Imports a setNextBehaviour item from the xml structure into the output subcircuit module.
        /// </summary>
        /// <param name="objectDef">IObjectDef with details about Actions, Registers, etc.</param>
        /// <param name="subCircuit">Parent subcircuit where the command should go</param>
        /// <param name="parent">Output module to which the command should connect to</param>
        /// <param name="outPin">Pin on parent (Entry/Exit) where the command should connect to</param>
        /// <param name="item">XML structure that should be converted to a module type.</param>
        /// <param name="partition">Partition in the subcircuit, where the output module will be added.</param>
        /// <returns>Module that was added to the subcircuit</returns>
        public static ModuleType ImportSetNextBehaviour(IObjectDef objectDef, SubCircuit subCircuit, OutputModule parent, ElementType.Pin outPin, Runtime.OutputItem item, CircuitPartition partition)
        {
            var setNextBehaviour = item as Runtime.SetNextBehaviour;
            var setNextBehaviourModule = new DomNode(SetNextBehaviourModule.Metadata.s_type).As<SetNextBehaviourModule>();

            setNextBehaviourModule.Name = item.Name;
            setNextBehaviourModule.Id = UniqueNameHelper.Namer.Name(item.Name);
            setNextBehaviourModule.Position = partition.Request(2);
            setNextBehaviourModule.Synchronize();
            // No null check here, unlike the register handlers: if ValueAdapter.Import returns
            // null, the As call on it fails.
            setNextBehaviourModule.Behaviour = ValueAdapter.Import(objectDef, setNextBehaviour.Value).As<DomNode>();

            subCircuit.Modules.Add(setNextBehaviourModule);
            // This uses the instance InPin where the sibling handlers use the static InPin on the
            // type.
            subCircuit.Connections.Add(parent.Connect(outPin, setNextBehaviourModule, setNextBehaviourModule.InPin));
            return setNextBehaviourModule;
        }

        /// <summary>
        /// Imports a setRegister item from the xml structure into the output subcircuit module.
        /// </summary>
        /// <param name="objectDef">IObjectDef with details about Actions, Registers, etc.</param>
        /// <param name="subCircuit">Parent subcircuit where the command should go</param>
        /// <param name="parent">Output module to which the command should connect to</param>
        /// <param name="outPin">Pin on parent (Entry/Exit) where the command should connect to</param>
        /// <param name="item">XML structure that should be converted to a module type.</param>
        /// <param name="partition">Partition in the subcircuit, where the output module will be added.</param>
        /// <returns>Module that was added to the subcircuit</returns>
        public static ModuleType ImportSetRegister(IObjectDef objectDef, SubCircuit subCircuit, OutputModule parent, ElementType.Pin outPin, Runtime.OutputItem item, CircuitPartition partition)
        {
            var setRegister = item as Runtime.SetRegister;
            var setRegisterModule = new DomNode(SetRegisterModule.Metadata.s_type).As<SetRegisterModule>();

            setRegisterModule.Name = item.Name;
            setRegisterModule.Id = UniqueNameHelper.Namer.Name(item.Name);
            setRegisterModule.Position = partition.Request(2);
            setRegisterModule.Synchronize();

            // Convert the register into a repertoire register and then set it on the module if such a (or closest match) can be found.
            var castedRegister = RegisterAdapter.Import(objectDef, setRegister.Register.Name);
            if (castedRegister != null)
            {
                // Once we retrieved the register, append a new value into it and then sync it with the module.
                castedRegister.Value = ValueAdapter.Import(objectDef, setRegister.Value).As<DomNode>();
                // If the register is not found, the module keeps no register, and
                // ExportSetRegister would then fail when it reads Register.
                setRegisterModule.Register = castedRegister.As<DomNode>();
            }

            subCircuit.Modules.Add(setRegisterModule);
            subCircuit.Connections.Add(parent.Connect(outPin, setRegisterModule, SetRegisterModule.InPin));
            return setRegisterModule;
        }

        /// <summary>
        /// Imports a spawnAction item from the xml structure into the output subcircuit module.
        /// </summary>
        /// <param name="objectDef">IObjectDef with details about Actions, Registers, etc.</param>
        /// <param name="subCircuit">Parent subcircuit where the command should go</param>
        /// <param name="parent">Output module to which the command should connect to</param>
        /// <param name="outPin">Pin on parent (Entry/Exit) where the command should connect to</param>
        /// <param name="item">XML structure that should be converted to a module type.</param>
        /// <param name="partition">Partition in the subcircuit, where the output module will be added.</param>
        /// <returns>Module that was added to the subcircuit</returns>
        public static ModuleType ImportSpawnAction(IObjectDef objectDef, SubCircuit subCircuit, OutputModule parent, ElementType.Pin outPin, Runtime.OutputItem item, CircuitPartition partition)
        {
            // A direct cast, so a wrong item type throws InvalidCastException here instead of a
            // later null error.
            var spawnAction = (Runtime.SpawnAction)item;
            var spawnActionModule = new DomNode(SpawnActionModule.Metadata.s_type).As<SpawnActionModule>();

            spawnActionModule.Name = item.Name;
            spawnActionModule.Id = UniqueNameHelper.Namer.Name(item.Name);
            // The value is set before Position and Synchronize, unlike the sibling handlers;
            // Synchronize then runs with the value already in place.
            spawnActionModule.Value = ValueAdapter.Import(objectDef, spawnAction.Value).As<DomNode>();
            spawnActionModule.Position = partition.Request(2);
            spawnActionModule.Synchronize();

            subCircuit.Modules.Add(spawnActionModule);
            subCircuit.Connections.Add(parent.Connect(outPin, spawnActionModule, SpawnActionModule.InPin));
            return spawnActionModule;
        }

        /// <summary>
        /// Imports a triggerEvent item from the xml structure into the output subcircuit module.
        /// </summary>
        /// <param name="objectDef">IObjectDef with details about Actions, Registers, etc.</param>
        /// <param name="subCircuit">Parent subcircuit where the command should go</param>
        /// <param name="parent">Output module to which the command should connect to</param>
        /// <param name="outPin">Pin on parent (Entry/Exit) where the command should connect to</param>
        /// <param name="item">XML structure that should be converted to a module type.</param>
        /// <param name="partition">Partition in the subcircuit, where the output module will be added.</param>
        /// <returns>Module that was added to the subcircuit</returns>
        public static ModuleType ImportTriggerEvent(IObjectDef objectDef, SubCircuit subCircuit, OutputModule parent, ElementType.Pin outPin, Runtime.OutputItem item, CircuitPartition partition)
        {
            var trigger = item as Runtime.TriggerEvent;
            var triggerEventModule = new DomNode(TriggerEventModule.Metadata.s_type).As<TriggerEventModule>();

            // The module name comes from the event, not from the item, as the other handlers use.
            triggerEventModule.Name = trigger.Event.Name;
            triggerEventModule.Id = UniqueNameHelper.Namer.Name(trigger.Event.Name);
            triggerEventModule.Position = partition.Request(2);
            triggerEventModule.Synchronize();

            // Convert the event into a repertoire event and set it on the module along with the event value.
            var castedEvent = EventAdapter.Import(objectDef, trigger.Event);
            // The event value lives on the imported event node, and ExportTriggerEvent reads it
            // back from there.
            castedEvent.Value = ValueAdapter.Import(objectDef, trigger.Value).As<DomNode>();
            triggerEventModule.Event = castedEvent.As<DomNode>();

            subCircuit.Modules.Add(triggerEventModule);
            subCircuit.Connections.Add(parent.Connect(outPin, triggerEventModule, TriggerEventModule.InPin));
            return triggerEventModule;
        }

        #endregion

        #region Export Adapters

        /// <summary>
        /// Export method that converts the output subciruit into a usable Runtime.Output
        /// </summary>
        /// <param name="outputSubCircuit">Repertoire Output Subcircuit that needs to be converted</param>
        /// <returns>Runtime output that represents the output module in xml structures</returns>
        public static Runtime.Output Export(OutputSubCircuit outputSubCircuit)
        {
            var innerSubCircuit = outputSubCircuit.GetSubCircuit();
            // Returns null when the inner circuit or its root OutputModule is missing, so callers
            // must handle a null Output.
            Runtime.Output output = null;

            if (innerSubCircuit != null)
            {
                var rootModule = innerSubCircuit.Root.As<OutputModule>();
                if (rootModule != null)
                {
                    output = new Runtime.Output();

                    // Iterate on all connections that define this output
                    foreach (var connection in innerSubCircuit.Connections)
                    {
                        // Add element to the appropriate pin - entry or exit
                        if (connection.OutputModule == rootModule && connection.OutputPin == OutputModule.OnEntryPin)
                            output.OnEntry.Add(ExportOutputItem(connection.InputModule));
                        // Connections that do not start at the root, or that start at other pins,
                        // are ignored.
                        if (connection.OutputModule == rootModule && connection.OutputPin == OutputModule.OnExitPin)
                            output.OnExit.Add(ExportOutputItem(connection.InputModule));
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// Exports single output item, based on the module.
        /// </summary>
        /// <param name="module">Module representing the output item. Chooses the correct xml structure to be returned based on this.</param>
        /// <returns>Runtime.OutputItem that corresponds to the module</returns>
        public static Runtime.OutputItem ExportOutputItem(Module module)
        {
            // Returns null for a module type with no handler; Export still adds that null to
            // OnEntry or OnExit.
            Runtime.OutputItem outputItem = null;
            if (s_exportHandlers.ContainsKey(module.DomNode.Type))
            {
                outputItem = s_exportHandlers[module.DomNode.Type](module);
            }
            return outputItem;
        }

        /// <summary>
        /// Creates a clear register output item from a module representing that item in the output subcircuit.
        /// </summary>
        /// <param name="module">Module type that represents the xml structure</param>
        /// <returns>Runtime.OutputItem that corresponds to the module</returns>
        private static Runtime.OutputItem ExportClearRegister(Module module)
        {
            Runtime.ClearRegister clearRegister = null;
            var clearRegisterModule = module.As<ClearRegisterModule>();
            if (clearRegisterModule != null)
            {
                clearRegister = new Runtime.ClearRegister();
                // Throws if the module has no register set, as happens on import when the register
                // could not be resolved.
                var castedRegister = clearRegisterModule.Register.As<RegisterType>();
                // Set the foundation register name to the name of the output register defintion
                clearRegister.Register = new Runtime.Register(castedRegister.Name, null);
            }
            return clearRegister;
        }

        /// <summary>
        /// Creates a sertNextBehaviour output item from a module representing that item in the output subcircuit.
        /// </summary>
        /// <param name="module">Module type that represents the xml structure</param>
        /// <returns>Runtime.OutputItem that corresponds to the module</returns>
        private static Runtime.OutputItem ExportSetNextBehaviour(Module module)
        {
            Runtime.SetNextBehaviour setNextBehaviour = null;
            var setNextBehaviourModule = module.As<SetNextBehaviourModule>();
            if (setNextBehaviourModule != null)
            {
                setNextBehaviour = new Runtime.SetNextBehaviour();
                // Only the value is exported; the module Name set on import is not written back to
                // the runtime item.
                setNextBehaviour.Value = ValueAdapter.Export(setNextBehaviourModule.Behaviour.As<RepertoireValueType>());
            }
            return setNextBehaviour;
        }

        /// <summary>
        /// Creates a sertRegister output item from a module representing that item in the output subcircuit.
        /// </summary>
        /// <param name="module">Module type that represents the xml structure</param>
        /// <returns>Runtime.OutputItem that corresponds to the module</returns>
        private static Runtime.OutputItem ExportSetRegister(Module module)
        {
            Runtime.SetRegister setRegister = null;
            var setRegisterModule = module.As<SetRegisterModule>();
            if (setRegisterModule != null)
            {
                // Set the foundation register name to the name of the output register defintion
                setRegister = new Runtime.SetRegister();
                var castedRegister = setRegisterModule.Register.As<RegisterType>();
                setRegister.Register = new Runtime.Register(castedRegister.Name, null);
                setRegister.Value = ValueAdapter.Export(castedRegister.Value.As<RepertoireValueType>());
            }
            return setRegister;
        }

        /// <summary>
        /// Creates a spawnAction output item from a module representing that item in the output subcircuit.
        /// </summary>
        /// <param name="module">Module type that represents the xml structure</param>
        /// <returns>Runtime.OutputItem that corresponds to the module</returns>
        private static Runtime.OutputItem ExportSpawnAction(Module module)
        {
            Runtime.SpawnAction spawnAction = null;
            var spawnActionModule = module.As<SpawnActionModule>();
            if (spawnActionModule != null)
            {
                spawnAction = new Runtime.SpawnAction();
                spawnAction.Value = ValueAdapter.Export(spawnActionModule.Value.As<RepertoireValueType>());
            }
            return spawnAction;
        }

        /// <summary>
        /// Creates a triggerEvent output item from a module representing that item in the output subcircuit.
        /// </summary>
        /// <param name="module">Module type that represents the xml structure</param>
        /// <returns>Runtime.OutputItem that corresponds to the module</returns>
        private static Runtime.OutputItem ExportTriggerEvent(Module module)
        {
            Runtime.TriggerEvent triggerEvent = null;
            var triggerEventModule = module.As<TriggerEventModule>();
            if (triggerEventModule != null)
            {
                triggerEvent = new Runtime.TriggerEvent();
                // root is assigned but never read in this method.
                var root = module.DomNode.GetRoot().As<Document>();
                var castedEvent = triggerEventModule.Event.As<EventType>();
                triggerEvent.Event = RepertoireConfig.GetInstance().Events.CreateEventInstance(EventAdapter.Export(castedEvent).Name);
                triggerEvent.Value = ValueAdapter.Export(castedEvent.Value.As<RepertoireValueType>());
            }
            return triggerEvent;
        }
        #endregion
    }
}
