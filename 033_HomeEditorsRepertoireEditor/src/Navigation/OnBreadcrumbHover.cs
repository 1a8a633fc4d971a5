namespace Home.Editors.RepertoireEditor.Navigation
{
    using Belravel.Atf.Dom;

    /// <summary>
    /// A delegate to handle when an item on the breadcrumb control is moused over.
    /// </summary>
    /// <param name="circuit">
    /// The circuit to display the history for.
    /// </param>
    /// <param name="position">The position (in the breadcrumb control) that the mouse is over.</param>
    public delegate void OnBreadcrumbHover(Circuit circuit, System.Drawing.Point position);
}
