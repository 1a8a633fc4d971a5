using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using Pridaren.Dom;
using Pridaren.Dom.Internal;

namespace Home.Object
{
	/// <summary>
	/// Contains object metadata
	/// </summary>
	public class ObjectMetadata : IParentable, IObjectData
	{
		#region Public Routines

		/// <summary>
		/// Available territories for localized metadata
		/// </summary>
		public static string[] Territories
		{
			get
			{
				// A new array is built on every call, so callers may modify the result without
				// affecting later reads.
				return new string[]{"SCEE", "PRIDAREN", "SCEJ", "BELRAVELAsia"};
			}
		}

		/// <summary>
		///  Factory to create ObjectMetaDataItems with or without attribute, so we don't have duplicate the code
		/// </summary>
		internal static ObjectMetadataItem CreateMetaDataItem(string name, string value, string attributeName, string attributeValue)
		{
			// A null attributeName selects a plain item; attributeValue is then ignored entirely.
			ObjectMetadataItem item = null;
			if (attributeName == null)
			{
				item = new ObjectMetadataItem();
				item.Name = name;
				item.Value = value;
			}
			else
			{
				// AttributeValue must be set before Name and Value, because the attributed Value
				// setter keys its dictionary by AttributeValue and throws while it is null.
				AttributedObjectMetadataItem attributeItem = new AttributedObjectMetadataItem();
				attributeItem.AttributeName = attributeName;
				attributeItem.AttributeValue = attributeValue;
				attributeItem.Name = name;
				attributeItem.Value = value;
				item = attributeItem;
			}
			return item;
		}
		#endregion

		#region Interface

		/// <summary>
		/// Returns the DOM collection
		/// </summary>
		public DomCollection Collection
		{
			set
			{
				m_collection = value;
			}
			get
			{
				return m_collection;
			}
		}


		/// <summary>
		/// Returns the data for the specified name
		/// </summary>
		/// <param name="name">Name to get the data for</param>
		/// <returns>value for the selected name</returns>
		public string GetData(string name)
		{
			// Linear scan returning the first plain or attributed item with this name, so a
			// localized item can answer a plain lookup.
			foreach (ObjectMetadataItem item in m_metadata)
			{
				if (item.Name == name)
					return item.Value;
			}

			return null;
		}

		/// <summary>
		/// Returns the data for the specified name, attributename and attributevalue 
		/// (non matching names and attribute values won't return a meta data item
		/// </summary>
		/// <param name="name">Name to get the data for</param>
		/// <param name="attributeName">Name of the attribute</param>
		/// <param name="attributeValue">Value of the attribute</param>
		/// <returns>value for the selected name</returns>
		public string GetData(string name, string attributeName, string attributeValue)
		{
			// Only AttributeValue is compared, not attributeName, so a "lang" and a "territory"
			// entry sharing a name and value would match each other.
			foreach (ObjectMetadataItem item in m_metadata)
			{
				AttributedObjectMetadataItem attributeItem = item as AttributedObjectMetadataItem;
				if (item.Name == name && attributeItem != null && 
					attributeItem.AttributeValue == attributeValue)
					return item.Value;
			}

			return null;
		}


		/// <summary>
		/// Returns the first occurence of the data item for the specified name
		/// </summary>
		/// <param name="name">Name to get the data item for</param>
		/// <returns>ObjectMetadataItem for the selected name</returns>
		public ObjectMetadataItem GetItem(string name)
		{
			foreach (ObjectMetadataItem item in m_metadata)
			{
				if (item.Name == name)
					return item;
			}

			return null;
		}

		/// <summary>
		/// Returns all data items for the specified name
		/// </summary>
		/// <param name="name">Name to get the data item for</param>
		/// <returns>IEnumerable of ObjectMetadataItem for the selected name</returns>
		public IEnumerable<ObjectMetadataItem> GetItems(string name)
		{
			// Always returns a list, empty rather than null when nothing matches.
			List<ObjectMetadataItem> items = new List<ObjectMetadataItem>();
			foreach (ObjectMetadataItem item in m_metadata)
			{
				if (item.Name == name)
					items.Add(item);
			}

			return items;
		}

