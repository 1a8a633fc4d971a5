/*
 * Edits a register value in a property grid. It asks for modal editing, then shows a
 * SetRegisterControl built from the root Document of the edited node and the current value. It
 * returns the register that the control produced, with its Value set from the value the control
 * chose.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Belravel.Atf;
using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;
using Home.Editors.RepertoireEditor.Editors.TypeControls.Registers;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;

namespace Home.Editors.RepertoireEditor.Editors.TypeEditors
{
    class SetRegisterTypeEditor : UITypeEditor
    {
        private IWindowsFormsEditorService m_editorService;

        public SetRegisterTypeEditor()
        {
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            m_editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            // When no editor service is available, this blank register is the result, so the
            // incoming value is not returned in that case.
            var register = new DomNode(Schema.registerType.Type).As<RegisterType>();
            if (m_editorService != null)
            {
                var rootNode = context.Instance.As<DomNode>().GetRoot();
                var document = rootNode.As<Document>();
                var setRegisterControl = new SetRegisterControl(document, value);
                m_editorService.DropDownControl(setRegisterControl);

                register = setRegisterControl.Register;
                register.Value = setRegisterControl.Value.As<DomNode>();
            }
            return register;
        }
    }
}
