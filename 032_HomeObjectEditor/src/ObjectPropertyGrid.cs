using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using Pridaren.Editors.Commands;
using Pridaren.Dom.Editors;
using Pridaren.Dom;

using Belravel.Atf;
using Belravel.Atf.Applications;

using Home.Object;
using Home.Editors.Viewer;
using Home.ObjectEditor.Commands;
using Home.ObjectEditor.PropertyEditing;


namespace Home.ObjectEditor
{
	/// <summary>
	/// Property grid for editing the data of objects
	/// </summary>
	public class ObjectPropertyGrid : PropertyGrid
	{
		/// <summary>
		/// Select methods call ClearSelection first, so normally only one of these lists holds
		/// items. PropertyValueChanged reads them in a fixed order and uses the first non-empty
		/// one.
		/// </summary>
		private List<ObjectComponent> m_selectedComponents = new List<ObjectComponent>();
		private List<ObjectResource> m_selectedResources = new List<ObjectResource>();
		private List<ObjectList> m_selectedLists = new List<ObjectList>();
		private List<ObjectBag> m_selectedBags = new List<ObjectBag>();
		private List<ObjectLocalisedItem> m_selectedLocalisedItems = new List<ObjectLocalisedItem>();
		private List<ObjectMetadata> m_selectedMetadata = new List<ObjectMetadata>();
		private List<IParentable> m_copiedObjects = new List<IParentable>();
		private GridItem m_copiedGridItem = null;
		private object m_copiedGridItemValue = null;
		private bool m_highlighted = false;
		private GridItem m_selectedGridItem = null;
		private object m_selectedGridItemValue = null;
		private List<object> m_selectedGridItemValues = new List<object>();

		/// <summary>
		/// Constructor
		/// </summary>
		public ObjectPropertyGrid()
		{
			PropertyValueChanged += ObjectPropertyGrid_PropertyValueChanged;
			SelectedGridItemChanged += ObjectPropertyGrid_SelectedGridItemChanged;
			// Mono's grid selects the first row of new objects without raising SelectedGridItemChanged
			SelectedObjectsChanged += delegate
			{
				if (SelectedObjects.Length > 0 && SelectedGridItem != m_selectedGridItem)
				{
					ObjectPropertyGrid_SelectedGridItemChanged(this, new SelectedGridItemChangedEventArgs(m_selectedGridItem, SelectedGridItem));
				}
			};

			ToolbarVisible = true;
			HelpVisible = true;

			if (ApplicationLocalisation.Instance != null)
			{
				Text = ApplicationLocalisation.Instance.GetPhrase("PropertyGridTitle");
			}
		}
		
		private void ObjectPropertyGrid_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
		{
			// Mono's grid raises PropertyValueChanged with the new value as OldValue, so the row's
			// value is kept here, when the row is selected.
			m_selectedGridItem = e.NewSelection;
			m_selectedGridItemValue = e.NewSelection != null ? e.NewSelection.Value : null;
			// With several objects selected the row shows one value for all, so each object's own
			// value of the row is kept too, for undo.
			m_selectedGridItemValues.Clear();
			foreach (object selected in SelectedObjects)
			{
				PropertyDescriptor pd = e.NewSelection != null && e.NewSelection.PropertyDescriptor != null ? TypeDescriptor.GetProperties(selected)[e.NewSelection.PropertyDescriptor.Name] : null;
				if (pd != null)
				{
					m_selectedGridItemValues.Add(pd.GetValue(selected));
				}
			}

			// Only the first selected object decides the viewer. A local resource shows its file,
			// a resource of another kind leaves the viewer untouched, and anything else clears it.
			ResourcePropertyGridAdapter r = SelectedObjects.Length > 0 ? SelectedObjects[0] as ResourcePropertyGridAdapter : null;
			if (r != null)
			{
				ObjectLocalResource olr = r.Resource as ObjectLocalResource;
				if (olr != null)
				{
					string filename = olr.FullFilePath;
					Viewer v = ObjectEditorControlHost.GetControl<Viewer>();
					v.SetView(filename);
				}
			}
			else
			{
				Viewer v = ObjectEditorControlHost.GetControl<Viewer>();
				v.RemoveContent();
			}
		}

