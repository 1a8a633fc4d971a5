/*
 * Modal property editor that lets the user pick an object in a RepertoireBrowser and stores the
 * choice in its string form.
 */
using System;

using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Home.Object;
using Home.Editors.RepertoireEditor.Browser;
using Home.Editors.RepertoireEditor.Controls;

namespace Home.Editors.RepertoireEditor.Editors.TypeEditors
{
    class ObjectTypeEditor : UITypeEditor
    {
        IWindowsFormsEditorService m_editorService;
        RepertoireBrowser m_repertoireBrowser;

        public ObjectTypeEditor()
        {
            // One browser is built per editor instance, and that same browser object is shown on
            // every edit.
            m_repertoireBrowser = new RepertoireBrowser();
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            m_editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

            // A pick counts only on OK with a selection; otherwise the old value is kept as a
            // string, with null becoming an empty string.
            if (m_editorService. ShowDialog(m_repertoireBrowser) == DialogResult.OK && m_repertoireBrowser.LastSelectedObject != null)
            {
                return m_repertoireBrowser.LastSelectedObject.ToString();
            }

            if (value == null)
                return string.Empty;

            return value.ToString();
        }
    }
}
