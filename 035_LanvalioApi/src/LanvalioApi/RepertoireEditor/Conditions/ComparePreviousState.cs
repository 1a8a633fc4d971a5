/*
 * Lets a script build and read a condition that compares the previous state with a given state,
 * kept as a module in a repertoire circuit. Create adds the module next to an existing module and
 * connects that module's pin to the new value pin. SetComparison stores the comparison as a schema
 * node with the enum name and the state's name as text, or an empty string when no state is given.
 * GetComparison reverses this by parsing the enum and finding the state sub-circuit of that name
 * in the document. This class and its base class share the module passed in at construction.
 */
using System;
using IronPython.Runtime;
using Belravel.Atf.Dom;
using Home.Editors;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;
using Pin = Home.Editors.RepertoireEditor.ElementType.Pin;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Scripting.Attributes;

namespace LanvalioApi.RepertoireEditor.Conditions
{
    #region ConditionSchema
    /// <summary>
    /// RepertoireEditorScript - ComparePreviousState class defining scripting API to compare the previous state to a state
    /// </summary>
    [LanvalioVersion("1.70"),
       LANVALIOLibrary("Repertoire"),
       LanvalioAuthor("dev_author@mail.example"),
       LanvalioClassDoc("ComparePreviousState", "Compare the previous state to a state"),
       LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.Deprecated),
       LanvalioExample("Resources/Examples/condition_example.py")]
    #endregion
    public class ComparePreviousState : BaseCondition
    {
        /// <summary>
        /// Typed reference to the module also handed to the base class; it holds the Comparison
        /// node that both comparison methods use.
        /// </summary>
        private ComparePreviousStateModule m_module;

        internal ComparePreviousState(ComparePreviousStateModule module)
            : base(module, ComparePreviousStateModule.Metadata.s_valuePin)
        {
            m_module = module;
        }

        /// <summary>
        /// Adds the new module to the circuit that is the parent of module, so module must sit
        /// directly inside a circuit, then wires pin on module to the new value pin.
        /// </summary>
        internal static ComparePreviousState Create(Module module, Pin pin)
        {
            Circuit circuit = module.DomNode.Parent.As<Circuit>();

            var newModule = new DomNode(ComparePreviousStateModule.Metadata.s_type).As<ComparePreviousStateModule>();
            newModule.Name = "ComparePreviousState";
            // Id comes from the shared namer, while Name stays the fixed label.
            newModule.Id = UniqueNameHelper.Namer.Name("ComparePreviousState");
            circuit.Modules.Add(newModule);

            // The input side is the caller's module and pin, and the output side is the new
            // module's value pin.
            Connection connection = new DomNode(Home.Editors.RepertoireEditor.Schema.connectionType.Type).As<Connection>();
            connection.InputModule = module;
            connection.InputPin = pin;
            connection.OutputModule = newModule;
            connection.OutputPin = ComparePreviousStateModule.ValuePin;

            circuit.Connections.Add(connection);

            // Sync runs once the module and its connection have both been added.
            newModule.Synchronize();
            return new ComparePreviousState(newModule);
        }
        #region ConditionSchema
        /// <summary>
        /// RepertoireEditorScript - ComparePreviousState.SetComparison method defining scripting API to set the comparison of previous state to state
        /// </summary>
        [LanvalioVersion("1.70"),
       LanvalioAuthor("dev_author@mail.example"),
       LanvalioMethodDoc("SetComparison", "Set the comparison of previous state to state"),
       LanvalioRemark(RemarkSeverity.Info, "The state argument may be null to determine if a state has already played"),
       LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.Deprecated)]
        #endregion
        public void SetComparison(
            #region ConditionSchema
            [LanvalioParameterDoc("comparisonType", "The comparison type")]
            #endregion
            ComparisonType comparisonType, 
            #region ConditionSchema
            [LanvalioParameterDoc("state", "The state to compare the previous state to")]
            #endregion
            State state
            )
        {
            IsOperationValid();
            // Checked before anything is built, so a rejected state leaves the existing comparison
            // in place.
            CheckCompatibleWith(state);

            // A new comparison node is built on every call and replaces the previous one whole.
            var schemaComparisonType = new DomNode(Home.Editors.RepertoireEditor.Schema.comparisonType.Type).As<CompareType>();

            // Type
            schemaComparisonType.Type = Enum.GetName(typeof(ComparisonType), comparisonType);

            // Value
            var stringValueType = new DomNode(Home.Editors.RepertoireEditor.Schema.stringValueType.Type).As<StringValueType>();
            // Null is allowed here and stored as an empty string, which GetComparison turns back
            // into a null state.
            stringValueType.Value = (state != null) ? state.Name : string.Empty;
            schemaComparisonType.Value = stringValueType;

            // Refresh the module
            m_module.Comparison = schemaComparisonType.As<DomNode>();
            // Done after the new comparison is attached, so the rename and sync see the new
            // values.
            m_module.ForceRename();
            m_module.Synchronize();
        }

        #region ConditionSchema
        /// <summary>
        /// RepertoireEditorScript - ComparePreviousState.GetComparison method defining scripting API to get the comparison of previous state to state
        /// </summary>
        [LanvalioVersion("1.70"),
        LanvalioAuthor("dev_author@mail.example"),
        LanvalioMethodDoc("GetComparison", "Get the comparison of previous state to state"),
        LanvalioReturnValueDoc("PythonTuple", "A tuple containing the comparison type and state"),
        LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.Deprecated)]
        #endregion
        public PythonTuple GetComparison()
        {
            IsOperationValid();

            // Returns null instead of a tuple when no comparison has been stored yet.
            if ((m_module == null) || (m_module.Comparison == null))
            {
                return null;
            }
            // Enum.Parse below throws on text that is not a ComparisonType member name; names
            // written by SetComparison through Enum.GetName always parse.
            var schemaComparisonType = m_module.Comparison.As<CompareType>();

            // Type
            ComparisonType comparisonType = (ComparisonType)Enum.Parse(typeof(ComparisonType), schemaComparisonType.Type);

            // Value
            if (!schemaComparisonType.Value.Is<StringValueType>())
            {
                // Any value node other than a string value ends the read with an exception that
                // has no message.
                throw new Exception();
            }
            var stringValue = schemaComparisonType.Value.As<StringValueType>().Value;

            State state = null;
            // Empty text means the null state case, so no lookup is done and state stays null.
            if (!string.IsNullOrEmpty(stringValue))
            {
                // Get the root dom node
                var root = m_module.DomNode.GetRoot();

                // Get the document
                var document = root.As<Document>();

                // Get the sub circuit module of that name
                Module[] modules = document.GetModulesOfNameAndType(stringValue, StateSubCircuit.Metadata.s_type);
                // A name with no matching state sub-circuit also gives a null state; when there
                // are several matches, the first one wins.
                if (modules.Length > 0)
                {
                    // The State wrapper is built from the sub-circuit module alone, unlike the
                    // behaviour lookup, which also needs a list module.
                    var stateSubCircuit = modules[0].As<StateSubCircuit>();

                    // Create the state class..
                    state = new State(stateSubCircuit);
                }
            }

            // For example, SetComparison(t, null) followed by this call gives (t, null).
            return new PythonTuple(new object[] { comparisonType, state });
        }
    }
}
