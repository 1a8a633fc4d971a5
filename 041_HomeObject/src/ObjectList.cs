/*
 * Defines an ordered list of child values that reports insertions, replacements and removals to
 * its ObjectDef ancestors, plus the event-argument type that carries the list name, an index and a
 * value. The constructor climbs the parent chain and attaches each ObjectDef's three list handlers
 * to Changed, Added and Removed. Insert and Add raise Added, the int indexer setter raises
 * Changed, and RemoveAt, Remove and Clear raise Removed. All three events are suppressed between
 * BeginLoad and EndLoad, and equality compares items position by position.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Home.Object
{
	public class ObjectListEventArgs : EventArgs
	{
		/// <summary>
		/// Index is the position at the time of the change; a Remove of an item that is not in the
		/// list reports -1.
		/// </summary>
		public ObjectListEventArgs(string name, int index, object value)
		{
			m_name = name;
			m_index = index;
			m_value = value;
		}

		public string Name
		{
			get { return m_name; }
		}
		
		public int Index
		{
			get { return m_index; }
		}
		
		public object Value
		{
			get { return m_value; }
		}
		
		private string m_name;
		private int m_index;
		private object m_value;
	}
	
	public class ObjectList : IList<object>, IList, IParentable, IAnnotatedObject, INamedChild, IObjectData
	{
		public delegate void ObjectListChangedHandler(object sender, ObjectListEventArgs e);
		private List<object> m_list;
		
		private object m_parent;
		private bool m_disableEvents;
		
		private ObjectAnnotations m_annotations;
		
		private string m_name = "";
		private string m_childName = "";
		/// <summary>
		/// As in ObjectBag, every ObjectDef up the chain subscribes its handlers, nearest first,
		/// and a null parent attaches nothing.
		/// </summary>
		internal ObjectList(string name, string childName, IParentable parent, ObjectAnnotations annotations)
		{
			m_name = name;
			m_childName = childName;
			m_list = new List<object>();
			m_parent = parent;
			m_annotations = annotations;
			
			while (parent != null)
			{
				if (parent is ObjectDef)
				{
					Changed += ((ObjectDef)parent).ObjectListChanged;
					Added	+= ((ObjectDef)parent).ObjectListItemAdded;
					Removed	+= ((ObjectDef)parent).ObjectListItemRemoved;
				}
				
				parent = parent.Parent;
			}
		}				
		
		public string Name{ get { return m_name; } }
		public string ChildName { get { return m_childName; } }
		
		internal void BeginLoad()
		{
			m_disableEvents = true;
		}
		internal void EndLoad()
		{
			m_disableEvents = false;
		}
		#region IList<object> Members

		public int IndexOf(object item)
		{
			return m_list.IndexOf(item);
		}

		public void Insert(int index, object item)
		{
			m_list.Insert(index, item);
			OnAdded(this.Name, index, item);
		}

		/// <summary>
		/// The item is read before removal so the Removed event can carry it. The name reported is
		/// always ChildName, even when the item has its own name, which is what Remove reports
		/// instead.
		/// </summary>
		public void RemoveAt(int index)
		{
			object obj = m_list[index];
			m_list.RemoveAt(index);
			OnRemoved(this.ChildName, index, obj);
		}

		public object this[int index]
		{
			get 
			{ 
				return m_list[index]; 
			}
			set 
			{ 
				m_list[index] = value;
				OnChanged(this.Name, index, value);
			}
		}

		#endregion
		
		#region ICollection<object> Members

		public void Add(object item)
		{
			m_list.Add(item);
			// Count-1 is the index of the item just appended, so appending to a list of 3 items
			// reports index 3.
			OnAdded(this.Name, m_list.Count-1, item);
		}

		/// <summary>
		/// The items are copied first because Remove changes m_list during the loop. Each Remove
		/// raises Removed, so clearing 4 items raises 4 events, each reporting index 0.
		/// </summary>
		public void Clear()
		{
			object[] array = new object[m_list.Count];
			m_list.CopyTo(array, 0);
			foreach (object o in array)
			{
				Remove(o);
			}
		 	
			m_list.Clear();
		}

		public bool Contains(object item)
		{
			return m_list.Contains(item);
		}

		public void CopyTo(object[] array, int arrayIndex)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public int Count
		{
			get { return m_list.Count; }
		}
		
		private bool? m_isLocked;
		/// <summary>
		/// Combines the template lock, computed once and cached, with the annotations' read-only
		/// setting for the child element name, which is checked again on every read.
		/// </summary>
		public bool IsReadOnly
		{
			get 
			{ 
				if (!m_isLocked.HasValue)
				{
					m_isLocked = Utilities.IsLockedByTemplate(this);
				}
				return m_isLocked.Value || Annotations.IsReadOnly(m_childName); 
			}
		}

		public bool Remove(object item)
		{
			// The index is taken before removal. If the item is absent, b is false but Removed
			// still fires with index -1.
			int index = m_list.IndexOf(item);
			bool b = m_list.Remove(item);
			INamedChild child = item as INamedChild;
			// Reports the child's own name when the item implements INamedChild, otherwise the
			// list's child element name.
			OnRemoved(child != null ? child.Name : this.ChildName, index, item);
			return b;
		}

		#endregion
		
		#region IEnumerable<object> Members

		public IEnumerator<object> GetEnumerator()
		{
			return m_list.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable)m_list).GetEnumerator();
		}

		#endregion
		
		public event ObjectListChangedHandler Changed;			
		private void OnChanged(string name, int index, object value)
		{
			if (m_disableEvents) return;
			
			if (Changed != null) Changed(this, new ObjectListEventArgs(name, index, value));
		}
		public event ObjectListChangedHandler Added;
		private void OnAdded(string name, int index, object value)
		{
			if (m_disableEvents) return;
			
			if (Added != null) Added(this, new ObjectListEventArgs(name, index, value));
		}
		public event ObjectListChangedHandler Removed;
		private void OnRemoved(string name, int index, object value)
		{
			if (m_disableEvents) return;
			
			if (Removed != null) Removed(this, new ObjectListEventArgs(name, index, value));
		}
		
		#region IParentable Members

		public IParentable Parent
		{
			get { return (IParentable)m_parent; }
		}
		public object ParentObject
		{
			get { return m_parent; }
		}
		#endregion

		#region IList Members

		/// <summary>
		/// The explicit IList Add and Remove act on the inner list directly and raise no events,
		/// unlike the public Add and Remove.
		/// </summary>
		int System.Collections.IList.Add(object value)
		{
			return ((IList)m_list).Add(value);
		}

		public bool IsFixedSize
		{
			get { return ((IList)m_list).IsFixedSize; }
		}

		void System.Collections.IList.Remove(object value)
		{
			m_list.Remove(value);
		}

		#endregion

		#region ICollection Members

		public void CopyTo(Array array, int index)
		{
			((ICollection)m_list).CopyTo(array, index);
		}

		public bool IsSynchronized
		{
			get { return ((ICollection)m_list).IsSynchronized; }
		}

		public object SyncRoot
		{
			get { return ((ICollection)m_list).SyncRoot; }
		}

		#endregion

		#region IAnnotatedObject Members

		public ObjectAnnotations Annotations
		{
			get { return m_annotations; }
		}

		#endregion
		
		/// <summary>
		/// Walks this list with its enumerator and the other list by index i. The counter must also
		/// advance on the null branch, or later items would be compared against the wrong
		/// positions.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is ObjectList))
			{
				return false;
			}
			
			ObjectList objectList = obj as ObjectList;
			if (this.Count != objectList.Count)
			{
				return false;
			}
			
			int i = 0;
			foreach (object val1 in this)
			{
				object val2 = objectList[i];
				if (val1 == null || val2 == null)
				{
					if (val1 != val2)
					{
						return false;
					}
					++i;
					continue;
				}
				
				if (val1 is IList)
				{
					IList list1 = val1 as IList;
					IList list2 = val2 as IList;
					if (!Home.Core.ListUtils.CompareList(list1, list2))
					{
						return false;
					}
				}
				else if (!val1.Equals(val2))
				{
					return false;
				}
				
				++i;
			}
			
			return true;
		}
		
		public override int GetHashCode()
		{
			return base.GetHashCode();	
		}
	}
}
