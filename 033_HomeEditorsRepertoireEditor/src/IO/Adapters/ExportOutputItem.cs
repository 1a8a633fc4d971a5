/*
 * Declares the signature that turns a Module into an OutputItem.
 */
namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    using System.ComponentModel.Composition;
    using Home.Editors.RepertoireEditor.Runtime;
    using Belravel.Atf;

    /// <summary>
    /// Takes one module and returns one item.
    /// </summary>
    public delegate OutputItem ExportOutputItem(Module module);
}
