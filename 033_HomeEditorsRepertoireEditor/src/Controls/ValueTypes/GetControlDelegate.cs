/*
 * Declares a factory signature that turns a value into a value control.
 */
namespace Home.Editors.RepertoireEditor.Controls.ValueTypes
{
    using System.Windows.Forms;
    using Belravel.Atf;
    using Belravel.Atf.Adaptation;
    using Belravel.Atf.Applications;
    using Belravel.Atf.Dom;
    using Home.Editors.RepertoireEditor.Runtime;
    using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
    using Home.Editors.RepertoireEditor.Editors.TypeControls;
    using Home.Editors.RepertoireEditor.Editors.TypeControls.Attributes;
    using Home.Editors.RepertoireEditor.Repertoire.Modules;

    /// <summary>
    /// The value is untyped, so each implementation must check or cast it. A delegate with the same
    /// name in the Attributes namespace returns IAttributeControl instead, and only the namespace
    /// tells them apart.
    /// </summary>
    public delegate Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Base.IValueControl GetControlDelegate(object value);
}
