/*
 * Lets a script build and read a condition that compares the previous behaviour with a given
 * behaviour, stored as a module inside a repertoire circuit. Create adds the module to an existing
 * module's circuit and wires that module's pin to it. SetComparison keeps the comparison as a
 * schema node holding the enum name and the behaviour's name as text. GetComparison parses that
 * node and finds the behaviour again by name across the whole document. This class and its base
 * class share the module passed in at construction.
 */
using System;
using IronPython.Runtime;
using Belravel.Atf.Dom;
using Home.Editors;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;
using Pin = Home.Editors.RepertoireEditor.ElementType.Pin;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.IO.Adapters;
using Home.Editors.RepertoireEditor.Repertoire;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.Scripting.Helpers;
using Home.Scripting.Attributes;


namespace LanvalioApi.RepertoireEditor.Conditions
{
    #region ConditionSchema
    /// <summary>
    /// RepertoireEditorScript - ComparePreviousBehaviour class defining scripting API to compare the previous behaviour to behaviour
    /// </summary>
    [LanvalioVersion("1.70"),
       LANVALIOLibrary("Repertoire"),
       LanvalioAuthor("dev_author@mail.example"),
       LanvalioClassDoc("ComparePreviousBehaviour", "Compare the previous behaviour to behaviour"),
       LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.Deprecated),
       LanvalioExample("Resources/Examples/condition_example.py")]
    #endregion
    public class ComparePreviousBehaviour : BaseCondition
    {
        /// <summary>
        /// Typed reference to the same module the base class holds; both comparison methods read
        /// and write its Comparison node through it.
        /// </summary>
        private ComparePreviousBehaviourModule m_module;

        /// <summary>
        /// The base class receives this module's own value pin metadata.
        /// </summary>
        internal ComparePreviousBehaviour(ComparePreviousBehaviourModule module)
            : base(module, ComparePreviousBehaviourModule.Metadata.s_valuePin)
        {
            m_module = module;
        }

        /// <summary>
        /// Places the new module in the parent circuit of module and adds a connection from pin on
        /// module to the new module's value pin, so module must already sit directly inside a
        /// circuit.
        /// </summary>
        internal static ComparePreviousBehaviour Create(Module module, Pin pin)
        {
            Circuit circuit = module.DomNode.Parent.As<Circuit>();

            var newModule = new DomNode(ComparePreviousBehaviourModule.Metadata.s_type).As<ComparePreviousBehaviourModule>();
            newModule.Name = "ComparePreviousBehaviour";
            // Name is a fixed label, while Id comes from the shared namer instead of reusing that
            // label.
            newModule.Id = UniqueNameHelper.Namer.Name("ComparePreviousBehaviour");
            circuit.Modules.Add(newModule);

            // The connection runs from the given module and pin on its input side to the new
            // module's value pin on its output side.
            Connection connection = new DomNode(Home.Editors.RepertoireEditor.Schema.connectionType.Type).As<Connection>();
            connection.InputModule = module;
            connection.InputPin = pin;
            connection.OutputModule = newModule;
            connection.OutputPin = ComparePreviousBehaviourModule.ValuePin;

            circuit.Connections.Add(connection);

            // Called only after both the module and its connection are in the circuit, so the sync
            // works on the finished wiring.
            newModule.Synchronize();
            return new ComparePreviousBehaviour(newModule);
        }

        #region ConditionSchema
        /// <summary>
        /// RepertoireEditorScript - ComparePreviousBehaviour.SetComparison method defining scripting API to set the comparison of previous behaviour to behaviour
        /// </summary>
        [LanvalioVersion("1.70"),
           LanvalioAuthor("dev_author@mail.example"),
           LanvalioMethodDoc("SetComparison", "Set the comparison of previous behaviour to behaviour"),
           LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.Deprecated)]
        #endregion
        public void SetComparison(
            #region ConditionSchema
            [LanvalioParameterDoc("comparisonType", "The comparison type")] 
            #endregion
            ComparisonType comparisonType, 
            #region ConditionSchema
            [LanvalioParameterDoc("behaviour", "The behaviour to compare to")]
            #endregion
            Behaviour behaviour
            )
        {
            // The guards run before any node is built, so a call they reject leaves the stored
            // comparison as it was.
            IsOperationValid();
            CheckCompatibleWith(behaviour);

            // Each call builds a new comparison node and replaces the old one whole instead of
            // editing it in place.
            var schemaComparisonType = new DomNode(Home.Editors.RepertoireEditor.Schema.comparisonType.Type).As<CompareType>();

            // Type
            schemaComparisonType.Type = Enum.GetName(typeof(ComparisonType), comparisonType);

            // Value
            var stringValueType = new DomNode(Home.Editors.RepertoireEditor.Schema.stringValueType.Type).As<StringValueType>();
            // A null behaviour is stored as an empty string; GetComparison reads an empty string
            // back as a null behaviour, so the pair round-trips.
            stringValueType.Value = (behaviour == null) ? string.Empty : behaviour.Name;
            schemaComparisonType.Value = stringValueType;

            // Refresh the module
            m_module.Comparison = schemaComparisonType.As<DomNode>();
            // Rename and sync run after the new comparison is attached, so they work from the
            // updated value.
            m_module.ForceRename();
            m_module.Synchronize();
        }

        #region ConditionSchema
        /// <summary>
        /// RepertoireEditorScript - ComparePreviousBehaviour.GetComparison method defining scripting API to get the comparison of previous behaviour to behaviour
        /// </summary>
        [LanvalioMethodDoc("GetComparison", "Get the comparison of previous behaviour to behaviour"),
            LanvalioAuthor("dev_author@mail.example"),
            LanvalioVersion("1.70"),
            LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.Deprecated),
            LanvalioReturnValueDoc("PythonTuple", "A tuple containing the comparison type and behaviour")]
        #endregion
        public PythonTuple GetComparison()
        {
            IsOperationValid();

            // Before any comparison has been set this returns null rather than a tuple, so script
            // callers must allow for no result.
            if ((m_module == null) || (m_module.Comparison == null))
            {
                return null;
            }
            // The type text is turned back into the enum with Enum.Parse, which throws if it is
            // not a member name; SetComparison writes it with Enum.GetName, so its own output
            // parses.
            var schemaComparisonType = m_module.Comparison.As<CompareType>();

            // Type
            ComparisonType comparisonType = (ComparisonType)Enum.Parse(typeof(ComparisonType), schemaComparisonType.Type);

            // Value
            if (!schemaComparisonType.Value.Is<StringValueType>())
            {
                // A stored value that is not a string value node ends the read with a bare
                // exception.
                throw new Exception();
            }
            var stringValue = schemaComparisonType.Value.As<StringValueType>().Value;

            Behaviour behaviour = null;
            // Null or empty text means no behaviour was set, so the lookup is skipped and
            // behaviour stays null.
            if (!string.IsNullOrEmpty(stringValue))
            {
                // Get the root dom node
                var root = m_module.DomNode.GetRoot();

                // Get the document
                var document = root.As<Document>();

                // Get the sub circuit module of that name
                Module[] modules = document.GetModulesOfNameAndType(stringValue, BehaviourSubCircuit.Metadata.s_type);
                // With no match, behaviour stays null instead of failing; with several matches,
                // only the first is used.
                if (modules.Length > 0)
                {
                    var subCircuit = modules[0].As<BehaviourSubCircuit>();
                    // The found module's parent is taken as the sub-circuit, and that
                    // sub-circuit's root as the behaviour list; the Behaviour wrapper needs both.
                    var behaviourSubCircuit = subCircuit.DomNode.Parent.As<SubCircuit>();
                    var behaviourListModule = behaviourSubCircuit.Root.As<BehaviourListModule>();

                    // Create the behaviour class..
                    behaviour = new Behaviour(behaviourListModule, subCircuit);
                }
            }

            // For example, after SetComparison(t, null) this returns (t, null).
            return new PythonTuple(new object[] { comparisonType, behaviour });
        }
    }
}
