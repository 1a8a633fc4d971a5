/*
 * Declares the signature for importing a Comparison.
 */
namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    using System;
    using Home.Editors.RepertoireEditor.Runtime;
    using Belravel.Atf;
    using Belravel.Atf.Dom;
    using Belravel.Atf.Adaptation;
    using Home.Editors.RepertoireEditor.Repertoire.Modules;
    using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
    using Home.Object;

    /// <summary>
    /// The results come back through the two out parameters, a ModuleType and an ElementType.Pin.
    /// The language requires every implementation to assign both before returning.
    /// </summary>
    public delegate void ImportComparison(IObjectDef objectDef, SubCircuit subCircuit, Comparison comparison, CircuitPartition partition, out ModuleType comparisonModule, out ElementType.Pin valuePin);
}
