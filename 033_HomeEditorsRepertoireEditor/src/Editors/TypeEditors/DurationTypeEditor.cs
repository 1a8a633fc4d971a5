/*
 * Gives duration values a drop-down editor backed by DurationControl, which receives the shared
 * RepertoireConfig and the current value. EditValue blocks in DropDownControl until the drop-down
 * closes, then returns the control's value.
 */
using Home.Editors.RepertoireEditor.Runtime;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Home.Editors.RepertoireEditor.Editors.TypeControls.Duration;

namespace Home.Editors.RepertoireEditor.Editors.TypeEditors
{
    class DurationTypeEditor : UITypeEditor
    {
        private IWindowsFormsEditorService m_editorService;
        private RepertoireConfig m_config;

        public DurationTypeEditor()
        {
            m_config = RepertoireConfig.GetInstance();
        }
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            m_editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            // This stays null when no editor service is found, so this editor then returns null
            // rather than a new empty node.
            Home.Editors.RepertoireEditor.Repertoire.SchemaTypes.RepertoireValueType repertoireValue = null;
            if (m_editorService != null)
            {
                DurationControl control = new DurationControl(m_config, value);
                m_editorService.DropDownControl(control);
                repertoireValue = control.Value;
            }
            return repertoireValue;
        }
    }
}
