namespace Home.Editors.RepertoireEditor.Navigation
{
    /// <summary>
    /// A delegate to handle when the breadcrumbs have been modified.
    /// </summary>
    /// <param name="sender">A breadcrumb control object.</param>
    public delegate void OnBreadcrumbModified(BreadcrumbControl sender);
}
