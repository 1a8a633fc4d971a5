namespace Home.Editors.RepertoireEditor.Repertoire.SchemaTypes
{
    using Belravel.Atf.Dom;
    using Home.Editors.RepertoireEditor.Custom;

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class RegisterType : DomNodeAdapter
    {
        /// <summary>
        /// Gets or sets the name
        /// </summary>
        public string Name
        {
            // The name is stored as given, and nothing here checks it for uniqueness or emptiness.
            get { return (string)DomNode.GetAttribute(Schema.registerType.nameAttribute); }
            set { DomNode.SetAttribute(Schema.registerType.nameAttribute, value); }
        }

        /// <summary>
        /// Gets or sets the type name
        /// </summary>
        public string TypeName
        {
            // The type name is free text, and this class does not check it against the actual type
            // of Value.
            get { return (string)DomNode.GetAttribute(Schema.registerType.typeNameAttribute); }
            set { DomNode.SetAttribute(Schema.registerType.typeNameAttribute, value); }
        }

        /// <summary>
        /// Gets or sets the value
        /// </summary>
        public DomNode Value
        {
            // The raw DomNode is returned untyped, so callers have to adapt it to the concrete
            // value type themselves.
            get { return DomNode.GetChild(Schema.registerType.valueChild); }
            set { DomNode.SetChild(Schema.registerType.valueChild, value); }
        }
    }
}
