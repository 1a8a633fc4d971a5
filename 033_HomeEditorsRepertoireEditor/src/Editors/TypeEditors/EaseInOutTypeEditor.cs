/*
 * Edits ease-in or ease-out settings for a direction string that is fixed when the editor is
 * built. EditValue creates an EaseInOutControl limited to integer, number and number-range values
 * and shows it in a drop-down. Once the drop-down closes, it returns the control's EaseInOutType.
 */
using System;
using System.Collections.Generic;

using Belravel.Atf;
using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;

using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;

using Home.Editors.RepertoireEditor.Editors.TypeControls.EaseInOut;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
namespace Home.Editors.RepertoireEditor.Editors.TypeEditors
{
    class EaseInOutTypeEditor : UITypeEditor
    {
        private IWindowsFormsEditorService m_editorService;
        /// <summary>
        /// This string is passed unchanged to each EaseInOutControl, and that control decides which
        /// values it accepts.
        /// </summary>
        private String m_easeDirection;
        private RepertoireConfig m_config;

        public EaseInOutTypeEditor(String easeDirection)
        {
            m_config = RepertoireConfig.GetInstance();
            m_easeDirection = easeDirection;
        }
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            m_editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            // This empty node is returned as-is when no editor service is available.
            EaseInOutType easeType = (new DomNode(Schema.easeInOutType.Type)).As<EaseInOutType>();

            if (m_editorService != null)
            {
                // The list is rebuilt on every edit and limits which kinds of value the control
                // offers.
                List<DomNodeType> valueTypes = new List<DomNodeType>();
                valueTypes.Add(Schema.intValueType.Type);
                valueTypes.Add(Schema.numberValueType.Type);
                valueTypes.Add(Schema.numberRangeValueType.Type);
                EaseInOutControl control = new EaseInOutControl(value, m_easeDirection, valueTypes);
                m_editorService.DropDownControl(control);

                easeType = control.Value;
            }
            
            return easeType;
        }
    }
}
