/*
 * Declares the signature for importing a RepertoireValue.
 */
namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    using Home.Editors.RepertoireEditor.Runtime;
    using Belravel.Atf;
    using Belravel.Atf.Adaptation;
    using Belravel.Atf.Dom;
    using Home.Object;
    using Home.Editors.RepertoireEditor.Repertoire.Modules;
    using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;

    /// <summary>
    /// Takes an IObjectDef alongside the value and returns a RepertoireValueType built for it.
    /// </summary>
    public delegate RepertoireValueType ImportFunction(IObjectDef objectDef, RepertoireValue value);
}
