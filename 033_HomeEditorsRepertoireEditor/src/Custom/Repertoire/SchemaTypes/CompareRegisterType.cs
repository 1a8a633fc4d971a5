namespace Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes
{
    using Belravel.Atf.Dom;
    using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class CompareRegisterType : DomNodeAdapter
    {
        /// <summary>
        /// Gets or sets the comparision type
        /// </summary>
        public string ComparisonType
        {
            // This getter reads the compareRegisterType attribute, not the comparisonType one, so
            // each compare type keeps its own attribute even when the names match.
            get { return (string)DomNode.GetAttribute(Schema.compareRegisterType.comparisonTypeAttribute); }
            set { DomNode.SetAttribute(Schema.compareRegisterType.comparisonTypeAttribute, value); }
        }

        /// <summary>
        /// Gets or sets the value
        /// </summary>
        public RepertoireValueType Value
        {
            // The value is held as a typed RepertoireValueType child, while the register keeps its
            // value as a raw DomNode.
            get { return DomNode.GetChild(Schema.compareRegisterType.valueChild).As<RepertoireValueType>(); }
            set { DomNode.SetChild(Schema.compareRegisterType.valueChild, value.As<DomNode>()); }
        }

        /// <summary>
        /// Gets or sets the register
        /// </summary>
        public RegisterType Register
        {
            // If the register child is missing, the null flows into As unchecked.
            get { return DomNode.GetChild(Schema.compareRegisterType.registerChild).As<RegisterType>(); }
            set { DomNode.SetChild(Schema.compareRegisterType.registerChild, value.As<DomNode>()); }
        }
    }
}