		/// <summary>
		/// Returns the item for the specified name, attributeName and attributevalue
		/// </summary>
		/// <param name="name">Name to get the data item for</param>
		/// <param name="attributeName">Name of the attribute</param>
		/// <param name="attributeValue">Value of the attribute</param>
		/// <returns>ObjectMetadataItem for the selected name</returns>
		public ObjectMetadataItem GetItem(string name, string attributeName, string attributeValue)
		{
			foreach (ObjectMetadataItem item in m_metadata)
			{
				AttributedObjectMetadataItem attributeItem = item as AttributedObjectMetadataItem;
				// Unlike the three-argument GetData, this overload also requires the attribute
				// name to match.
				if (item.Name == name && attributeItem != null &&
					attributeItem.AttributeName == attributeName &&
					attributeItem.AttributeValue == attributeValue)
					return item;
			}

			return null;
		}

		/// <summary>
		/// Sets the data value for the specified name
		/// </summary>
		/// <param name="name">Name to set the data for</param>
		/// <param name="value">Value to be assigned for the specified name</param>
		public void SetData(string name, string value)
		{
			// Throws on a null value; stored values are always trimmed, so "  x " becomes "x".
			string trimmedValue = value.Trim();

			// look through the name/value pairs for the matching name
			foreach (ObjectMetadataItem item in m_metadata)
			{
				// if we find a match then replace the value
				if (item.Name == name)
				{
					// Only the first item with this name is updated, and it may be an attributed
					// item, in which case only the value for its current attribute changes.
					item.Value = trimmedValue;
					OnChanged(name, trimmedValue);
					return;
				}
			}

            // if we haven't find a matching value then add a new name/value pair
            ObjectMetadataItem objectItem = ObjectMetadata.CreateMetaDataItem(name, trimmedValue, null, null);
			m_metadata.Add(objectItem);
			OnChanged(name, trimmedValue);
		}

		/// <summary>
		/// Sets the data value for the specified name, attributeName and attributValue. An InvalidOperationException
		/// is thrown when a non-attributed metadata item with the same name is found.
		/// </summary>
		/// <param name="name">Name to set the data for</param>
		/// <param name="value">Value to be assigned for the specified name</param>
		/// <param name="attributeName">Name of the attribute</param>
		/// <param name="attributeValue">Value of the attribute</param>
		public void SetData(string name, string value, string attributeName, string attributeValue)
		{
			// Throws on a null value, as the two-argument overload does.
			string trimmedValue = value.Trim();

			// look through the name/value pairs for the matching name
			foreach (ObjectMetadataItem item in m_metadata)
			{
				AttributedObjectMetadataItem attributeItem = item as AttributedObjectMetadataItem;
				// if we find a match then replace the value
				if (item.Name == name)
				{
					// The first same-named plain item aborts the whole call, even if a matching
					// attributed item comes later in the list.
					if (attributeItem == null)
					{
						throw new InvalidOperationException("Not localised metadata");
					}
					else if (attributeItem.AttributeValue == attributeValue)
					{
						// Matching ignores attribute name, so this can relabel an existing item
						// from "lang" to "territory" when their values coincide.
						attributeItem.AttributeName = attributeName;
						attributeItem.AttributeValue = attributeValue;
						attributeItem.Value = trimmedValue;
						OnChanged(name, trimmedValue, attributeName, attributeValue);
						return;
					}
				}
			}

			// if we haven't find a matching value then add a new name/value pair
			ObjectMetadataItem objectItem = ObjectMetadata.CreateMetaDataItem(name, trimmedValue, attributeName, attributeValue);
			m_metadata.Add(objectItem);
			OnChanged(name, trimmedValue, attributeName, attributeValue);
		}

        /// <summary>
        /// Removes a metadata name/value pair
        /// </summary>
        /// <param name="item">Object Metadata Name/Value pair to remove</param>
        public void RemoveData(ObjectMetadataItem item)
        {
            if (item == null)
                return;

            // The Changed event fires even when the item was not in the list.
            m_metadata.Remove(item);

            OnChanged(item.Name);
        }

		/// <summary>
		/// Writes all data to disk
		/// </summary>
		/// <param name="rep">Repository to write too</param>
		public void Write(DomRepository rep)
		{
			// Only the DOM collection is written; changes made through SetData alone that are not
			// mirrored into the collection are not persisted.
			rep.WriteCollection(m_collection);
		}

		#endregion

		#region private Methods

