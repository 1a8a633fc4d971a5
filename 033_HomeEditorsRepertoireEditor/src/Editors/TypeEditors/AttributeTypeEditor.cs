/*
 * Edits an attribute list by opening a modal AttributesForm on the current value. It returns the
 * form's Value list in place of the old value, so the property receives whatever list the form
 * hands back.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;
using Home.Editors.RepertoireEditor.Runtime;
using System.Collections.Generic;
using Home.Editors.RepertoireEditor.Editors.TypeControls.Attributes;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Belravel.Atf.Dom;
using Belravel.Atf;

namespace Home.Editors.RepertoireEditor.Editors.TypeEditors
{
    public class AttributeTypeEditor : UITypeEditor
    {
        private IWindowsFormsEditorService m_editorService;
        private RepertoireConfig m_config;

        public AttributeTypeEditor()
        {
            m_config = RepertoireConfig.GetInstance();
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

            // Default result when no editor service is available: an empty list, which replaces
            // the previous value rather than keeping it.
            List<DomNode> defs = new List<DomNode>();

            if (m_editorService != null)
            {
                AttributesForm form = new AttributesForm(value);
                // ShowDialog blocks until the form closes, so form.Value is read only after the
                // user has finished.
                m_editorService.ShowDialog(form);
                defs = form.Value;
            }

            return defs;
        }
    }
}
