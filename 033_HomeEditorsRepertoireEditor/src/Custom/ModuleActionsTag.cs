/*
 * Carries per-type permission flags for copying, deleting and renaming modules.
 * ModuleType.RegisterType attaches one of these as a tag on each module node type, and
 * CircuitCopyHelper reads AllowCopy from it to decide which modules are copied.
 */
using Belravel.Atf.Controls.Adaptable.Graphs;

namespace Home.Editors.RepertoireEditor.Custom
{
    public class ModuleActionsTag
    {
        private bool m_allowCopy;
        private bool m_allowDelete;
        private bool m_allowRename;


        public ModuleActionsTag(bool allowCopy, bool allowDelete, bool allowRename)
        {
            m_allowCopy = allowCopy;
            m_allowDelete = allowDelete;
            m_allowRename = allowRename;
        }

        public bool AllowRename
        {
            get { return m_allowRename; }
            set { m_allowRename = value; }
        }
        public bool AllowCopy
        {
            get { return m_allowCopy; }
            set { m_allowCopy = value; }
        }

        public bool AllowDelete
        {
            get { return m_allowDelete; }
            set { m_allowDelete = value; }            
        }
    }
}
