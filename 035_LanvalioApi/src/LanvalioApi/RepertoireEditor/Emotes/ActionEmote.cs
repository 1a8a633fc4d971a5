/*
 * Wraps an action emote module and links it to an action by name. Create adds a named emote module
 * to the circuit of an existing module and connects that module's given pin to the emote's input
 * pin. SetAction records only the action's name as the emote's resource. GetAction resolves that
 * name again on each call by searching the whole document for a matching action sub-circuit.
 */
using LanvalioApi;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Scripting.Attributes;
using Belravel.Atf.Dom;

namespace LanvalioApi.RepertoireEditor.Emotes
{
    [LANVALIOLibrary("Repertoire")]
    [LanvalioClassDoc("ActionEmote", "An emote to trigger an action")]
    [LanvalioExample("Resources/Examples/global_emote_example.py")]
    [LanvalioVersion("1.65")]
    [LanvalioAuthor("api.team@studio.example")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    public class ActionEmote : BaseModule
    {
        internal ActionEmote(ActionEmoteModule module) : base(module)
        {
            m_module = module;
        }

        /// <summary>
        /// Null or empty names are rejected before the circuit is touched, so a failed call adds
        /// nothing. The connection runs opposite to Or.Create: here the existing module is the
        /// output side and the new emote is the input side.
        /// </summary>
        internal static ActionEmote Create(Module module, ElementType.Pin pin, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new System.Exception("Name value must not be empty");
            }

            Circuit circuit = module.DomNode.Parent.As<Circuit>();

            ActionEmoteModule actionEmoteModule = new DomNode(ActionEmoteModule.Metadata.s_type).As<ActionEmoteModule>();
            actionEmoteModule.Name = name;
            actionEmoteModule.Id = UniqueNameHelper.Namer.Name(name);
            circuit.Modules.Add(actionEmoteModule);

            Connection connection = new DomNode(Schema.connectionType.Type).As<Connection>();
            connection.OutputModule = module;
            connection.OutputPin = pin;
            connection.InputModule = actionEmoteModule;
            connection.InputPin = ActionEmoteModule.InPin;

            circuit.Connections.Add(connection);

            actionEmoteModule.Synchronize();

            return new ActionEmote(actionEmoteModule);
        }

        [LanvalioMethodDoc("SetAction", "Sets the action associated with this emote")]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("api.team@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public void SetAction([LanvalioParameterDoc("action", "The action to associate with this emote")] Action action)
        {
            // The checks run in order: operation validity, then null, then compatibility. The
            // resource name changes only when all three pass.
            IsOperationValid();

            if (action == null)
            {
                throw new System.NullReferenceException();
            }

            CheckCompatibleWith(action);

            // Only the name is stored; GetAction finds the action again by this name alone.
            m_module.Resource = action.Name;
        }

        [LanvalioMethodDoc("GetAction", "Gets the action associated with this emote")]
        [return: LanvalioReturnValueDoc("Action", "The action associated with this emote")]
        [LanvalioVersion("1.65")]
        [LanvalioAuthor("api.team@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public Action GetAction()
        {
            IsOperationValid();

            // Returns null when no resource is set or when no action sub-circuit in the document
            // has that name. When there are several matches, the first one returned by the lookup
            // is used.
            if (!string.IsNullOrEmpty(m_module.Resource))
            {
                DomNode repertoireNode = m_module.DomNode.GetRoot();

                Document document = repertoireNode.As<Document>();

                Module[] modules = document.GetModulesOfNameAndType(m_module.Resource, ActionSubCircuit.Metadata.s_type);

                if (modules.Length > 0)
                {
                    ActionSubCircuit actionSubCircuit = modules[0].As<ActionSubCircuit>();

                    // The action list module is the Root of the SubCircuit that is the
                    // sub-circuit's DOM parent. Both go into a new Action wrapper, so each call
                    // returns a different wrapper object.
                    SubCircuit actionSubCircuitWrapper = actionSubCircuit.DomNode.Parent.As<SubCircuit>();

                    ActionListModule actionListModule = actionSubCircuitWrapper.Root.As<ActionListModule>();

                    return new Action(actionListModule, actionSubCircuit);
                }
            }

            return null;
        }

        private ActionEmoteModule m_module;
    }
}
