namespace Home.Editors.RepertoireEditor.Validation
{
    /// <summary>
    /// Delegate for event that is invoked when validation has started
    /// </summary>
    public delegate void ValidationStarted();
}
