namespace Home.Editors.RepertoireEditor.Navigation.TreeView
{
    using Belravel.Atf.Dom;

    /// <summary>
    /// A delegate for handling circuit selection
    /// </summary>
    /// <param name="circuit">The selected circuit object</param>
    public delegate void CircuitSelectedHandler(Circuit circuit);
}
