/*
 * Edits a single value with a ValueSelectControl limited to the node types given at construction.
 * EditValue shows the control in a drop-down and returns its value once the drop-down closes. When
 * no editor service is available, it returns an empty RepertoireValueType node.
 */
using Home.Editors.RepertoireEditor.Controls.ValueTypes;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Runtime;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Home.Editors.RepertoireEditor.Editors.TypeEditors
{
    class GenericValueSelectTypeEditor : UITypeEditor
    {
        private IWindowsFormsEditorService m_editorService;
        private RepertoireConfig m_config;
        /// <summary>
        /// Every edit this instance performs shares this list. It is kept by reference, so later
        /// changes made by its owner affect the next edit.
        /// </summary>
        private List<DomNodeType> m_restrictedTypes;


        public GenericValueSelectTypeEditor(List<DomNodeType> restrictedTypes)
        {
            m_config = RepertoireConfig.GetInstance();
            m_restrictedTypes = restrictedTypes;
        }
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            m_editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            RepertoireValueType val = (new DomNode(Schema.repertoireValueType.Type)).As<RepertoireValueType>();

            if (m_editorService != null)
            {
                ValueSelectControl control = new ValueSelectControl("Value", m_restrictedTypes, value);
                // The height is set before DropDownControl so the drop-down opens 150 pixels tall.
                control.Height = 150;
                m_editorService.DropDownControl(control);
                val = control.Value;
            }

            return val;
        }
    }
}
