// Stand-in for the outside Pridaren framework: Command, the undoable step of an editor. Written from this project's callers.
namespace Pridaren.Editors.Commands
{
    /// <summary>
    /// One undoable change, named for the Undo and Redo menu items.
    /// </summary>
    public abstract class Command
    {
        private string m_name;

        protected Command(string name)
        {
            m_name = name;
        }

        public string Name
        {
            get { return m_name; }
        }

        public abstract void Do();

        public abstract void Undo();

        /// <summary>
        /// Does the change again after an undo.
        /// </summary>
        public virtual void Redo()
        {
            Do();
        }

        public override string ToString()
        {
            return m_name;
        }
    }
}
