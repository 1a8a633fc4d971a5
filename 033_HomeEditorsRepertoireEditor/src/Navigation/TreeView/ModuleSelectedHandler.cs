namespace Home.Editors.RepertoireEditor.Navigation.TreeView
{
    using System.Collections.Generic;

    /// <summary>
    /// A delegate for handling module selection
    /// </summary>
    /// <param name="module">The selected module object</param>
    public delegate void ModuleSelectedHandler(Module module);

    /// <summary>
    /// A delegate for handling module selection (sometimes multiple modules).
    /// </summary>
    /// <param name="modules">Collection of modules.</param>
    public delegate void ModulesSelectedHandler(List<Module> modules);
}