		/// <summary>
		/// Always throws, which aborts the edit in progress. An empty value is shown as "" in the
		/// message.
		/// </summary>
		private void ChangePropertyValueError(string newPropertyValue)
		{
			if (newPropertyValue.Equals(String.Empty))
			{
				throw new InvalidOperationException(String.Format("Invalid value for field: \"\""));
			}

			throw new InvalidOperationException(String.Format("Invalid value for field: {0}", newPropertyValue));
		}

		private void DoChangePropertyValue(ObjectComponent component, string propertyLabel, object newProperty)
		{
			component.SetValue(propertyLabel, newProperty, true);
		}

		private void DoChangePropertyValue(ObjectResource resource, string propertyLabel, object newProperty)
		{
			// Labels match case-insensitively, and an unknown label is ignored without error. A
			// value of the wrong type throws through ChangePropertyValueError. "file" requires an
			// ObjectLocalResource.
			string propertyLowerCase = propertyLabel.ToLower();

			// ObjectResource properties
			if (propertyLowerCase.Equals("deferredloading"))
			{
				if (newProperty is bool)
				{
					resource.DeferredLoading = (bool)newProperty;
				}
				else
				{
					ChangePropertyValueError(newProperty.ToString());
				}
			}
			else if (propertyLowerCase.Equals("file"))
			{
				if (newProperty is string)
				{
					((ObjectLocalResource)resource).File = (string)newProperty;
				}
				else
				{
					ChangePropertyValueError(newProperty.ToString());
				}
			}
			else if (propertyLowerCase.Equals("name"))
			{
				if (newProperty is string)
				{
					resource.Name = (string)newProperty;
				}
				else
				{
					ChangePropertyValueError(newProperty.ToString());
				}
			}
			else if (propertyLowerCase.Equals("type"))
			{
				if (newProperty is string)
				{
					resource.Type = (string)newProperty;
				}
				else
				{
					ChangePropertyValueError(newProperty.ToString());
				}
			}
			else if (propertyLowerCase.Equals("protected"))
			{
				if (newProperty is bool)
				{
					resource.Protected = (bool)newProperty;
				}
				else
				{
					ChangePropertyValueError(newProperty.ToString());
				}
			}
			else if (propertyLowerCase.Equals("memory"))
			{
				if (newProperty is ObjectResource.MemoryPool)
				{
					resource.Memory = (ObjectResource.MemoryPool)newProperty;
				}
				else
				{
					ChangePropertyValueError(newProperty.ToString());
				}
			}
		}

		private void DoChangePropertyValue(ObjectLocalisedItem localised, string propertyLabel, object newProperty)
		{
			// "ref" renames the reference and rejects an empty string. Every other label is taken
			// as the key of a phrase.
			if (newProperty is string)
			{
				if (propertyLabel.ToLower() == "ref")
				{
					string newString = (string)newProperty;

					if (newString != String.Empty)
					{
						localised.SetReference(localised.Reference, (string)newProperty);
					}
					else
					{
						ChangePropertyValueError(String.Empty);
					}
				}
				else
				{
					localised.SetLocalisedPhrase(propertyLabel, (string)newProperty);
				}
			}
			else
			{
				ChangePropertyValueError(newProperty.ToString());
			}
		}

		private void DoChangePropertyValue(ObjectMetadata metadata, string propertyLabel, object newProperty)
		{
			if (newProperty is string)
			{
				// A label containing " : " is a composite key built in SelectItem/SelectItems,
				// such as "rating : region : eu", which becomes SetData("rating", value, "region",
				// "eu"). The length limit comes from the annotation of the first part, so a limit
				// of 64 rejects a 65-character value.
				if (propertyLabel.Contains(" : "))
				{
					string[] split = propertyLabel.Split(new string[] {" : "}, StringSplitOptions.RemoveEmptyEntries);
					
					// Assumes the first selected object is an ObjectDictionaryPropertyGridAdaptor.
					ObjectDictionaryPropertyGridAdaptor metadataAdaptor = SelectedObjects[0] as ObjectDictionaryPropertyGridAdaptor;					
					int? maxAttributeValueLength = metadataAdaptor.GetAnnotationMaxLength(split[0]);
					if (maxAttributeValueLength != null)
					{
						int newStringValueLength = (newProperty as string).Length;
						if (newStringValueLength > maxAttributeValueLength && maxAttributeValueLength != null)
						{
							ChangePropertyValueError("Length is too long.");
						}
					}

					metadata.SetData(split[0], newProperty.ToString(), split[1], split[2]);
				}
				else
				{
					metadata.SetData(propertyLabel, newProperty.ToString());
				}
			}
			else
			{
				ChangePropertyValueError(newProperty.ToString());
			}
		}

