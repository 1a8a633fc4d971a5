namespace Home.Editors.RepertoireEditor.Navigation
{
    using Belravel.Atf.Dom;

    /// <summary>
    /// The delegate for handling when an item on the breadcrumb control 
    /// that was hovered is free of the mouse.
    /// </summary>
    /// <param name="circuit">The circuit which was passed in when the 
    /// matching <see cref="OnBreadcrumbHover"/> was called.</param>
    public delegate void OnBreadcrumbHoverLeave(Circuit circuit);
}
