namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// The focus app script an emote starts: none, a mini focus or a full focus script.
    /// </summary>
    public enum FocusAppScriptType
    {
        NONE,
        MiniFocus,
        FullFocus,
    }
}