		private void DoChangePropertyValue(ObjectBag bag, string propertyLabel, object newProperty)
		{
			// Bags accept any value, with no type check.
			bag[propertyLabel] = newProperty;
		}

		internal void ChangePropertyValue(IParentable selected, string propertyLabel, object newProperty)
		{
			// Dispatch is by runtime type, and an ObjectList changes nothing here. Refresh runs in
			// every case.
			if (selected is ObjectComponent)
			{
				ObjectComponent c = (ObjectComponent)selected;

				DoChangePropertyValue(c, propertyLabel, newProperty);
			}
			else if (selected is ObjectResource)
			{
				ObjectResource r = (ObjectResource)selected;

				DoChangePropertyValue(r, propertyLabel, newProperty);
			}
			else if (selected is ObjectLocalisedItem)
			{
				ObjectLocalisedItem l = (ObjectLocalisedItem)selected;

				DoChangePropertyValue(l, propertyLabel, newProperty);
			}
			else if (selected is ObjectMetadata)
			{
				ObjectMetadata m = (ObjectMetadata)selected;

				DoChangePropertyValue(m, propertyLabel, newProperty);
			}
			else if (selected is ObjectBag)
			{
				ObjectBag b = (ObjectBag)selected;

				DoChangePropertyValue(b, propertyLabel, newProperty);
			}

			Refresh();
		}

		private void ObjectPropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			List<IParentable> changedItems = new List<IParentable>();

			// Builds one undoable EditProperty covering every item of the active selection kind.
			object newValue = e.ChangedItem.Value;
			object oldValue = e.ChangedItem == m_selectedGridItem ? m_selectedGridItemValue : e.OldValue;

			if (m_selectedComponents.Count > 0)
			{
				changedItems.AddRange(m_selectedComponents.ToArray());

				// With several components and a list value, the first component's list becomes the
				// new value and no single old value is passed.
				if (changedItems.Count > 1)
				{
					object firstValue = m_selectedComponents[0].GetData(e.ChangedItem.Label);

					if (firstValue is ArrayList)
					{
						newValue = firstValue;
						oldValue = null;
					}
				}
			}
			else if (m_selectedResources.Count > 0)
			{
				changedItems.AddRange(m_selectedResources.ToArray());
			}
			else if (m_selectedLocalisedItems.Count > 0)
			{
				changedItems.AddRange(m_selectedLocalisedItems.ToArray());
			}
			else if (m_selectedLists.Count > 0)
			{
				changedItems.AddRange(m_selectedLists.ToArray());
			}
			else if (m_selectedBags.Count > 0)
			{
				changedItems.AddRange(m_selectedBags.ToArray());

				if (changedItems.Count > 1)
				{
					object firstValue = m_selectedBags[0][e.ChangedItem.Label];

					if (firstValue is System.Collections.ArrayList)
					{
						newValue = firstValue;
						oldValue = null;
					}
				}
			}
			else if (m_selectedMetadata.Count > 0)
			{
				changedItems.AddRange(m_selectedMetadata.ToArray());
			}

			// The command receives the descriptor Name, not the display Label; the Label is used
			// only to read the first value above.
			EditProperty cmd = new EditProperty(changedItems, e.ChangedItem.PropertyDescriptor.Name, oldValue, newValue,
				e.ChangedItem == m_selectedGridItem && changedItems.Count > 1 && m_selectedGridItemValues.Count == changedItems.Count ? new List<object>(m_selectedGridItemValues) : null);

			// The command runs once straight away and goes on the undo queue only if it succeeded.
			// The editor refreshes either way, so the grid shows the data as it actually stands.
			cmd.Do();
			ObjectEditorApplication.Editor.Refresh();

