// Stand-in for the outside Belravel.Atf framework: PropertyEditor (a property grid docked at the right showing
// the active context's selection), PropertyEditingCommands (its reset commands) and PrototypeLister (a list of
// the active context's prototypes). Written from this project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;
using Belravel.Atf.Adaptation;

namespace Belravel.Atf.Applications
{
    /// <summary>
    /// PropertyEditor and PrototypeLister follow the context registry. On each active-context
    /// change the grid moves its SelectionChanged subscription to the new selection context and
    /// shows that selection, with each item replaced by its ICustomTypeDescriptor adapter where it
    /// has one. The lister reloads its list from the new prototyping context and, on mouse down,
    /// drags an item's prototype data as a copy. When the editor was composed,
    /// PropertyEditingCommands shows its two reset commands as a context menu on a right-click in
    /// that grid. Reset property needs a selected grid item that can be reset on at least one
    /// selected object; reset all resets every resettable property of each selected object; both
    /// then refresh the grid.
    /// </summary>
    [Export(typeof(IInitializable))]
    [Export(typeof(PropertyEditor))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PropertyEditor : IInitializable, IControlHostClient
    {
        private readonly IControlHostService m_controlHostService;
        private readonly IContextRegistry m_contextRegistry;
        private readonly PropertyGrid m_grid = new PropertyGrid();
        private ISelectionContext m_selectionContext;

        [ImportingConstructor]
        public PropertyEditor(IControlHostService controlHostService, IContextRegistry contextRegistry)
        {
            m_controlHostService = controlHostService;
            m_contextRegistry = contextRegistry;
        }

        public PropertyGrid PropertyGrid
        {
            get { return m_grid; }
        }

        public void Initialize()
        {
            m_controlHostService.RegisterControl(m_grid, new ControlInfo("Property Editor", "Edits the selected items' properties", StandardControlGroup.Right), this);
            m_contextRegistry.ActiveContextChanged += (s, e) => OnActiveContextChanged();
        }

        private void OnActiveContextChanged()
        {
            if (m_selectionContext != null)
            {
                m_selectionContext.SelectionChanged -= OnSelectionChanged;
            }
            m_selectionContext = m_contextRegistry.GetActiveContext<ISelectionContext>();
            if (m_selectionContext != null)
            {
                m_selectionContext.SelectionChanged += OnSelectionChanged;
            }
            OnSelectionChanged(this, EventArgs.Empty);
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            object[] selected = m_selectionContext == null
                ? new object[0]
                : m_selectionContext.Selection.Select(item => (object)item.As<ICustomTypeDescriptor>() ?? item).ToArray();
            m_grid.SelectedObjects = selected;
        }

        void IControlHostClient.Activate(Control control)
        {
        }

        void IControlHostClient.Deactivate(Control control)
        {
        }

        bool IControlHostClient.Close(Control control)
        {
            return true;
        }
    }

    [Export(typeof(IInitializable))]
    [Export(typeof(IContextMenuCommandProvider))]
    [Export(typeof(PropertyEditingCommands))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PropertyEditingCommands : ICommandClient, IInitializable, IContextMenuCommandProvider
    {
        private enum Command
        {
            ResetProperty,
            ResetAll
        }

        private readonly ICommandService m_commandService;

        [Import(AllowDefault = true)]
        private PropertyEditor m_propertyEditor = null;

        [ImportingConstructor]
        public PropertyEditingCommands(ICommandService commandService)
        {
            m_commandService = commandService;
        }

        public void Initialize()
        {
            CommandServices.RegisterCommand(m_commandService, Command.ResetProperty, null, null, "Reset Property", "Resets the selected property to its default", Keys.None, null, CommandVisibility.ContextMenu, this);
            CommandServices.RegisterCommand(m_commandService, Command.ResetAll, null, null, "Reset All Properties", "Resets all properties to their defaults", Keys.None, null, CommandVisibility.ContextMenu, this);
            if (m_propertyEditor != null)
            {
                PropertyGrid grid = m_propertyEditor.PropertyGrid;
                grid.MouseUp += (s, e) =>
                {
                    if (e.Button == MouseButtons.Right)
                    {
                        m_commandService.RunContextMenu(GetCommands(grid, grid.SelectedGridItem), grid.PointToScreen(e.Location));
                    }
                };
            }
        }

        public IEnumerable<object> GetCommands(object context, object target)
        {
            if (context is PropertyGrid)
            {
                return new object[] { Command.ResetProperty, Command.ResetAll };
            }
            return new object[0];
        }

        private PropertyGrid Grid
        {
            get { return m_propertyEditor == null ? null : m_propertyEditor.PropertyGrid; }
        }

        public bool CanDoCommand(object commandTag)
        {
            PropertyGrid grid = Grid;
            if (grid == null || grid.SelectedObjects == null || grid.SelectedObjects.Length == 0)
            {
                return false;
            }
            if (Command.ResetProperty.Equals(commandTag))
            {
                GridItem item = grid.SelectedGridItem;
                return item != null && item.PropertyDescriptor != null && grid.SelectedObjects.Any(o => item.PropertyDescriptor.CanResetValue(o));
            }
            return Command.ResetAll.Equals(commandTag);
        }

        public void DoCommand(object commandTag)
        {
            if (!CanDoCommand(commandTag))
            {
                return;
            }
            PropertyGrid grid = Grid;
            foreach (object component in grid.SelectedObjects)
            {
                IEnumerable<System.ComponentModel.PropertyDescriptor> descriptors = Command.ResetProperty.Equals(commandTag)
                    ? new[] { grid.SelectedGridItem.PropertyDescriptor }
                    : TypeDescriptor.GetProperties(component).Cast<System.ComponentModel.PropertyDescriptor>();
                foreach (System.ComponentModel.PropertyDescriptor descriptor in descriptors)
                {
                    if (descriptor.CanResetValue(component))
                    {
                        descriptor.ResetValue(component);
                    }
                }
            }
            grid.Refresh();
        }

        public void UpdateCommand(object commandTag, CommandState commandState)
        {
        }
    }

    /// <summary>A context that offers prototypes (saved groups of items to insert again).</summary>
    public interface IPrototypingContext
    {
        IEnumerable<object> Prototypes { get; }

        object GetPrototypeData(object prototype);
    }

    [Export(typeof(IInitializable))]
    [Export(typeof(PrototypeLister))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PrototypeLister : IInitializable, IControlHostClient
    {
        private readonly IControlHostService m_controlHostService;
        private readonly IContextRegistry m_contextRegistry;
        private readonly ListBox m_list = new ListBox();
        private IPrototypingContext m_context;

        [ImportingConstructor]
        public PrototypeLister(IControlHostService controlHostService, IContextRegistry contextRegistry)
        {
            m_controlHostService = controlHostService;
            m_contextRegistry = contextRegistry;
            m_list.MouseDown += (s, e) =>
            {
                int index = m_list.IndexFromPoint(e.Location);
                if (m_context != null && index >= 0)
                {
                    object data = m_context.GetPrototypeData(m_list.Items[index]);
                    if (data != null)
                    {
                        m_list.DoDragDrop(data, DragDropEffects.Copy);
                    }
                }
            };
        }

        public void Initialize()
        {
            m_controlHostService.RegisterControl(m_list, new ControlInfo("Prototypes", "Saved items to insert again", StandardControlGroup.Left), this);
            m_contextRegistry.ActiveContextChanged += (s, e) => Refresh();
        }

        public void Refresh()
        {
            m_context = m_contextRegistry.GetActiveContext<IPrototypingContext>();
            m_list.Items.Clear();
            if (m_context != null)
            {
                m_list.Items.AddRange(m_context.Prototypes.ToArray());
            }
        }

        void IControlHostClient.Activate(Control control)
        {
        }

        void IControlHostClient.Deactivate(Control control)
        {
        }

        bool IControlHostClient.Close(Control control)
        {
            return true;
        }
    }
}
