namespace Home.Scene.Interfaces
{
    /// <summary>
    /// Defines an element that can be flagged for exporting.
    /// </summary>
    public interface IExportable
    {
        /// <summary>
        /// Gets or sets whether this object should be exported or not.
        /// </summary>
        bool IsExported { get; set; }
    }
}