			if (cmd.Success)
			{
				ObjectEditorApplication.Editor.Context.CommandQueue.Add(cmd);
			}
			if (e.ChangedItem == m_selectedGridItem)
			{
				m_selectedGridItemValue = e.ChangedItem.Value;
				m_selectedGridItemValues = m_selectedGridItemValues.ConvertAll(v => e.ChangedItem.Value);
			}
		}

		/// <summary>
		/// Gets the selected components
		/// </summary>
		public List<ObjectComponent> SelectedComponents
		{
			get
			{
				return m_selectedComponents;
			}
		}

		/// <summary>
		/// Gets the selected resources
		/// </summary>
		public List<ObjectResource> SelectedResources
		{
			get
			{
				return m_selectedResources;
			}
		}

		/// <summary>
		/// Gets the selected list
		/// </summary>
		public List<ObjectList> SelectedLists
		{
			get
			{
				return m_selectedLists;
			}
		}

		/// <summary>
		/// Gets the selected bag
		/// </summary>
		public List<ObjectBag> SelectedBags
		{
			get
			{
				return m_selectedBags;
			}
		}

		/// <summary>
		/// Gets the selected localised text
		/// </summary>
		public List<ObjectLocalisedItem> SelectedLocalisedItems
		{
			get
			{
				return m_selectedLocalisedItems;
			}
		}

		/// <summary>
		/// Gets the selected metadata
		/// </summary>
		public List<ObjectMetadata> SelectedMetadata
		{
			get
			{
				return m_selectedMetadata;
			}
		}

		/// <summary>
		/// Gets or sets the copied objects
		/// </summary>
		public List<IParentable> CopiedObjects
		{
			get
			{
				return m_copiedObjects;
			}
			set
			{
				m_copiedObjects = value;
			}
		}

		/// <summary>
		/// Gets or sets the copied grid item
		/// </summary>
		public GridItem CopiedGridItem
		{
			get
			{
				return m_copiedGridItem;
			}
			set
			{
				m_copiedGridItem = value;
			}
		}

		/// <summary>
		/// Gets or sets the value of the value on the copied grid item
		/// </summary>
		public object CopiedGridItemValue
		{
			get
			{
				return m_copiedGridItemValue;
			}
			set
			{
				m_copiedGridItemValue = value;
			}
		}

		/// <summary>
		/// Gets if the selected object is highlighted
		/// </summary>
		public bool Highlighted
		{
			get
			{
				return m_highlighted;
			}
		}

		/// <summary>
		/// Selects the given list of components
		/// </summary>
		/// <param name="components">List of components to select</param>
		public void SelectItems(List<ObjectComponent> components)
		{
			// ClearSelection empties the previously held list, which is the grid's own copy.
			ClearSelection();

			object[] selectedComponents = new object[components.Count];

			for (int i = 0; i < components.Count; ++i)
			{
				ObjectComponent component = components[i];

				selectedComponents[i] = new ObjectDictionaryPropertyGridAdaptor(component.GetData(), component.Annotations, component.Type);
			}

			SelectedObjects = selectedComponents;
			// The grid holds its own copy, so a later ClearSelection or single SelectItem leaves
			// the caller's list as it is.
			m_selectedComponents = new List<ObjectComponent>(components);
		}

		private System.Windows.Forms.ToolTip toolTip1;
		/// <summary>
		/// Adds a component to the propertygrid
		/// </summary>
		/// <param name="c">Component in question</param>
		public void SelectItem(ObjectComponent c)
		{
			ClearSelection();

			// need to convert it into something the property grid can use 
			// i.e. a CustomTypeDescriptor (or the Dictionary will be ignored)
			ObjectDictionaryPropertyGridAdaptor selectedComponent = new ObjectDictionaryPropertyGridAdaptor(c.GetData(), c.Annotations, c.Type);
			SelectedObject = selectedComponent;
			m_selectedComponents.Clear();
			m_selectedComponents.Add(c);

			if (toolTip1 == null)
			{
				toolTip1 = new ToolTip();
			}
			toolTip1.SetToolTip(this, "sdfsdfsdfsd");
		}

