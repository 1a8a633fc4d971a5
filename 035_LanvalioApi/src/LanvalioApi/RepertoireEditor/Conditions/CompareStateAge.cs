/*
 * Lets a script build and read a condition that compares the current state's age with a number,
 * kept as a module in a repertoire circuit. Create adds the module to an existing module's circuit
 * and connects that module's pin to the new value pin. SetComparison stores the comparison type
 * name and the float in a number value node. GetComparison parses the name back and returns the
 * stored number. This class and its base class share the module passed in at construction.
 */
using System;
using IronPython.Runtime;
using Belravel.Atf.Dom;
using Home.Editors;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;
using Pin = Home.Editors.RepertoireEditor.ElementType.Pin;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Scripting.Attributes;

namespace LanvalioApi.RepertoireEditor.Conditions
{
    #region ConditionSchema
    /// <summary>
    /// RepertoireEditorScript - CompareStateAge class defining scripting API to compare the current state age to a value
    /// </summary>
    [LanvalioVersion("1.70"),
       LANVALIOLibrary("Repertoire"),
       LanvalioAuthor("dev_author@mail.example"),
       LanvalioClassDoc("CompareStateAge", "Compare the current state age to a value"),
       LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.Deprecated),
       LanvalioExample("Resources/Examples/condition_example.py")]
    #endregion
    public class CompareStateAge : BaseCondition
    {
        /// <summary>
        /// The module shared with the base class; its Comparison node holds the type and the
        /// number.
        /// </summary>
        private CompareStateAgeModule m_module;

        internal CompareStateAge(CompareStateAgeModule module)
            : base(module, CompareStateAgeModule.Metadata.s_valuePin)
        {
            m_module = module;
        }

        /// <summary>
        /// Relies on module being directly inside a circuit, since the new module and its
        /// connection are both added to that parent.
        /// </summary>
        internal static CompareStateAge Create(Module module, Pin pin)
        {
            Circuit circuit = module.DomNode.Parent.As<Circuit>();

            var newModule = new DomNode(CompareStateAgeModule.Metadata.s_type).As<CompareStateAgeModule>();
            newModule.Name = "CompareStateAge";
            // Name is a fixed label and Id comes from the shared namer.
            newModule.Id = UniqueNameHelper.Namer.Name("CompareStateAge");
            circuit.Modules.Add(newModule);

            // The connection runs from the caller's module and pin to the new module's value pin.
            Connection connection = new DomNode(Home.Editors.RepertoireEditor.Schema.connectionType.Type).As<Connection>();
            connection.InputModule = module;
            connection.InputPin = pin;
            connection.OutputModule = newModule;
            connection.OutputPin = CompareStateAgeModule.ValuePin;

            circuit.Connections.Add(connection);

            // Sync runs after the module and its connection are both in place.
            newModule.Synchronize();
            return new CompareStateAge(newModule);
        }
        #region ConditionSchema
        /// <summary>
        /// RepertoireEditorScript - CompareStateAge.SetComparison method defining scripting API to set the comparison of state age to value
        /// </summary>
        [LanvalioVersion("1.70"),
        LanvalioAuthor("dev_author@mail.example"),
        LanvalioMethodDoc("SetComparison", "Set the comparison of state age to value"),
        LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.Deprecated)]
        #endregion
        public void SetComparison(
            #region ConditionSchema
            [LanvalioParameterDoc("comparisonType", "The comparison type")]
            #endregion
            ComparisonType comparisonType,
            #region ConditionSchema
            [LanvalioParameterDoc("value", "The value the state age is compared to")]
            #endregion
            float value
            )
        {
            // The only guard here, since a float has no document object to check for
            // compatibility.
            IsOperationValid();

            // Each call builds a new node that replaces the old comparison whole.
            var schemaComparisonType = new DomNode(Home.Editors.RepertoireEditor.Schema.comparisonType.Type).As<CompareType>();

            // Type
            schemaComparisonType.Type = Enum.GetName(typeof(ComparisonType), comparisonType);

            // Value
            var numberValueType = new DomNode(Home.Editors.RepertoireEditor.Schema.numberValueType.Type).As<NumberValueType>();
            // The float is stored as given; no range is checked, so zero or negative ages are
            // accepted.
            numberValueType.Value = value;
            schemaComparisonType.Value = numberValueType;

            // Refresh the module
            m_module.Comparison = schemaComparisonType.As<DomNode>();
            // Done after the new comparison is attached, so the rename and sync see the new
            // values.
            m_module.ForceRename();

            m_module.Synchronize();
        }

        #region ConditionSchema
        /// <summary>
        /// RepertoireEditorScript - CompareStateAge.GetComparison method defining scripting API to get the comparison of state age to value
        /// </summary>
        [LanvalioVersion("1.70"),
        LanvalioAuthor("dev_author@mail.example"),
        LanvalioMethodDoc("GetComparison", "Get the comparison of state age to value"),
        LanvalioReturnValueDoc("PythonTuple", "A tuple containing the comparison type and the value"),
        LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.Deprecated)]
        #endregion
        public PythonTuple GetComparison()
        {
            IsOperationValid();

            // Returns null instead of a tuple before any comparison has been set.
            if ((m_module == null) || (m_module.Comparison == null))
            {
                return null;
            }
            // Enum.Parse throws on text that is not a member name; names written with Enum.GetName
            // in SetComparison always parse.
            var schemaComparisonType = m_module.Comparison.As<CompareType>();

            // Type
            ComparisonType comparisonType = (ComparisonType)Enum.Parse(typeof(ComparisonType), schemaComparisonType.Type);

            // Value
            if (!schemaComparisonType.Value.Is<NumberValueType>())
            {
                // Only a number value node is accepted; any other kind ends the read with this
                // message.
                throw new Exception("Unable convert state age value to float");
            }
            var value = schemaComparisonType.Value.As<NumberValueType>().Value;

            // For example, SetComparison(t, 2.5) then reads back as (t, 2.5).
            return new PythonTuple(new object[] { comparisonType, value });
        }
    }
}
