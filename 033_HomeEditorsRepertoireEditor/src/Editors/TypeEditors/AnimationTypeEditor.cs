/*
 * Edits an animation address string. When the edited node's parent is a SubCircuit, it opens a
 * modal AnimationForm for the owning Document and returns the form's Value. If that result is
 * empty, the previous non-empty string is kept, so a missing editor service or a parent of another
 * kind leaves the address unchanged.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using Belravel.Atf.Dom;
using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Home.Editors.RepertoireEditor.Editors.TypeControls.Animations;
using System.Windows.Forms.Design;

namespace Home.Editors.RepertoireEditor.Editors.TypeEditors
{
    class AnimationTypeEditor : UITypeEditor
    {
        private IWindowsFormsEditorService m_editorService;
        public AnimationTypeEditor()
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

            string animAddress = string.Empty;

            if (m_editorService != null)
            {
                // get the active tracks
                DomNode parentNode = Adapters.As<DomNode>(context.Instance);
                // Only nodes directly under a SubCircuit get the dialog; for any other node
                // animAddress stays empty and the fallback below applies.
                if (parentNode.Parent.Is<SubCircuit>())
                {
                    SubCircuit subCircuit = parentNode.Parent.As<SubCircuit>();
                    DomNode root = subCircuit.DomNode.GetRoot();
                    // Stays null when the tree root is not a Document, and the form is then built
                    // with null.
                    Document document = null;
                    if (root.Is<Document>())
                    {
                        document = root.As<Document>();
                    }

                    AnimationForm form = new AnimationForm(document);
                    m_editorService.ShowDialog(form);

                    animAddress = form.Value;
                }

            }

            // For example, if a previous address is set and the form returns an empty string, the
            // previous address is returned. If both are empty, the result is an empty string.
            if (string.IsNullOrEmpty(animAddress) && string.IsNullOrEmpty(value as string) == false)
            {
                animAddress = value as string;
            }

            return animAddress;
        }
    }
}
