using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Belravel.Atf.Applications;
using Pridaren.Dom.Editors;
using Pridaren.Editors.Services;
using System.Diagnostics;

namespace Home.ObjectEditor
{
    /// <summary>
    /// Provides access to the control hosting system
    /// </summary>
    static public class ObjectEditorControlHost
    {
        /// <summary>
        /// Represents the current status of the control as it knows it.
        /// </summary>
        class ControlStatus
        {
            /// <summary>
            /// Every control starts out hidden and is attached to the host service only when it is
            /// first shown.
            /// </summary>
            public ControlStatus(Control control, IControlHostClient controlhostClient, StandardControlGroup group)
            {
                Control = control;
                Hidden = true;
                ControlHostClient = controlhostClient;
                Group = group;
            }
            public Control Control;
            public IControlHostClient ControlHostClient;
            public StandardControlGroup Group;
            public bool Hidden;
        }

        /// <summary>
        /// Returns the last active control, or the active control if there is one
        /// </summary>
        /// <returns></returns>
        static public Control ActiveOrLastActiveControl
        {
            get
            {
                // This falls back to the last active control when nothing currently has focus.
                return m_controlClient.ActiveControl != null ? m_controlClient.ActiveControl : m_controlClient.LastActiveControl;
            }
        }

        /// <summary>
        /// Returns the active control if there is one or null otherwise
        /// </summary>
        /// <returns></returns>
        static public Control ActiveControl
        {
            get
            {
                return m_controlClient.ActiveControl;
            }
        }

        /// <summary>
        /// Returns the last active control
        /// </summary>
        /// <returns></returns>
        static public Control LastActiveControl
        {
            get
            {
                return m_controlClient.LastActiveControl;
            }
        }

        /// <summary>
        /// Initialises the control host
        /// </summary>
        /// <param name="controlService">The controlhost service to use</param>
        /// <param name="editor">The editor to add the controlhost to</param>
        static public void Initialize(IControlHostService controlService, DomDocumentEditor editor)
        {
            m_controlService = controlService;
            // Calling this again throws away every control that was registered before.
            m_controlClient = new ControlHostClient(editor);
            m_controls = new Dictionary<Type, ControlStatus>();
        }

        /// <summary>
        /// Registers a control to the control host but doesn't show it
        /// </summary>
        /// <param name="control">The control to add</param>
        /// <param name="group">The window layout group it should be placed in</param>
        static public void RegisterControl(Control control, StandardControlGroup group)
        {
            // Controls are keyed by their concrete type, so registering a second control of the
            // same type replaces the first.
            Type type = control.GetType();
            // We already have registered this control before
            if (m_controls.ContainsKey(type))
            {
                // The entry is rebuilt as hidden even if the old control was visible, and the old
                // control stays registered with the host service.
                m_controls [type] = new ControlStatus(control, m_controlClient, group);
            }
            else
            {
                m_controls.Add(type, new ControlStatus(control, m_controlClient, group));
            }
        }

        /// <summary>
        /// Gets a control that has been registered with the control host
        /// </summary>
        /// <typeparam name="T">The type of control to get. NB: This assumes there is only one instance of each control type</typeparam>
        /// <returns></returns>
        static public T GetControl<T>() where T: Control
        {
            Type t = typeof(T);
            if (m_controls.ContainsKey(t))
            {
                return m_controls [t].Control as T;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns whether a control is hidden
        /// </summary>
        /// <typeparam name="T">The type of control to check. NB: This assumes there is only one instance of each control type</typeparam>
        /// <returns>True if its hidden or not registered, False otherwise</returns>
        static public bool IsHidden<T>() where T: Control
        {
            Type t = typeof(T);
            Debug.Assert(m_controls.ContainsKey(t), "ObjectEditorControlHost::IsHidden(): Control type not registered with control host");
            // An unregistered type asserts in debug builds and counts as hidden in release builds.
            return !m_controls.ContainsKey(t) || m_controls [t].Hidden;
        }

        /// <summary>
        /// Shows a control on screen
        /// </summary>
        /// <typeparam name="T">The type of control to show. NB: This assumes there is only one instance of each control type</typeparam>
        static public void ShowControl<T>() where T: Control
        {
            ToggleControl<T>(true);
        }

        /// <summary>
        /// Hide a control on screen
        /// </summary>
        /// <typeparam name="T">The type of control to hide. NB: This assumes there is only one instance of each control type</typeparam>
        static public void HideControl<T>() where T: Control
        {
            ToggleControl<T>(false);
        }

        /// <summary>
        /// Toggles a control on or off
        /// </summary>
        /// <param name="on">True to show, False to hide</param>
        /// <typeparam name="T">The type of control to toggle. NB: This assumes there is only one instance of each control type</typeparam>
        static private void ToggleControl<T>(bool on) where T: Control
        {
            Type t = typeof(T);
            Debug.Assert(m_controls.ContainsKey(t), "ObjectEditorControlHost::ToggleControl(): Control type not registered with control host");
            if (m_controls.ContainsKey(t))
            {
                ControlStatus status = m_controls [t];
                // Showing or hiding twice in a row does nothing. The flag stops a control being
                // registered or unregistered with the service twice.
                if (on && status.Hidden)
                {
                    // Register comes before Show so the control has a host when it appears, and
                    // Hide comes before Unregister for the same reason in reverse.
                    m_controlService.RegisterControl(status.Control, status.Group, status.ControlHostClient);
                    status.Control.Show();
                    status.Hidden = false;
                }
                else if (!on && !status.Hidden)
                {
                    status.Control.Hide();
                    m_controlService.UnregisterControl(status.Control);
                    status.Hidden = true;
                }
            }
        }

        /// <summary>
        /// A client to feed to the control host to track focus
        /// </summary>
        public class ControlHostClient : IControlHostClient
        {
            /// <summary>
            /// Creates a new client
            /// </summary>
            /// <param name="editor">The editor to host the controls</param>
            public ControlHostClient(DomDocumentEditor editor)
            {
                m_editor = editor;
            }

            /// <summary>
            /// The temporally last control that was active
            /// </summary>
            public Control LastActiveControl
            {
                get
                {
                    return m_lastActiveControl;
                }
            }

            /// <summary>
            /// The currently active control
            /// </summary>
            public Control ActiveControl
            {
                get
                {
                    return m_activeControl;
                }
            }

            /// <summary>
            /// Sets the currently active control
            /// </summary>
            /// <param name="control">The new active control</param>
            public void Activate(Control control)
            {
                // The editor is assumed to be a CommandContext, otherwise the cast throws.
                m_activeControl = control;
                ((CommandContext) m_editor).Activate(control);
            }

            /// <summary>
            /// Deactivates a control and remembers it as the last active one
            /// </summary>
            /// <param name="control">The control to deactivate</param>
            public void Deactivate(Control control)
            {
                // Only the control that was last activated is remembered, and the argument is
                // ignored.
                m_lastActiveControl = m_activeControl;
                m_activeControl = null;
            }

            /// <summary>
            /// Closes a control by deactivating it in the editor
            /// </summary>
            /// <param name="control">The control to close</param>
            public bool Close(Control control)
            {
                ((CommandContext) m_editor).Deactivate(control);
                ControlStatus status;
                if (m_controls != null && m_controls.TryGetValue(control.GetType(), out status) && status.Control == control)
                    status.Hidden = true;
                return true;
            }

            private Control m_lastActiveControl;
            private DomDocumentEditor m_editor;
            private Control m_activeControl;
        }

        static Dictionary<Type, ControlStatus> m_controls;
        static IControlHostService m_controlService;
        static ControlHostClient m_controlClient;
    }
}
