/*
 * Wraps a set-register output module, which records one register together with the value to assign
 * to it. Create adds the module to the source module's circuit and connects the given pin to it.
 * SetValue validates its arguments and imports a fresh register node by name from the owning
 * object. It attaches the converted value to that node, stores the node on the module, then
 * renames and synchronizes the module. GetValue reverses this: it exports the stored register node
 * and converts its value back into a script object, and returns the two together as a tuple.
 */
using System;
using Home.Editors.RepertoireEditor;
using Pin = Home.Editors.RepertoireEditor.ElementType.Pin;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.IO.Adapters;
using Home.Editors.RepertoireEditor.Repertoire.Modules.Registers;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Runtime;
using IronPython.Runtime;
using Home.Scripting.Attributes;
using Schema = Home.Editors.RepertoireEditor.Schema;
using Home.Editors.RepertoireEditor.Scripting.Helpers;
using Belravel.Atf.Dom;

namespace LanvalioApi.RepertoireEditor.Outputs
{
    [LanvalioVersion("1.70")]
    [LanvalioAuthor("author@lanvalio.example")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LanvalioExample("Resources/Examples/output_example.py")]
    [LanvalioClassDoc("SetRegister", "Set a register value as part of an output")]
    [LANVALIOLibrary("Repertoire")]
    public class SetRegister : BaseOutput
    {
        /// <summary>
        /// Typed reference to the module passed to the base constructor, used to read and replace
        /// the stored register node.
        /// </summary>
        private SetRegisterModule m_setRegisterModule;

        internal SetRegister(SetRegisterModule module)
            : base(module)
        {
            m_setRegisterModule = module;
        }

        /// <summary>
        /// Built the same way as the other outputs: the new module joins the source module's
        /// circuit, gets an Id from UniqueNameHelper.Namer, and is wired from the given pin to its
        /// metadata input pin before being synchronized.
        /// </summary>
        internal static SetRegister Create(Module module, Pin pin)
        {
            Circuit circuit = module.DomNode.Parent.As<Circuit>();
            SetRegisterModule newModule = new DomNode(SetRegisterModule.Metadata.s_type).As<SetRegisterModule>();
            newModule.Name = "SetRegister";
            newModule.Id = UniqueNameHelper.Namer.Name(newModule.Name);
            circuit.Modules.Add(newModule);

            Connection newConnection = new DomNode(Schema.connectionType.Type).As<Connection>();
            newConnection.OutputModule = module;
            newConnection.OutputPin = pin;
            newConnection.InputModule = newModule;
            newConnection.InputPin = SetRegisterModule.Metadata.s_inPin;
            circuit.Connections.Add(newConnection);

            newModule.Synchronize();
            return new SetRegister(newModule);
        }

        /// <summary>
        /// Set the specified register to the specified value
        /// </summary>
        /// <param name="register">The register to set</param>
        /// <param name="value">The value to set the register to</param>
        [LanvalioVersion("1.70")]
        [LanvalioAuthor("author@lanvalio.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioMethodDoc("SetValue", "Set the specified register to the specified value")]
        public void SetValue([LanvalioParameterDoc("register", "The register to set")] RepertoireRegister register, [LanvalioParameterDoc("value", "The value to set the register to")] object value)
        {
            IsOperationValid();
            // A missing register, value or module is reported as NullReferenceException before
            // anything is changed.
            if (register == null || value == null || m_setRegisterModule == null)
            {
                throw new NullReferenceException();
            }

            // Writability is checked before the value type, so a read-only register is rejected by
            // name even when the value would also mismatch.
            if (!register.RepertoireWrite)
            {
                throw new Exception(string.Format("Register \"{0}\" cannot be modified", register.Name));
            }

            // CanAssignFromValue delegates to the register's CanCompare check on the raw script
            // value.
            if(!register.CanAssignFromValue(value))
            {
                throw new Exception("Type mismatch");
            }

            // A new register node is imported by name from the object returned by GetObject rather
            // than reusing the node behind the passed wrapper; the wrapper only supplies the name
            // and the checks above.
            RegisterType newRegister = RegisterAdapter.Import(GetObject(), register.Name);

            // If the import yields null, the stored register is left as it was, but the module is
            // still renamed and synchronized below.
            if (newRegister != null)
            {
                // RepertoireValueHelper turns the script value into a value node, which is
                // attached to the imported register before that register is stored on the module.
                RepertoireValueType newValueType = RepertoireValueHelper.GetValue(value);
                newRegister.Value = newValueType.DomNode;
                m_setRegisterModule.Register = newRegister.As<DomNode>();
            }

            // Rename and synchronize run after the register node is replaced, so both act on the
            // new register and value.
            m_setRegisterModule.ForceRename();
            m_setRegisterModule.Synchronize();
        }

        /// <summary>
        /// Get the register and the value that this output module sets
        /// </summary>
        /// <returns>A tuple containing the reference and the value</returns>
        [LanvalioVersion("1.70")]
        [LanvalioAuthor("author@lanvalio.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioMethodDoc("GetValue", "Get the register and the value that this output module sets")]
        [return: LanvalioReturnValueDoc("PythonTuple", "A tuple containing the reference and the value")]
        public PythonTuple GetValue()
        {
            IsOperationValid();
            // Unlike the getters of the other outputs, an unset register throws here instead of
            // returning null.
            if (m_setRegisterModule == null || m_setRegisterModule.Register == null)
            {
                throw new NullReferenceException();
            }

            RegisterType repertoireRegisterType = m_setRegisterModule.Register.As<RegisterType>();

            // The stored schema node is exported to the runtime register interface so it can be
            // wrapped in a RepertoireRegister bound to the same owning object.
            IRegister realRegister = RegisterAdapter.Export(repertoireRegisterType);

            RepertoireValueType valueType = repertoireRegisterType.Value.As<RepertoireValueType>();
            // The register's value node is converted back into a plain object by the same helper
            // class used in SetValue.
            object value = RepertoireValueHelper.GetValue(valueType);

            // Item 0 is the register wrapper and item 1 is the converted value.
            return new PythonTuple(new object[] { new RepertoireRegister(GetObject(), realRegister), value });
        }
    }
}
