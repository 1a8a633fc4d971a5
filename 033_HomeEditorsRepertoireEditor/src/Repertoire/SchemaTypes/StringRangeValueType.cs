/*
 * Gives typed access to the min and max strings of a stringRangeValueType node; both accessors go
 * through the AttributeInfos that Schema.Initialize fills, so that must run before either is used.
 */
namespace Home.Editors.RepertoireEditor.Repertoire.SchemaTypes
{
    using Belravel.Atf.Dom;

    /// <summary>
    /// A range between two strings (stringRangeValueType).
    /// </summary>
    public class StringRangeValueType : RepertoireValueType
    {
        public string Min
        {
            get { return (string)DomNode.GetAttribute(Schema.stringRangeValueType.minAttribute); }
            set { DomNode.SetAttribute(Schema.stringRangeValueType.minAttribute, value); }
        }

        public string Max
        {
            get { return (string)DomNode.GetAttribute(Schema.stringRangeValueType.maxAttribute); }
            set { DomNode.SetAttribute(Schema.stringRangeValueType.maxAttribute, value); }
        }
    }
}
