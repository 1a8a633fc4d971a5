/*
 * Wraps a clear-register node of a repertoire graph so scripts can create it and choose the
 * register it clears. Create builds a new node, adds it to the circuit that owns a given module,
 * and connects that module's pin to the node's input; the constructor only wraps a node that
 * already exists, such as those Output.GetOutputs finds. SetRegister checks a RepertoireRegister,
 * imports it by name through RegisterAdapter and stores its DOM node on m_module. GetRegister
 * exports that stored node back into a new RepertoireRegister, so both methods read and change the
 * same module.
 */
using System;
using Belravel.Atf.Dom;
using Belravel.Atf.Controls.Adaptable.Graphs;
using Home.Scripting.Attributes;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.Helpers;
using static Home.Editors.RepertoireEditor.Schema;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Modules.Registers;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.Events;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.IO.Adapters;
using Pin = Home.Editors.RepertoireEditor.ElementType.Pin;

namespace LanvalioApi.RepertoireEditor.Outputs
{
    [LanvalioAccess(LanvalioAccessType.Internal)]
    [LanvalioVersion("1.70")]
    [LanvalioAuthor("author_b@mail.example")]
    [LANVALIOLibrary("Repertoire")]
    [LanvalioExample("Resources/Examples/output_example.py")]
    [LanvalioClassDoc("ClearRegister", "Clear a register value as part of an output")]
    public class ClearRegister : BaseOutput
    {
        internal ClearRegister(ClearRegisterModule module)
            : base(module)
        {
            m_module = module;
        }

        internal static ClearRegister Create(Module module, Pin pin)
        {
            // The circuit is the DOM parent of the source module, so the new node and its
            // connection are placed in the same circuit as the module they hang from.
            var repertoire = module.DomNode.Parent.As<Circuit>();

            var clearRegisterModule = new DomNode(ClearRegisterModule.Metadata.s_type).As<ClearRegisterModule>();
            clearRegisterModule.Name = "ClearRegister";
            // Name is the same fixed text for every node made here, while Id is requested from the
            // shared namer using that text as its base.
            clearRegisterModule.Id = UniqueNameHelper.Namer.Name(clearRegisterModule.Name);

            // The node is added to the circuit before the connection that refers to it.
            repertoire.Modules.Add(clearRegisterModule);

            // The source module's pin is the output end and the new node's InPin is the input end,
            // so the node is driven from that pin.
            var connection = new DomNode(connectionType.Type).As<Connection>();
            connection.OutputModule = module;
            connection.OutputPin = pin;
            connection.InputModule = clearRegisterModule;
            connection.InputPin = ClearRegisterModule.InPin;

            repertoire.Connections.Add(connection);

            // Synchronize runs only once both the node and its connection are in the circuit.
            clearRegisterModule.Synchronize();

            return new ClearRegister(clearRegisterModule);
        }

        [LanvalioMethodDoc("SetRegister", "Set the register that is cleared")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioVersion("1.70")]
        [LanvalioAuthor("author_b@mail.example")]
        public void SetRegister([LanvalioParameterDoc("register", "The register to clear")] RepertoireRegister register)
        {
            // A null register raises an exception before anything on the module is changed.
            if (register == null)
            {
                throw new NullReferenceException();
            }

            // Only registers with RepertoireWrite set are accepted; any other register raises an
            // exception naming it and leaves the module as it was.
            if (!register.RepertoireWrite)
            {
                throw new Exception(string.Format("Register \"{0}\" cannot be modified", register.Name));
            }

            // The register is looked up by name; when Import returns null, the module keeps its
            // previous register, but ForceRename and Synchronize still run.
            var reg = RegisterAdapter.Import(GetObject(), register.Name);
            if (reg != null)
            {
                m_module.Register = reg.DomNode;
            }

            m_module.ForceRename();
            m_module.Synchronize();
        }

        [LanvalioMethodDoc("GetRegister", "")]
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Internal)]
        [LanvalioAuthor("author_b@mail.example")]
        [return: LanvalioReturnValueDoc("RepertoireRegister", "Get the register that is cleared")]
        public RepertoireRegister GetRegister()
        {
            // When no register has been set, null is returned instead of exporting anything.
            if (m_module == null || m_module.Register == null)
            {
                return null;
            }

            // The stored DOM node is adapted to RegisterType and exported, and the result is
            // wrapped together with the same object that SetRegister imported into.
            IRegister register = RegisterAdapter.Export(m_module.Register.As<RegisterType>());

            return new RepertoireRegister(GetObject(), register);
        }

        #region Private/Internal variables
        private ClearRegisterModule m_module;
        #endregion
    }
}
