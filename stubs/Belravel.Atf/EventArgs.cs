// Stand-in for the outside Belravel.Atf framework: the generic item event arguments (inserted, removed,
// changed) and the cancel-able event arguments. Written from this project's callers.
using System;

namespace Belravel.Atf
{
    public class ItemInsertedEventArgs<T> : EventArgs
    {
        public readonly int Index;
        public readonly T Item;
        public readonly object Parent;

        public ItemInsertedEventArgs(int index, T item)
            : this(index, item, null)
        {
        }

        public ItemInsertedEventArgs(int index, T item, object parent)
        {
            Index = index;
            Item = item;
            Parent = parent;
        }
    }

    public class ItemRemovedEventArgs<T> : EventArgs
    {
        public readonly int Index;
        public readonly T Item;
        public readonly object Parent;

        public ItemRemovedEventArgs(int index, T item)
            : this(index, item, null)
        {
        }

        public ItemRemovedEventArgs(int index, T item, object parent)
        {
            Index = index;
            Item = item;
            Parent = parent;
        }
    }

    public class ItemChangedEventArgs<T> : EventArgs
    {
        public readonly T Item;

        public ItemChangedEventArgs(T item)
        {
            Item = item;
        }
    }
}
