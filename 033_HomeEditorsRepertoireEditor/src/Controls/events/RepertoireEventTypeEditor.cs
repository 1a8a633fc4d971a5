/*
 * Offers a drop-down editor for event nodes. EditValue shows a RepertoireEventControl seeded with
 * the current value and closes the drop-down when the control raises valueSubmitted. The control's
 * Event then becomes the result. When no editor service exists, the result is an empty EventType
 * node.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;


namespace Home.Editors.RepertoireEditor.Controls.events
{
    class RepertoireEventTypeEditor : UITypeEditor
    {
        private IWindowsFormsEditorService m_editorService;

        public RepertoireEventTypeEditor()
        {

        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            m_editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            EventType eventType = (new DomNode(Schema.eventType.Type)).As<EventType>(); 

            if (m_editorService != null)
            {
                RepertoireEventControl control = new RepertoireEventControl(value);
                control.valueSubmitted += new SubmitValue(control_valueSubmitted);
                m_editorService.DropDownControl(control);
                eventType = control.Event;
            }
            return eventType;
        }

        /// <summary>
        /// This relies on m_editorService having been set earlier in the same EditValue call.
        /// Without this close, DropDownControl keeps blocking until the user dismisses the
        /// drop-down some other way.
        /// </summary>
        void control_valueSubmitted(object value)
        {
            m_editorService.CloseDropDown();
        }
    }
}
