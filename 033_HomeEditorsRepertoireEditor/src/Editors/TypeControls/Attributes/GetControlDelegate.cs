namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Attributes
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
    /// A delegate to get the control.
    /// </summary>
    /// <param name="value">Value to attach to the control.</param>
    /// <returns>An attribute control.</returns>
    public delegate Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Base.IAttributeControl GetControlDelegate(object value);
}
