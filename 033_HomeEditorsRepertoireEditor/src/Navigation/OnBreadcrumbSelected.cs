namespace Home.Editors.RepertoireEditor.Navigation
{
    using Belravel.Atf.Dom;

    /// <summary>
    /// A delegate to handle when an item on the breadcrumb control is clicked on.
    /// </summary>
    /// <param name="sender">A breadcrumb control object.</param>
    /// <param name="circuit">The circuit to display.</param>
    public delegate void OnBreadcrumbSelected(BreadcrumbControl sender, Circuit circuit);
}
