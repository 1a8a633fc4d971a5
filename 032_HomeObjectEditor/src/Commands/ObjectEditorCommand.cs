/*
 * Base for editor commands that adds a Success flag, which subclasses set in Do and clear in Undo.
 */
namespace Home.ObjectEditor.Commands
{
    using Pridaren.Editors.Commands;

    public abstract class ObjectEditorCommand : Command
    {
        protected bool m_success;
        public bool Success
        {
            get
            {
                return this.m_success;
            }
        }

        public ObjectEditorCommand(string name) : base(name)
        {
        }
    }
}
