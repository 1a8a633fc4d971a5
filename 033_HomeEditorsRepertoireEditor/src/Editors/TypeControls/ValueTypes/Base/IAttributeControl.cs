namespace Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Base
{
    using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;

    /// <summary>
    /// Interface for all attribute based controls.
    /// </summary>
    public interface IAttributeControl
    {
        /// <summary>
        /// Gets the type.
        /// </summary>
        RepertoireAttributeType AttributeValue { get; }
    }
}
