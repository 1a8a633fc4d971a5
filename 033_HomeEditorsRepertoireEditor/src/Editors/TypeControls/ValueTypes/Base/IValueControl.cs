namespace Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Base
{
    using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;

    /// <summary>
    /// Interface for all value based controls.
    /// </summary>
    public interface IValueControl
    {
        /// <summary>
        /// Gets the value type.
        /// </summary>
        RepertoireValueType Value { get; }
    }
}
