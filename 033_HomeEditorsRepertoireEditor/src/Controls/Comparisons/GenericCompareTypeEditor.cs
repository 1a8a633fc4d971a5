/*
 * Supplies a drop-down property-grid editor for a single-sided comparison: a comparison operator
 * applied to one value, whose type can be restricted to a given list of node types. EditValue
 * shows a GenericComparisonControl seeded with the current value and waits for the drop-down to
 * close. It then copies the chosen value and operator into a new CompareType node.
 */
using Belravel.Atf;
using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Runtime;

namespace Home.Editors.RepertoireEditor.Controls.Comparisons
{
    class GenericCompareTypeEditor : UITypeEditor
    {
        private IWindowsFormsEditorService m_editorService;
        private List<DomNodeType> m_restrictedTypes;
        public GenericCompareTypeEditor(RepertoireConfig config, List<DomNodeType> restrictedTypes)
        {
            m_restrictedTypes = restrictedTypes;        
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            m_editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            // A fresh node is returned even when no editor service is available, so the caller
            // then gets an empty comparison rather than the original value.
            CompareType type = (new DomNode(Schema.comparisonType.Type)).As<CompareType>();

            if (m_editorService != null)
            {
                GenericComparisonControl control = new GenericComparisonControl(m_restrictedTypes, value);

                m_editorService.DropDownControl(control);

                control.Height = 250;

                type.Value = control.Value;
                type.Type = control.ComparisonType;
            }

            return type;
        }
    }
}