		/// <summary>
		/// Selects given resources
		/// </summary>
		/// <param name="resources">List of resources to select</param>
		public void SelectItems(List<ObjectResource> resources)
		{
			ClearSelection();

			object[] selectedResources = new object[resources.Count];

			for (int i = 0; i < resources.Count; ++i)
			{
				ObjectResource resource = resources[i];

				selectedResources[i] = new ResourcePropertyGridAdapter(resource);
			}

			SelectedObjects = selectedResources;
			m_selectedResources = new List<ObjectResource>(resources);
		}

		/// <summary>
		/// Selects the given resource
		/// </summary>
		/// <param name="r">Resource to select</param>
		public void SelectItem(ObjectResource r)
		{
			ClearSelection();
			ResourcePropertyGridAdapter newResource = new ResourcePropertyGridAdapter(r);
			SelectedObject = newResource;
			m_selectedResources.Clear();
			m_selectedResources.Add(r);
		}

		/// <summary>
		/// Selects given lists
		/// </summary>
		/// <param name="objectLists">Lists to select</param>
		public void SelectItems(List<ObjectList> objectLists)
		{
			ClearSelection();

			object[] selectedLists = new object[objectLists.Count];

			for (int i = 0; i < objectLists.Count; ++i)
			{
				ObjectList list = objectLists[i];
				// The description key is localised only when it is non-empty. Null or empty is
				// passed through unchanged.
				string localisedDescription = list.Annotations.GetDescription(list.Name, list.ChildName);
				if (!String.IsNullOrEmpty(localisedDescription))
				{
					localisedDescription = ApplicationLocalisation.Instance.GetPhrase(localisedDescription);
				}
				string displayName = list.Annotations.GetDisplayName(list.ChildName);
				selectedLists[i] = new ListPropertyGridAdapter(displayName, localisedDescription, list);
			}

			SelectedObjects = selectedLists;
			m_selectedLists = new List<ObjectList>(objectLists);
		}

		/// <summary>
		/// Selects the given list
		/// </summary>
		/// <param name="l">List to select</param>
		public void SelectItem(ObjectList l)
		{
			ClearSelection();

			string localisedDescription = l.Annotations.GetDescription(l.Name, l.ChildName);
			if (!String.IsNullOrEmpty(localisedDescription))
			{
				localisedDescription = ApplicationLocalisation.Instance.GetPhrase(localisedDescription);
			}
			string displayName = l.Annotations.GetDisplayName(l.ChildName);
			ListPropertyGridAdapter selectedList = new ListPropertyGridAdapter(displayName, localisedDescription, l);
			SelectedObject = selectedList;
			m_selectedLists.Clear();
			m_selectedLists.Add(l);
		}
	
		/// <summary>
		/// Selects given bags
		/// </summary>
		/// <param name="objectBags">List of bags to select</param>
		public void SelectItems(List<ObjectBag> objectBags)
		{
			ClearSelection();

			object[] selectedBags = new object[objectBags.Count];

			for (int i = 0; i < objectBags.Count; ++i)
			{
				ObjectBag b = objectBags[i];

				// need to convert it into something the property grid can use 
				// i.e. a CustomTypeDescriptor (or the Dictionary will be ignored)
				selectedBags[i] = new ObjectDictionaryPropertyGridAdaptor(b, b.Annotations, b.Name);
			}

			SelectedObjects = selectedBags;
			m_selectedBags = new List<ObjectBag>(objectBags);
		}

		/// <summary>
		/// Selects a single bag
		/// </summary>
		/// <param name="b">Bag to select</param>
		public void SelectItem(ObjectBag b)
		{
			ClearSelection();

			IParentable p = b.Parent;

			// Requires an ObjectComponent among the bag's ancestors, compared by exact type. A
			// null Parent reached before one is found throws NullReferenceException.
			while (p.GetType() != typeof(ObjectComponent))
			{
				p = p.Parent;
			}

			ObjectDictionaryPropertyGridAdaptor selectedBag = new ObjectDictionaryPropertyGridAdaptor(b, b.Annotations, b.Name);
			SelectedObject = selectedBag;
			m_selectedBags.Clear();
			m_selectedBags.Add(b);
		}

