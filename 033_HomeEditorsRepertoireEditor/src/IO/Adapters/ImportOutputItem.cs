/*
 * Declares the signature for importing an OutputItem.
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
    /// Receives the parent OutputModule and its outPin together with the SubCircuit, the item and
    /// the partition. It returns a single ModuleType.
    /// </summary>
    public delegate ModuleType ImportOutputItem(IObjectDef objectDef, SubCircuit subCircuit, OutputModule parent,  ElementType.Pin outPin, OutputItem item, CircuitPartition partition);
}
