namespace Home.Editors.RepertoireEditor.Repertoire.SchemaTypes
{
    using Belravel.Atf.Dom;
    using Home.Editors.RepertoireEditor.Custom;

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class RepertoireAttributeType : DomNodeAdapter
    {
        /// <summary>
        /// Gets or sets the name
        /// </summary>
        public string Name
        {
            // The name is shared by all the typed subclasses. ActionModule compares it
            // case-insensitively against its reserved names.
            get { return (string)DomNode.GetAttribute(Schema.repertoireAttributeType.nameAttribute); }
            set { DomNode.SetAttribute(Schema.repertoireAttributeType.nameAttribute, value); }
        }
    }

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class IntRepertoireAttributeType : RepertoireAttributeType {
        /// <summary>
        /// Gets or sets the value
        /// </summary>
        public int Value
        {
            // The cast needs an int attribute, and reading a node of another attribute subtype
            // through this class would throw.
            get { return (int)DomNode.GetAttribute(Schema.intRepertoireAttributeType.valueAttribute); }
            set { DomNode.SetAttribute(Schema.intRepertoireAttributeType.valueAttribute, value); }
        }
    }

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class StringRepertoireAttributeType : RepertoireAttributeType {
        /// <summary>
        /// Gets or sets the value
        /// </summary>
        public string Value
        {
            // The string subtype is the one ActionModule requires for the reserved sys_category
            // attribute.
            get { return (string)DomNode.GetAttribute(Schema.stringRepertoireAttributeType.valueAttribute); }
            set { DomNode.SetAttribute(Schema.stringRepertoireAttributeType.valueAttribute, value); }
        }
    }

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class BooleanRepertoireAttributeType : RepertoireAttributeType {
        /// <summary>
        /// Gets or sets the value
        /// </summary>
        public bool Value
        {
            // The unboxing cast throws if the stored value is null or of a different type.
            get { return (bool)DomNode.GetAttribute(Schema.booleanRepertoireAttributeType.valueAttribute); }
            set { DomNode.SetAttribute(Schema.booleanRepertoireAttributeType.valueAttribute, value); }
        }
    }

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class FloatRepertoireAttributeType : RepertoireAttributeType {
        /// <summary>
        /// Gets or sets the value
        /// </summary>
        public float Value
        {
            // The float attribute value must be stored boxed as a float; a double would fail this
            // cast.
            get { return (float)DomNode.GetAttribute(Schema.floatRepertoireAttributeType.valueAttribute); }
            set { DomNode.SetAttribute(Schema.floatRepertoireAttributeType.valueAttribute, value); }
        }
    }
}
