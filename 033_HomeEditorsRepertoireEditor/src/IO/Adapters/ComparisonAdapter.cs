/*
 * Converts comparisons in both directions between runtime repertoire objects and DOM-backed
 * modules in the editing repertoire. A static constructor fills two lookup tables once: import
 * handlers keyed by the runtime comparison's concrete type, and export handlers keyed by the
 * module's DomNodeType. On import, each handler builds a new module node with a name, an Id and a
 * child comparison node, whose operator is stored as a string and whose values pass through
 * ValueAdapter; Import then adds that module to the sub circuit. On export, the module's node type
 * selects a handler that rebuilds a runtime comparison, or Export returns null when no handler
 * matches. An integer compared against an int range or selection imports as the custom random
 * module, and that module exports back as a CompareValue, so two module types share one runtime
 * type.
 */
using System;
using System.Collections.Generic;
using Belravel.Atf;
using Belravel.Atf.Dom;

using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using CustomModules = Home.Editors.RepertoireEditor.Custom.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;

using Runtime = Home.Editors.RepertoireEditor.Runtime;



namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    /// <summary>
    /// Provides methods for transforming between comparisons in runtime repertoire
    /// and comparisons previously represented as 
    /// nodes in the editing repertoire</summary>
    public static class ComparisonAdapter
    {
        // class constructor
        static ComparisonAdapter()
        {
            // The import table is keyed by the concrete runtime type, and Import looks it up with
            // GetType(). A subclass of one of these types therefore finds no entry unless it is
            // registered here too.
            s_importHandlers = new Dictionary<Type, ImportComparison>();
            s_importHandlers[typeof(Runtime.CompareCurrentBehaviour)] = ImportCompareCurrentBehaviour;
            s_importHandlers[typeof(Runtime.CompareNetworkAge)] = ImportCompareNetworkAge;
            s_importHandlers[typeof(Runtime.ComparePreviousBehaviour)] = ImportComparePreviousBehaviour;
            s_importHandlers[typeof(Runtime.ComparePreviousState)] = ImportComparePreviousState;
            s_importHandlers[typeof(Runtime.CompareRegister)] = ImportCompareRegister;
            s_importHandlers[typeof(Runtime.CompareStateAge)] = ImportCompareStateAge;
            s_importHandlers[typeof(Runtime.CompareValue)] = ImportCompareValue;

            // The export table has one more entry than the import table. Both CompareValueModule
            // and RandomModule map to a handler that yields Runtime.CompareValue, because
            // ImportCompareValue can produce either module.
            s_exportHandlers = new Dictionary<DomNodeType, ExportComparison>();
            s_exportHandlers[CompareCurrentBehaviourModule.Metadata.s_type] = ExportCompareCurrentBehaviour;
            s_exportHandlers[CompareNetworkAgeModule.Metadata.s_type] = ExportCompareNetworkAge;
            s_exportHandlers[ComparePreviousBehaviourModule.Metadata.s_type] = ExportComparePreviousBehaviour;
            s_exportHandlers[ComparePreviousStateModule.Metadata.s_type] = ExportComparePreviousState;
            s_exportHandlers[CompareRegisterModule.Metadata.s_type] = ExportCompareRegister;
            s_exportHandlers[CompareStateAgeModule.Metadata.s_type] = ExportCompareStateAge;
            s_exportHandlers[CompareValueModule.Metadata.s_type] = ExportCompareValue;
            // RandomModule has no import entry of its own: it is reached only through
            // ImportCompareValue when the operands are an int against an int range or selection.
            s_exportHandlers[CustomModules.RandomModule.Metadata.s_type] = ExportRandomValue;
        }
        
        /// <summary>Imports the specified comparison</summary>
        /// <param name="objectDef">The object def.</param>
        /// <param name="subCircuit">The sub circuit.</param>
        /// <param name="comparison">The comparison.</param>
        /// <param name="partition">The partition.</param>
        /// <param name="comparisonModule">The comparison module.</param>
        /// <param name="valuePin">The value pin.</param>
        /// <exception cref="System.Exception">Thrown when no import function exists for the comparison type.</exception>
        public static void Import(Home.Object.IObjectDef objectDef,
            SubCircuit subCircuit,
            Home.Editors.RepertoireEditor.Runtime.Comparison comparison,
            CircuitPartition partition,
                out ModuleType comparisonModule,
                out ElementType.Pin valuePin)
        {
            // The lookup needs the exact runtime type, so a comparison of an unregistered type
            // falls through to the exception below. A null comparison fails earlier, at GetType().
            if (s_importHandlers.ContainsKey(comparison.GetType()))
            {
                // The handler only builds the module and fills both out values; it never attaches
                // the module to the circuit.
                s_importHandlers[comparison.GetType()](objectDef, subCircuit, comparison, partition, out comparisonModule, out valuePin);
                // This is the one place the new module joins subCircuit.Modules. The handlers are
                // public, so a caller that invokes one directly gets a module that is not part of
                // any circuit.
                subCircuit.Modules.Add(comparisonModule);
                return;
            }
            // The message carries the comparison's Name, not its type, so two comparisons of
            // different unsupported types can give messages that look alike.
            throw new Exception("Failed to import comparison, no function for :" + comparison.Name);
        }
        /// <summary>Imports the specified comparison current behaviour</summary>
        /// <param name="objectDef">The object def.</param>
        /// <param name="subCircuit">The sub circuit.</param>
        /// <param name="comparison">The comparison.</param>
        /// <param name="partition">The partition.</param>
        /// <param name="comparisonModule">The comparison module.</param>
        /// <param name="valuePin">The value pin.</param>
        public static void ImportCompareCurrentBehaviour(Home.Object.IObjectDef objectDef,
            SubCircuit subCircuit,
            Home.Editors.RepertoireEditor.Runtime.Comparison comparison,
            CircuitPartition partition,
            out ModuleType comparisonModule,
            out ElementType.Pin valuePin)
        {
            // A direct cast. Import only dispatches here for a CompareCurrentBehaviour, but a
            // direct call with another type throws InvalidCastException.
            var runtimeComparison = (Runtime.CompareCurrentBehaviour)comparison;

            // A fresh DomNode of the module's schema type is created and viewed through its
            // adapter. The module's properties are written through that adapter.
            var module = new DomNode(CompareCurrentBehaviourModule.Metadata.s_type).As<CompareCurrentBehaviourModule>();
            
            module.Name = runtimeComparison.Name;
            // Name keeps the runtime name as given, while Id is produced from that same name by
            // UniqueNameHelper.Namer.
            module.Id = UniqueNameHelper.Namer.Name(runtimeComparison.Name);

            // The child node of the schema comparisonType holds the operator string in Type and
            // the operand node in Value. The matching export handler reads both back from these
            // two properties.
            var value = new DomNode(Schema.comparisonType.Type).As<CompareType>();

            // The operator is stored as the text from ToString(). Export parses it with
            // ComparisonType.FromString, so a round trip depends on those two agreeing.
            value.Type = runtimeComparison.ComparisonType.Operator.ToString();
            value.Value = ValueAdapter.Import(objectDef,
                runtimeComparison.CompareTo.Value);

            // The child is attached by its underlying DomNode, which the Comparison property
            // takes, rather than by its CompareType adapter.
            module.Comparison = value.As<DomNode>();

            comparisonModule = module;
            // The pin is the module class's static ValuePin, handed back so the caller can wire
            // the value connection to the new module.
            valuePin = CompareCurrentBehaviourModule.ValuePin;
        }

        /// <summary>
        /// Imports the specified comparison network age</summary>
        /// <param name="objectDef">The object def.</param>
        /// <param name="subCircuit">The sub circuit.</param>
        /// <param name="comparison">The comparison.</param>
        /// <param name="partition">The partition.</param>
        /// <param name="comparisonModule">The comparison module.</param>
        /// <param name="valuePin">The value pin.</param>
        public static void ImportCompareNetworkAge(Home.Object.IObjectDef objectDef,
            SubCircuit subCircuit,
            Home.Editors.RepertoireEditor.Runtime.Comparison comparison,
            CircuitPartition partition,
                out ModuleType comparisonModule,
                out ElementType.Pin valuePin)
        {
            // Same steps as ImportCompareCurrentBehaviour; only the module type and returned pin
            // differ.
            var runtimeComparison = (Runtime.CompareNetworkAge)comparison;


            var module = new DomNode(CompareNetworkAgeModule.Metadata.s_type).As<CompareNetworkAgeModule>();

            module.Name = runtimeComparison.Name;
            module.Id = UniqueNameHelper.Namer.Name(runtimeComparison.Name);

            var value = new DomNode(Schema.comparisonType.Type).As<CompareType>();

            // Operator text goes into the shared comparisonType node, read back by
            // ExportCompareNetworkAge through FromString.
            value.Type = runtimeComparison.ComparisonType.Operator.ToString();
            value.Value = ValueAdapter.Import(objectDef,
                runtimeComparison.CompareTo.Value);

            module.Comparison = value.As<DomNode>();

            comparisonModule = module;
            valuePin = CompareNetworkAgeModule.ValuePin;
        }

        /// <summary>
        /// Imports the specified comparison previous behaviour</summary>
        /// <param name="objectDef">The object def.</param>
        /// <param name="subCircuit">The sub circuit.</param>
        /// <param name="comparison">The comparison.</param>
        /// <param name="partition">The partition.</param>
        /// <param name="comparisonModule">The comparison module.</param>
        /// <param name="valuePin">The value pin.</param>
        public static void ImportComparePreviousBehaviour(Home.Object.IObjectDef objectDef,
            SubCircuit subCircuit,
            Home.Editors.RepertoireEditor.Runtime.Comparison comparison,
            CircuitPartition partition,
                out ModuleType comparisonModule,
                out ElementType.Pin valuePin)
        {
            // Follows the CompareType pattern: a cast, a module with Name and Id, and a child node
            // with the operator and the imported CompareTo value.
            var runtimeComparison = (Runtime.ComparePreviousBehaviour)comparison;

            var module = new DomNode(ComparePreviousBehaviourModule.Metadata.s_type).As<ComparePreviousBehaviourModule>();

            module.Name = runtimeComparison.Name;
            module.Id = UniqueNameHelper.Namer.Name(runtimeComparison.Name);

            var value = new DomNode(Schema.comparisonType.Type).As<CompareType>();

            value.Type = runtimeComparison.ComparisonType.Operator.ToString();
            // ValueAdapter.Import receives objectDef along with the value, so the value node is
            // built against the object definition being imported.
            value.Value = ValueAdapter.Import(objectDef,
                runtimeComparison.CompareTo.Value);

            module.Comparison = value.As<DomNode>();

            comparisonModule = module;
            valuePin = ComparePreviousBehaviourModule.ValuePin;
        }

        /// <summary>
        /// Imports the specified comparison previous state</summary>
        /// <param name="objectDef">The object def.</param>
        /// <param name="subCircuit">The sub circuit.</param>
        /// <param name="comparison">The comparison.</param>
        /// <param name="partition">The partition.</param>
        /// <param name="comparisonModule">The comparison module.</param>
        /// <param name="valuePin">The value pin.</param>
        public static void ImportComparePreviousState(Home.Object.IObjectDef objectDef,
            SubCircuit subCircuit,
            Home.Editors.RepertoireEditor.Runtime.Comparison comparison,
            CircuitPartition partition,
                out ModuleType comparisonModule,
                out ElementType.Pin valuePin)
        {
            // Same CompareType pattern, producing a ComparePreviousStateModule and its pin.
            var runtimeComparison = (Runtime.ComparePreviousState)comparison;

            var module = new DomNode(ComparePreviousStateModule.Metadata.s_type).As<ComparePreviousStateModule>();
           
            module.Name = runtimeComparison.Name;
            module.Id = UniqueNameHelper.Namer.Name(runtimeComparison.Name);

            var value = new DomNode(Schema.comparisonType.Type).As<CompareType>();

            value.Type = runtimeComparison.ComparisonType.Operator.ToString();
            value.Value = ValueAdapter.Import(objectDef,
                runtimeComparison.CompareTo.Value);

            // Without this assignment the module has no comparison child, and the export handler's
            // value.Comparison.As<CompareType>() would have nothing to read.
            module.Comparison = value.As<DomNode>();

            comparisonModule = module;
            valuePin = ComparePreviousStateModule.ValuePin;
        }


        /// <summary>
        /// Imports the specified comparison register</summary>
        /// <param name="objectDef">The object def.</param>
        /// <param name="subCircuit">The sub circuit.</param>
        /// <param name="comparison">The comparison.</param>
        /// <param name="partition">The partition.</param>
        /// <param name="comparisonModule">The comparison module.</param>
        /// <param name="valuePin">The value pin.</param>
        public static void ImportCompareRegister(Home.Object.IObjectDef objectDef,
            SubCircuit subCircuit,
            Home.Editors.RepertoireEditor.Runtime.Comparison comparison,
            CircuitPartition partition,
                out ModuleType comparisonModule,
                out ElementType.Pin valuePin)
        {
            // Register comparisons differ from the CompareType pattern: they use their own child
            // node type and also carry a register reference.
            var runtimeComparison = (Runtime.CompareRegister)comparison;

            var module = new DomNode(CompareRegisterModule.Metadata.s_type).As<CompareRegisterModule>();

            // The Id is derived from the runtime name through UniqueNameHelper.Namer, as in the
            // other handlers.
            module.Id = UniqueNameHelper.Namer.Name(runtimeComparison.Name);
            

            // compareRegisterType stores the operator in ComparisonType rather than Type, and
            // ExportCompareRegister reads it from there.
            var value = new DomNode(Schema.compareRegisterType.Type).As<CompareRegisterType>();
            value.ComparisonType = runtimeComparison.ComparisonType.Operator.ToString();

           
            value.Value = ValueAdapter.Import(objectDef,
                runtimeComparison.CompareTo.Value);

            // The register is resolved by its name against objectDef. When RegisterAdapter.Import
            // returns null, the Register property keeps whatever default the new node has.
            var register = RegisterAdapter.Import(objectDef, runtimeComparison.Register.Name);
            if (register != null)
                value.Register = register;

            // The register node's DomNode becomes the module's comparison child, with operator,
            // value and register inside it.
            module.Comparison = value.As<DomNode>();

            comparisonModule = module;
            valuePin = CompareRegisterModule.ValuePin;
        }


        /// <summary>
        /// Imports the specified comparison state age</summary>
        /// <param name="objectDef">The object def.</param>
        /// <param name="subCircuit">The sub circuit.</param>
        /// <param name="comparison">The comparison.</param>
        /// <param name="partition">The partition.</param>
        /// <param name="comparisonModule">The comparison module.</param>
        /// <param name="valuePin">The value pin.</param>
        public static void ImportCompareStateAge(Home.Object.IObjectDef objectDef,
            SubCircuit subCircuit,
            Home.Editors.RepertoireEditor.Runtime.Comparison comparison,
            CircuitPartition partition,
                out ModuleType comparisonModule,
                 out ElementType.Pin valuePin)
        {
            // Same CompareType pattern again, producing a CompareStateAgeModule and its pin.
            var runtimeComparison = (Runtime.CompareStateAge)comparison;

            var module = new DomNode(CompareStateAgeModule.Metadata.s_type).As<CompareStateAgeModule>();

            module.Name = runtimeComparison.Name;
            module.Id = UniqueNameHelper.Namer.Name(runtimeComparison.Name);

            var value = new DomNode(Schema.comparisonType.Type).As<CompareType>();

            value.Type = runtimeComparison.ComparisonType.Operator.ToString();
            // Only the CompareTo side is imported; the other side of a state-age comparison is not
            // stored in the node.
            value.Value = ValueAdapter.Import(objectDef,
                runtimeComparison.CompareTo.Value);

            module.Comparison = value.As<DomNode>();

            comparisonModule = module;
            valuePin = CompareStateAgeModule.ValuePin;
        }


        /// <summary>
        /// Imports the specified comparison value</summary>
        /// <param name="objectDef">The object def.</param>
        /// <param name="subCircuit">The sub circuit.</param>
        /// <param name="comparison">The comparison.</param>
        /// <param name="partition">The partition.</param>
        /// <param name="comparisonModule">The comparison module.</param>
        /// <param name="valuePin">The value pin.</param>
        public static void ImportCompareValue(Home.Object.IObjectDef objectDef,
            SubCircuit subCircuit,
            Home.Editors.RepertoireEditor.Runtime.Comparison comparison,
            CircuitPartition partition,
                out ModuleType comparisonModule,
                out ElementType.Pin valuePin)
        {
            // Value comparisons have two operands. The left side comes from
            // runtimeComparison.Value and the right side from CompareTo.Value, and both go into a
            // compareValueType node.
            var runtimeComparison = (Runtime.CompareValue)comparison;

            // The compareValueType node is built before the module type is chosen, because the
            // choice depends on the imported operand nodes.
            var value = new DomNode(Schema.compareValueType.Type).As<CompareValueType>();

            value.LHValue = ValueAdapter.Import(objectDef,runtimeComparison.Value);
            value.RHValue = ValueAdapter.Import(objectDef,runtimeComparison.CompareTo.Value);
            // The operator is stored in ComparisonType, as in register comparisons, and both
            // export handlers for value comparisons read it from there.
            value.ComparisonType = runtimeComparison.ComparisonType.Operator.ToString();


            // The module type is picked from the imported operand node types. For example, an
            // IntValueType on the left with an IntRangeValueType on the right gives a
            // RandomModule. An IntValueType on both sides fails the inner test and gives a
            // CompareValueModule.
            if ( value.LHValue.Is<Home.Editors.RepertoireEditor.Repertoire.SchemaTypes.IntValueType>())
            {
                // A selection on the right takes the same path as a range, so either one turns the
                // comparison into a RandomModule.
                if (value.RHValue.Is<Home.Editors.RepertoireEditor.Repertoire.SchemaTypes.IntRangeValueType>()
                    || value.RHValue.Is<Home.Editors.RepertoireEditor.Repertoire.SchemaTypes.IntSelectionValueType>())
                {
                    // A RandomModule gets the same compareValueType child as the fallback module,
                    // so ExportRandomValue and ExportCompareValue read identical node layouts.
                    var module = new DomNode(CustomModules.RandomModule.Metadata.s_type).As<CustomModules.RandomModule>();

                    module.Name = runtimeComparison.Name;
                    module.Id = UniqueNameHelper.Namer.Name(runtimeComparison.Name);

                    module.Comparison = value.As<DomNode>();

                    comparisonModule = module;
                    valuePin = CustomModules.RandomModule.ValuePin;

                    // The early return leaves both out values set and skips the fallback below.
                    return;
                }
            }


            // Despite its name, randomModule holds a CompareValueModule here. This is the path for
            // every operand pairing not caught above.
            var randomModule = new DomNode(CompareValueModule.Metadata.s_type).As<CompareValueModule>();

            randomModule.Name = runtimeComparison.Name;
            randomModule.Id = UniqueNameHelper.Namer.Name(runtimeComparison.Name);

            randomModule.Comparison = value.As<DomNode>();

            comparisonModule = randomModule;
            // The pin comes from CompareValueModule, matching the module actually built on this
            // path.
            valuePin = CompareValueModule.ValuePin; 
        }

        
        /// <summary>
        /// Transforms the specified editor comparison module to a runtime repertoire comparison.
        /// </summary>
        /// <param name="comparisonModule">The comparison module.</param>
        /// <returns></returns>
        public static Home.Editors.RepertoireEditor.Runtime.Comparison Export(Module comparisonModule)
        {
            // Stays null when the node type has no handler, so callers get null rather than an
            // exception, unlike Import.
            Home.Editors.RepertoireEditor.Runtime.Comparison value = null;


            // The key is the module's exact DomNodeType, as registered in the static constructor.
            if (s_exportHandlers.ContainsKey(comparisonModule.DomNode.Type))
            {
                // The handler may itself return null, for example when the module lacks the
                // expected adapter or comparison child.
                value = s_exportHandlers[comparisonModule.DomNode.Type](comparisonModule);
            }
            return value;
        }
        /// <summary>
        /// Exports the comparison current behaviour.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns></returns>
        private static Home.Editors.RepertoireEditor.Runtime.Comparison ExportCompareCurrentBehaviour(Module module)
        {
            // Stays null if the module cannot be viewed as a CompareCurrentBehaviourModule.
            Home.Editors.RepertoireEditor.Runtime.CompareCurrentBehaviour comparison = null;

            // As<> gives null when the node does not support this adapter, and in that case the
            // method returns null.
            var value = module.As<CompareCurrentBehaviourModule>();
            if (value != null)
            {
                comparison = new Home.Editors.RepertoireEditor.Runtime.CompareCurrentBehaviour();

                // The comparison child is read as CompareType, the layout written by
                // ImportCompareCurrentBehaviour.
                var type = value.Comparison.As<CompareType>();


                // Parses the operator text written by ToString() during import back into a runtime
                // ComparisonType.
                var compareType = Home.Editors.RepertoireEditor.Runtime.ComparisonType.FromString(type.Type);

                var compareTo = new Home.Editors.RepertoireEditor.Runtime.CompareTo();

                // ValueAdapter.Export turns the stored value node back into a runtime value. The
                // result becomes the CompareTo target.
                compareTo.Value = ValueAdapter.Export(type.Value);

                comparison.ComparisonType = compareType;
                // Only the operator and CompareTo are set on the runtime object; the module's name
                // is not copied here.
                comparison.CompareTo = compareTo;

            }

            return comparison;
        }

        /// <summary>
        /// Exports the comparison network age.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns></returns>
        private static Home.Editors.RepertoireEditor.Runtime.Comparison ExportCompareNetworkAge(Module module)
        {
            // Null result unless the module adapts to CompareNetworkAgeModule.
            Home.Editors.RepertoireEditor.Runtime.CompareNetworkAge comparison = null;

            var value = module.As<CompareNetworkAgeModule>();
            if (value != null)
            {
                comparison = new Home.Editors.RepertoireEditor.Runtime.CompareNetworkAge();

                var type = value.Comparison.As<CompareType>();

                var compareTo = new Home.Editors.RepertoireEditor.Runtime.CompareTo();

                // The value is exported before the operator here; the two steps do not depend on
                // each other.
                compareTo.Value = ValueAdapter.Export(type.Value);

                var compareType = Home.Editors.RepertoireEditor.Runtime.ComparisonType.FromString(type.Type);

                comparison.ComparisonType = compareType;
                comparison.CompareTo = compareTo;

            }

            return comparison;
        }

        /// <summary>
        /// Exports the comparison previous behaviour.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns></returns>
        private static Home.Editors.RepertoireEditor.Runtime.Comparison ExportComparePreviousBehaviour(Module module)
        {
            // Same CompareType export pattern as ExportCompareCurrentBehaviour.
            Home.Editors.RepertoireEditor.Runtime.ComparePreviousBehaviour comparison = null;

            var value = module.As<ComparePreviousBehaviourModule>();
            if (value != null)
            {
                comparison = new Home.Editors.RepertoireEditor.Runtime.ComparePreviousBehaviour();

                var type = value.Comparison.As<CompareType>();

                var compareTo = new Home.Editors.RepertoireEditor.Runtime.CompareTo();

                // Converts the stored operand node back to a runtime value for CompareTo.
                compareTo.Value = ValueAdapter.Export(type.Value);

                var compareType = Home.Editors.RepertoireEditor.Runtime.ComparisonType.FromString(type.Type);

                comparison.ComparisonType = compareType;
                comparison.CompareTo = compareTo;

            }

            return comparison;
        }

        /// <summary>
        /// Exports the comparison previous state.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns></returns>
        private static Home.Editors.RepertoireEditor.Runtime.Comparison ExportComparePreviousState(Module module)
        {
            // Same CompareType export pattern, producing a runtime ComparePreviousState.
            Home.Editors.RepertoireEditor.Runtime.ComparePreviousState comparison = null;

            var value = module.As<ComparePreviousStateModule>();
            if (value != null)
            {
                comparison = new Home.Editors.RepertoireEditor.Runtime.ComparePreviousState();

                var type = value.Comparison.As<CompareType>();

                var compareTo = new Home.Editors.RepertoireEditor.Runtime.CompareTo();

                compareTo.Value = ValueAdapter.Export(type.Value);

                // FromString receives the text stored in CompareType.Type by
                // ImportComparePreviousState.
                var compareType = Home.Editors.RepertoireEditor.Runtime.ComparisonType.FromString(type.Type);

                comparison.ComparisonType = compareType;
                comparison.CompareTo = compareTo;

            }

            return comparison;
        }
        
        /// <summary>
        /// Exports the comparison register.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns></returns>
        private static Home.Editors.RepertoireEditor.Runtime.Comparison ExportCompareRegister(Module module)
        {
            // Register comparisons read the compareRegisterType layout written by
            // ImportCompareRegister.
            Home.Editors.RepertoireEditor.Runtime.CompareRegister comparison = null;

            var value = module.As<CompareRegisterModule>();
            if (value != null)
            {
                comparison = new Home.Editors.RepertoireEditor.Runtime.CompareRegister();

                // The child is read as CompareRegisterType, whose operator lives in ComparisonType
                // rather than Type.
                var type = value.Comparison.As<CompareRegisterType>();


                var compareTo = new Home.Editors.RepertoireEditor.Runtime.CompareTo();

                compareTo.Value = ValueAdapter.Export(type.Value);

                // Operator text comes from ComparisonType, the property ImportCompareRegister
                // wrote.
                var compareType = Home.Editors.RepertoireEditor.Runtime.ComparisonType.FromString(type.ComparisonType);

                comparison.ComparisonType = compareType;

                // Only the register's name travels to the runtime side; the new Register gets null
                // as its second argument.
                comparison.Register = new Runtime.Register(type.Register.Name, null);

                comparison.CompareTo = compareTo;

            }

            return comparison;
        }
        /// <summary>
        /// Exports the comparison state age.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns></returns>
        private static Home.Editors.RepertoireEditor.Runtime.Comparison ExportCompareStateAge(Module module)
        {
            // Same CompareType export pattern, producing a runtime CompareStateAge.
            Home.Editors.RepertoireEditor.Runtime.CompareStateAge comparison = null;

            var value = module.As<CompareStateAgeModule>();
            if (value != null)
            {
                comparison = new Home.Editors.RepertoireEditor.Runtime.CompareStateAge();

                var type = value.Comparison.As<CompareType>();


                var compareTo = new Home.Editors.RepertoireEditor.Runtime.CompareTo();

                // Only the CompareTo operand is exported, matching the single value stored by
                // ImportCompareStateAge.
                compareTo.Value = ValueAdapter.Export(type.Value);

                var compareType = Home.Editors.RepertoireEditor.Runtime.ComparisonType.FromString(type.Type);

                comparison.ComparisonType = compareType;
                comparison.CompareTo = compareTo;

            }

            return comparison;
        }

        /// <summary>
        /// Exports the random value comparison.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns></returns>
        private static Home.Editors.RepertoireEditor.Runtime.Comparison ExportRandomValue(Module module)
        {
            // A RandomModule exports as an ordinary runtime CompareValue; nothing in the result
            // marks it as having come from a random module.
            Home.Editors.RepertoireEditor.Runtime.CompareValue comparison = null;

            var value = module.As<CustomModules.RandomModule>();
            if ( value != null )
            {
                // A module with no comparison child yields null instead of a half-filled
                // CompareValue.
                if (value.Comparison == null )
                    return comparison;

                comparison = new Home.Editors.RepertoireEditor.Runtime.CompareValue();

                // The child uses the compareValueType layout written by ImportCompareValue, with
                // both operands and the operator text.
                var type = value.Comparison.As<CompareValueType>();

                // The left operand goes to comparison.Value and the right to CompareTo.Value,
                // mirroring how ImportCompareValue read them.
                var lhValue = ValueAdapter.Export(type.LHValue);
                var rhValue = ValueAdapter.Export(type.RHValue);

                // The operator text comes from CompareValueType.ComparisonType.
                var compareType = Home.Editors.RepertoireEditor.Runtime.ComparisonType.FromString(type.ComparisonType);

                var compareTo = new Home.Editors.RepertoireEditor.Runtime.CompareTo();

                compareTo.Value = rhValue;

                comparison.ComparisonType = compareType;
                comparison.Value = lhValue;
                comparison.CompareTo = compareTo;

            }

            return comparison;
        }
        /// <summary>
        /// Exports the comparison value.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns></returns>
        private static Home.Editors.RepertoireEditor.Runtime.Comparison ExportCompareValue(Module module)
        {
            // Matches ExportRandomValue step for step, so either module type exports to the same
            // kind of runtime CompareValue.
            Home.Editors.RepertoireEditor.Runtime.CompareValue comparison = null;

            var value = module.As<CompareValueModule>();
            if (value != null)
            {
                // As in ExportRandomValue, a module with no comparison child yields null.
                if(value.Comparison == null)
                    return comparison;


                comparison = new Home.Editors.RepertoireEditor.Runtime.CompareValue();

                var type = value.Comparison.As<CompareValueType>();

                var lhValue = ValueAdapter.Export(type.LHValue);
                var rhValue = ValueAdapter.Export(type.RHValue);

                // The operator text is parsed back from the compareValueType node.
                var compareType = Home.Editors.RepertoireEditor.Runtime.ComparisonType.FromString(type.ComparisonType);

                var compareTo = new Home.Editors.RepertoireEditor.Runtime.CompareTo();

                // The right-hand operand becomes the CompareTo target, and the left-hand one
                // becomes comparison.Value below.
                compareTo.Value = rhValue;

                comparison.ComparisonType = compareType;
                 comparison.Value = lhValue;
                comparison.CompareTo = compareTo;

            }

            return comparison;
        }
       
        /// <summary>
        /// import method signature
        /// </summary>
        /// <param name="objectDef"></param>
        /// <param name="subCircuit"></param>
        /// <param name="comparison"></param>
        /// <param name="partition"></param>
        /// <param name="comparisonModule"></param>
        /// <param name="valuePin"></param>
        private delegate void ImportComparison(Home.Object.IObjectDef objectDef,
            SubCircuit subCircuit,
            Home.Editors.RepertoireEditor.Runtime.Comparison comparison,  
            CircuitPartition partition,
                out ModuleType comparisonModule,
                out ElementType.Pin valuePin);
        
        /// <summary>
        /// export method signature
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private delegate Home.Editors.RepertoireEditor.Runtime.Comparison ExportComparison(Module value);

        /// <summary>
        /// Filled once by the static constructor and only read afterwards, by Import.
        /// </summary>
        private static Dictionary<Type, ImportComparison> s_importHandlers;
        /// <summary>
        /// Filled once by the static constructor and only read afterwards, by Export; a module type
        /// missing from this table exports as null.
        /// </summary>
        private static Dictionary<DomNodeType, ExportComparison> s_exportHandlers;

    }

}
