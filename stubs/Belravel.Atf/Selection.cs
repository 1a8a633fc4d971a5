// Stand-in for the outside Belravel.Atf framework: Selection<T>, an ordered set of selected items with change
// events. Written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Belravel.Atf
{
    /// <summary>
    /// Keeps the selected items in a list, in the order they were selected. Adding an item already
    /// held moves it to the end and raises no ItemAdded, so LastSelected and GetLastSelected give
    /// the most recent item. Add, AddRange, Set, SetRange and RemoveRange raise Changing before and
    /// Changed after even when nothing changes, with ItemAdded or ItemRemoved for each item in
    /// between. Remove of an absent item and Clear of an empty selection raise nothing.
    /// </summary>
    public class Selection<T> : ICollection<T>
    {
        private readonly List<T> m_items = new List<T>();

        /// <summary>The item at the index, in the order selected.</summary>
        public T this[int index]
        {
            get { return m_items[index]; }
        }

        public event EventHandler Changing;
        public event EventHandler Changed;
        public event EventHandler<ItemInsertedEventArgs<T>> ItemAdded;
        public event EventHandler<ItemRemovedEventArgs<T>> ItemRemoved;

        public int Count
        {
            get { return m_items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>The most recently selected item, or default(T).</summary>
        public T LastSelected
        {
            get { return m_items.Count > 0 ? m_items[m_items.Count - 1] : default(T); }
        }

        public IEnumerable<U> AsIEnumerable<U>()
        {
            return m_items.OfType<U>();
        }

        public U GetLastSelected<U>() where U : class
        {
            for (int i = m_items.Count - 1; i >= 0; i--)
            {
                U u = m_items[i] as U;
                if (u != null)
                {
                    return u;
                }
            }
            return null;
        }

        public T[] GetSnapshot()
        {
            return m_items.ToArray();
        }

        public void Add(T item)
        {
            OnChanging();
            AddItem(item);
            OnChanged();
        }

        public void AddRange(IEnumerable<T> items)
        {
            OnChanging();
            foreach (T item in items)
            {
                AddItem(item);
            }
            OnChanged();
        }

        /// <summary>Replaces the selection with one item.</summary>
        public void Set(T item)
        {
            SetRange(new T[] { item });
        }

        public void SetRange(IEnumerable<T> items)
        {
            List<T> newItems = new List<T>(items);
            OnChanging();
            foreach (T old in m_items.ToArray())
            {
                RemoveItem(old);
            }
            foreach (T item in newItems)
            {
                AddItem(item);
            }
            OnChanged();
        }

        public bool Remove(T item)
        {
            if (!m_items.Contains(item))
            {
                return false;
            }
            OnChanging();
            RemoveItem(item);
            OnChanged();
            return true;
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            OnChanging();
            foreach (T item in new List<T>(items))
            {
                RemoveItem(item);
            }
            OnChanged();
        }

        public void Toggle(T item)
        {
            if (!Remove(item))
            {
                Add(item);
            }
        }

        public void Clear()
        {
            if (m_items.Count == 0)
            {
                return;
            }
            OnChanging();
            foreach (T old in m_items.ToArray())
            {
                RemoveItem(old);
            }
            OnChanged();
        }

        public bool Contains(T item)
        {
            return m_items.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            m_items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        private void AddItem(T item)
        {
            // Re-adding moves the item to the end, so it becomes LastSelected.
            int index = m_items.IndexOf(item);
            if (index >= 0)
            {
                m_items.RemoveAt(index);
                m_items.Add(item);
                return;
            }
            m_items.Add(item);
            ItemAdded?.Invoke(this, new ItemInsertedEventArgs<T>(m_items.Count - 1, item));
        }

        private void RemoveItem(T item)
        {
            int index = m_items.IndexOf(item);
            if (index >= 0)
            {
                m_items.RemoveAt(index);
                ItemRemoved?.Invoke(this, new ItemRemovedEventArgs<T>(index, item));
            }
        }

        protected virtual void OnChanging()
        {
            Changing?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
