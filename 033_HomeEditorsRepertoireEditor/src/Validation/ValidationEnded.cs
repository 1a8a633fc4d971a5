namespace Home.Editors.RepertoireEditor.Validation
{
    using Home.Plugin;

    /// <summary>
    /// Delegate for event that is invoked when validation has ended
    /// </summary>
    /// <param name="results"> PluginResultsSet</param>
    public delegate void ValidationEnded(PluginResultsSet results);
}
