// Stand-in for the outside Belravel.Atf framework: Path<T>, an immutable list of items from a root down to a
// leaf. Written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belravel.Atf
{
    /// <summary>
    /// Holds its items in one array fixed at construction: each IList member that would change it
    /// throws NotSupportedException, and the + operator and the parent-plus-item constructor copy
    /// into a new array one item longer, so the parent is left unchanged. Parent of a one-item path
    /// is null, and equality and the hash code compare items in order.
    /// </summary>
    public class Path<T> : IList<T>, IEquatable<Path<T>>
    {
        private readonly T[] m_items;

        public Path(T item)
        {
            m_items = new T[] { item };
        }

        public Path(IEnumerable<T> items)
        {
            m_items = new List<T>(items).ToArray();
        }

        public Path(Path<T> parent, T item)
        {
            m_items = new T[parent.Count + 1];
            parent.CopyTo(m_items, 0);
            m_items[parent.Count] = item;
        }

        public T First
        {
            get { return m_items[0]; }
        }

        public T Last
        {
            get { return m_items[m_items.Length - 1]; }
        }

        public Path<T> Parent
        {
            get
            {
                if (m_items.Length < 2)
                {
                    return null;
                }
                T[] items = new T[m_items.Length - 1];
                Array.Copy(m_items, items, items.Length);
                return new Path<T>(items);
            }
        }

        public int Count
        {
            get { return m_items.Length; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public T this[int index]
        {
            get { return m_items[index]; }
            set { throw new NotSupportedException("Path is read-only"); }
        }

        public static Path<T> operator +(Path<T> path, T item)
        {
            return new Path<T>(path, item);
        }

        public int IndexOf(T item)
        {
            return Array.IndexOf(m_items, item);
        }

        public bool Contains(T item)
        {
            return IndexOf(item) >= 0;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            m_items.CopyTo(array, arrayIndex);
        }

        public void Insert(int index, T item) { throw new NotSupportedException("Path is read-only"); }
        public void RemoveAt(int index) { throw new NotSupportedException("Path is read-only"); }
        public void Add(T item) { throw new NotSupportedException("Path is read-only"); }
        public void Clear() { throw new NotSupportedException("Path is read-only"); }
        public bool Remove(T item) { throw new NotSupportedException("Path is read-only"); }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)m_items).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        public bool Equals(Path<T> other)
        {
            if (other == null || other.Count != Count)
            {
                return false;
            }
            for (int i = 0; i < m_items.Length; i++)
            {
                if (!EqualityComparer<T>.Default.Equals(m_items[i], other.m_items[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Path<T>);
        }

        public override int GetHashCode()
        {
            int h = 17;
            foreach (T item in m_items)
            {
                h = h * 31 + (item == null ? 0 : item.GetHashCode());
            }
            return h;
        }
    }
}
