/*
 * Passes command availability and command state on to subscribers. A can-do report fires
 * OnCanDoChanged only the first time a command is seen or when its value differs from the cached
 * one. State reports go through unfiltered.
 */
namespace Home.ObjectEditor.Commands
{
    using System.Collections.Generic;
    using Belravel.Atf.Applications;

    public class CommandListener
    {
        public delegate void CanDoChanged(ObjectCommands.Command command, bool canDo);

        public delegate void StateChanged(ObjectCommands.Command command, CommandState state);

        public event CanDoChanged OnCanDoChanged;
        public event StateChanged OnStateChanged;

        // Holds the last state of the command.canDo state.
        private Dictionary<ObjectCommands.Command, bool> m_cache = new Dictionary<ObjectCommands.Command, bool>();

        public void NotifyCanDo(ObjectCommands.Command command, bool canDo)
        {
            // Example: the reports true, true, false raise the event for the first true and for
            // the false. The cache is updated even with no subscriber, so a later subscriber does
            // not hear an unchanged value.
            if (!this.m_cache.ContainsKey(command) || this.m_cache[command] != canDo)
            {
                if (this.OnCanDoChanged != null)
                {
                    OnCanDoChanged(command, canDo);
                }
            }
            this.m_cache[command] = canDo;
        }

        public void NotifyStateChanged(ObjectCommands.Command command, CommandState state)
        {
            if (this.OnStateChanged != null)
            {
                OnStateChanged(command, state);
            }
        }
    }
}