		/// <summary>
		/// Selects the given localised item
		/// </summary>
		/// <param name="i">Localised item to select</param>
		public void SelectItem(ObjectLocalisedItem i)
		{
			ClearSelection();

			// need to convert it into something the property grid can use 
			// i.e. a CustomTypeDescriptor (or the Dictionary will be ignored)
			DictionaryPropertyGridAdapter selectedItem = new DictionaryPropertyGridAdapter(i.Phrases, true);
			SelectedObject = selectedItem;
			m_selectedLocalisedItems.Clear();
			m_selectedLocalisedItems.Add(i);
		}

		/// <summary>
		/// Selects the given metadata list
		/// </summary>
		/// <param name="metadataList">An array of metadata to select</param>
		public void SelectItems(List<ObjectMetadata> metadataList)
		{
			ClearSelection();

			object[] selectedMetadata = new object[metadataList.Count];
			// the metadata annotation complex type 
			ObjectAnnotations annotations = new ObjectAnnotations(DomSchemaRegistry.GetComplexType(new XmlQualifiedName("catalogueEntryType", "http://home.soltaza.net/schema/objectcatalogue")));

			for (int i = 0; i < metadataList.Count; ++i)
			{
				ObjectMetadata metadata = metadataList[i];

				Dictionary<string, string> displayData = new Dictionary<string, string>();

				foreach (ObjectMetadataItem item in metadata.All)
				{
					if (item is AttributedObjectMetadataItem)
					{
						AttributedObjectMetadataItem omdi = item as AttributedObjectMetadataItem;
						// The composite key lets DoChangePropertyValue recover the name and both
						// attribute parts. Dictionary.Add throws ArgumentException if two items
						// produce the same key.
						displayData.Add(omdi.Name + " : " + omdi.AttributeName + " : " + omdi.AttributeValue, omdi.Value);
					}
					else
					{
						displayData.Add(item.Name, item.Value);
					}
				}

				// The adaptor sees a copy, not the metadata itself, so edits reach the metadata
				// only through PropertyValueChanged and EditProperty.
				ObjectDictionaryPropertyGridAdaptor displayableMetadata = new ObjectDictionaryPropertyGridAdaptor(displayData, annotations, "metadata");

				selectedMetadata[i] = displayableMetadata;
			}
						
			SelectedObjects = selectedMetadata;
			m_selectedMetadata = new List<ObjectMetadata>(metadataList);
		}

		/// <summary>
		/// Selects the given metadata
		/// </summary>
		/// <param name="metadata">Metadata to select</param>
		public void SelectItem(ObjectMetadata metadata)
		{
			ClearSelection();

			// each item has their own parent
			Dictionary<string, string> displayData = new Dictionary<string, string>();

			foreach (ObjectMetadataItem item in metadata.All)
			{
				if (item is AttributedObjectMetadataItem)
				{
					AttributedObjectMetadataItem omdi = item as AttributedObjectMetadataItem;
					displayData.Add(omdi.Name + " : " + omdi.AttributeName + " : " + omdi.AttributeValue, omdi.Value);
				}
				else
				{
					displayData.Add(item.Name, item.Value);
				}
			}

			// the metadata annotation complex type 
			ObjectAnnotations annotations = new ObjectAnnotations(DomSchemaRegistry.GetComplexType(new XmlQualifiedName("catalogueEntryType", "http://home.soltaza.net/schema/objectcatalogue")));
			ObjectDictionaryPropertyGridAdaptor displayableMetadata = new ObjectDictionaryPropertyGridAdaptor(displayData, annotations, "metadata");
						
			SelectedObject = displayableMetadata;
			m_selectedMetadata.Clear();
			m_selectedMetadata.Add(metadata);
		}

		/// <summary>
		/// Clears the selection of data
		/// </summary>
		public void ClearSelection()
		{
			// Setting SelectedObject to null also empties SelectedObjects, so the grid drops every
			// adapter before the lists are cleared.
			SelectedObject = null;

			m_selectedComponents.Clear();
			m_selectedResources.Clear();
			m_selectedLists.Clear();
			m_selectedBags.Clear();
			m_selectedLocalisedItems.Clear();
			m_selectedMetadata.Clear();
		}

		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			this.ResumeLayout(false);
		}
	}
}
