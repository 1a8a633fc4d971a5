using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Home.Object.Templates
{
	/// <summary>
	/// A template, as serialised in the template.contents file of a .template archive
	/// </summary>
	public class Template
	{
		private string m_name;
		private string m_displayName;
		private string m_templateVersion = "1.0";
		private string m_path;
		private string m_resourceFolder = string.Empty;
		private string m_rootCategory;
		private List<TemplateCategory> m_categories = new List<TemplateCategory>();
		private TemplateResourceFile[] m_resourceFiles = new TemplateResourceFile[0];
		private string[] m_thumbnailFiles = new string[0];
		private string[] m_objectFiles = new string[0];
		private List<LockedItem> m_lockedItems = new List<LockedItem>();

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public string DisplayName
		{
			get { return m_displayName; }
			set { m_displayName = value; }
		}

		/// <summary>
		/// Version string of the form "1.2" (read with System.Version)
		/// </summary>
		public string TemplateVersion
		{
			get { return m_templateVersion; }
			set { m_templateVersion = value; }
		}

		/// <summary>
		/// Path of the .template file it was loaded from (not serialised)
		/// </summary>
		[XmlIgnore]
		public string Path
		{
			get { return m_path; }
			set { m_path = value; }
		}

		/// <summary>
		/// Folder name (under the project) the resources of new objects go into
		/// </summary>
		public string ResourceFolder
		{
			get { return m_resourceFolder; }
			set { m_resourceFolder = value; }
		}

		/// <summary>
		/// The label shown for this template at the top level of the wizard
		/// </summary>
		public string RootCategory
		{
			get { return m_rootCategory; }
			set { m_rootCategory = value; }
		}

		[XmlArrayItem("Category")]
		public List<TemplateCategory> Categories
		{
			get { return m_categories; }
			set { m_categories = value; }
		}

		[XmlArrayItem("ResourceFile")]
		public TemplateResourceFile[] ResourceFiles
		{
			get { return m_resourceFiles; }
			set { m_resourceFiles = value; }
		}

		/// <summary>
		/// Paths inside the archive of the thumbnail images
		/// </summary>
		[XmlArrayItem("File")]
		public string[] ThumbnailFiles
		{
			get { return m_thumbnailFiles; }
			set { m_thumbnailFiles = value; }
		}

		/// <summary>
		/// Paths inside the archive of the object files (object.xml, resources.xml ...)
		/// </summary>
		[XmlArrayItem("File")]
		public string[] ObjectFiles
		{
			get { return m_objectFiles; }
			set { m_objectFiles = value; }
		}

		[XmlArrayItem("LockedItem")]
		public List<LockedItem> LockedItems
		{
			get { return m_lockedItems; }
			set { m_lockedItems = value; }
		}

		/// <summary>
		/// Is the template listed under the given category
		/// </summary>
		public bool HasCategory(string category)
		{
			return FindCategory(category) != null;
		}

		/// <summary>
		/// The label of this template inside the given category, or null
		/// </summary>
		public string GetSubCategory(string category)
		{
			TemplateCategory found = FindCategory(category);
			return found == null ? null : found.SubCategory;
		}

		public bool HasLockedItems()
		{
			return m_lockedItems.Count > 0;
		}

		public bool IsItemLocked(LockedItem.ItemType type, string itemName)
		{
			return GetLockedItem(type, itemName) != null;
		}

		/// <summary>
		/// Is the named property of the given item listed as locked
		/// </summary>
		public bool IsPropertyLocked(LockedItem.ItemType type, string itemName, string property)
		{
			LockedItem item = GetLockedItem(type, itemName);
			return item != null && item.Properties.Contains(property);
		}

		public LockedItem GetLockedItem(LockedItem.ItemType type, string itemName)
		{
			foreach (LockedItem item in m_lockedItems)
			{
				if (item.Type == type && item.ItemName == itemName)
				{
					return item;
				}
			}
			return null;
		}

		private TemplateCategory FindCategory(string category)
		{
			foreach (TemplateCategory c in m_categories)
			{
				if (c.Name == category)
				{
					return c;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// A wizard category a template appears in, with its label there
	/// </summary>
	public class TemplateCategory
	{
		private string m_name;
		private string m_subCategory;

		[XmlAttribute]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		[XmlAttribute]
		public string SubCategory
		{
			get { return m_subCategory; }
			set { m_subCategory = value; }
		}
	}

	/// <summary>
	/// A resource file held in a template archive, with the files made from it
	/// </summary>
	public class TemplateResourceFile
	{
		private string m_name;
		private string m_path;
		private string m_destination = string.Empty;
		private List<TemplateResourceFile> m_children = new List<TemplateResourceFile>();

		/// <summary>
		/// The resource name in the object (e.g. "model")
		/// </summary>
		[XmlAttribute]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// Path inside the archive
		/// </summary>
		[XmlAttribute]
		public string Path
		{
			get { return m_path; }
			set { m_path = value; }
		}

		/// <summary>
		/// Folder relative to the project root it is copied to; may hold the [OBJECT_NAME] macro
		/// </summary>
		[XmlAttribute]
		public string Destination
		{
			get { return m_destination; }
			set { m_destination = value; }
		}

		[XmlArrayItem("ResourceFile")]
		public List<TemplateResourceFile> Children
		{
			get { return m_children; }
			set { m_children = value; }
		}
	}

	/// <summary>
	/// An item of objects made from a template that the user may not change
	/// </summary>
	public class LockedItem
	{
		public enum ItemType { Null, Resource, Component, MetaDataTag, ResourceItem }

		private ItemType m_type = ItemType.Null;
		private string m_itemName;
		private UInt32 m_hash;
		private bool m_hasHash;
		private List<string> m_properties = new List<string>();

		[XmlAttribute]
		public ItemType Type
		{
			get { return m_type; }
			set { m_type = value; }
		}

		[XmlAttribute]
		public string ItemName
		{
			get { return m_itemName; }
			set { m_itemName = value; }
		}

		/// <summary>
		/// The resource id objects made from the template take
		/// </summary>
		[XmlAttribute]
		public UInt32 Hash
		{
			get { return m_hash; }
			set { m_hash = value; m_hasHash = true; }
		}

		[XmlIgnore]
		public bool HasHash
		{
			get { return m_hasHash; }
		}

		/// <summary>
		/// Writes Hash only when one was set
		/// </summary>
		[XmlIgnore]
		public bool HashSpecified
		{
			get { return m_hasHash; }
			set { m_hasHash = value; }
		}

		/// <summary>
		/// The locked properties of the item
		/// </summary>
		[XmlArrayItem("Property")]
		public List<string> Properties
		{
			get { return m_properties; }
			set { m_properties = value; }
		}
	}
}
