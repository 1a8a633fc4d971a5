namespace Home.Editors.RepertoireEditor.Repertoire.SchemaTypes
{
    using Belravel.Atf.Dom;
    using Home.Editors.RepertoireEditor.Custom;

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class EventType : DomNodeAdapter
    {
        /// <summary>
        /// Gets or sets the name
        /// </summary>
        public string Name
        {
            // The event name is stored as given, with no check here.
            get { return (string)DomNode.GetAttribute(Schema.eventType.nameAttribute); }
            set { DomNode.SetAttribute(Schema.eventType.nameAttribute, value); }
        }

        /// <summary>
        /// Gets or sets the type name
        /// </summary>
        public string TypeName
        {
            // The type name describes Value but is not enforced against it.
            get { return (string)DomNode.GetAttribute(Schema.eventType.typeNameAttribute); }
            set { DomNode.SetAttribute(Schema.eventType.typeNameAttribute, value); }
        }

        /// <summary>
        /// Gets or sets the value
        /// </summary>
        public DomNode Value
        {
            // The value is returned as an untyped DomNode, mirroring RegisterType.
            get { return DomNode.GetChild(Schema.eventType.valueChild); }
            set { DomNode.SetChild(Schema.eventType.valueChild, value); }
        }
    }
}
