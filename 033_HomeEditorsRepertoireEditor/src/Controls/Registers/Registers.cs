/*
 * Declares one callback signature that passes a RegisterType to whatever handler subscribes to it.
 */
namespace Home.Editors.RepertoireEditor.Controls.Registers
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
    using Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Values;
    using Home.Editors.RepertoireEditor.Navigation.PropertyEditing;
    using Home.Editors.RepertoireEditor.Repertoire.Modules;
    using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes.Emote;
    using AttributeNames = Home.Editors.RepertoireEditor.Editors.TypeControls.Attributes.AttributeNames;

    /// <summary>
    /// It returns void, so a handler can receive a register but cannot reject it or hand back a
    /// changed one. Any response has to happen through side effects.
    /// </summary>
    public delegate void SubmitRegisterHandler(RegisterType register);
}
