/*
 * Lets a property grid edit a compare-register value through a drop-down. EditValue gets the
 * Windows Forms editor service, finds the Document that owns the edited node, and shows a
 * CompareRegisterControl seeded with the current value. It then copies the control's register,
 * value and comparison type into a newly created CompareRegisterType node, so the incoming value
 * object is never modified.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.Editors.TypeControls.Attributes;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Belravel.Atf.Dom;
using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Home.Editors.RepertoireEditor.Controls;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;

namespace Home.Editors.RepertoireEditor.Controls.Comparisons
{
    /// <summary>
    /// Type editor for compare register type
    /// </summary>
    class CompareRegisterTypeEditor : UITypeEditor
    {
        /// <summary>
        /// Reassigned on every EditValue call, so it holds only the service of the most recent
        /// edit.
        /// </summary>
        private IWindowsFormsEditorService m_editorService;

        public CompareRegisterTypeEditor()
        {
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

            // Made before the service check, so without an editor service the caller gets this
            // default node rather than the value it passed in.
            CompareRegisterType compareRegisterValue = (new DomNode(Schema.compareRegisterType.Type)).As<CompareRegisterType>();

            if (m_editorService != null)
            {
                // The edited object is adapted to its DomNode and walked up to the tree root, and
                // that root is adapted to Document and handed to the control.
                DomNode node = Adapters.As<DomNode>(context.Instance);
                DomNode root = node.GetRoot();
                Document document = root.As<Document>();
                CompareRegisterControl control = new CompareRegisterControl(document, value);
                // DropDownControl returns only after the drop-down closes, so the three reads
                // below see the control's final state.
                m_editorService.DropDownControl(control);
                compareRegisterValue.Register = control.Register;
                compareRegisterValue.Value = control.Value;
                compareRegisterValue.ComparisonType = control.ComparisonType;
            }

            return compareRegisterValue;
        }
    }
}
