namespace Home.Editors.RepertoireEditor.Controls
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using Belravel.Atf;
    using Belravel.Atf.Adaptation;
    using Belravel.Atf.Applications;
    using Belravel.Atf.Dom;
    using Home.Editors.RepertoireEditor.Runtime;
    using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
    using Home.Editors.RepertoireEditor.Editors.TypeControls;
    using Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Values;
    using Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Attributes;
    using Home.Editors.RepertoireEditor.Navigation.PropertyEditing;
    using Home.Editors.RepertoireEditor.Repertoire.Modules;
    using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes.Emote;
    using AttributeNames = Home.Editors.RepertoireEditor.Editors.TypeControls.Attributes.AttributeNames;

    /// <summary>
    /// Delegate used to submit a value from a type control.
    /// </summary>
    /// <param name="value">The value.</param>
    public delegate void SubmitValue(object value);
}
