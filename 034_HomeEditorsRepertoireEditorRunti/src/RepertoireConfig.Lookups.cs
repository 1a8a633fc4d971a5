using System.Collections.Generic;

namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// The lookups the editor reads from the config.
    /// </summary>
    public partial class RepertoireConfig
    {
        private RepertoireEmotes m_emotes = new RepertoireEmotes();

        public Dictionary<string, RepertoireEvent> GetEvents()
        {
            return Events.Registered;
        }

        public Dictionary<string, System.Type> GetEnums()
        {
            return Enums.Registered;
        }

        public RepertoireEmotes GetEmotes()
        {
            return m_emotes;
        }

        /// <summary>
        /// A new ConfigDefinedRegister for each register of the registers section, by name.
        /// </summary>
        public Dictionary<string, IRegister> GetConfigDefinedRegisters()
        {
            Dictionary<string, IRegister> registers = new Dictionary<string, IRegister>();
            foreach (KeyValuePair<string, RepertoireRegister> pair in Registers.Registered)
            {
                registers[pair.Key] = new ConfigDefinedRegister(pair.Value);
            }
            return registers;
        }
    }
}
