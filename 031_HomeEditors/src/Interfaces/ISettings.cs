namespace Home.Editors.Interfaces
{
    /// <summary>
    /// The external program settings an editor's views read: the file-comparison program and
    /// whether dropped files are added as resources.
    /// </summary>
    public interface ISettings
    {
        string DiffProgram { get; set; }
        string DiffParameters { get; set; }
        bool AddResourcesOnDrag { get; set; }
    }
}
