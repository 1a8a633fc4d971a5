/*
 * Provides a string-keyed dictionary of values that sits in a parent hierarchy and reports changes
 * upward. On construction the bag walks its whole parent chain and subscribes each ObjectDef
 * ancestor's ObjectBagChanged handler to its Changed event. Of the members shown, only the string
 * indexer's setter raises Changed, and BeginLoad and EndLoad bracket bulk loading so that this
 * setter stays silent. Equality compares contents key by key and uses ListUtils for list values.
 * The generic and non-generic dictionary members forward to the inner Dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Home.Object
{
	public class ObjectBag : IDictionary<string, object>, IDictionary, IParentable, IAnnotatedObject, INamedChild, IObjectData
	{
		private Dictionary<string, object> m_d;
		
		private object m_parent;
		private ObjectAnnotations m_annotations;
		
		private bool m_disableEvents;
		
		private string m_name = "";
		/// <summary>
		/// A null parent attaches nothing. The loop reuses the parameter to climb to the root, so a
		/// bag nested several levels deep notifies every ObjectDef on the way, nearest first.
		/// </summary>
		internal ObjectBag(string name, IParentable parent, ObjectAnnotations annotations)
		{
			m_name = name;
			m_d = new Dictionary<string, object>();;
			m_parent = parent;
			m_annotations = annotations;
			
			while (parent != null)
			{
				if (parent is ObjectDef)
				{
					Changed += ((ObjectDef)parent).ObjectBagChanged;
				}
				
				parent = parent.Parent;
			}
		}
			
		/// <summary>
		/// The flag does not nest: a single EndLoad turns events back on even after two BeginLoad
		/// calls.
		/// </summary>
		internal void BeginLoad()
		{
			m_disableEvents = true;
		}
		internal void EndLoad()
		{
			m_disableEvents = false;
		}
		
		public string Name{ get { return m_name; } }
		
		/// <summary>
		/// When the parent is an IList, the bag's position is appended, so a bag named "Item" at
		/// position 2 gives "Item (2)". The search compares references, and if the bag is not found
		/// the index stays 0.
		/// </summary>
		public string FullName
		{
			get 
			{ 
				if (Parent != null)
				{
					IList il = Parent as IList;
					if (il != null)
					{
						int index = 0;
						for (int i = 0; i < il.Count; ++i)
						{
							if (this == il[i])
							{
								index = i;
								break;
							}
						}
						return string.Format("{0} ({1})", m_name, index); 
					}
				}
				
				return Name;
			}
		}
		
		#region IDictionary<string,object> Members
		
		/// <summary>
		/// Two bags are equal when they hold the same key set and, for each key, both values are
		/// null, or the IList values match through ListUtils.CompareList, or the first value's
		/// Equals accepts the second. Name, parent and annotations are not compared.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is ObjectBag))
			{
				return false;
			}
			
			ObjectBag objectBag = obj as ObjectBag;
			if (Keys.Count != objectBag.Keys.Count)
			{
				return false;
			}
			
			foreach (string key in Keys)
			{
				if (!objectBag.Keys.Contains(key))
				{
					return false;
				}
				
				object val1 = this[key];
				object val2 = objectBag[key];
				if (val1 == null || val2 == null)
				{
					if (val1 != val2)
					{
						return false;
					}
					continue;
				}
				
				if (val1 is IList)
				{
					IList list1 = val1 as IList;
					IList list2 = val2 as IList;
					if (!Core.ListUtils.CompareList(list1, list2))
					{
						return false;
					}
				}
				else if (!this[key].Equals(objectBag[key]))
				{
					return false;
				}
			}
			
			return true;
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();	
		}
		/// <summary>
		/// Dictionary.Add throws on a duplicate key. Unlike the indexer setter, Add, Remove and
		/// Clear change the contents without raising Changed.
		/// </summary>
		public void Add(string key, object value)
		{
			m_d.Add(key, value);
		}

		public bool ContainsKey(string key)
		{
			return m_d.ContainsKey(key);
		}

		public ICollection<string> Keys
		{
			get { return m_d.Keys; }
		}

		public bool Remove(string key)
		{
			return m_d.Remove(key);
		}

		public bool TryGetValue(string key, out object value)
		{
			return m_d.TryGetValue(key, out value);
		}

		public ICollection<object> Values
		{
			get { return m_d.Values; }
		}

		/// <summary>
		/// Reading a missing key throws KeyNotFoundException. Writing adds or replaces the value,
		/// then raises Changed with the bag name, the key and the new value unless loading is in
		/// progress.
		/// </summary>
		public object this[string key]
		{
			get 
			{
				return m_d[key];
			}
			set 
			{
				m_d[key] = value;
				OnChanged(this.Name, key, value);
			}
		}
		#endregion
		
		public delegate void ObjectBagChangedHandler(object sender, ObjectBagEventArgs e);			
		
		#region ICollection<KeyValuePair<string,object>> Members
		/// <summary>
		/// Caches the result of Utilities.IsLockedByTemplate on the first IsReadOnly read; null
		/// means it has not been computed yet, and the value is never recomputed after that.
		/// </summary>
		private bool? m_isLocked;
		public void Add(KeyValuePair<string, object> item)
		{
			((ICollection<KeyValuePair<string, object>>)m_d).Add(item);
		}

		public void Clear()
		{
			m_d.Clear();
		}

		public bool Contains(KeyValuePair<string, object> item)
		{
			return ((ICollection<KeyValuePair<string, object>>)m_d).Contains(item);
		}

		public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
		{
			((ICollection<KeyValuePair<string, object>>)m_d).CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get { return m_d.Count; }
		}

		public bool IsReadOnly
		{
			get 
			{ 
				if (!m_isLocked.HasValue)
				{
					m_isLocked = Utilities.IsLockedByTemplate(this);
				}
				return m_isLocked.Value; 
			}
		}

		public bool Remove(KeyValuePair<string, object> item)
		{
			return ((ICollection<KeyValuePair<string, object>>)m_d).Remove(item);
		}

		#endregion
		
		#region IEnumerable<KeyValuePair<string,object>> Members

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			return m_d.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_d.GetEnumerator();
		}

		#endregion
		
		#region IDictionary Members
		public void Add(object key, object value)
		{
			((IDictionary)m_d).Add(key, value);
		}

		public bool Contains(object key)
		{
			return ((IDictionary)m_d).Contains(key);
		}

		IDictionaryEnumerator IDictionary.GetEnumerator()
		{
			return ((IDictionary)m_d).GetEnumerator();
		}

		public bool IsFixedSize
		{
			get { return ((IDictionary)m_d).IsFixedSize; }
		}

		ICollection IDictionary.Keys
		{
			get { return ((IDictionary)m_d).Keys; }
		}

		public void Remove(object key)
		{
			((IDictionary)m_d).Remove(key);
		}

		ICollection IDictionary.Values
		{
			get { return ((IDictionary)m_d).Values; }
		}

		/// <summary>
		/// Writes through this non-generic indexer skip OnChanged, so they raise no Changed event.
		/// </summary>
		public object this[object key]
		{
			get
			{
				return ((IDictionary)m_d)[key];
			}
			set
			{
				((IDictionary)m_d)[key] = value;
			}
		}
		#endregion

		#region ICollection Members

		public void CopyTo(Array array, int index)
		{
			((ICollection)m_d).CopyTo(array, index);
		}

		public bool IsSynchronized
		{
			get { return ((ICollection)m_d).IsSynchronized; }
		}

		public object SyncRoot
		{
			get { return ((ICollection)m_d).SyncRoot; }
		}

		#endregion
		
		public event ObjectBagChangedHandler Changed;			
		
		/// <summary>
		/// Handlers receive the bag as sender and an ObjectBagEventArgs built from the bag name,
		/// the key and the value.
		/// </summary>
		private void OnChanged(string name, string child, object value)
		{
			if (m_disableEvents) return;
					
			if (Changed != null) Changed(this, new ObjectBagEventArgs(name, child, value));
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

		#region IAnnotatedObject Members

		public ObjectAnnotations Annotations
		{
			get { return m_annotations; }
		}

		#endregion
	}
}
