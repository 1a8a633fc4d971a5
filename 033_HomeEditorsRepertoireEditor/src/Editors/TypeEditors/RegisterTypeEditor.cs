/*
 * Edits a register reference through a drop-down RegisterControl. The context and the numeric-only
 * flag are fixed at construction and passed to every control this editor creates. EditValue finds
 * the Document at the root of the edited node, shows the control with the current value, and
 * returns the control's Register.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;
using Belravel.Atf;
using Belravel.Atf.Adaptation;
using System.Windows.Forms;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Controls.Registers;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;

namespace Home.Editors.RepertoireEditor.Editors.TypeEditors
{
    class RegisterTypeEditor : UITypeEditor
    {
        private IWindowsFormsEditorService m_editorService;
        private Runtime.RepertoireConfig m_config;
        /// <summary>
        /// Forwarded unchanged to each RegisterControl; this class does not read it itself.
        /// </summary>
        private bool m_restrictToNumericRegisters;
        private RegisterControl.RegisterControlContext m_context;

        public RegisterTypeEditor(RegisterControl.RegisterControlContext context, bool restrictToNumericRegisters)
        {
            m_config = Runtime.RepertoireConfig.GetInstance();
            m_context = context;
            m_restrictToNumericRegisters = restrictToNumericRegisters;
        }

        /// <summary>
        /// Gets the edit style. Uses a drop down ui.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Edits the value.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // get service
            m_editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

            // Placeholder result: without an editor service, a new default register node is
            // returned instead of the incoming value.
            RegisterType register = (new DomNode(Schema.registerType.Type)).As<RegisterType>();

            if (m_editorService != null)
            {
                DomNode node = Adapters.As<DomNode>(context.Instance);
                DomNode root = node.GetRoot();
                Document document = root.As<Document>();
                RegisterControl control = new RegisterControl(document, m_context, value, m_restrictToNumericRegisters);
                // Blocks until the drop-down closes. The control's Register then replaces the
                // placeholder, so the returned object comes from the control, not from value.
                m_editorService.DropDownControl(control);
                register = control.Register;
            }

            return register;
        }
    }
}
