// Stand-in for the outside Pridaren framework: the recorder of an editing context, through which an
// editor does a command and keeps it on the context's undo stack. Written from this project's callers.
namespace Pridaren.Editors.Commands
{
    /// <summary>
    /// Does commands on an editing context and records them for undo. T is the kind of item the
    /// context's selection holds.
    /// </summary>
    public class LogicalCommandRecorder<T>
    {
        public LogicalCommandRecorder(CommandQueue queue)
        {
            m_queue = queue;
        }

        /// <summary>
        /// Does the command and puts it on the undo stack.
        /// </summary>
        public void RecordAndDo(Command command)
        {
            command.Do();
            m_queue.Add(command);
        }

        private CommandQueue m_queue;
    }
}
