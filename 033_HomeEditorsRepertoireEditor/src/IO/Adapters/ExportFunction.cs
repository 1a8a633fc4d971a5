/*
 * Declares the signature for exporting a value.
 */
namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
    using Home.Editors.RepertoireEditor.Runtime;

    /// <summary>
    /// Maps one RepertoireValueType to one RepertoireValue.
    /// </summary>
    public delegate RepertoireValue ExportFunction(RepertoireValueType value);
}
