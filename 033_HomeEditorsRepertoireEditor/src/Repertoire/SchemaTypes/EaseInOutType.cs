namespace Home.Editors.RepertoireEditor.Repertoire.SchemaTypes
{
    using Belravel.Atf.Dom;
    using Home.Editors.RepertoireEditor.Custom;

    /// <summary>
    /// Custom schema class that includes semantics for some elements and attributes 
    /// that are not fully described in the schema
    /// </summary>
    public class EaseInOutType : DomNodeAdapter
    {
        /// <summary>
        /// Gets or sets the curve attribute
        /// </summary>
        public string CurveType
        {
            // The curve is stored as a string, and this class does not check it.
            get { return (string)DomNode.GetAttribute(Schema.easeInOutType.curveAttribute); }
            set { DomNode.SetAttribute(Schema.easeInOutType.curveAttribute, value); }
        }

        /// <summary>
        /// Gets or sets the direction attribute
        /// </summary>
        public string Direction
        {
            // The direction is likewise free text, and nothing here restricts it.
            get { return (string)DomNode.GetAttribute(Schema.easeInOutType.directionAttribute); }
            set { DomNode.SetAttribute(Schema.easeInOutType.directionAttribute, value); }
        }

        /// <summary>
        /// Gets or sets the duration of the easein/out
        /// </summary>
        public RepertoireValueType Duration
        {
            get
            {
                // Unlike the other value getters, this one returns null when the duration child is
                // missing instead of passing a null node on.
                var node = DomNode.GetChild(Schema.easeInOutType.durationChild);
                if(node != null)
                    return node.As<RepertoireValueType>();
                return null;
            }
            // The setter has no matching null check, so a null assignment is dereferenced through
            // As.
            set { DomNode.SetChild(Schema.easeInOutType.durationChild, value.As<DomNode>()); }
        }
    }
}
