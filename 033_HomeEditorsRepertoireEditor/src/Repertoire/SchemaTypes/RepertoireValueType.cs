namespace Home.Editors.RepertoireEditor.Repertoire.SchemaTypes
{
    using Belravel.Atf.Dom;
    using Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class RepertoireValueType : DomNodeAdapter
    {
        /// <summary>
        /// Gets or sets the name
        /// </summary>
        public string Name
        {
            // Every value subtype inherits this name attribute from the base value schema type.
            get { return (string)DomNode.GetAttribute(Schema.repertoireValueType.nameAttribute); }
            set { DomNode.SetAttribute(Schema.repertoireValueType.nameAttribute, value); }
        }

    }

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class IntValueType : RepertoireValueType
    {
        /// <summary>
        /// Gets or sets the value
        /// </summary>
        public int Value
        {
            // The unboxing requires a stored int, and a null value throws NullReferenceException.
            get { return (int)DomNode.GetAttribute(Schema.intValueType.valueAttribute); }
            set { DomNode.SetAttribute(Schema.intValueType.valueAttribute, value); }
        }
    }

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class NumberValueType : RepertoireValueType
    {
        /// <summary>
        /// Gets or sets the value
        /// </summary>
        public float Value
        {
            // A number is kept as a float, so double precision is lost when it is stored.
            get { return (float)DomNode.GetAttribute(Schema.numberValueType.valueAttribute); }
            set { DomNode.SetAttribute(Schema.numberValueType.valueAttribute, value); }
        }
    }

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class BooleanValueType : RepertoireValueType
    {
        /// <summary>
        /// Gets or sets the value
        /// </summary>
        public bool Value
        {
            // The cast fails if no value and no default is present.
            get { return (bool)DomNode.GetAttribute(Schema.booleanValueType.valueAttribute); }
            set { DomNode.SetAttribute(Schema.booleanValueType.valueAttribute, value); }
        }
    }

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class StringValueType : RepertoireValueType
    {
        /// <summary>
        /// Gets or sets the string
        /// </summary>
        public string Value
        {
            // This getter can return null when the attribute is unset and has no default.
            get { return (string)DomNode.GetAttribute(Schema.stringValueType.valueAttribute); }
            set { DomNode.SetAttribute(Schema.stringValueType.valueAttribute, value); }
        }
    }

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class IntRangeValueType : RepertoireValueType
    {
        /// <summary>
        /// Gets or sets the minimum range
        /// </summary>
        public int Min
        {
            // Min and Max are independent attributes, and nothing here enforces Min <= Max.
            get { return (int)DomNode.GetAttribute(Schema.intRangeValueType.minAttribute); }
            set { DomNode.SetAttribute(Schema.intRangeValueType.minAttribute, value); }
        }

        /// <summary>
        /// Gets or sets the maximum range
        /// </summary>
        public int Max
        {
            get { return (int)DomNode.GetAttribute(Schema.intRangeValueType.maxAttribute); }
            set { DomNode.SetAttribute(Schema.intRangeValueType.maxAttribute, value); }
        }
    }

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class NumberRangeValueType : RepertoireValueType
    {
        /// <summary>
        /// Gets or sets the minimum range
        /// </summary>
        public float Min
        {
            // No ordering is enforced between the float bounds either.
            get { return (float)DomNode.GetAttribute(Schema.numberRangeValueType.minAttribute); }
            set { DomNode.SetAttribute(Schema.numberRangeValueType.minAttribute, value); }
        }

        /// <summary>
        /// Gets or sets the maximum range
        /// </summary>
        public float Max
        {
            get { return (float)DomNode.GetAttribute(Schema.numberRangeValueType.maxAttribute); }
            set { DomNode.SetAttribute(Schema.numberRangeValueType.maxAttribute, value); }
        }
    }

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class NumberSelectionValueType : RepertoireValueType
    {
        /// <summary>
        /// Gets or sets the value. Comma seperate list of values.
        /// </summary>
        public float[] Value
        {
            // The value is stored as an array attribute; the comma-separated form mentioned in the
            // doc comment only applies in the serialized text.
            get { return (float[])DomNode.GetAttribute(Schema.numberSelectionValueType.valueAttribute); }
            set { DomNode.SetAttribute(Schema.numberSelectionValueType.valueAttribute, value); }
        }
    }

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class StringSelectionValueType : RepertoireValueType
    {
        /// <summary>
        /// Gets or sets the value. Comma seperate list of values.
        /// </summary>
        public string[] Value
        {
            // Each array element is one choice, so an element that contains a comma stays a single
            // element in memory.
            get { return (string[])DomNode.GetAttribute(Schema.stringSelectionValueType.valueAttribute); }
            set { DomNode.SetAttribute(Schema.stringSelectionValueType.valueAttribute, value); }
        }
    }

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class IntSelectionValueType : RepertoireValueType
    {
        /// <summary>
        /// Gets or sets the value. Comma seperate list of values.
        /// </summary>
        public int[] Value
        {
            // The cast expects an int[] attribute, and an unset value yields null.
            get { return (int[])DomNode.GetAttribute(Schema.intSelectionValueType.valueAttribute); }
            set { DomNode.SetAttribute(Schema.intSelectionValueType.valueAttribute, value); }
        }
    }

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class BooleanSelectionValueType : RepertoireValueType
    {
        /// <summary>
        /// Gets or sets the value. Comma seperate list of values.
        /// </summary>
        public bool[] Value
        {
            // The bool array holds the list of selectable values in order.
            get { return (bool[])DomNode.GetAttribute(Schema.booleanSelectionValueType.valueAttribute); }
            set { DomNode.SetAttribute(Schema.booleanSelectionValueType.valueAttribute, value); }
        }
    }
}
