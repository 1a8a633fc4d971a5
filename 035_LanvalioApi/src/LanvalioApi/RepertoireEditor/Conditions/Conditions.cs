/*
 * Exposes four scripting-level condition wrappers, each of which owns one comparison module in a
 * repertoire circuit and reads or writes that module's comparison as DOM nodes. Each class's
 * static Create adds a new module of its kind to the circuit that holds an existing module, wires
 * a connection from the new module's value pin into the given pin, synchronizes the new module and
 * wraps it. SetComparison builds a fresh comparison node, with the comparison type kept as an enum
 * member name, and replaces the module's Comparison with it before ForceRename and Synchronize.
 * GetComparison reads that node back into a PythonTuple, or returns null when no comparison has
 * been set. Every public method calls IsOperationValid before anything else.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Home.Editors.RepertoireEditor;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Scripting.Helpers;
using IronPython.Runtime;
using Home.Scripting.Attributes;

namespace LanvalioApi.RepertoireEditor.Conditions
{
    using Schema = Home.Editors.RepertoireEditor.Schema;
    using Modules = Home.Editors.RepertoireEditor.Custom.Repertoire.Modules;
    using CModules = Home.Editors.RepertoireEditor.Repertoire.Modules;
    using SchemaTypes = Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;
    using RepSchemaTypes = Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
    using RepSubCircuit = Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
    using Belravel.Atf;

    /// <summary>
    /// Wraps a RandomModule. Unlike the other three wrappers, its comparison node is a
    /// CompareValueType that holds a left-hand value and a right-hand value rather than a single
    /// Value.
    /// </summary>
    [LANVALIOLibrary("Repertoire")]
    [LanvalioAuthor("script.author@mail.example")]
    [LanvalioClassDoc("RandomValue", "A random value from a selection or range")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LanvalioExample("Resources/Examples/condition_example.py")]
    [LanvalioVersion("1.70")]
    public class RandomValue : BaseCondition
    {
        /// <summary>
        /// Same module instance that is handed to the base constructor, kept with its concrete type
        /// so that Comparison can be set and read.
        /// </summary>
        Modules.RandomModule m_module;

        internal RandomValue(Modules.RandomModule module) : base(module, Modules.RandomModule.Metadata.s_valuePin)
        {
            m_module = module;
        }

        /// <summary>
        /// The given module's DOM parent is taken as the circuit, so the new module and its
        /// connection land next to it. Name is the fixed text "RandomValue", while Id comes from
        /// the namer with that text as its base. The connection treats the given module and pin as
        /// the input side and the new module's value pin as the output side.
        /// </summary>
        internal static RandomValue Create(Module module, ElementType.Pin pin)
        {
            Circuit circuit = module.DomNode.Parent.As<Circuit>();

            Modules.RandomModule randomModule = new DomNode(Modules.RandomModule.Metadata.s_type).As<Modules.RandomModule>();
            randomModule.Name = "RandomValue";
            randomModule.Id = Home.Editors.RepertoireEditor.Helpers.UniqueNameHelper.Namer.Name("RandomValue");
            // The module is added to the circuit before the connection that refers to it is
            // created and added.
            circuit.Modules.Add(randomModule);

            Connection connection = new DomNode(Schema.connectionType.Type).As<Connection>();
            connection.InputModule = module;
            connection.InputPin = pin;

            connection.OutputModule = randomModule;
            connection.OutputPin = Modules.RandomModule.ValuePin;

            circuit.Connections.Add(connection);
            // Synchronize runs only after both the module and its connection are in the circuit.
            randomModule.Synchronize();

            return new RandomValue(randomModule);
        }

        [LanvalioAuthor("script.author@mail.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioVersion("1.70")]
        [LanvalioMethodDoc("SetComparison", "Set the comparison")]
        public void SetComparison([LanvalioParameterDoc("type", "The comparison type")]ComparisonType type,
            [LanvalioParameterDoc("value", "The value to compare")]int value,
            [LanvalioParameterDoc("range", "The range to compare the value to")]PythonTuple range)
        {
            // The range overload accepts only a tuple of exactly two boxed ints with min <= max.
            // (3, 7) and (5, 5) are stored, (7, 3) throws the minimum/maximum exception, and (3,
            // 7.5) or (1, 2, 3) fall through to the final exception.
            IsOperationValid();

            if (range == null)
            {
                // A null tuple is rejected explicitly with NullReferenceException rather than
                // being allowed to fail inside the tuple checks.
                throw new NullReferenceException();
            }

            // The `is int` tests run before Convert.ToInt32, so a float element never gets rounded
            // into the range; it is rejected instead.
            if (range.Count == 2 && range[0] is int && range[1] is int)
            {
                int min = Convert.ToInt32(range[0]);
                int max = Convert.ToInt32(range[1]);
                if (min > max)
                {
                    throw new Exception("Range minimum must be less than range maximum");
                }

                SchemaTypes.CompareValueType comparisonValue = new DomNode(Schema.compareValueType.Type).As<SchemaTypes.CompareValueType>();

                RepSchemaTypes.RepertoireValueType lhValue = RepertoireValueHelper.GetValue(value);
                // The whole tuple, not min and max, becomes the right-hand value; min and max are
                // read only to validate the order.
                RepSchemaTypes.RepertoireValueType rhValue = RepertoireValueHelper.GetValue(range);

                comparisonValue.LHValue = lhValue;
                // The enum member name is stored as text, and GetComparison turns it back with
                // Enum.Parse, so the stored text must stay a valid member name.
                comparisonValue.ComparisonType = type.ToString();
                comparisonValue.RHValue = rhValue;

                // Each call replaces the module's comparison with a newly created node; no part of
                // a previous comparison is kept.
                m_module.Comparison = comparisonValue.As<DomNode>();
                m_module.ForceRename();
                m_module.Synchronize();
                return;
            }
            // Reached for any tuple whose length is not 2 or whose elements are not both ints.
            throw new Exception("Range must be specified as a tuple of 2 integers, min:max");
        }

        [LanvalioAuthor("script.author@mail.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioVersion("1.70")]
        [LanvalioMethodDoc("SetComparison", "Set the comparison")]
        public void SetComparison([LanvalioParameterDoc("type", "The comparison type")]ComparisonType type,
            [LanvalioParameterDoc("value", "The value to compare")]int value,
            [LanvalioParameterDoc("intSelection", "The selection to compare the value to")]IEnumerable<int> intSelection)
        {
            // The selection overload does no checks on its contents, so an empty or
            // duplicate-laden selection is stored as given. Only null is rejected.
            IsOperationValid();

            if (intSelection == null)
            {
                throw new NullReferenceException();
            }

            SchemaTypes.CompareValueType comparisonValue = new DomNode(Schema.compareValueType.Type).As<SchemaTypes.CompareValueType>();

            RepSchemaTypes.RepertoireValueType lhValue = RepertoireValueHelper.GetValue(value);
            comparisonValue.LHValue = lhValue;
            comparisonValue.ComparisonType = type.ToString();

            // The selection is converted only after the left value and the type have been placed
            // on the comparison node; it is still assigned to the module only at the end.
            RepSchemaTypes.RepertoireValueType rhValue = RepertoireValueHelper.GetValue(intSelection);
            comparisonValue.RHValue = rhValue;

            m_module.Comparison = comparisonValue.As<DomNode>();
            m_module.ForceRename();
            m_module.Synchronize();
        }

        [LanvalioAuthor("script.author@mail.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioVersion("1.70")]
        [LanvalioMethodDoc("GetComparison", "Get the int and integer range or selection to compare")]
        [return: LanvalioReturnValueDoc("PythonTuple", "A tuple containing the comparison type, the left hand value and the right hand value")]
        public PythonTuple GetComparison()
        {
            // Returns null when the module or its comparison is missing. Otherwise it returns
            // (type, left value, right value), where both values are converted back through
            // RepertoireValueHelper.
            IsOperationValid();

            if (m_module == null || m_module.Comparison == null)
            {
                return null;
            }

            SchemaTypes.CompareValueType compareType = m_module.Comparison.As<SchemaTypes.CompareValueType>();

            // Enum.Parse throws if the stored text is not a ComparisonType member name.
            ComparisonType type = (ComparisonType)Enum.Parse(typeof(ComparisonType), compareType.ComparisonType);
            object lhValue = RepertoireValueHelper.GetValue(compareType.LHValue);
            object rhValue = RepertoireValueHelper.GetValue(compareType.RHValue);

            return new PythonTuple(new object[] { type, lhValue, rhValue });
        }
    }

    /// <summary>
    /// Make a condition which checks which behaviour is currently playing
    /// </summary>
    [LanvalioAuthor("script.author@mail.example")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LanvalioVersion("1.70")]
    [LanvalioClassDoc("CompareCurrentBehaviour", "Compare a behaviour to the behaviour which is currently playing")]
    [LANVALIOLibrary("Repertoire")]
    [LanvalioExample("Resources/Examples/condition_example.py")]
    public class CompareCurrentBehaviour : BaseCondition
    {
        /// <summary>
        /// Typed reference to the wrapped module, also passed to the base together with its value
        /// pin.
        /// </summary>
        Home.Editors.RepertoireEditor.Repertoire.Modules.CompareCurrentBehaviourModule m_module;

        internal CompareCurrentBehaviour(Home.Editors.RepertoireEditor.Repertoire.Modules.CompareCurrentBehaviourModule module)
            : base(module, CModules.CompareCurrentBehaviourModule.Metadata.s_valuePin)
        {
            m_module = module;
        }

        /// <summary>
        /// Same build-and-wire sequence as RandomValue.Create, but with a
        /// CompareCurrentBehaviourModule and its value pin.
        /// </summary>
        internal static CompareCurrentBehaviour Create(Module module, ElementType.Pin pin)
        {
            Circuit circuit = module.DomNode.Parent.As<Circuit>();

            CModules.CompareCurrentBehaviourModule compareModule = new DomNode(CModules.CompareCurrentBehaviourModule.Metadata.s_type).As<CModules.CompareCurrentBehaviourModule>();
            compareModule.Name = "CompareCurrentBehaviour";
            compareModule.Id = Home.Editors.RepertoireEditor.Helpers.UniqueNameHelper.Namer.Name("CompareCurrentBehaviour");
            circuit.Modules.Add(compareModule);

            Connection connection = new DomNode(Schema.connectionType.Type).As<Connection>();
            connection.InputModule = module;
            connection.InputPin = pin;

            connection.OutputModule = compareModule;
            connection.OutputPin = CModules.CompareCurrentBehaviourModule.ValuePin;

            circuit.Connections.Add(connection);
            compareModule.Synchronize();

            return new CompareCurrentBehaviour(compareModule);

        }

        [LanvalioAuthor("script.author@mail.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioVersion("1.70")]
        [LanvalioMethodDoc("SetComparison", "Set the comparison between current behaviour and behaviour")]
        public void SetComparison([LanvalioParameterDoc("comparisonType", "The comparison type")]ComparisonType comparisonType,
            [LanvalioParameterDoc("behaviour", "The behaviour to compare the current behaviour playing")]Behaviour behaviour)
        {
            // CheckCompatibleWith runs before any node is created, so a rejected behaviour leaves
            // the existing comparison untouched.
            IsOperationValid();
            CheckCompatibleWith(behaviour);

            SchemaTypes.CompareType comparison = new DomNode(Schema.comparisonType.Type).As<SchemaTypes.CompareType>();
            // Enum.GetName gives the member name that GetComparison later parses. For a value that
            // is not a defined member it returns null.
            comparison.Type = Enum.GetName(typeof(ComparisonType), comparisonType);

            RepSchemaTypes.StringValueType stringValue = new DomNode(Schema.stringValueType.Type).As<RepSchemaTypes.StringValueType>();
            // The behaviour is stored only by name. A null behaviour is stored as the empty
            // string, which GetComparison maps back to a null behaviour.
            stringValue.Value = behaviour == null ? String.Empty : behaviour.Name;

            comparison.Value = stringValue;
            m_module.Comparison = comparison.As<DomNode>();
            m_module.ForceRename();
            m_module.Synchronize();
        }

        [LanvalioAuthor("script.author@mail.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioVersion("1.70")]
        [LanvalioMethodDoc("GetComparison", "Get the comparison between current behaviour and behaviour")]
        [return: LanvalioReturnValueDoc("PythonTuple", "A tuple containing the comparison type to the behaviour")]
        public PythonTuple GetComparison()
        {
            IsOperationValid();

            if (m_module == null || m_module.Comparison == null)
            {
                return null;
            }

            SchemaTypes.CompareType compareType = m_module.Comparison.As<SchemaTypes.CompareType>();

            ComparisonType type = (ComparisonType)Enum.Parse(typeof(ComparisonType), compareType.Type);

            // A value node of any other kind is rejected with an exception that has an empty
            // message.
            if (compareType.Value.Is<RepSchemaTypes.StringValueType>() == false)
            {
                throw new Exception("");
            }

            string behaviourName = compareType.Value.As<RepSchemaTypes.StringValueType>().Value;

            Behaviour behaviour = null;
            // The name is looked up across the whole document from the DOM root. When several
            // behaviour subcircuits share the name, the first result is used, and when none match,
            // the tuple holds null.
            if (!String.IsNullOrEmpty(behaviourName))
            {
                DomNode rootNode = m_module.DomNode.GetRoot();
                Document document = rootNode.As<Document>();
                Module[] modules = document.GetModulesOfNameAndType(behaviourName, RepSubCircuit.BehaviourSubCircuit.Metadata.s_type);

                if (modules.Length > 0)
                {
                    RepSubCircuit.BehaviourSubCircuit sc = modules[0].As<RepSubCircuit.BehaviourSubCircuit>();
                    // The matched subcircuit's DOM parent is read as a SubCircuit, and its Root is
                    // read as the behaviour list that the Behaviour wrapper is built from.
                    SubCircuit sca = sc.DomNode.Parent.As<SubCircuit>();

                    CModules.BehaviourListModule list = sca.Root.As<CModules.BehaviourListModule>();
                    behaviour = new Behaviour(list, sc);
                }
            }

            // Unlike RandomValue, this tuple has two items: the comparison type and the resolved
            // behaviour or null.
            return new PythonTuple(new object[] { type, behaviour });
        }
    }

    /// <summary>
    /// Make a condition which compares the current network age with a value
    /// </summary>
    [LanvalioAuthor("script.author@mail.example")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LanvalioVersion("1.70")]
    [LanvalioClassDoc("CompareCurrentNetworkAge", "Compare the current network age to a number")]
    [LANVALIOLibrary("Repertoire")]
    [LanvalioExample("Resources/Examples/condition_example.py")]
    public class CompareCurrentNetworkAge : BaseCondition
    {
        /// <summary>
        /// Typed reference to the wrapped network-age module, shared with the base through the
        /// constructor.
        /// </summary>
        Home.Editors.RepertoireEditor.Repertoire.Modules.CompareCurrentNetworkAgeModule m_module;

        internal CompareCurrentNetworkAge(CModules.CompareCurrentNetworkAgeModule module)
            : base(module, CModules.CompareCurrentNetworkAgeModule.Metadata.s_valuePin)
        {
            m_module = module;
        }

        /// <summary>
        /// Same build-and-wire sequence as the other Create methods, but with a
        /// CompareCurrentNetworkAgeModule.
        /// </summary>
        internal static CompareCurrentNetworkAge Create(Module module, ElementType.Pin pin)
        {
            Circuit circuit = module.DomNode.Parent.As<Circuit>();

            CModules.CompareCurrentNetworkAgeModule compareModule = new DomNode(CModules.CompareCurrentNetworkAgeModule.Metadata.s_type).As<CModules.CompareCurrentNetworkAgeModule>();
            compareModule.Name = "CompareCurrentNetworkAge";
            compareModule.Id = Home.Editors.RepertoireEditor.Helpers.UniqueNameHelper.Namer.Name("CompareCurrentNetworkAge");
            circuit.Modules.Add(compareModule);

            Connection connection = new DomNode(Schema.connectionType.Type).As<Connection>();
            connection.InputModule = module;
            connection.InputPin = pin;

            connection.OutputModule = compareModule;
            connection.OutputPin = CModules.CompareCurrentNetworkAgeModule.ValuePin;

            circuit.Connections.Add(connection);
            compareModule.Synchronize();

            return new CompareCurrentNetworkAge(compareModule);
        }

        [LanvalioAuthor("script.author@mail.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioVersion("1.70")]
        [LanvalioMethodDoc("SetComparison", "Set the comparison between current network age and number")]
        public void SetComparison([LanvalioParameterDoc("comparisonType", "The type of comparison")]ComparisonType comparisonType,
            [LanvalioParameterDoc("value", "The number to compare the current network age to")]float value)
        {
            // No range check is made on value, so negative or NaN floats are stored as given
            // inside a NumberValueType node.
            IsOperationValid();

            SchemaTypes.CompareType compareType = new DomNode(Schema.comparisonType.Type).As<SchemaTypes.CompareType>();
            compareType.Type = Enum.GetName(typeof(ComparisonType), comparisonType);
            RepSchemaTypes.NumberValueType numberValue = new DomNode(Schema.numberValueType.Type).As<RepSchemaTypes.NumberValueType>();
            numberValue.Value = value;
            compareType.Value = numberValue;

            m_module.Comparison = compareType.As<DomNode>();
            m_module.ForceRename();
            m_module.Synchronize();
        }

        [LanvalioAuthor("script.author@mail.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioVersion("1.70")]
        [LanvalioMethodDoc("GetComparison", "Get the comparison between current network age and number")]
        [return: LanvalioReturnValueDoc("PythonTuple", "A tuple containing the comparison type to number")]
        public PythonTuple GetComparison()
        {
            IsOperationValid();

            if (m_module == null || m_module.Comparison == null)
            {
                return null;
            }

            SchemaTypes.CompareType compareType = m_module.Comparison.As<SchemaTypes.CompareType>();

            ComparisonType type = (ComparisonType)Enum.Parse(typeof(ComparisonType), compareType.Type);

            // The stored value must be a NumberValueType node; anything else throws instead of
            // being converted.
            if (!compareType.Value.Is<RepSchemaTypes.NumberValueType>())
            {
                throw new Exception("Unable to convert current network age value to float");
            }

            float value = compareType.Value.As<RepSchemaTypes.NumberValueType>().Value;

            // Returns a two-item tuple of the comparison type and the float.
            return new PythonTuple(new object[] { type, value });
        }
    }

    /// <summary>
    /// Make a condition which compares the network age with a value
    /// </summary>
    [LanvalioAuthor("script.author@mail.example")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LanvalioVersion("1.70")]
    [LanvalioClassDoc("CompareNetworkAge", "Compare the network age to a number")]
    [LANVALIOLibrary("Repertoire")]
    public class CompareNetworkAge : BaseCondition
    {
        /// <summary>
        /// Typed reference to the wrapped CompareNetworkAgeModule. Its layout and handling match
        /// CompareCurrentNetworkAge, with only the module type differing.
        /// </summary>
        Home.Editors.RepertoireEditor.Repertoire.Modules.CompareNetworkAgeModule m_module;

        internal CompareNetworkAge(CModules.CompareNetworkAgeModule module)
            : base(module, CModules.CompareNetworkAgeModule.Metadata.s_valuePin)
        {
            m_module = module;
        }

        /// <summary>
        /// Same build-and-wire sequence as the other Create methods, but with a
        /// CompareNetworkAgeModule and its value pin.
        /// </summary>
        internal static CompareNetworkAge Create(Module module, ElementType.Pin pin)
        {
            Circuit circuit = module.DomNode.Parent.As<Circuit>();

            CModules.CompareNetworkAgeModule compareModule = new DomNode(CModules.CompareNetworkAgeModule.Metadata.s_type).As<CModules.CompareNetworkAgeModule>();
            compareModule.Name = "CompareNetworkAge";
            compareModule.Id = Home.Editors.RepertoireEditor.Helpers.UniqueNameHelper.Namer.Name("CompareNetworkAge");
            circuit.Modules.Add(compareModule);

            Connection connection = new DomNode(Schema.connectionType.Type).As<Connection>();
            connection.InputModule = module;
            connection.InputPin = pin;

            connection.OutputModule = compareModule;
            connection.OutputPin = CModules.CompareNetworkAgeModule.ValuePin;

            circuit.Connections.Add(connection);
            compareModule.Synchronize();

            return new CompareNetworkAge(compareModule);
        }

        [LanvalioAuthor("script.author@mail.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioVersion("1.70")]
        [LanvalioMethodDoc("SetComparison", "Set the comparison between network age and number")]
        public void SetComparison([LanvalioParameterDoc("comparisonType", "The type of comparison")]ComparisonType comparisonType,
            [LanvalioParameterDoc("value", "The number to compare the current network age to")]float value)
        {
            // Builds a CompareType holding the enum member name and a NumberValueType, then
            // replaces the module's comparison. The value is not validated.
            IsOperationValid();

            SchemaTypes.CompareType compareType = new DomNode(Schema.comparisonType.Type).As<SchemaTypes.CompareType>();
            compareType.Type = Enum.GetName(typeof(ComparisonType), comparisonType);
            RepSchemaTypes.NumberValueType numberValue = new DomNode(Schema.numberValueType.Type).As<RepSchemaTypes.NumberValueType>();
            numberValue.Value = value;
            compareType.Value = numberValue;

            m_module.Comparison = compareType.As<DomNode>();
            m_module.ForceRename();
            m_module.Synchronize();
        }

        [LanvalioAuthor("script.author@mail.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioVersion("1.70")]
        [LanvalioMethodDoc("GetComparison", "Get the comparison between network age and number")]
        [return: LanvalioReturnValueDoc("PythonTuple", "A tuple containing the comparison type to number")]
        public PythonTuple GetComparison()
        {
            // Returns null when nothing is set, throws if the stored value is not a number node,
            // and otherwise returns (type, float).
            IsOperationValid();

            if (m_module == null || m_module.Comparison == null)
            {
                return null;
            }

            SchemaTypes.CompareType compareType = m_module.Comparison.As<SchemaTypes.CompareType>();

            ComparisonType type = (ComparisonType)Enum.Parse(typeof(ComparisonType), compareType.Type);

            if (!compareType.Value.Is<RepSchemaTypes.NumberValueType>())
            {
                throw new Exception("Unable to convert network age value to float");
            }

            float value = compareType.Value.As<RepSchemaTypes.NumberValueType>().Value;

            return new PythonTuple(new object[] { type, value });
        }
    }
}
