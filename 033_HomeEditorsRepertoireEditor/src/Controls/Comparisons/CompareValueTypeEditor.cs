/*
 * Provides a modal property-grid editor for compare-value nodes. EditValue hosts a
 * CompareValueControl in a form that is reused across edits and shows that form as a dialog. It
 * then copies the chosen left value, right value and comparison type into a newly created
 * CompareValueType node, and returns that node instead of the incoming value.
 */
using Belravel.Atf;
using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;
namespace Home.Editors.RepertoireEditor.Controls.Comparisons
{
    class CompareValueTypeEditor : UITypeEditor
    {

        private IWindowsFormsEditorService m_editorService;
        /// <summary>
        /// The form is created once per editor instance. Each edit adds a control, shows the form,
        /// then removes and disposes the control, so the next edit starts with an empty form.
        /// </summary>
        private Form m_form;
        public CompareValueTypeEditor()
        {
            m_form = new Form();
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            m_editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            CompareValueType type = (new DomNode(Schema.compareValueType.Type)).As<CompareValueType>();

            if (m_editorService != null)
            {
                CompareValueControl control = new CompareValueControl(value);
                control.Dock = DockStyle.Fill;

                m_form.Controls.Add(control);

                m_form.Size = control.Size;

                m_editorService.ShowDialog(m_form);

                type.LHValue = control.LHValue;
                type.RHValue = control.RHValue;
                type.ComparisonType = control.ComparisonType;

                m_form.Controls.Remove(control);
                control.Dispose();
            }

            return type;
        }
    }
}
