// Stand-in for the outside Belravel.Atf framework: DOM event arguments (attribute and child changes). Written
// from this project's callers.
using System;

namespace Belravel.Atf.Dom
{
    public class AttributeEventArgs : EventArgs
    {
        public readonly DomNode DomNode;
        public readonly AttributeInfo AttributeInfo;
        public readonly object OldValue;
        public readonly object NewValue;

        public AttributeEventArgs(DomNode domNode, AttributeInfo attributeInfo, object oldValue, object newValue)
        {
            DomNode = domNode;
            AttributeInfo = attributeInfo;
            OldValue = oldValue;
            NewValue = newValue;
        }
    }

    public class ChildEventArgs : EventArgs
    {
        public readonly DomNode Parent;
        public readonly DomNode Child;
        public readonly ChildInfo ChildInfo;
        public readonly int Index;

        public ChildEventArgs(DomNode parent, ChildInfo childInfo, DomNode child, int index)
        {
            Parent = parent;
            ChildInfo = childInfo;
            Child = child;
            Index = index;
        }
    }
}
