/*
 * Drop-down property editor for a blend node's sequence. It gathers the names of the animations
 * wired to the blend node's eight output pins, checks that the node is ready to edit, and opens a
 * BlendRangeForm bound to the current value. GetAnimationResourceNames and
 * GetAnimationResourceName are public and static, so they can be called without an editor
 * instance. EditValue asks the host for the editor service and refuses with a message box when no
 * pin is connected or no register is chosen. Otherwise it returns the form's value on OK, or the
 * untouched value on any other outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;

using Home.Editors.RepertoireEditor.Controls;
using Home.Editors.RepertoireEditor.Editors.TypeControls.BlendRange;
using Home.Editors.RepertoireEditor.Repertoire.Modules.Animation;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.schemas.SchemaTypes;

using Belravel.Atf;
using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;
using System.Windows.Forms;

namespace Home.Editors.RepertoireEditor.Editors.TypeEditors
{
    public class BlendRangeTypeEditor : UITypeEditor
    {
        /// <summary>
        /// Fetched again from the provider on each EditValue call; only that call uses it.
        /// </summary>
        IWindowsFormsEditorService m_editorService;

        public BlendRangeTypeEditor()
        {
        }

        /// <summary>
        /// DropDown makes the property grid show an arrow button, which starts EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Walks pins 0 through 7 in order and keeps one name per connected pin, so the array
        /// follows pin order with the gaps closed up: if only pins 0 and 3 are connected, the
        /// result has two elements. A null module adds nothing, and neither does a module whose
        /// name comes back empty.
        /// </summary>
        public static string[] GetAnimationResourceNames(BlendNodeModule module)
        {
            List<string> resourceNames = new List<string>();

            if (module != null)
            {
                // Every pin is handled the same way: the module found, null or not, goes to
                // GetAnimationResourceName, which returns an empty string for null.
                Module animationModule0 = module.GetConnectedModule(BlendNodeModule.AnimationOutPin0);
                string resource0 = GetAnimationResourceName(animationModule0);
                if (!string.IsNullOrEmpty(resource0))
                {
                    resourceNames.Add(resource0);
                }

                Module animationModule1 = module.GetConnectedModule(BlendNodeModule.AnimationOutPin1);
                string resource1 = GetAnimationResourceName(animationModule1);
                if (!string.IsNullOrEmpty(resource1))
                {
                    resourceNames.Add(resource1);
                }

                Module animationModule2 = module.GetConnectedModule(BlendNodeModule.AnimationOutPin2);
                string resource2 = GetAnimationResourceName(animationModule2);
                if (!string.IsNullOrEmpty(resource2))
                {
                    resourceNames.Add(resource2);
                }

                Module animationModule3 = module.GetConnectedModule(BlendNodeModule.AnimationOutPin3);
                string resource3 = GetAnimationResourceName(animationModule3);
                if (!string.IsNullOrEmpty(resource3))
                {
                    resourceNames.Add(resource3);
                }

                Module animationModule4 = module.GetConnectedModule(BlendNodeModule.AnimationOutPin4);
                string resource4 = GetAnimationResourceName(animationModule4);
                if (!string.IsNullOrEmpty(resource4))
                {
                    resourceNames.Add(resource4);
                }

                Module animationModule5 = module.GetConnectedModule(BlendNodeModule.AnimationOutPin5);
                string resource5 = GetAnimationResourceName(animationModule5);
                if (!string.IsNullOrEmpty(resource5))
                {
                    resourceNames.Add(resource5);
                }

                Module animationModule6 = module.GetConnectedModule(BlendNodeModule.AnimationOutPin6);
                string resource6 = GetAnimationResourceName(animationModule6);
                if (!string.IsNullOrEmpty(resource6))
                {
                    resourceNames.Add(resource6);
                }

                Module animationModule7 = module.GetConnectedModule(BlendNodeModule.AnimationOutPin7);
                string resource7 = GetAnimationResourceName(animationModule7);
                if (!string.IsNullOrEmpty(resource7))
                {
                    resourceNames.Add(resource7);
                }

            }

            return resourceNames.ToArray();
        }

        public static string GetAnimationResourceName(Module module)
        {
            if (module != null)
            {
                // A skeletal animation is named by its resource, or by "undefined" when none is
                // set; any other module is named by its module name.
                if (module.Is<SkeletalAnimationModule>())
                {
                    SkeletalAnimationModule animModule = module.As<SkeletalAnimationModule>();

                    if (!string.IsNullOrEmpty(animModule.Resource))
                        return animModule.Resource;
                    else
                        return "undefined";
                }
                else
                {
                    return module.Name;
                }

            }

            // An empty string marks an unconnected pin, and the caller skips it.
            return string.Empty;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {            // See if we are provided a dialogue to display.
            m_editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

            // Without the editor service no form can be shown, so the value comes back unchanged.
            if (m_editorService != null)
            {
                // get anim resource names
                string[] resourceNames = EmptyArray<string>.Instance;
                // When the edited instance is not a blend node, registerName stays "undefined" and
                // resourceNames stays empty, and both are still passed to the form.
                string registerName = "undefined";
                DomNode node = context.Instance.As<DomNode>();

                if (node.Is<BlendNodeModule>())
                {
                    resourceNames = BlendRangeTypeEditor.GetAnimationResourceNames(node.As<BlendNodeModule>());

                    bool connectedPinValid = false;
                    BlendNodeModule blendModule = node.As<BlendNodeModule>();
                    // At least one of the eight output pins must lead to a module before the
                    // sequence can be edited.
                    if (blendModule.GetConnectedModule(BlendNodeModule.AnimationOutPin0) != null ||
                        blendModule.GetConnectedModule(BlendNodeModule.AnimationOutPin1) != null ||
                        blendModule.GetConnectedModule(BlendNodeModule.AnimationOutPin2) != null ||
                        blendModule.GetConnectedModule(BlendNodeModule.AnimationOutPin3) != null ||
                        blendModule.GetConnectedModule(BlendNodeModule.AnimationOutPin4) != null ||
                        blendModule.GetConnectedModule(BlendNodeModule.AnimationOutPin5) != null ||
                        blendModule.GetConnectedModule(BlendNodeModule.AnimationOutPin6) != null ||
                        blendModule.GetConnectedModule(BlendNodeModule.AnimationOutPin7) != null
                        )
                    {
                        connectedPinValid = true;
                    }

                    if (!connectedPinValid)
                    {
                        MessageBox.Show("Please connect animation and or blend node modules before editing blend sequence");
                        return value;
                    }

                    // Both refusals show a message and return the original value without opening the form.
                    if (blendModule.Register == null)
                    {
                        MessageBox.Show("Please choose register for blending before editing blend sequence");
                        return value;
                    }

                    // The register is turned into its display string for the form to show.
                    RegisterTypeConverter converter = new RegisterTypeConverter();
                    registerName = (string)converter.ConvertTo(blendModule.Register, typeof(string));
                }

                // create dialogue and set its value
                BlendRangeForm form = new BlendRangeForm();
                // Bind hands the form the current value plus the gathered names; the form's Value
                // is read back only after an OK result.
                form.Bind(value, resourceNames, registerName);

                // Any result other than OK, such as Cancel, falls through to return the original
                // value.
                if (m_editorService.ShowDialog(form) == System.Windows.Forms.DialogResult.OK)
                {
                    return form.Value;
                }
            }

            return value;
        }
    }
}
