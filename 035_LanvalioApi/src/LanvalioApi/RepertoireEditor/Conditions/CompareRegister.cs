/*
 * Lets a script build and read a condition that compares a register with a value, kept as a module
 * in a repertoire circuit. Create places the module in an existing module's circuit and connects
 * that module's pin to it. SetComparison checks the register and value first, then stores the
 * comparison type, the imported register and the converted value in one schema node. GetComparison
 * turns those three back into script objects through the same adapter and value helper. This class
 * and its base class share the module passed in at construction.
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
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.Scripting.Helpers;
using Home.Scripting.Attributes;

namespace LanvalioApi.RepertoireEditor.Conditions
{
    #region ConditionSchema
    /// <summary>
    /// RepertoireEditorScript - CompareRegister class defining scripting API to compare a register to a value
    /// </summary>
    [LanvalioVersion("1.70"),
       LANVALIOLibrary("Repertoire"),
       LanvalioAuthor("dev_author@mail.example"),
       LanvalioClassDoc("CompareRegister", "Compare a register to a value"),
       LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.Deprecated),
       LanvalioExample("Resources/Examples/condition_example.py")]
    #endregion
    public class CompareRegister : BaseCondition
    {
        /// <summary>
        /// The module shared with the base class; its Comparison node holds the type, register and
        /// value.
        /// </summary>
        private CompareRegisterModule m_module;

        internal CompareRegister(CompareRegisterModule module)
            : base(module, CompareRegisterModule.Metadata.s_valuePin)
        {
            m_module = module;
        }

        /// <summary>
        /// Needs module to sit directly in a circuit, since the new module and the connection from
        /// pin are both added to that parent circuit.
        /// </summary>
        internal static CompareRegister Create(Module module, Pin pin)
        {
            Circuit circuit = module.DomNode.Parent.As<Circuit>();

            var newModule = new DomNode(CompareRegisterModule.Metadata.s_type).As<CompareRegisterModule>();
            newModule.Name = "CompareRegister";
            // Name is a fixed label; Id comes from the shared namer.
            newModule.Id = UniqueNameHelper.Namer.Name("CompareRegister");
            circuit.Modules.Add(newModule);

            // The connection runs from the caller's module and pin to the new module's value pin.
            Connection connection = new DomNode(Home.Editors.RepertoireEditor.Schema.connectionType.Type).As<Connection>();
            connection.InputModule = module;
            connection.InputPin = pin;
            connection.OutputModule = newModule;
            connection.OutputPin = CompareRegisterModule.ValuePin;

            circuit.Connections.Add(connection);

            // Sync runs only once the module and its connection are both in the circuit.
            newModule.Synchronize();
            return new CompareRegister(newModule);
        }
        #region ConditionSchema
        /// <summary>
        /// RepertoireEditorScript - CompareRegister.SetComparison method defining scripting API to set the register and value to compare
        /// </summary>
        [LanvalioVersion("1.70"),
         LanvalioAuthor("dev_author@mail.example"),
         LanvalioMethodDoc("SetComparison", "Set the register and value to compare"),
         LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.Deprecated)]
        #endregion
        public void SetComparison(
            #region ConditionSchema
            [LanvalioParameterDoc("type", "The comparison type")]
            #endregion
            ComparisonType type,
            #region ConditionSchema
            [LanvalioParameterDoc("register", "The register to compare")]
            #endregion
            RepertoireRegister register,
            #region ConditionSchema
            [LanvalioParameterDoc("value", "The value to compare the register to")]
            #endregion
            object value
            )
        {
            IsOperationValid();

            // Neither argument may be null; unlike the state and behaviour conditions, there is no
            // empty or null form stored here.
            if ((register == null) ||
                (value == null))
            {
                throw new NullReferenceException();
            }

            // Only a register that can be read is allowed, and the failure message names it.
            if (!register.RepertoireRead)
            {
                throw new Exception(string.Format("Register \"{0}\" cannot be read", register.Name));
            }
            // The value must be assignable to the register; otherwise the call fails before any
            // node is built.
            if (!register.CanAssignFromValue(value))
            {
                throw new Exception(
                    string.Format("Incompatible types for register comparison : {0}", register.Name));
            }

            // Checks pass before this point, so a rejected call leaves the previous comparison in
            // place; the new node replaces it whole.
            var registerComparison = new DomNode(Home.Editors.RepertoireEditor.Schema.compareRegisterType.Type).As<CompareRegisterType>();

            // Type
            registerComparison.ComparisonType = type.ToString();

            // Register
            var register_type = RegisterAdapter.Import(GetObject(), register.Data.Name);
            // If the import yields nothing, Register stays at the new node's default value instead
            // of failing.
            if (register_type != null)
            {
                registerComparison.Register = register_type;
            }

            // Value
            registerComparison.Value = RepertoireValueHelper.GetValue(value);

            // Refresh the module
            m_module.Comparison = registerComparison.As<DomNode>();
            // Rename and sync follow the assignment, so both see the new comparison.
            m_module.ForceRename();
            m_module.Synchronize();
        }

        #region ConditionSchema
        /// <summary>
        /// RepertoireEditorScript - CompareRegister.GetComparison method defining scripting API to get the register and value to compare
        /// </summary>
        [LanvalioVersion("1.70"),
        LanvalioAuthor("dev_author@mail.example"),
        LanvalioMethodDoc("GetComparison", "Get the register and value to compare"),
        LanvalioReturnValueDoc("PythonTuple", "A tuple containing the comparison type, the register and the value"),
        LanvalioAccess(Home.Scripting.Attributes.LanvalioAccessType.Deprecated)]
        #endregion
        public PythonTuple GetComparison()
        {
            IsOperationValid();

            // Returns null, not a tuple, when nothing has been stored yet.
            if ((m_module == null) || (m_module.Comparison == null))
            {
                return null;
            }

            var schemaComparisonType = m_module.Comparison.As<CompareRegisterType>();

            // Enum.Parse throws if the stored text is not a member name; SetComparison writes it
            // with ToString, which gives the name for a defined member.
            ComparisonType comparisonType = (ComparisonType)Enum.Parse(typeof(ComparisonType), schemaComparisonType.ComparisonType);
            // Register and value are converted back with the same adapter and helper that stored
            // them, giving a tuple of three items.
            IRegister register = RegisterAdapter.Export(schemaComparisonType.Register);
            object value = RepertoireValueHelper.GetValue(schemaComparisonType.Value);

            return new PythonTuple(new object[] { comparisonType, register, value });
        }
    }
}