		/// <summary>
		/// Parses and validates the metadata and adds missing items
		/// </summary>
		/// <param name="objectDef">Objectdef the metadata belongs to</param>
		private void Load(ObjectDef objectDef)
		{
			if (m_collection == null)
				return;

			// The metadata set interface must be created before children are read.
			m_collection.RootDomObject.CreateInterface<Dom.DomMetadataSet>();

			IList<DomObject> metadata = m_collection.RootDomObject.GetChildren("metadata");
			foreach (DomObject data in metadata)
			{
				// Missing attributes are expected to yield a value whose ToString is empty, which
				// the checks below test against.
				string metatype = data.GetAttribute("type").ToString();
				string lang = data.GetAttribute("lang").ToString();
				string territory = data.GetAttribute("territory").ToString();
				string val = data.Value.ToString();

				// Language takes precedence: an element with both lang and territory is stored
				// under lang only.
				if (lang != "")
				{
					SetData(metatype, val, "lang", lang);
                }
				else if (territory != "")
				{
					SetData(metatype, val, "territory", territory);
				}
				else
				{
					SetData(metatype, val);
				}
			}

			// Second pass: every schema child with MinOccurs other than zero gets an empty entry
			// for each language, each territory, or once, so required metadata always exists after
			// loading.
			foreach (DomMetaElement item in Dom.DomCatalogueEntry.Type.Children)
			{
				if (item.Type.GetAttribute("lang") != null)
				{
					string[] supportedLanguagesArray = ObjectManager.SupportedLanguages;
					foreach (string lang in supportedLanguagesArray)
					{
						if (item.MinOccurs != 0 && GetData(item.Name, "lang", lang) == null)
						{
							// The DOM child and the in-memory item are added together so the store
							// and the list stay in step.
							DomObject nameData = m_collection.RootDomObject.CreateChild("metadata");
							nameData.Value = "";
							nameData.SetAttribute("type", item.Name);
							nameData.SetAttribute("lang", lang);
							m_collection.RootDomObject.AddChild("metadata", nameData);
							SetData(item.Name, "", "lang", lang);
							// Marks the object dirty because the store now differs from what was
							// read.
							objectDef.SetDirty(false, false, false, true);
						}
					}
				}
				else if (item.Type.GetAttribute("territory") != null)
				{
					foreach (string territory in ObjectMetadata.Territories)
					{
						if (item.MinOccurs != 0 && GetData(item.Name, "territory", territory) == null)
						{
							DomObject nameData = m_collection.RootDomObject.CreateChild("metadata");
							nameData.Value = "";
							nameData.SetAttribute("type", item.Name);
							nameData.SetAttribute("territory", territory);
							m_collection.RootDomObject.AddChild("metadata", nameData);
							SetData(item.Name, "", "territory", territory);
							objectDef.SetDirty(false, false, false, true);
						}
					}
				}
				else
				{
					if (item.MinOccurs != 0 && GetData(item.Name) == null)
					{
						DomObject nameData = m_collection.RootDomObject.CreateChild("metadata");
						nameData.Value = "";
						nameData.SetAttribute("type", item.Name);
						m_collection.RootDomObject.AddChild("metadata", nameData);
						SetData(item.Name, "");
						objectDef.SetDirty(false, false, false, true);
					}
				}
			}

			// Sync specific metadata with components settings
			foreach(ObjectComponent comp in objectDef.Components.Values)
			{
				// Third pass: an annotation missing from metadata is created from the schema
				// default, otherwise the stored metadata value is pushed into the component.
				foreach(string annotation in comp.Annotations.Metadata)
				{
					string metadataValue = this.GetData(annotation);
					if(metadataValue == null)
					{
						// not in metadata, get from annotation
						DomObject nameData = m_collection.RootDomObject.CreateChild("metadata");
						// GetChild is not null-checked, so every annotation name must exist in the
						// catalogue entry schema.
						object type = Dom.DomCatalogueEntry.Type.GetChild(annotation).DefaultValue;
						string valString = string.Empty;
						if(type != null)
						{
							valString = type.ToString();
						}

						nameData.Value = valString;
						nameData.SetAttribute("type", annotation);
						m_collection.RootDomObject.AddChild("metadata", nameData);
						// Unlike the required-entry pass, this addition does not mark the object
						// dirty.
						SetData(annotation, valString);
					}
					else
					{
						// in metadata, update component.
						DuplicateProperty prop = comp.Annotations.GetDuplicateProperty(annotation);
						if(prop != null)
						{
							// The final false argument is passed through to the component
							// unchanged.
							comp.SetValue(prop.Name, metadataValue, false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Event handler which fires when a metadata value is changed
		/// </summary>
		public event MetadataChangedHandler Changed;

		/// <summary>
		/// Event raised when a metadata setting is changed
		/// </summary>
		/// <param name="name">Name of the metadata setting</param>
		private void OnChanged(string name)
		{
			// Handlers are skipped when none are attached; SetData calls made during Load run
			// before Bind can attach the object def.
			if (Changed != null)
				Changed(this, new MetadataChangedEventArgs(name));
		}

		/// <summary>
		/// Event raised when a metadata value is changed
		/// </summary>
		/// <param name="name">Name of the metadata setting</param>
		/// <param name="value">Value of the metadata setting</param>
		private void OnChanged(string name, string value)
		{
			if (Changed != null)
				Changed(this, new MetadataChangedEventArgs(name, value));
		}

		/// <summary>
		/// Event raised when a localized metadata setting is changed
		/// </summary>
		/// <param name="name">Name of the metadata setting</param>
		/// <param name="value">Value of the metadata setting</param>
		/// <param name="lang">language of the metadata setting</param>
		private void OnChanged(string name, string value, string lang)
		{
			if (Changed != null)
				Changed(this, new MetadataChangedEventArgs(name, value, lang));
		}

		/// <summary>
		/// Event raised when a metadata setting is changed
		/// </summary>
		/// <param name="name">Name of the metadata setting</param>
		/// <param name="value">Value of the metadata setting</param>
		/// <param name="attributeName">Name of the attribute belonging to the metadataItem</param>
		/// <param name="attributeValue">Value of the attribute belonging to the metadataItem</param>
		private void OnChanged(string name, string value, string attributeName, string attributeValue)
		{
			if (Changed != null)
				Changed(this, new MetadataChangedEventArgs(name, value, attributeName, attributeValue));
		}

		#endregion

		#region Internal Interface

		/// <summary>
		/// Gets all metadata items
		/// </summary>
		public List<ObjectMetadataItem> All
		{
			get
			{
				// Returns the live list, so callers' changes bypass the Changed event.
				return m_metadata;
			}
			set
			{
				m_metadata = value;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="uri">Uri of the metadata xml</param>
		/// <param name="rep">DomRepository to read the xml xml</param>
		internal ObjectMetadata(Uri uri, DomRepository rep, ObjectDef objectDef)
		{
			// The list must exist before Load, which fills it through SetData.
			m_metadata = new List<ObjectMetadataItem>();

			// only attempt to parse the xml if the file exists
			if (File.Exists(uri.LocalPath))
			{
				// throw an exception if the uri is null
				if (uri == null)
					throw new FileNotFoundException();

				// The null check above runs only after uri.LocalPath has been read, so a null uri
				// fails before it.
				m_collection = rep.ReadCollection(uri);
			}
			else
			{
				// try to get the collection from the DomFolder
				try
				{
					// Failures from the indexer are swallowed; a null collection then falls
					// through to creating a new one.
					m_collection = rep[uri];
				}
				catch { }

				if (m_collection == null)
				{
					// add a new collection to the repository since this doesn't exist. This happens typically for
					// named objectdefs
					System.Xml.XmlQualifiedName type = new System.Xml.XmlQualifiedName("metadataset", "http://home.soltaza.net/schema/object");
					// A new empty collection is registered so that Write can later persist it.
					m_collection = new DomCollection(uri, type);
					rep.Add(m_collection);
				}
			}

            // Load runs before m_parent is set, so Parent is still null while loading.
            Load(objectDef);
            m_parent = objectDef;
		}

        DomCollection m_collection;

		List<ObjectMetadataItem> m_metadata;

		/// <summary>
		/// Delegate for metadata changed events
		/// </summary>
		public delegate void MetadataChangedHandler(object sender, MetadataChangedEventArgs e);

		/// <summary>
		/// Binds the object metadata to an object def
		/// </summary>
		/// <param name="o">ObjectDef to bind to</param>
		internal void Bind(IObjectDef o)
		{
			// Each call adds another subscription; binding twice delivers every change twice.
			Changed += new MetadataChangedHandler(o.MetadataChanged);
		}

		#endregion






        #region IParentable Members

        ObjectDef m_parent;

        [Browsable(false)]
        public IParentable Parent
        {
            get { return m_parent; }
        }

        #endregion

        #region IObjectData Members

        public object ParentObject
        {
            get { return m_parent; }
            // Throws InvalidCastException when the value is not an ObjectDef.
            set { m_parent = (ObjectDef)value; }
        }

        #endregion
    }
}
