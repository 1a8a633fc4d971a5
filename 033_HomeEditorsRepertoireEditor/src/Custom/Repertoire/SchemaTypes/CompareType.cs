namespace Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes
{
    using Belravel.Atf.Dom;
    using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class CompareType : DomNodeAdapter
    {
        /// <summary>
        /// Gets or sets the type attribute
        /// </summary>
        public string Type
        {
            // The cast assumes the schema stores this attribute as a string, so a different
            // attribute type throws InvalidCastException here rather than returning null.
            get { return (string)DomNode.GetAttribute(Schema.comparisonType.comparisonTypeAttribute); }
            set { DomNode.SetAttribute(Schema.comparisonType.comparisonTypeAttribute, value); }
        }

        /// <summary>
        /// Gets or sets the value
        /// </summary>
        public RepertoireValueType Value
        {
            // When no value child exists the getter passes null on to As, so callers should expect
            // a missing child rather than an empty value.
            get { return DomNode.GetChild(Schema.comparisonType.valueChild).As<RepertoireValueType>(); }
            // Assigning null calls As on a null reference, so this setter cannot be used to clear
            // the child.
            set { DomNode.SetChild(Schema.comparisonType.valueChild, value.As<DomNode>()); }
        }
    }
}
