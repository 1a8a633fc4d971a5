namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    using System;
    using System.ComponentModel.Composition;
    using Home.Editors.RepertoireEditor.Runtime;
    using Belravel.Atf;

    /// <summary>
    /// Exports a comparison module to a compatible level data script line. 
    /// </summary>
    /// <param name="module">
    /// Comparison module.  Note that the comparison will exist as a corresponding module component to
    /// the comparison family.
    /// </param>
    public delegate Comparison ExportComparison(Module module);
}
