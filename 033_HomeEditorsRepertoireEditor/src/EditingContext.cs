using System;
using System.Collections.Generic;
using System.Linq;
using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Custom;
using Home.Editors.RepertoireEditor.Validation.Interface;

namespace Home.Editors.RepertoireEditor
{
    /// <summary>
    /// The editing context of a circuit canvas: its selection, the validation display filter, and
    /// copy / insert / delete of modules through CircuitCopyHelper and CircuitInsertHelper.
    /// </summary>
    public class EditingContext : DomNodeAdapter, ISelectionContext, IInstancingContext, IValidationContextExtended
    {
        public Circuit Circuit
        {
            get { return DomNode.As<Circuit>(); }
        }

        public SchemaLoader SchemaLoader
        {
            get { return m_schemaLoader; }
            set { m_schemaLoader = value; }
        }

        #region ISelectionContext Members

        public IEnumerable<object> Selection
        {
            get { return m_selection; }
            set
            {
                SelectionChanging?.Invoke(this, EventArgs.Empty);
                m_selection = value == null ? new List<object>() : value.ToList();
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int SelectionCount { get { return m_selection.Count; } }

        public object LastSelected { get { return m_selection.Count > 0 ? m_selection[m_selection.Count - 1] : null; } }

        public T GetLastSelected<T>() where T : class
        {
            for (int i = m_selection.Count - 1; i >= 0; i--)
            {
                T item = m_selection[i].As<T>();
                if (item != null)
                {
                    return item;
                }
            }
            return null;
        }

        public IEnumerable<T> GetSelection<T>() where T : class
        {
            return m_selection.Select(item => item.As<T>()).Where(item => item != null);
        }

        public bool SelectionContains(object item)
        {
            return m_selection.Contains(item);
        }

        public event EventHandler SelectionChanging;
        public event EventHandler SelectionChanged;

        #endregion

        #region IInstancingContext Members

        public bool CanCopy()
        {
            return GetSelection<Module>().Any();
        }

        public object Copy()
        {
            return CircuitCopyHelper.DeepCopy(GetSelection<Module>(), GetSelection<Connection>(), GetSelection<Annotation>());
        }

        public bool CanInsert(object insertingObject)
        {
            System.Windows.Forms.IDataObject dataObject = insertingObject as System.Windows.Forms.IDataObject;
            return dataObject != null && dataObject.GetData(typeof(object[])) != null;
        }

        public void Insert(object insertingObject)
        {
            System.Windows.Forms.IDataObject dataObject = (System.Windows.Forms.IDataObject)insertingObject;
            Selection = CircuitInsertHelper.Insert(Circuit, (object[])dataObject.GetData(typeof(object[])));
        }

        public bool CanDelete()
        {
            return GetSelection<Module>().Any(module => { ModuleActionsTag tag = module.DomNode.Type.GetTag<ModuleActionsTag>(); return tag == null || tag.AllowDelete; });
        }

        public void Delete()
        {
            List<Module> modules = GetSelection<Module>().ToList();
            foreach (Connection connection in Circuit.Connections.ToList())
            {
                if (modules.Contains(connection.InputModule) || modules.Contains(connection.OutputModule))
                {
                    Circuit.Connections.Remove(connection);
                }
            }
            foreach (Module module in modules)
            {
                ModuleActionsTag tag = module.DomNode.Type.GetTag<ModuleActionsTag>();
                if (tag == null || tag.AllowDelete)
                {
                    Circuit.Modules.Remove(module);
                }
            }
            Selection = null;
        }

        #endregion

        #region IValidationContextExtended Members

        public bool DisplayFatals { get { return m_displayFatals; } set { m_displayFatals = value; ValidationFilterChanged?.Invoke(this, EventArgs.Empty); } }
        public bool DisplayErrors { get { return m_displayErrors; } set { m_displayErrors = value; ValidationFilterChanged?.Invoke(this, EventArgs.Empty); } }
        public bool DisplayWarnings { get { return m_displayWarnings; } set { m_displayWarnings = value; ValidationFilterChanged?.Invoke(this, EventArgs.Empty); } }
        public bool DisplayInformation { get { return m_displayInformation; } set { m_displayInformation = value; ValidationFilterChanged?.Invoke(this, EventArgs.Empty); } }

        public event EventHandler ValidationFilterChanged;
        public event EventHandler Beginning;
        public event EventHandler Cancelled;
        public event EventHandler Ending;
        public event EventHandler Ended;

        #endregion

        private List<object> m_selection = new List<object>();
        private SchemaLoader m_schemaLoader;
        private bool m_displayFatals = true;
        private bool m_displayErrors = true;
        private bool m_displayWarnings = true;
        private bool m_displayInformation = true;
    }
}
