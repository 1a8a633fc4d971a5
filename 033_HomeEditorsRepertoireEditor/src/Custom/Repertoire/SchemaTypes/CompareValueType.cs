namespace Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes
{
    using Belravel.Atf.Dom;
    using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class CompareValueType : DomNodeAdapter
    {
        /// <summary>
        /// Gets or sets the comparision type
        /// </summary>
        public string ComparisonType
        {
            // The comparison type is kept as a plain string, so a misspelt operator is stored as
            // is and is not caught here.
            get { return (string)DomNode.GetAttribute(Schema.compareValueType.comparisonTypeAttribute); }
            set { DomNode.SetAttribute(Schema.compareValueType.comparisonTypeAttribute, value); }
        }

        /// <summary>
        /// Gets or sets the left value
        /// </summary>
        public RepertoireValueType LHValue
        {
            // The left and right operands are separate children, so either one may be absent while
            // the other is present.
            get { return DomNode.GetChild(Schema.compareValueType.lhValueChild).As<RepertoireValueType>(); }
            // As with the right-hand setter, a null value is dereferenced through As, so clearing
            // an operand this way is not possible.
            set { DomNode.SetChild(Schema.compareValueType.lhValueChild, value.As<DomNode>()); }
        }

        /// <summary>
        /// Gets or sets the right value
        /// </summary>
        public RepertoireValueType RHValue
        {
            get { return DomNode.GetChild(Schema.compareValueType.rhValueChild).As<RepertoireValueType>(); }
            set { DomNode.SetChild(Schema.compareValueType.rhValueChild, value.As<DomNode>()); }
        }
    }
}
