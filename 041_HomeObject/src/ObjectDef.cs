/*
 * Keeps one object definition in memory as four XML-backed DOM collections (component data,
 * resources, localised phrases and metadata) plus an ODC, and mirrors their content as component,
 * resource and localised-item wrapper objects bound to this instance. The constructors load each
 * collection from disk or create an empty one, then build the wrappers from the DOM. Later edits
 * reach the DOM in two ways: the Add/Remove methods patch it directly, and the *Changed, *Added
 * and *Removed handlers update the matching node when a wrapper reports a change. Each path sets
 * one dirty flag per file. Write saves only the dirty files, checking them out of source control
 * first, then refreshes the catalogue entry, ODC, editor file and database record. Finding a
 * nested bag or list node depends on the wrapper nesting matching the DOM nesting, with list order
 * matching child order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using Home.BAR;
using Home.Core;
using Home.Object.AgeRating;
using Home.Object.Database;
using Home.Object.Dom;
using Pridaren.Dom;
using Home.Object.ObjectCatalogue;
using Belravel.Atf.Applications;

namespace Home.Object
{
	/// <summary>
	/// Also acts as the root of every component, bag and list parent chain: its Parent is null, so
	/// the upward walks in GetComponentDomObject and ObjectBagChanged stop at this object.
	/// </summary>
	internal class ObjectDef : IObjectDef, IParentable
	{
		/// <summary>
		/// Folder URI of the object; every file URI is resolved against it with new Uri(m_uri,
		/// filename), so it must end in a separator for the file names to land inside the folder
		/// rather than replace its last segment.
		/// </summary>
		protected Uri m_uri; 
		protected Uuid m_uuid;

		/// <summary>
		/// Repository that reads and writes the collections; the collections created by the first
		/// constructor are added to it before use.
		/// </summary>
		protected DomRepository m_repository;

		/// <summary>
		/// DOM of the component data; its root holds one child per component, named after the
		/// component type.
		/// </summary>
		protected DomCollection m_objectCollection;
		/// <summary>
		/// DOM of the resources; its root always has a "local" and an "external" child, which the
		/// add and remove methods look up by name.
		/// </summary>
		protected DomCollection m_resourceCollection;
		protected DomCollection m_localisationCollection;

		/// <summary>
		/// One flag per file. Edits set them, Write saves each flagged file and then clears all
		/// four together. The ODC keeps its own flag on m_odc.
		/// </summary>
		protected bool m_objectFileDirty;
		protected bool m_resourceFileDirty;
		protected bool m_localisationFileDirty;
		protected bool m_metadataFileDirty;

		/// <summary>
		/// Component wrappers keyed by component type, so an object holds at most one component of
		/// each type; AddComponent and LoadComponents both reject a second one.
		/// </summary>
		protected Dictionary<string,ObjectComponent> m_components;
		/// <summary>
		/// Local and external resources are kept apart, but resource names must be unique across
		/// both lists, as the add methods check through GetResource.
		/// </summary>
		protected List<ObjectResource> m_localResources;
		protected List<ObjectResource> m_externalResources;
		protected List<ObjectLocalisedItem> m_localisedItems;
		
		/// <summary>
		/// Owns the metadata collection; this class reaches it only through m_metadata.Collection.
		/// </summary>
		protected ObjectMetadata m_metadata;
		protected Odc m_odc;

		/// <summary>
		/// Constructor - used by the ObjectExplorer
		/// </summary>
		public ObjectDef()
		{
		}

		/// <summary>
		/// Constructor - Create a temporary object
		/// </summary>
		/// <param name="u">ObjectUuid</param>
		public ObjectDef(Uuid u)
		{
			// For each of the object, resource and localisation files, an existing file is read
			// and a null result throws, while a missing file gets a fresh empty collection and a
			// dirty flag, so the first Write creates it.
			m_uuid = u;
			
			// The object folder comes from the manager; the four file URIs below are resolved
			// inside it.
			m_uri = ObjectManager.Instance.CreateObjectUri(u);

			Uri localFileUri		= new Uri(m_uri, ObjectManager.ObjectFilename);
			Uri resourcesFileUri	= new Uri(m_uri, ObjectManager.ResourcesFilename);
			Uri localisationFileUri = new Uri(m_uri, ObjectManager.LocalisationFilename);
			Uri metadataFileUri		= new Uri(m_uri, ObjectManager.MetadataFilename);

			m_repository = new DomRepository();
			
			// The test uses LocalPath, so only file URIs are meaningful here.
			if (File.Exists(localFileUri.LocalPath))
			{
				m_objectCollection = m_repository.ReadCollection(localFileUri);
				if (m_objectCollection == null)
				{
					throw new Exception("Failed to load object component data, check the object.xml file");
				}
			}
			else
			{
				// Root element of a new object file; the localisation and resource collections
				// below use their own root names in the same namespace.
				XmlQualifiedName collectionQualifiedName = new XmlQualifiedName("objectdef", "http://home.soltaza.net/schema/object");
				m_objectCollection = new DomCollection(localFileUri, collectionQualifiedName);
				m_repository.Add(m_objectCollection);

				// Set the versions
				WriteVersions();
				
				// Before this flag, WriteVersions stamps the current version attributes onto the
				// new root, so a newly created file carries them even before Write refreshes them.
				m_objectFileDirty = true;
			}

			if (File.Exists(resourcesFileUri.LocalPath))
			{
				m_resourceCollection = m_repository.ReadCollection(resourcesFileUri);
				if (m_resourceCollection == null)
				{
					throw new Exception("Failed to load resources data, check the resources.xml file");
				}
			}
			else
			{
				XmlQualifiedName collectionQualifiedName = new XmlQualifiedName("resources", "http://home.soltaza.net/schema/object");
				m_resourceCollection = new DomCollection(resourcesFileUri, collectionQualifiedName);
				// A new resource file is given both the local and external containers up front,
				// because AddLocalResource, AddExternalResource and RemoveResource fetch them with
				// GetChild and expect them to exist.
				DomObject localResourcesRoot = m_resourceCollection.RootDomObject.CreateChild("local");
				m_resourceCollection.RootDomObject.AddChild("local", localResourcesRoot);
				DomObject externalResourcesRoot = m_resourceCollection.RootDomObject.CreateChild("external");
				m_resourceCollection.RootDomObject.AddChild("external", externalResourcesRoot);
				m_repository.Add(m_resourceCollection);
				
				m_resourceFileDirty = true;
			}

			if (File.Exists(localisationFileUri.LocalPath))
			{
				m_localisationCollection = m_repository.ReadCollection(localisationFileUri);
				if (m_localisationCollection == null)
				{
					throw new Exception("Failed to load localisation data, check the localisation.xml file");
				}
			}
			else
			{
				XmlQualifiedName collectionQualifiedName = new XmlQualifiedName("LOCALISATION", "http://home.soltaza.net/schema/object");
				m_localisationCollection = new DomCollection(localisationFileUri, collectionQualifiedName);
				m_repository.Add(m_localisationCollection);

				m_localisationFileDirty = true;
			}

			// No collection is made here for metadata; ObjectMetadata builds or reads it from the
			// URI, and the flag only makes sure a missing file gets written.
			if (!File.Exists(metadataFileUri.LocalPath))
			{
				m_metadataFileDirty = true;
			}

			// Load components into objects
			m_components = LoadComponents();
			// The wrappers are built only after all three collections exist, since each loader
			// reads its own collection and may add missing nodes to it.
			m_localResources = LoadLocalResources();
			m_externalResources = LoadExternalResources();
			m_localisedItems = LoadLocalisedItems();
			// Metadata is constructed before the ODC, so m_odc is still null while the wrappers
			// and metadata are being built.
			m_metadata = new ObjectMetadata(metadataFileUri, m_repository, this);
			m_metadata.Bind(this);

			// Load up the ODC
			//if we aren't creating a new object check for existing odc to use.
			m_odc = ObjectManager.LoadOdc(Uuid);
			// When the manager has no ODC for this uuid, a new one is made in the build folder and
			// tagged with the object's uuid string.
			if (m_odc == null)
			{
				m_odc = Odc.Create(ObjectManager.BuildFolder);                
				m_odc.Uuid = m_uuid.ToString();
			}

			// Any newly created object, localisation or metadata file makes the ODC dirty at once;
			// otherwise the ODC is marked dirty only when it reports that its component data no
			// longer matches this object.
			if (m_objectFileDirty || m_localisationFileDirty || m_metadataFileDirty)
			{
				m_odc.Dirty = true;
			}
			else
			{
				if (!m_odc.ComponentDataUpToDate(this))
				{
					m_odc.Dirty = true;
				}
			}
		}
		

		/// <summary>
		/// Constructor - Create Object from an existing Object
		/// </summary>
		internal ObjectDef(Uuid u, ObjectDef o)
		{
			// The collections are not copied: the source's own collection objects are taken over
			// and their Uri is repointed at the new object's files, so the source and the new
			// object then share them.
			m_uuid = u;
			m_uri = ObjectManager.Instance.CreateObjectUri(u);

			m_repository = new DomRepository();

			Uri objectFileUri = new Uri(m_uri, ObjectManager.ObjectFilename);
			Uri resourceFileUri = new Uri(m_uri, ObjectManager.ResourcesFilename);
			Uri localisationFileUri = new Uri(m_uri, ObjectManager.LocalisationFilename);
			Uri metadataFileUri = new Uri(m_uri, ObjectManager.MetadataFilename);

            m_objectCollection = o.ObjectCollection;
            m_objectCollection.Uri = objectFileUri;

			m_resourceCollection = o.ResourceCollection;
			m_resourceCollection.Uri = resourceFileUri;

			m_localisationCollection = o.LocalisationCollection;
			m_localisationCollection.Uri = localisationFileUri;
			
			// Load components into objects
			m_components = LoadComponents();
			// Wrappers are rebuilt from the shared collections, so they are new objects bound to
			// this instance rather than the source's wrappers.
			m_localResources = LoadLocalResources();
			m_externalResources = LoadExternalResources();
			m_localisedItems = LoadLocalisedItems();
			// Metadata is read from the source's metadata file, then its collection is repointed
			// so it is saved under the new object.
			m_metadata = new ObjectMetadata(o.MetadataCollection.Uri, m_repository, this);
			m_metadata.Collection.Uri = metadataFileUri;


			// Load up the ODC
			//if we aren't creating a new object check for existing odc to use.
			m_odc = ObjectManager.GetOdc(Uuid);			
			// Only when no ODC is known for the new uuid is one cloned from the source's ODC and
			// given the new uuid.
			if(m_odc == null)
			{
				m_odc = Odc.Create(o.Odc);
				m_odc.Uuid = u.ToString();
			}

			// Every flag is forced, so the first Write saves all files and the ODC under the new
			// location.
			m_objectFileDirty = m_resourceFileDirty = m_localisationFileDirty = m_metadataFileDirty = m_odc.Dirty = true;
		}

		public ObjectComponent CreateComponent(string type)
		{
			// Builds a detached component whose annotations come from the registered definition's
			// complex type; it is not added to this object until AddComponent or
			// AddExistingComponent is called.
			ComponentDefinition cd = ObjectManager.Instance.GetComponentDefinition(type);
			return new ObjectComponent(this, type, new ObjectAnnotations(cd.ComplexType));
		}

		public Dictionary<string, ObjectComponent> Components
		{
			get 
			{
				return m_components;
			}
		}

		public ObjectComponent GetComponent(string type)
		{
			// Returns null rather than throwing when no component of that type is present.
			if (m_components.ContainsKey(type))
			{
				return m_components[type];
			}
			return null;
		}

		public bool CanRemoveComponent(ObjectComponent com)
		{
			// Check if locked by template?
			if (CreatedFromTemplate())
			{
				// CreatedFromTemplate returned true only because a header exists with a non-empty
				// template value, so the header and its value are present here.
				ObjectComponent header = GetComponent("header");
				object templateValue = header.GetData("template");
				string templateFilename = templateValue.ToString();
				Templates.Template template = Home.Object.Templates.TemplateManager.GetTemplate(templateFilename);
				if (template != null)
				{
					// A component locked by the template cannot be removed even if the schema
					// would allow it; an unknown template skips this check.
					bool bLocked = template.IsItemLocked(Templates.LockedItem.ItemType.Component, com.Type);
					if (bLocked)
					{
						return false;
					}
				}
			}
			
			// Check schema so see if the component is allowed to be removed 
			DomMetaElement dme = DomObjectDef.Type.GetChild(com.Type);
			// Otherwise removal depends only on the schema: a component element with MinOccurs 0
			// is optional, while MinOccurs 1 returns false.
			return dme.MinOccurs == 0;
		}

		public bool CanRemoveResource(ObjectResource resource)
		{
			// Check if locked by template?
			if (CreatedFromTemplate())
			{
				// Same template lookup as CanRemoveComponent, but resources have no schema check:
				// an unlocked resource is always removable.
				ObjectComponent header = GetComponent("header");
				object templateValue = header.GetData("template");
				string templateFilename = templateValue.ToString();
				Templates.Template template = Home.Object.Templates.TemplateManager.GetTemplate(templateFilename);
				if (template != null)
				{
					bool bLocked = template.IsItemLocked(Templates.LockedItem.ItemType.Resource, resource.Name);
					if (bLocked)
					{
						return false;
					}
				}
			}
			
			return true;
		}

		public void AddComponent(ObjectComponent com)
		{
			// A null exclusion list creates a DOM child for every schema child of the component.
			AddComponentWithExclusions(com, null);
		}

		/// <summary>
		/// The duplicate check runs before anything is changed. After that the component is
		/// registered, bound, and given a root-level DOM node named after its type, and the schema
		/// children are then filled in.
		/// </summary>
		public void AddComponentWithExclusions(ObjectComponent com, IList<string> exclusions)
		{
			if (m_components.ContainsKey(com.Type))
			{
				throw new ObjEdMultipleComponentException(com.Type);
			}

			// Add to our hash
			m_components.Add(com.Type, com);

			// Bind self as parent
			com.Bind(this);

			// Add the daddy node
			DomObject addedComponent = m_objectCollection.RootDomObject.CreateChild(com.Type);
			// The component's node is appended to the object root and the schema children are
			// created beneath it in the loop that follows.
			m_objectCollection.RootDomObject.AddChild(com.Type, addedComponent);

			// Create data
			foreach (DomMetaElement child in addedComponent.MetaElement.Type.Children)
			{
				// A schema child is created when the component already holds data for it, when
				// there is no exclusion list, or when the child is not excluded. With exclusions
				// {"a"}, "a" is skipped only if the component has no data for it.
				bool bIncludeThisChild = com.GetData().ContainsKey(((Pridaren.Dom.Internal.DomMetaRef)child).Name);
				if (bIncludeThisChild || exclusions == null || !exclusions.Contains(((Pridaren.Dom.Internal.DomMetaRef)child).Name))
				{
					DomObject childDomObject = addedComponent.CreateChild(child);
					childDomObject.SetAttribute("type", Home.Object.Dom.Types.Utils.GetBaseTypeName(childDomObject.MetaElement.Type));
					addedComponent.AddChild(child, childDomObject);

					// Only children the component has no data for get initial content: nested bags
					// and lists are built empty, and scalars take their schema default.
					if (bIncludeThisChild == false)
					{
						if (childDomObject.MetaElement.Type.BaseType == Home.Object.Dom.Types.ComponentDataTypeBag.Type)
						{
							// Passing the component as parent makes AddObjectBag store the new bag
							// in the component under that name.
							AddObjectBag(((Pridaren.Dom.Internal.DomMetaRef)childDomObject.MetaElement).Name, com);
						}
						else if (childDomObject.MetaElement.Type.BaseType == Home.Object.Dom.Types.ComponentDataTypeList.Type)
						{
							AddObjectList(((Pridaren.Dom.Internal.DomMetaRef)childDomObject.MetaElement).Name, com);
						}
						else if (child.DefaultValue != null)
						{
							//if default values exist then insert them into the ObjectComponent
							com.SetValue(((Pridaren.Dom.Internal.DomMetaRef)child).Name, child.DefaultValue, true);
						}
					}
				}
			}
			
			m_objectFileDirty = true;
			m_odc.Dirty = true;

			// Create default metadata
			foreach (string key in com.Annotations.Metadata)
			{
				// Each metadata key named by the component's annotations is seeded with the
				// catalogue entry's default value, converted to a string.
				DomMetaElement catalogueEntry = Dom.DomCatalogueEntry.Type.GetChild(key);
				object value = catalogueEntry.DefaultValue;
				Metadata.SetData(key, value.ToString());
			}
		}

		/// <summary>
		/// Unlike AddComponentWithExclusions, the DOM is filled from the component's existing
		/// values through CreateComponentChild, including nested lists and bags.
		/// </summary>
		public void AddExistingComponent(ObjectComponent com)
		{
			if (m_components.ContainsKey(com.Type))
			{
				throw new ObjEdMultipleComponentException(com.Type);
			}

			// Add to our hash
			m_components.Add(com.Type, com);

			// Bind self as parent
			com.Bind(this);

			// Add the daddy node
			DomObject addedComponent = m_objectCollection.RootDomObject.CreateChild(com.Type);
			// Each schema child is looked up in the component's data by name; a missing key raises
			// KeyNotFoundException from the dictionary indexer.
			m_objectCollection.RootDomObject.AddChild(com.Type, addedComponent);

			foreach (DomMetaElement child in addedComponent.MetaElement.Type.Children)
			{
				try
				{
					DomObject childDomObject = CreateComponentChild(addedComponent, ((Pridaren.Dom.Internal.DomMetaRef)child).Name, com.GetData()[((Pridaren.Dom.Internal.DomMetaRef)child).Name]);
				    addedComponent.AddChild(child, childDomObject);
				}
				catch (KeyNotFoundException)
				{
					// A missing value is tolerated only for children annotated as
					// excluded-if-missing; any other missing child rethrows.
					if (com.Annotations.ShouldBeExcludedIfMissing(((Pridaren.Dom.Internal.DomMetaRef)child).Name) == false)
					{
						throw;
					}
				}
			}
			m_objectFileDirty = true;
			m_odc.Dirty = true;

			// Create default metadata													
			foreach (string key in com.Annotations.Metadata)
			{
				// Metadata keys are seeded with empty strings here, not with the catalogue
				// defaults used by AddComponentWithExclusions.
				Metadata.SetData(key, "");
			}
		}

		public void RemoveComponent(ObjectComponent com)
		{
			// A component that is not in this object is ignored silently; one that is present but
			// not removable throws before any state changes.
			if (m_components.ContainsValue(com))
			{
				// Ask if we can remove?
				if (CanRemoveComponent(com) == false)
				{
					throw new ObjEdRemoveRequireComponentException(ApplicationLocalisation.Instance.GetPhrase("AttemptToRemoveRequiredComponent"));
				}

				// Remove from hash
				m_components.Remove(com.Type);

				// Remove the daddy node
				DomObject removedComponent = m_objectCollection.RootDomObject.GetChild(com.Type);
				// The DOM node is found by the component type name, matching how AddComponent
				// named it.
				m_objectCollection.RootDomObject.RemoveChild(removedComponent);
				
				m_objectFileDirty = true;
				m_odc.Dirty = true;

                // remove from the odc
                Odc.RemoveData(com);

				//Remove any specified metadata
                foreach (string key in com.Annotations.Metadata)
                {
                    // Each metadata item named by the component's annotations is removed,
                    // mirroring the seeding done when the component was added.
                    Metadata.RemoveData(Metadata.GetItem(key));
                }
			}
		}

		/// <summary>
		/// The bag's schema element is looked up under the parent's DOM node by name, and its
		/// annotations come from that element's type.
		/// </summary>
		public ObjectBag AddObjectBag(string name, IParentable parent)
		{
			DomMetaElement dme = GetComponentDomObject(parent).MetaElement.Type.GetChild(name);
			ObjectBag bag = new ObjectBag(name, parent, new ObjectAnnotations(dme.Type));
			
			// Attachment uses exact runtime types, so a parent of any other type (including a
			// subclass) leaves the bag unattached to a parent container.
			if (parent.GetType() == typeof(ObjectComponent))
			{
				ObjectComponent parentComponent = (ObjectComponent)parent;
				parentComponent.SetValue(name, bag, true);
			}
			else if (parent.GetType() == typeof(ObjectList))
			{
				ObjectList parentList = (ObjectList)parent;
				parentList.Add(bag);
			}
			else if (parent.GetType() == typeof(ObjectBag))
			{
				ObjectBag parentBag = (ObjectBag)parent;
				parentBag.Add(name, bag);
			}

						
			// The bag must already be attached before this lookup, because GetComponentDomObject
			// walks up from the bag through its Parent chain and uses the bag's index in a parent
			// list to pick the right DOM node.
			DomObject bagType = GetComponentDomObject(bag);
			foreach (DomMetaElement elem in bagType.MetaElement.Type.Children)
			{
				DomObject bagTypeChild = bagType.CreateChild(elem);
				bagType.AddChild(elem, bagTypeChild);
				bagTypeChild.SetAttribute("type", Home.Object.Dom.Types.Utils.GetBaseTypeName(bagTypeChild.MetaElement.Type));

				// Nested bags and lists are created recursively with this bag as their parent, so
				// a whole schema subtree is built in one call.
				if (bagTypeChild.MetaElement.Type.BaseType == Home.Object.Dom.Types.ComponentDataTypeBag.Type)
				{
					AddObjectBag(((Pridaren.Dom.Internal.DomMetaRef)bagTypeChild.MetaElement).Name, bag);
				}
				else if (bagTypeChild.MetaElement.Type.BaseType == Home.Object.Dom.Types.ComponentDataTypeList.Type)
				{
					AddObjectList(((Pridaren.Dom.Internal.DomMetaRef)bagTypeChild.MetaElement).Name, bag);
				}
				else if (bag.Annotations.IsSequential(((Pridaren.Dom.Internal.DomMetaRef)elem).Name))
				{
					// A sequential child takes the bag's 1-based position in its list: a bag at
					// index 2 gets 3. A sequential child of a bag outside a list gets no value.
					if (bag.Parent is ObjectList)
					{
						ObjectList list = (ObjectList)bag.Parent;
						int index = list.IndexOf(bag);
						bag.Add(((Pridaren.Dom.Internal.DomMetaRef)elem).Name, index + 1);
					}
				}
				else if (elem.DefaultValue != null)
				{
					bag.Add(((Pridaren.Dom.Internal.DomMetaRef)elem).Name, elem.DefaultValue);
				}
			}

			return bag;
		}

		public ObjectBag AddExistingObjectBag( ObjectBag objectBag, IParentable parent)
		{
			// A fresh bag is built from the schema first, then the source bag's values are copied
			// into it, reusing the nested containers the schema build already made.
			ObjectBag addedBag = AddObjectBag(objectBag.Name, parent);
			if (addedBag != null)
			{
				CopyObjectBag(objectBag, addedBag);
			}
			
			return addedBag;
		}

		public ObjectList AddObjectList(string name, IParentable parent)
		{
			DomMetaElement dme = GetComponentDomObject(parent).MetaElement.Type.GetChild(name);
			// The list's item name is the name of the first child of the list's schema type. No
			// DOM item nodes are created here; items are added later through CreateListItem or the
			// list's own Add.
			ObjectList list = new ObjectList(name, ((Pridaren.Dom.Internal.DomMetaRef)dme.Type.Children[0]).Name, parent, new ObjectAnnotations(dme.Type));
			
			if (parent.GetType() == typeof(ObjectComponent))
			{
				ObjectComponent parentComponent = (ObjectComponent)parent;
				parentComponent.SetValue(name, list, true);
			}
			else if (parent.GetType() == typeof(ObjectList))
			{
				ObjectList parentList = (ObjectList)parent;
				parentList.Add(list);
			}
			else if (parent.GetType() == typeof(ObjectBag))
			{
				ObjectBag parentBag = (ObjectBag)parent;
				parentBag.Add(name, list);
			}
			
			return list;
		}

		public ObjectList AddExistingObjectList(ObjectList list, IParentable parent)
		{
			// As with bags, a schema-built empty list is created and the source items are then
			// appended one by one.
			ObjectList newList = AddObjectList(list.Name, parent);
			if (newList != null)
			{
				CopyObjectLists(list, newList);
			}
			
			return newList;
		}

		public object CreateListItem(ObjectList list)
		{
			DomObject domObject = GetComponentDomObject(list);
			// The first child of the list's schema type describes its items, including the maximum
			// item count.
			DomMetaElement dme = domObject.MetaElement.Type.Children[0];

			// Can we actually add this list item?
			if( domObject.GetChildren(((Pridaren.Dom.Internal.DomMetaRef)dme).Name).Count >= dme.MaxOccurs )
			{
				// Adding fails once the existing item nodes reach MaxOccurs: with MaxOccurs 3 and
				// three item nodes, a fourth throws.
				throw new InvalidOperationException(ApplicationLocalisation.Instance.GetPhrase("Cannot add anymore elements to this list."));
			}

			if (dme.Type.BaseType == Home.Object.Dom.Types.ComponentDataTypeBag.Type)
			{
				return AddObjectBag(((Pridaren.Dom.Internal.DomMetaRef)dme).Name, list);
			}
			else if (dme.Type.BaseType == Home.Object.Dom.Types.ComponentDataTypeList.Type)
			{
				return AddObjectList(((Pridaren.Dom.Internal.DomMetaRef)dme).Name, list);
			}
			else if ((dme).DefaultValue != null)
			{
				// A scalar item is added with its schema default. A scalar item with no default
				// adds nothing and the method returns null.
				list.Add(dme.DefaultValue);
				return dme.DefaultValue;
			}
			return null;
		}
		
		public List<ObjectResource> Resources
		{
			get
			{
				// A new combined list is built on each call, local resources first, so changes to
				// it do not reach the stored lists. The LocalResources and ExternalResources
				// properties below return the stored lists themselves.
				List<ObjectResource> resources = new List<ObjectResource>();
				resources.AddRange(m_localResources);
				resources.AddRange(m_externalResources);
				return resources;
			}
		}

		public List<ObjectResource> LocalResources
		{
			get
			{
				return m_localResources;
			}
		}

		public List<ObjectResource> ExternalResources
		{
			get
			{
				return m_externalResources;
			}
		}

		public List<ObjectResource> GetResources(string type)
		{
			List<ObjectResource> resources = new List<ObjectResource>();
			// Matches the type string exactly and returns an empty list when nothing matches.
			foreach (ObjectResource objRes in Resources)
			{
				if (objRes.Type == type)
				{
					resources.Add(objRes);
				}
			}
			return resources;
		}

		public ObjectResource GetResource(string name)
		{
			// Local resources are searched before external ones and the first name match wins;
			// null means the name is free.
			foreach (ObjectResource objRes in Resources)
			{
				if (objRes.Name == name)
				{
					return objRes;
				}
			}
			return null;
		}

		public ObjectLocalResource CreateLocalResource(string type, string file)
		{
			// The name is the file name, with a counter appended on collision: if "tex.png" is
			// taken, the next is "tex.png_1", then "tex.png_2". The resource is only created here,
			// not added.
			string newResourceName = Path.GetFileName(file);
			string trialResourceName = newResourceName; 
			
			// Search for useable resource root name
			int iIndex = 1;
			while (GetResource(trialResourceName) != null)
			{
				trialResourceName = newResourceName + "_" + iIndex;
				++iIndex;
			}
			
			return new ObjectLocalResource(trialResourceName, type, file, false, this);
		}
		
		public ObjectExternalResource CreateExternalResource(string type, string externalName, Uuid uuid)
		{
			// External resources start from a fixed, unlocalised "Untitled" and count up the same
			// way: "Untitled", "Untitled_1", and so on.
			string trialResourceName = "Untitled";
			
			// Search for useable resource root name
			int iIndex = 1;
			while (GetResource(trialResourceName) != null)
			{
				trialResourceName = "Untitled" + "_" + iIndex;
				++iIndex;
			}
			
			return new ObjectExternalResource(trialResourceName, type, externalName, uuid, false, this);
		}
		
		public void AddLocalResource(ObjectLocalResource res)
		{
			// Names must be unique across local and external resources, because the resource
			// handlers find DOM nodes by name through FindId.
			if (GetResource(res.Name) != null)
			{
				throw new ObjEdMultipleResourceException(res.Name);
			}

			m_localResources.Add(res);
			res.Bind(this);
				
			DomObject local = m_resourceCollection.RootDomObject.GetChild("local");

			try
			{
				// The element name is the resource type, so a type the schema does not know makes
				// the DOM throw. The catch below then undoes the list entry and the binding before
				// reporting the type.
				DomObject resourceElement = local.CreateChild(res.Type);
				resourceElement.SetAttribute("name", res.Name);
				resourceElement.SetAttribute("deferred_loading", res.DeferredLoading ? "true" : "false");
				resourceElement.SetAttribute("protected", res.Protected ? "true" : "false");
				// A resource with overrides keeps its file on override children instead of in a
				// file attribute; LoadLocalResources reads back either form.
				if (res.HasOverrides)
				{
					AddDomResourceOverrides(res, resourceElement);
				}
				else
				{
					resourceElement.SetAttribute("file", res.File);
				}
				local.AddChild(res.Type, resourceElement);

				m_resourceFileDirty = true;
			}
			catch (SystemException)
			{
				m_localResources.Remove(res);
				res.Unbind(this);
				throw new ObjEdUnknownResourceType(res.Type);
			}
		}
		
		public void AddExternalResource(ObjectExternalResource res)
		{
			if (GetResource(res.Name) != null)
			{
				throw new ObjEdMultipleResourceException(res.Name);
			}

			m_externalResources.Add(res);
			res.Bind(this);
				
			DomObject external = m_resourceCollection.RootDomObject.GetChild("external");

			// Unlike local resources, no rollback is attempted here if the DOM rejects the type.
			DomObject resourceElement = external.CreateChild(res.Type);
			resourceElement.SetAttribute("name", res.Name);
			resourceElement.SetAttribute("external_name", res.ExternalName);
			resourceElement.SetAttribute("object_uuid", res.ObjectUuid);
			external.AddChild(res.Type, resourceElement);

			m_resourceFileDirty = true;
		}

		public void RemoveResource(ObjectResource res)
		{
			if (CanRemoveResource(res) == false)
			{
				throw new ObjEdRemoveRequiredResourceException(ApplicationLocalisation.Instance.GetPhrase("AttemptToRemoveRequiredResource"));
			}

			// Only the list that holds the resource is changed, and its element is found by name
			// through FindId. A resource in neither list leaves everything unchanged after the
			// template check.
			if (LocalResources.Contains(res))
			{
				m_localResources.Remove(res);
				DomObject resourceElement = m_resourceCollection.FindId(res.Name);
				DomObject local = m_resourceCollection.RootDomObject.GetChild("local");
				local.RemoveChild(resourceElement);
				m_resourceFileDirty = true;
			}
			else if (ExternalResources.Contains(res))
			{
				m_externalResources.Remove(res);
				DomObject resourceElement = m_resourceCollection.FindId(res.Name);
				DomObject external = m_resourceCollection.RootDomObject.GetChild("external");
				external.RemoveChild(resourceElement);
				m_resourceFileDirty = true;
			}
		}

		/// <summary>
		/// Determines if we were created from a template
		/// </summary>
		public bool CreatedFromTemplate()
		{
			// An object without a header component is treated as not made from a template, as is
			// one whose template value is null or an empty string.
			ObjectComponent header = GetComponent("header");
			if (header == null)
			{
				return false;
			}
			object templateValue = header.GetData("template");
			if ((templateValue != null) && (templateValue.ToString() != string.Empty))
			{
				return true;
			}
			return false;
		}

		public List<ObjectLocalisedItem> LocalisedItems
		{
			get
			{
				return m_localisedItems;
			}
		}

		public ObjectLocalisedItem GetLocalisedItem(string reference)
		{
			// Linear search on the reference string; returns the first match or null.
			foreach (ObjectLocalisedItem objLI in m_localisedItems)
			{
				if (objLI.Reference == reference)
				{
					return objLI;
				}
			}
			return null;
		}

		public ObjectLocalisedItem CreateLocalisedItem(string reference)
		{
			string referenceString = null;
			// A null reference falls back to the localised "Untitled" phrase, and suffixes make it
			// unique, for example "Untitled" then "Untitled_1". The item is returned but not
			// added.
			if (reference != null)
			{
				referenceString = reference;
			}
			else
			{
				referenceString = ApplicationLocalisation.Instance.GetPhrase("Untitled");
			}

			string trialLocalisedItemName = referenceString; 
			
			// Search for useable localisedItem root name
			int iIndex = 1;
			while (GetLocalisedItem(trialLocalisedItemName) != null)
			{
				trialLocalisedItemName = referenceString + "_" + iIndex;
				++iIndex;
			}
			
			return new ObjectLocalisedItem(trialLocalisedItemName, this);
		}

		public void AddLocalisedItem(ObjectLocalisedItem item)
		{
			// References must be unique, because every lookup into the localisation DOM matches on
			// the REF language text.
			if (GetLocalisedItem(item.Reference) != null)
			{
				throw new ObjEdObjectAlreadyExistsException(item.Reference);
			}

			m_localisedItems.Add(item);
			item.Bind(this);
				
			// Each item becomes one PHRASE element: a LANG with ID "REF" holding the reference,
			// then one LANG per supported language whose value is set only if the item has that
			// language.
			DomObject localisedPhraseCollectionDomObject = m_localisationCollection.RootDomObject.CreateChild("PHRASE");
			DomObject referenceLanguageDomObject = localisedPhraseCollectionDomObject.CreateChild("LANG");
			referenceLanguageDomObject.SetAttribute("ID", "REF");
			referenceLanguageDomObject.Value = item.Reference;		
			localisedPhraseCollectionDomObject.AddChild("LANG", referenceLanguageDomObject);
			
			foreach (string lang in Home.Object.ObjectLocalisedItem.SupportedLanguages)
			{
				DomObject languageDomObject = localisedPhraseCollectionDomObject.CreateChild("LANG");
				
				languageDomObject.SetAttribute("ID", lang);
				if (item.HasLanguage(lang))
				{
					languageDomObject.Value = item.GetLocalisedPhrase(lang);
				}
				localisedPhraseCollectionDomObject.AddChild("LANG", languageDomObject);
				m_localisationFileDirty = true;
				m_odc.Dirty = true;
			}
			
			// The PHRASE is attached to the root only after all its LANG children are built.
			m_localisationCollection.RootDomObject.AddChild("PHRASE", localisedPhraseCollectionDomObject);
		}

		public void RemoveLocalisedItem(ObjectLocalisedItem item)
		{
			// Only the first PHRASE whose REF text matches is removed; later duplicates, if any,
			// stay in the DOM.
			IList<DomObject> localisedPhraseDomObjects = m_localisationCollection.RootDomObject.GetChildren("PHRASE");

			bool removed = false;
			foreach (DomObject localisedPhraseCollectionDomObject in localisedPhraseDomObjects)
			{
				IList<DomObject> localisedPhraseDomObject = localisedPhraseCollectionDomObject.GetChildren("LANG");
				
				foreach (DomObject lang in localisedPhraseDomObject)
				{
					// Only the REF language whose text equals the reference matches. The item
					// is removed from the list even when no phrase matched.
					if (lang.GetAttribute("ID") != null && lang.GetAttribute("ID").ToString() == "REF" && (lang.Value as string) == item.Reference)
					{
						m_localisationCollection.RootDomObject.RemoveChild(localisedPhraseCollectionDomObject);
						m_localisationFileDirty = true;
						m_odc.Dirty = true;
				
						removed = true;
						break;
					}
				}

				if (removed)
				{
					break;
				}
			}

			m_localisedItems.Remove(item);
		}

		public void SetDefaultLanguage(string lang)
		{
			// The language is stored on the ODC, and Write copies it into the localisation root's
			// default_language attribute, which is why only the localisation file is marked dirty.
			if (lang != Odc.DefaultLanguage)
			{
                Odc.DefaultLanguage = lang;
				m_localisationFileDirty = true;
			}
		}

		public ObjectMetadata Metadata
		{
			get { return m_metadata; }
		}

		public Odc Odc
		{
			get { return m_odc; }
            set { m_odc = value; }
		}

		public string GetName(string language)
		{
			string name = null;
			
			// The header's "name" value is a reference into the localised items, so the name is
			// that item's phrase in the requested language. Null comes back when there is no
			// header or no matching item.
			ObjectComponent header = GetComponent("header");

			if (header != null)
			{
				string id = header.GetData("name").ToString();
				
				ObjectLocalisedItem localised = GetLocalisedItem(id);
				if (localised != null)
				{
					name = localised.GetLocalisedPhrase(language);
				}
			}

			return name;
		}

		public virtual void Write()
		{
			// A file written by another LANVALIO version is rewritten so that its version attributes
			// are refreshed.
			if (LanvalioVersion != Home.Core.Config.Instance.LanvalioVersion)
			{
				m_objectFileDirty = true;
			}

			// The same version comparison is applied to the ODC, which is saved through WriteOdc
			// further down.
			if (Odc.LanvalioVersion != Home.Core.Config.Instance.LanvalioVersion)
			{
				m_odc.Dirty = true;
			}

		    // The object folder is created on demand, so a brand-new object can be saved before
		    // anything else exists on disk.
		    string dir = Path.GetDirectoryName(m_objectCollection.Uri.LocalPath); 
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

			// Gathers whether any file written here was not yet under source control, so that all
			// the object's file statuses can be refreshed once at the end.
			bool beingAddedToSourceControl = false;
			
			// Each dirty file follows the same pattern: if source control is available, an
			// accessible file is checked out before writing, and an uncontrolled file only sets
			// the refresh flag.
			if (m_objectFileDirty)
			{
				if (ObjectManager.Instance.SourceControlService != null)
				{
				    SourceControlStatus status = ObjectManager.Instance.SourceControlService.GetStatus(ObjectFileUri);
					if (status == SourceControlStatus.SCS_Accessible)
				    {
				    	ObjectManager.Instance.SourceControlService.CheckOut(ObjectFileUri);
				    }
				    else if (status ==  SourceControlStatus.SCS_NotControlled)
				    {
				        beingAddedToSourceControl = true;
				    }
				}
	
				// The version attributes are refreshed just before saving, so the stored versions
				// always match the configuration that wrote the file.
				WriteVersions();
				m_repository.WriteCollection(m_objectCollection);
			}

			if (m_resourceFileDirty)
			{
				if (ObjectManager.Instance.SourceControlService != null)
				{
				    SourceControlStatus status = ObjectManager.Instance.SourceControlService.GetStatus(ResourceFileUri);
					if (status == SourceControlStatus.SCS_Accessible)
				    {
				    	ObjectManager.Instance.SourceControlService.CheckOut(ResourceFileUri);
				    }
				    else if (status ==  SourceControlStatus.SCS_NotControlled)
				    {
				        beingAddedToSourceControl = true;
				    }
				}
			
				m_repository.WriteCollection(m_resourceCollection);
			}
			
			// The legal tag step runs before the localisation check, so any change it makes is
			// saved in this same call.
			if (LegalTagUtils.WriteLegalTag(this) == true)
			{
				m_localisationFileDirty = true;
			}
			if (m_localisationFileDirty)
			{
				if (ObjectManager.Instance.SourceControlService != null)
				{
				    SourceControlStatus status = ObjectManager.Instance.SourceControlService.GetStatus(LocalisationFileUri);
					if (status == SourceControlStatus.SCS_Accessible)
				    {
				    	ObjectManager.Instance.SourceControlService.CheckOut(LocalisationFileUri);
				    }
				    else if (status ==  SourceControlStatus.SCS_NotControlled)
				    {
				        beingAddedToSourceControl = true;
				    }
				}
			
				// The default language lives on the ODC and is copied to the root attribute just
				// before saving.
				m_localisationCollection.RootDomObject.SetAttribute("default_language", this.Odc.DefaultLanguage);
				m_repository.WriteCollection(m_localisationCollection);
				// This runs after WriteCollection because it reloads the saved file with
				// XmlDocument and rewrites it. The in-memory DOM keeps its empty LANG nodes.
				StripEmptyLocalisationElements();			
			}
			
			// The catalogue manager works on the shared catalogue file in the object folder, not
			// on a file inside this object's folder.
			Home.Object.ObjectCatalogue.Manager catManager = new Manager(Path.Combine(ObjectManager.ObjectFolder, "ObjectCatalogue.xml"));
			// Dirty metadata also checks out and rewrites this object's catalogue entry. Otherwise
			// the entry is rewritten only when the catalogue reports it as out of date.
			if (m_metadataFileDirty)
			{
				if (ObjectManager.Instance.SourceControlService != null)
				{
				    SourceControlStatus status = ObjectManager.Instance.SourceControlService.GetStatus(MetadataFileUri);
					if (status == SourceControlStatus.SCS_Accessible)
				    {
				    	ObjectManager.Instance.SourceControlService.CheckOut(MetadataFileUri);
				    }
				    else if (status ==  SourceControlStatus.SCS_NotControlled)
				    {
				        beingAddedToSourceControl = true;
				    }
				    
					status = ObjectManager.Instance.SourceControlService.GetStatus(CatalogueEntryUri);
					if (status == SourceControlStatus.SCS_Accessible)
				    {
				    	ObjectManager.Instance.SourceControlService.CheckOut(CatalogueEntryUri);
				    }
				    else if (status ==  SourceControlStatus.SCS_NotControlled)
				    {
				        beingAddedToSourceControl = true;
				    }
				}
			
				m_repository.WriteCollection(m_metadata.Collection);
				catManager.WriteCatalogueEntry(this);
			}
			else if (!catManager.IsCatalogueEntryUpToDate(this))
			{
				// This path writes the catalogue entry without checking it out of source control.
				catManager.WriteCatalogueEntry(this);
			}
			
			// The ODC is written when it is dirty or when its entitlements no longer match the
			// metadata, even if nothing else changed.
			if (m_odc.Dirty || !m_odc.Entitlements.OdcEntitlementsMatchMetadata(m_metadata))
			{
				WriteOdc();
			}

			// The editor file is created only if it is missing from the object folder.
			if (!File.Exists(Path.Combine(Uri.LocalPath, ObjectManager.EditorFilename)))
			{
				ObjectManager.Instance.CreateEditorFile(this.Uuid);
			}
			
		    // Flags are cleared only after every write has returned, so if a write throws, the
		    // flags stay set and the next Write tries again. The ODC flag is cleared separately in
		    // WriteOdc.
		    m_objectFileDirty = m_metadataFileDirty = m_resourceFileDirty = m_localisationFileDirty = false;

		    // All seven files, including the ODC, catalogue entry and editor file, are refreshed
		    // together even if only one of them was newly added.
		    if (beingAddedToSourceControl)
			{
                Uri[] Uris = new Uri[] 
                    {ObjectFileUri, MetadataFileUri, ResourceFileUri, LocalisationFileUri, OdcFileUri, CatalogueEntryUri, new Uri(Uri,  ObjectManager.EditorFilename)};
                    ObjectManager.Instance.SourceControlService.RefreshStatus(Uris);
			}

			// The database record is updated last, after everything has been written to disk.
			UpdateDatabase();
		}

		public void WriteAs(Uuid uuid)
		{
			// An object that already exists under the target uuid is loaded and then deleted
			// before the copy is written in its place.
			if (ObjectManager.Instance.DoesObjectExist(uuid) == true)
			{
				ObjectManager.Instance.GetObject(uuid);
				ObjectManager.Instance.DeleteObject(uuid);
			}

            // The copy constructor takes over this instance's collections and repoints their URIs,
            // so after this call those collections carry the target object's file locations.
            ObjectDef definition = new ObjectDef(uuid, this);
            //As WriteAs generates a new objectuuid we need to generate a new odcuuid also.
            definition.Odc = Odc.Create(Odc);
            // The copy's flags are all set by the copy constructor, so this writes every file of
            // the new object.
            definition.Write();
			ObjectManager.Instance.CreateEditorFile(uuid);
		}
		
		/// <summary>
		/// Each true argument forces that file to be saved; false arguments never clear a flag that
		/// is already set.
		/// </summary>
		public void ForceWrite(bool forceObject, bool forceResource, bool forceLocalisation, bool forceMetadata, bool forceOdc) 
		{
			if (forceObject)
			{
				m_objectFileDirty = true;
			}
			if (forceResource)
			{
				m_resourceFileDirty = true;
			}
			if (forceLocalisation)
			{
				m_localisationFileDirty = true;
			}
			if (forceMetadata)
			{
				m_metadataFileDirty = true;
			}
			if (forceOdc)
			{
				m_odc.Dirty = true;
			}        

			Write();
		}
        
		public virtual void Close()
		{
		}

		/// <summary>
		/// Unlike ForceWrite, this only raises flags: it neither touches the ODC flag nor saves
		/// anything.
		/// </summary>
		internal void SetDirty(bool objectFile, bool resourceFile, bool localisationFile, bool metadataFile)
		{
			if (objectFile)
			{
				m_objectFileDirty = true;
			}
			if (resourceFile)
			{
				m_resourceFileDirty = true;
			}
			if (localisationFile)
			{
				m_localisationFileDirty = true;
			}
			if (metadataFile)
			{
				m_metadataFileDirty = true;
			}
		}

		public Uuid Uuid
		{
			get 
			{
				return m_uuid; 
			}
		}
		
		public virtual Uri Uri
		{
			get 
			{
				return m_uri; 
			}
		}

		public virtual Uri ObjectFileUri
		{
			get 
			{ 
				// This and the other file URIs are recomputed from m_uri on every call rather than
				// stored.
				return new Uri(m_uri, ObjectManager.ObjectFilename); 
			}
		}

		public virtual Uri ResourceFileUri
		{
			get 
			{ 
				return new Uri(m_uri, ObjectManager.ResourcesFilename); 
			}
		}

		public virtual Uri LocalisationFileUri
		{
			get 
			{ 
				return new Uri(m_uri, ObjectManager.LocalisationFilename); 
			}
		}

		public virtual Uri MetadataFileUri
		{
			get 
			{ 
				return new Uri(m_uri, ObjectManager.MetadataFilename); 
			}
		}

		public virtual Uri CatalogueEntryUri
		{
			get 
			{ 
				return new Uri(m_uri, Home.Object.ObjectCatalogue.Manager.CatalogueEntryFilename); 
			}
		}

		public virtual Uri OdcFileUri
		{
			get 
			{ 
				return new Uri(m_uri, ObjectManager.OdcFilename); 
			}
		}

		public DomCollection ObjectCollection
		{
			get 
			{
				return m_objectCollection;
			}
		}

		public DomCollection ResourceCollection
		{
			get 
			{
				return m_resourceCollection;
			}
		}

		public DomCollection LocalisationCollection
		{
			get 
			{
				return m_localisationCollection;
			}
		}

		public DomCollection MetadataCollection
		{
			get 
			{
				return m_metadata.Collection;
			}
		}

		public bool Dirty
		{
			get 
			{
				// True when any of the four files or the ODC has unsaved changes.
				return m_metadataFileDirty || 
					m_objectFileDirty || m_resourceFileDirty || m_localisationFileDirty || OdcDirty;
			}
		}

		public bool OdcDirty
		{
			get 
			{
				return Odc.Dirty;
			}
		}
		
		public virtual string LanvalioVersion
		{
			get 
			{
				// Null when the object root has no such attribute or its value is not a string;
				// Write compares it with the running configuration.
				return m_objectCollection.RootDomObject.GetAttribute(DomObjectDef.LanvalioVersion) as string;
			}
		}

		public string ObjectFileVersion
		{
			get 
			{
				return "";
			}
		}
		
		public void ComponentChanged(object sender, ComponentEventArgs e)
		{
			ObjectComponent objCom = sender as ObjectComponent;

			// The component node is found by type name and the changed value by child name, so
			// both must already exist in the DOM.
			DomObject component = m_objectCollection.RootDomObject.GetChild(objCom.Type);
			DomObject data = component.GetChild(e.Name);

			// Bag and list values are skipped, because their content is maintained by the bag and
			// list handlers. The dirty flags below are still set.
			if (!(data.MetaElement.Type.BaseType == Home.Object.Dom.Types.ComponentDataTypeList.Type ||
				data.MetaElement.Type.BaseType == Home.Object.Dom.Types.ComponentDataTypeBag.Type))
			{
				// Adjust value if array to match existing types, this makes type apparent in schema and saves Dom from errors
				object value = e.Value;
				// An ArrayList replacing a value of another type becomes a typed array built from
				// the first element's type: three floats become a float[3]. An empty ArrayList is
				// stored unchanged.
				if (data.Value != null && e.Value != null && data.Value.GetType() != e.Value.GetType() && e.Value is System.Collections.ArrayList)
				{
					System.Collections.ArrayList list = e.Value as System.Collections.ArrayList;
					if (list.Count > 0)
					{
						value = list.ToArray(list[0].GetType());
					}
				}
				
				data.Value = value;
				// The type attribute is rewritten on every change from the schema type's local
				// name.
				data.SetAttribute("type", ((Pridaren.Dom.Internal.DomType)data.MetaElement.Type).Name.Name);
				
				// Values annotated as duplicated are mirrored into each target metadata key, only
				// when they differ. A non-string value reaches the metadata as null because of the
				// as-cast.
				if (m_metadata != null && objCom.Annotations.IsDuplicated(e.Name))
				{
					List<string> keys = objCom.Annotations.GetTargetMetadata(e.Name);
					foreach (string key in keys)
					{ 
						string metadataValue = m_metadata.GetData(key);
						string comValue = value as string;
						if (metadataValue != comValue)
						{
							m_metadata.SetData(key, value as string);
						}
					}
				}
			}
			
			m_objectFileDirty = true;
			// m_odc is null while the constructors are still loading the wrappers, since it is
			// assigned after them.
			if (m_odc != null)
			{
				m_odc.Dirty = true;
			}
		}

		public void ResourceChanged(object sender, ResourceEventArgs e)
		{
			// Renaming cannot be done in place, because resource elements are named after their
			// type and found by name. The old element is removed and an equivalent one is built
			// with the new name.
			if (e.EventType == ResourceEventArgs.ResourceChangedEventType.kNameChanged)
			{
				ObjectResource res = sender as ObjectResource;
				// The element is found by the resource's previous name, which is its id in the
				// resource DOM.
				DomObject resoureDO = m_resourceCollection.FindId(e.OldName);
				DomObject objectType = resoureDO.Parent; // for this we can guarantee that the parent won't be null, because it is one nested deeper in the XML			
				string deferredLoading = resoureDO.GetAttribute("deferred_loading").ToString();
				string isProtected = resoureDO.GetAttribute("protected").ToString();
				string newType = ((Pridaren.Dom.Internal.DomMetaRef)resoureDO.MetaElement).Name;
				string file = resoureDO.GetAttribute("file").ToString();
				string memory = null;
				object attr = resoureDO.GetAttribute("memory");
				if (attr != null)
				{
					memory = attr.ToString();
				}
				objectType.RemoveChild(resoureDO);
				
				// make a copy of the old DomObject, but with new data in the right spots
				DomObject newResourceDO = objectType.CreateChild(newType);
				// The deferred, protected and memory values are copied across unchanged; memory
				// may be null when the old element had none.
				newResourceDO.SetAttribute("name", e.NewName);
				newResourceDO.SetAttribute("deferred_loading", deferredLoading);
				newResourceDO.SetAttribute("protected", isProtected);
				newResourceDO.SetAttribute("memory", memory);
				if (res.HasOverrides)
				{
					AddDomResourceOverrides((ObjectLocalResource)res, newResourceDO);
				}
				else
				{
					newResourceDO.SetAttribute("file", file);
				}
				
				// Hook it up to replace the old node.
				objectType.AddChild(newType, newResourceDO);
			}
			else if (e.EventType == ResourceEventArgs.ResourceChangedEventType.kTypeChanged)
			{
				// A type change also rebuilds the element, this time under the new type name, and
				// keeps the old resource name.
				ObjectResource res = sender as ObjectResource;
				DomObject resoureDO = m_resourceCollection.FindId(e.OldName);
				DomObject objectType = resoureDO.Parent; // for this we can guarantee that the parent won't be null, because it is one nested deeper in the XML			
				string file = resoureDO.GetAttribute("file").ToString();
				string deferredLoading = resoureDO.GetAttribute("deferred_loading").ToString();
				string isProtected = resoureDO.GetAttribute("protected").ToString();
				string memory = null;
				object attr = resoureDO.GetAttribute("memory");
				if (attr != null)
				{
					memory = attr.ToString();
				}
				objectType.RemoveChild(resoureDO);
				
				// make a copy of the old DomObject, but with new data in the right spots
				DomObject newResourceDO = objectType.CreateChild(e.Type);
				newResourceDO.SetAttribute("name", e.OldName);
				newResourceDO.SetAttribute("deferred_loading", deferredLoading);
				newResourceDO.SetAttribute("protected", isProtected);
				newResourceDO.SetAttribute("memory", memory);
				if (res.HasOverrides)
				{
					AddDomResourceOverrides((ObjectLocalResource)res, newResourceDO);
				}
				else
				{
					newResourceDO.SetAttribute("file", file);
				}
				
				// Hook it up to replace the old node.
				objectType.AddChild(e.Type, newResourceDO);
			}
			else if (e.EventType == ResourceEventArgs.ResourceChangedEventType.kDeferredLoadingChanged)
			{
				DomObject resoureDO = m_resourceCollection.FindId(e.OldName);
				// Boolean flags are stored in lower case, matching what LoadLocalResources
				// compares against.
				resoureDO.SetAttribute("deferred_loading", e.DeferredLoading.ToLower());
			}
			else if (e.EventType == ResourceEventArgs.ResourceChangedEventType.kProtectedChanged)
			{
				DomObject resoureDO = m_resourceCollection.FindId(e.OldName);
				resoureDO.SetAttribute("protected", e.Protected.ToLower());
			}
			else if (e.EventType == ResourceEventArgs.ResourceChangedEventType.kIdChanged)
			{
				DomObject resoureDO = m_resourceCollection.FindId(e.OldName);
				resoureDO.SetAttribute("id", e.Id);
			}
			else if (e.EventType == ResourceEventArgs.ResourceChangedEventType.kExternalResourceChanged)
			{
				DomObject resoureDO = m_resourceCollection.FindId(e.OldName);
				resoureDO.SetAttribute("name", e.NewName);
				resoureDO.SetAttribute("external_name", e.ExternalName);
				resoureDO.SetAttribute("object_uuid", e.ObjectUuid.ToString());
			}
			else if (e.EventType == ResourceEventArgs.ResourceChangedEventType.kResourceOverrideChanged)
			{
				ObjectLocalResource localResource = sender as ObjectLocalResource;
				// For override changes the element is found by the resource's current name, not by
				// e.OldName.
				DomObject resourceDO = m_resourceCollection.FindId(localResource.Name);

				// First remove any overrides out
				IList<DomObject> overrides = resourceDO.GetChildren("override");
				// Removal runs from the last override to the first, so indexes not yet visited
				// stay valid if the list shrinks as children are removed.
				int iMaxIndex = overrides.Count;
				for (int iIndex = iMaxIndex-1;  iIndex >= 0; --iIndex)
				{
					resourceDO.RemoveChild(overrides[iIndex]);
				}

				// Now add new overrides in
				if (localResource.HasOverrides)
				{
					// Either the overrides are rebuilt, ending with the default override that
					// carries the file, or the plain file attribute is set.
					AddDomResourceOverrides(localResource, resourceDO);
				}
				// Or file tag
				else 
				{
					resourceDO.SetAttribute("file", localResource.File);
				}
			}
			else if (e.EventType == ResourceEventArgs.ResourceChangedEventType.kMemoryPoolChanged)
			{
				DomObject resourceDO = m_resourceCollection.FindId(e.OldName);
				resourceDO.SetAttribute("memory", e.MemoryPool.ToString());
			}
			else
			{
				// Any other event type is treated as a name and file update in place.
				DomObject resoureDO = m_resourceCollection.FindId(e.OldName);
				resoureDO.SetAttribute("name", e.NewName);
				resoureDO.SetAttribute("file", e.File);
			}
			
			// Every resource change marks only the resource file dirty; the ODC flag is left
			// alone.
			m_resourceFileDirty = true;
		}
		
		public void LocalisedItemChanged(object sender, LocalisedItemEventArgs e)
		{
			// Both flags are set before the lookup, so they stay set even when the duplicate check
			// below throws.
			m_localisationFileDirty = true;
			m_odc.Dirty = true;

			ObjectLocalisedItem objLI = sender as ObjectLocalisedItem;

			DomObject localisedPhraseCollectionDomObject = null;
			
			if (e.Lang == "REF")
			{//if we are changing the ref we must find the entry by our old ref as the new ref may not exist in this case
				// When the REF text itself changes, the PHRASE is found by its old text, since
				// nothing yet holds the new one.
				localisedPhraseCollectionDomObject = GetLocalisedItemDomObject(e.OldPhrase);
				//do a sanity check to see if our new ref is used elsewhere
				DomObject newObject = GetLocalisedItemDomObject(e.Phrase);
				// A new reference already used by a different PHRASE is rejected, because
				// references must stay unique.
				if(newObject != null && newObject != localisedPhraseCollectionDomObject)
					throw new InvalidOperationException();
			}
			else
			{
				// For any other language the PHRASE is found by the item's current reference.
				localisedPhraseCollectionDomObject = GetLocalisedItemDomObject(objLI.Reference);
			}

			// When no PHRASE is found, a new one is created holding only the changed language.
			if (localisedPhraseCollectionDomObject == null)
			{
				DomObject newLocalisedPhraseCollectionDomObject = m_localisationCollection.RootDomObject.CreateChild("PHRASE");
				DomObject newPhraseLanguageDomObject = newLocalisedPhraseCollectionDomObject.CreateChild("LANG");
				newPhraseLanguageDomObject.SetAttribute("ID", e.Lang);
				newPhraseLanguageDomObject.Value = e.Phrase;
				newLocalisedPhraseCollectionDomObject.AddChild("LANG", newPhraseLanguageDomObject);
				m_localisationCollection.RootDomObject.AddChild("PHRASE", newLocalisedPhraseCollectionDomObject);
			}
			else
			{
				// An existing LANG with the same ID is updated in place and the method returns.
				// Otherwise a new LANG is appended: a first "fr" phrase adds a LANG with ID "fr".
				foreach (DomObject lang in localisedPhraseCollectionDomObject.GetChildren("LANG"))
				{
					if (lang.GetAttribute("ID").ToString() == e.Lang)
					{
						lang.Value = e.Phrase;
						return;
					}
				}
				DomObject phraseLanguageDomObject = localisedPhraseCollectionDomObject.CreateChild("LANG");
				phraseLanguageDomObject.SetAttribute("ID", e.Lang);
				phraseLanguageDomObject.Value = e.Phrase;
				localisedPhraseCollectionDomObject.AddChild("LANG", phraseLanguageDomObject);
			}
		}

		public void MetadataChanged(object sender, MetadataChangedEventArgs e)
		{			
			// Metadata items are DOM nodes named "metadata" whose "type" attribute holds the key.
			IList<DomObject> metadataCollection = m_metadata.Collection.RootDomObject.GetChildren("metadata");

			m_metadataFileDirty = true;
			m_odc.Dirty = true;

			foreach (DomObject mdItem in metadataCollection)
			{
				// Check to see if we should be removing this?
				if (e.Removed && mdItem.GetAttribute("type").ToString() == e.Name)
				{
					// A removal deletes the first item whose type matches and stops.
					mdItem.Parent.RemoveChild(mdItem);
					return;
				}
				// Is this just general metadata that is not specific to a component?
				if (e.AttributeName == null)
				{
					// General metadata matches on the type attribute alone; the first match takes
					// the new value.
					if (mdItem.GetAttribute("type").ToString() == e.Name)
					{
						mdItem.Value = e.Value;
						return;
					}
				}
				// Update a specific component's metadata
				else
				{
					// Component-specific metadata must also match on the extra attribute. With
					// AttributeName "component" and AttributeValue "header", only an item of that
					// type with component="header" is updated.
					if (mdItem.GetAttribute("type").ToString() == e.Name &&
						mdItem.GetAttribute(e.AttributeName).ToString() == e.AttributeValue)
					{
						mdItem.Value = e.Value;
						return;
					}
				}
			}

			// Add new node
			{
				// When nothing matched, a new item is appended with the type, the optional extra
				// attribute and the value.
				DomObject addedObject = m_metadata.Collection.RootDomObject.CreateChild("metadata");
				addedObject.SetAttribute("type", e.Name);
				if (e.AttributeName != null)
				{
					addedObject.SetAttribute(e.AttributeName, e.AttributeValue);
				}
				addedObject.Value = e.Value;
				m_metadata.Collection.RootDomObject.AddChild("metadata", addedObject);
			}
		}

		public void ObjectListChanged(object sender, ObjectListEventArgs e)
		{
			ObjectList objList = sender as ObjectList;
			DomObject changedObject = GetComponentDomObject(objList);
			// Item nodes are the list node's children named after the list's item name; e.Index
			// selects among them in order.
			IList<DomObject> data = changedObject.GetChildren(objList.ChildName);
			
			// Nested lists and bags are skipped, since their own handlers keep their DOM in step.
			if (e.Value.GetType() == typeof(ObjectList))
			{
				// we don't set any values here, instead we should use observers for 
				// all the child components this OC has been added to
				return;
			}
			else if (e.Value.GetType() == typeof(ObjectBag))
			{
				return;
			}
			data[e.Index].Value = e.Value;
		}

		public void ObjectListItemAdded(object sender, ObjectListEventArgs e)
		{
			ObjectList objList = sender as ObjectList;
			object newObject = objList[e.Index];

			DomObject listType = GetComponentDomObject(objList);

			// The new DOM node is appended after the existing items, whatever e.Index is.
			DomObject newObjectDomObject = listType.CreateChild(objList.ChildName);
			listType.AddChild(listType.MetaElement.Type.Children[0], newObjectDomObject);

			// adjust value if array to match existing types, this makes type apparent in schema and saves Dom from errors
			newObjectDomObject.SetAttribute("type", Home.Object.Dom.Types.Utils.GetBaseTypeName(newObjectDomObject.MetaElement.Type));

			// Only scalar items get a value here; a nested bag or list gets only its type
			// attribute.
			if (!(e.Value.GetType() == typeof(ObjectList) || e.Value.GetType() == typeof(ObjectBag)))
			{
				newObjectDomObject.Value = e.Value;
			}

			m_objectFileDirty = true;
		}

		public void ObjectListItemRemoved(object sender, ObjectListEventArgs e)
		{
			ObjectList objList = sender as ObjectList;
			DomObject listType = GetComponentDomObject(objList);

			IList<DomObject> members = listType.GetChildren(e.Name);
			// The DOM child is removed by position among children named e.Name, so DOM order must
			// match the list order.
			listType.RemoveChild(members[e.Index]);

			//now check to see if the object in are list is a bag and if it contains any sequential children and then update them.
			if (e.Value is ObjectBag)
			{
				ObjectBag bag = e.Value as ObjectBag;

				//remember this is needed so that the enumeration isn't changed due to removing an element in our object it must become static with this call
				IEnumerable<string> _keys = new List<string>(bag.Keys);

				// After a removal, every bag in the list that holds a sequential key is renumbered
				// to its 1-based position. With bags numbered 1, 2, 3, removing the middle one
				// leaves 1 and 2.
				foreach (string bagKey in _keys)
				{
					if (bag.Annotations.IsSequential(bagKey))
					{
						//if we represent a sequential child we need to check all objects in our list and those above us to update the 
						//valueset's sequential child -> fixes bug where when item is removed, we end up with 2 objects with the same 
						//sequential #!						
						// only works if your bag is in a list!!!
						foreach (ObjectBag childBag in objList)
						{
							if (childBag.ContainsKey(bagKey))
							{
								childBag[bagKey] = objList.IndexOf(childBag) + 1;
							}
						}
					}
				}
			}

			m_objectFileDirty = true;
		}

		/// <summary>
		/// Finds the DOM node of a bag or list by climbing parents to the owning component, then
		/// descending from the component's node along the same chain. Returns null when no
		/// component is reached.
		/// </summary>
		private DomObject GetComponentDomObject(IParentable root)
		{
			IParentable currentLevel = root;

			List<IParentable> chainObjects = new List<IParentable>();

			while (currentLevel != null)
			{
                if (currentLevel is ObjectComponent)
				{
					chainObjects.Add(currentLevel);
					// The component's node is found by its registered complex type. The first
					// match is taken; LoadComponents rejects files with more than one.
					DomComplexType complexType = ObjectManager.Instance.GetRegisteredComponentTypes()[((ObjectComponent)currentLevel).Type].ComplexType;
					
					IList<DomObject> complexDomObjects = m_objectCollection.FindType(complexType);
					DomObject currentDomObject = complexDomObjects[0];
					
					// reverse the order of the list, so we can go from the root down
					chainObjects.Reverse();
					// Walking down, a child of a list is picked by its index in that list,
					// otherwise by name. For component C, list L and bag B at index 2: the chain
					// is C, L, B, so L is taken with GetChild("L") and B with
					// GetChildren(B.Name)[2].
					int previousListIndex = -1;
					for (int thisLevel = 1; thisLevel < chainObjects.Count; ++thisLevel)
					{
						IParentable currentlyChecking = chainObjects[thisLevel];
						previousListIndex = -1;
						if (chainObjects[thisLevel - 1] is ObjectList)
						{
							previousListIndex = ((ObjectList)chainObjects[thisLevel - 1]).IndexOf(currentlyChecking);
						}
						else
						{
							previousListIndex = -1;
						}
						if (currentlyChecking is ObjectBag)
						{
							if (previousListIndex != -1)
							{
								currentDomObject = currentDomObject.GetChildren(((ObjectBag)currentlyChecking).Name)[previousListIndex];
							}
							else
							{
								currentDomObject = currentDomObject.GetChild(((ObjectBag)currentlyChecking).Name);
							}
						}
						else if (currentlyChecking is ObjectList)
						{
							if (previousListIndex != -1)
							{
								currentDomObject = currentDomObject.GetChildren(((ObjectList)currentlyChecking).Name)[previousListIndex];
							}
							else
							{
								currentDomObject = currentDomObject.GetChild(((ObjectList)currentlyChecking).Name);
							}
						}
					}
					// The root itself is part of the chain, so the node returned is the root's own
					// node.
					return currentDomObject;
				}
				else
				{
					chainObjects.Add(currentLevel);
				}
				
				// this makes sure we go right to the root
				currentLevel = currentLevel.Parent;
			}
			
			return null;
		}

		/// <summary>
		/// Gets the DomObject representing the localised item with the given reference
		/// </summary>
		/// <param name="reference">The reference string of the localised item we want to find.</param>
		/// Can be used wherever you need to talk with the localisation.xml DomCollection directly
		private DomObject GetLocalisedItemDomObject(string reference)
		{
			IList<DomObject> localisedPhraseDomObjects = m_localisationCollection.RootDomObject.GetChildren("PHRASE");

			foreach (DomObject localisedPhraseCollectionDomObject in localisedPhraseDomObjects)
			{
				IList<DomObject> localisedPhraseLanguagesDomObjects = localisedPhraseCollectionDomObject.GetChildren("LANG");
				
				// Get Reference in each phrase collection and compare it to the passed
				// in reference key, if it matches then return the DomObject
				foreach (DomObject referenceLanguageDomObject in localisedPhraseLanguagesDomObjects)
				{
					// Only the LANG with ID "REF" identifies a PHRASE; a match on any other
					// language is ignored. Null is returned when no PHRASE matches.
					if (referenceLanguageDomObject.GetAttribute("ID").ToString() == "REF" &&
						(string)referenceLanguageDomObject.Value == reference)
					{
						return localisedPhraseCollectionDomObject;
					}
				}
			}
			
			return null;
		}

		public void ObjectBagChanged(object sender, ObjectBagEventArgs e)
		{
			ObjectBag bag = sender as ObjectBag;

			IParentable currentLevel = bag.Parent;
			List<IParentable> chainObjects = new List<IParentable>();
			// Same descent as GetComponentDomObject, but the changed bag starts the chain and the
			// value is written to the named child of the bag's node.
			chainObjects.Add(bag);
			while (currentLevel != null)
			{
				if (currentLevel is ObjectComponent)
				{
					chainObjects.Add(currentLevel);
					DomComplexType complexType = ObjectManager.Instance.GetRegisteredComponentTypes()[((ObjectComponent)currentLevel).Type].ComplexType;
					
					IList<DomObject> complexDomObjects = m_objectCollection.FindType(complexType);
					DomObject currentDomObject = complexDomObjects[0];
					
					// reverse the order of the list, so we can go from the root down
					chainObjects.Reverse();
					int previousListIndex = -1;
					for (int thisLevel = 1; thisLevel < chainObjects.Count; ++thisLevel)
					{
						IParentable currentlyChecking = chainObjects[thisLevel];
						previousListIndex = -1;
						if (chainObjects[thisLevel - 1] is ObjectList)
						{
							previousListIndex = ((ObjectList)chainObjects[thisLevel - 1]).IndexOf(currentlyChecking);
						}
						else
						{
							previousListIndex = -1;
						}
						if (currentlyChecking is ObjectBag)
						{
							if (previousListIndex != -1)
							{
								currentDomObject = currentDomObject.GetChildren(((ObjectBag)currentlyChecking).Name)[previousListIndex];
							}
							else
							{
								currentDomObject = currentDomObject.GetChild(((ObjectBag)currentlyChecking).Name);
							}
						}
						else if (currentlyChecking is ObjectList)
						{
							if (previousListIndex != -1)
							{
								currentDomObject = currentDomObject.GetChildren(((ObjectList)currentlyChecking).Name)[previousListIndex];
							}
							else
							{
								currentDomObject = currentDomObject.GetChild(((ObjectList)currentlyChecking).Name);
							}
						}
					}
					DomObject changedObject = currentDomObject.GetChild(e.Child);

					// adjust value if array to match existing types, this makes type apparent in schema and saves Dom from errors
					object value = e.Value;
					// Same ArrayList-to-typed-array conversion as ComponentChanged: a non-empty
					// ArrayList replacing a value of another type becomes an array of its first
					// element's type.
					if (changedObject.Value != null && e.Value != null && changedObject.Value.GetType() != e.Value.GetType() && e.Value is System.Collections.ArrayList)
					{
						System.Collections.ArrayList list = e.Value as System.Collections.ArrayList;
						if (list.Count > 0)
						{
							value = list.ToArray(list[0].GetType());
						}
					}
					changedObject.Value = value;
				}
				else
				{
					chainObjects.Add(currentLevel);
				}
				currentLevel = currentLevel.Parent; // this makes sure we go right to the root
			}
			
			// Only the object file is marked dirty here; the ODC flag is not set.
			m_objectFileDirty = true;
		}
		
		private void WriteVersions()
		{
            // Both attributes come from the running configuration. They are written when a new
            // object file is created and again on each save of the object file.
            m_objectCollection.RootDomObject.SetAttribute(DomObjectDef.LanvalioVersion, Home.Core.Config.Instance.LanvalioVersion);
			m_objectCollection.RootDomObject.SetAttribute(DomObjectDef.FileVersion, Home.Core.Config.Instance.ObjectVersion);
		}
		
		private DomObject FindComponentData(DomObject component, string name)
		{
			foreach (DomObject child in component.Children)
			{
				// Returns the first child whose name attribute equals the given name, or null.
				if (child.GetAttribute("name").ToString() == name)
				{
					return child;
				}
			}		
			return null;
		}

		private DomObject CreateComponentChild(DomObject parent, string name, object value)
		{
			DomObject child = parent.CreateChild(name);

			// The type attribute holds the local name of the child's base type, which also selects
			// the branch below: "list", "bag" or a scalar.
			DomComplexType type = Home.Object.Dom.Types.Utils.GetBaseType(child.Type);
			child.SetAttribute("type", ((Pridaren.Dom.Internal.DomType)type).Name.Name);
			// The data-type interface is attached to the node before any value is written.
			child.CreateInterface<Home.Object.Dom.Types.IComponentDataType>();

			if (((Pridaren.Dom.Internal.DomType)type).Name.Name == "list")
			{
				// For list and bag types the value must be an ObjectList or ObjectBag, or the cast
				// throws. Items and entries are built recursively under this node.
				ObjectList list = (ObjectList)value;
				for (int i = 0; i < list.Count; ++i)
				{
					DomObject listChild = CreateComponentChild(child, list.ChildName, list[i]);
					child.AddChild(list.ChildName, listChild);
				}
			}
			else if (((Pridaren.Dom.Internal.DomType)type).Name.Name == "bag")
			{
				ObjectBag bag = (ObjectBag)value;				
				foreach (KeyValuePair<string,object> pair in bag)
				{
					DomObject bagChild = CreateComponentChild(child, pair.Key, pair.Value);
					child.AddChild(pair.Key, bagChild);
				}
			}
			else
			{
				// adjust value to type
				if (child.Value is float[] && value is System.Collections.ArrayList)
				{
					// An ArrayList is turned into float[] only when the node already holds a
					// float[]; other values are stored as given.
					System.Collections.ArrayList list = value as System.Collections.ArrayList;
					value = list.ToArray(typeof(float));
				}
				child.Value = value;
			}


			return child;
		}

		protected Dictionary<string, ObjectComponent> LoadComponents()
		{
			Dictionary<string, ObjectComponent> objectComponents = new Dictionary<string, ObjectComponent>();	
			
			// Find all complex types in DomDocument and match them up to ComponentDataType, we don't continue
			//	further along with annotation loading cause the annotation is wrapped inside the xs:schema.
			foreach (KeyValuePair<string, ComponentDefinition> pair in ObjectManager.Instance.GetRegisteredComponentTypes())
			{
				// Each registered component type may appear at most once in the object file. Types
				// that do not appear produce no component.
				IList<DomObject> components = m_objectCollection.FindType(pair.Value.ComplexType);
				if (components.Count > 1)
				{
					throw new ObjEdMultipleComponentException(pair.Key);
				} 
				else 
				{
					foreach (DomObject component in components)
					{						
						// We create the definition
						ObjectComponent objectDefinitionComponent = new ObjectComponent(this, pair.Key, new ObjectAnnotations(pair.Value.ComplexType));
						
						// Process the component and all its child if necessary
						foreach (DomMetaElement child in component.Type.Children)
						{
							DomObject childObject = null;
							// Children annotated as excluded-if-missing are read only if present.
							// All other schema children are created when absent, so loading can
							// add nodes to the DOM.
							if (objectDefinitionComponent.Annotations.ShouldBeExcludedIfMissing( ((Pridaren.Dom.Internal.DomMetaRef)child).Name ) == true )
							{
								childObject = component.GetChild(child);
							}
							else
							{
								childObject = component.GetOrCreateChild(child);
							}

							if (childObject != null)
							{
								Home.Object.Dom.Types.IComponentDataType dataType = childObject.CreateInterface<Home.Object.Dom.Types.IComponentDataType>();
								if (dataType != null)
								{
									// The wrapper's value comes from the node's data-type
									// interface, and the node's type attribute is refreshed from
									// its schema type.
									objectDefinitionComponent.SetValue(((Pridaren.Dom.Internal.DomMetaRef)childObject.MetaElement).Name, dataType.GetData( objectDefinitionComponent ), true);
									childObject.SetAttribute("type", Home.Object.Dom.Types.Utils.GetBaseTypeName(childObject.MetaElement.Type));
								}
							}
						}
						
						// Bind with the ODC
						objectDefinitionComponent.Bind(this);
	
						// Add definition to hash
						objectComponents.Add(pair.Key, objectDefinitionComponent);
					}
				}
			}

			// Return hash
			return objectComponents;
		}
		
		protected List<ObjectResource> LoadLocalResources()
		{
			List<ObjectResource> list = new List<ObjectResource>();

			// Local resources are every child of nodes of the local list type; the element name is
			// the resource type.
			IList<DomObject> types = m_resourceCollection.FindType(DomLocalResourceList.Type);
			foreach (DomObject type in types)
			{
				foreach (DomObject child in type.Children)
				{
					string resType = ((Pridaren.Dom.Internal.DomMetaRef)child.MetaElement).Name;
					string resName = child.GetAttribute("name").ToString();
					string resFile = child.GetAttribute("file").ToString();
					// The memory pool defaults to main; a non-empty attribute must name a pool
					// value exactly, or Enum.Parse throws.
					ObjectResource.MemoryPool resMemory = ObjectResource.MemoryPool.main;
					if (child.GetAttribute("memory") != null && !string.IsNullOrEmpty(child.GetAttribute("memory").ToString()))
					{
						resMemory = (ObjectResource.MemoryPool)Enum.Parse(typeof(ObjectResource.MemoryPool), child.GetAttribute("memory").ToString());
					}

					bool useDeferredLoading = false;
					if (child.GetAttribute("deferred_loading") != null)
					{
						// Only "true", in any case, turns the flag on; any other text leaves it
						// off.
						useDeferredLoading = child.GetAttribute("deferred_loading").ToString().ToLower() == "true" ? true : false;
					}
					
					bool asProtected = false;
					if (child.GetAttribute("protected") != null)
					{
						asProtected = child.GetAttribute("protected").ToString().ToLower() == "true" ? true : false;
					}

					ObjectLocalResource res = new ObjectLocalResource(resName, resType, resFile, useDeferredLoading, asProtected, resMemory, this);

					// A non-empty id must be an unsigned integer, or uint.Parse throws.
					if (child.GetAttribute("id") != null && !string.IsNullOrEmpty(child.GetAttribute("id").ToString()))
					{
						res.Id = uint.Parse(child.GetAttribute("id").ToString());
					}
					
					// Check for resource overrides
					if (string.IsNullOrEmpty(resFile))
					{
						// An empty file attribute means the file lives on override children. A
						// missing or empty locale reads as "*-*", a missing min_age as 0 and a
						// missing parental_control as -1.
						foreach (DomObject ovr in child.Children)
						{
							object localeItem = ovr.GetAttribute("locale");
							object minAgeItem = ovr.GetAttribute("min_age");
							object parentalControlsItem = ovr.GetAttribute("parental_control");
							object resFileItem = ovr.GetAttribute("file");

							string resLocale = localeItem != null ? localeItem.ToString() : "*-*";
							if (resLocale == "")
							{
								resLocale = "*-*";
							}
							string resMinAge = minAgeItem != null ? minAgeItem.ToString() : "";
							string resParentalControls = parentalControlsItem != null ? parentalControlsItem.ToString() : "";
							resFile = resFileItem != null ? resFileItem.ToString() : "";

							int intMinAge = resMinAge == "" ? 0 : int.Parse(resMinAge);
							int intParentalControls = resParentalControls == "" ? -1 : int.Parse(resParentalControls);

							// An override with all default values is the default entry written by
							// AddDomResourceOverrides, so its file becomes the resource's own
							// file. For example <override file="a.dds"/> sets File, while one with
							// locale="fr-FR" becomes an override.
							if (resLocale == "*-*" && intMinAge == 0 && intParentalControls == -1)
							{	// default values just put the file on the resource
								res.File = resFile;
							}
							else
							{
								res.Overrides.Add(new ResourceOverride(resLocale, resFile, intMinAge, intParentalControls));
							}
						}
					}

					// Each resource is bound after its overrides are set up.
					res.Bind(this);

					list.Add(res);
				}
			}

			return list;
		}
		
		protected List<ObjectResource> LoadExternalResources()
		{
			List<ObjectResource> list = new List<ObjectResource>();
			
			IList<DomObject> types = m_resourceCollection.FindType(DomExternalResourceList.Type);
			foreach (DomObject type in types)
			{
				foreach (DomObject child in type.Children)
				{
					string resType = ((Pridaren.Dom.Internal.DomMetaRef)child.MetaElement).Name;
					string resName = child.GetAttribute("name").ToString();
					string resExternalName = child.GetAttribute("external_name").ToString();
					// The object_uuid attribute must parse as a Uuid for each external resource.
					Uuid resUuid = new Uuid(child.GetAttribute("object_uuid").ToString());
					
					bool useDeferredLoading = false;
					if (child.GetAttribute("deferred_loading") != null)
					{
						useDeferredLoading = child.GetAttribute("deferred_loading").ToString().ToLower() == "true" ? true : false;
					}
					
					bool asProtected = false;
					if (child.GetAttribute("protected") != null)
					{
						asProtected = child.GetAttribute("protected").ToString().ToLower() == "true" ? true : false;
					}
					
					ObjectResource res = new ObjectExternalResource(resName, resType, resExternalName, resUuid, useDeferredLoading, asProtected, this);

					// As for local resources, an id that is present but empty is skipped.
					if (child.GetAttribute("id") != null && !string.IsNullOrEmpty(child.GetAttribute("id").ToString()))
					{
						res.Id = uint.Parse(child.GetAttribute("id").ToString());
					}

					res.Bind(this);
					
					list.Add(res);
				}
			}
			
			return list;
		}

		protected List<ObjectLocalisedItem> LoadLocalisedItems()
		{
			List<ObjectLocalisedItem> localisedItems = new List<ObjectLocalisedItem>();
			
			// Each node of the phrase-collection type becomes at most one localised item.
			IList<DomObject> localisedPhraseCollections = m_localisationCollection.FindType(DomLocalisedPhraseCollection.Type);
			
			foreach (DomObject localisedPhraseCollectionDomObject in localisedPhraseCollections)
			{
				IList<DomObject> localisedPhraseLanguagesDomObjects = localisedPhraseCollectionDomObject.GetChildren("LANG");
				
				Dictionary<string, string> localisedPhraseLangs = new Dictionary<string, string>();

				foreach (DomObject lang in localisedPhraseLanguagesDomObjects)
				{
					string langId = lang.GetAttribute("ID").ToString();

					// Two LANG entries with the same ID in one phrase are rejected with an
					// exception.
					if (localisedPhraseLangs.ContainsKey(langId))
					{
						throw new Exception(string.Format("A localisation phrase was found with duplicate translations for the language '{0}', check the localisation.xml file.", langId));
					}
					localisedPhraseLangs.Add(langId, lang.Value.ToString());
				}

				// fill any missing languages with an empty string
				foreach (string langId in ObjectManager.SupportedLanguages)
				{
					// Each supported language missing from a phrase is added as an empty value and
					// also as an empty LANG node in the DOM. StripEmptyLocalisationElements drops
					// such nodes from the saved file.
					if (!localisedPhraseLangs.ContainsKey(langId))
					{
						localisedPhraseLangs.Add(langId,"");

						DomObject languageDomObject = localisedPhraseCollectionDomObject.CreateChild("LANG");
				
						languageDomObject.SetAttribute("ID", langId);
						localisedPhraseCollectionDomObject.AddChild("LANG", languageDomObject);
					}
				}
				
				// get the reference, needed for the ObjectLocalisedItem construction
				if (localisedPhraseLangs.ContainsKey("REF"))
				{
					// A phrase without a REF entry yields no item. Every other language, including
					// the empty ones just added, is copied into the item.
					ObjectLocalisedItem item = new ObjectLocalisedItem(localisedPhraseLangs["REF"], this);

					foreach (KeyValuePair<string, string> kvp in localisedPhraseLangs)
					{
						if (kvp.Key != "REF")
						{
							item.SetLocalisedPhrase(kvp.Key, kvp.Value);
						}
					}
					
					localisedItems.Add(item);
					item.Bind(this);
				}
			}

			return localisedItems;
		}

		private void WriteOdc()
		{
			// The ODC file is checked out only when accessible; an uncontrolled ODC file is picked
			// up by Write's status refresh.
			if (ObjectManager.Instance.SourceControlService != null)
			{
				SourceControlStatus status = ObjectManager.Instance.SourceControlService.GetStatus(OdcFileUri);
				if (status == SourceControlStatus.SCS_Accessible)
				{
					ObjectManager.Instance.SourceControlService.CheckOut(OdcFileUri);
				}
			}

			string filename = OdcFileUri.LocalPath;

			// The ODC is refreshed from this object before it is written, and its flag is cleared
			// only after the write returns.
			Odc.Update(this);
			Home.Object.Odc.WriteLatest(filename, Odc);
			Odc.Dirty = false;
		}
		
		/// <summary>
		/// Removes empty nodes in the DomObject and removes the parental relationship with parent Dom
		/// </summary>
		protected void StripEmptyLocalisationElements()
		{
			string filename = m_localisationCollection.Uri.LocalPath;
			
			// We need to do this manually because there seems to be a bug in the DOM,
			// where removing all empty nodes causes Value attribute to appear on the LANG (as blank!)
			XmlDocument doc = new XmlDocument();
			// With no resolver, loading the file does not fetch any external DTDs or entities.
			doc.XmlResolver = null;
			doc.Load(filename);
			
			XmlNamespaceManager namespaceManager = new XmlNamespaceManager(doc.NameTable);
			namespaceManager.AddNamespace("o", "http://home.soltaza.net/schema/object");
			
			// The prefix "o" is bound to the localisation namespace so the XPath matches
			// namespaced LANG elements anywhere in the document.
			XmlNodeList emptyLangs = doc.DocumentElement.SelectNodes("//o:LANG", namespaceManager);
			
			foreach (XmlNode node in emptyLangs)
			{
				// Whitespace-only text counts as empty, so such LANG elements are dropped as well.
				if (node.InnerText.Trim() == "")
				{
					node.ParentNode.RemoveChild(node);
				}
			}
			
			// The file is overwritten in place; the in-memory collection is not reloaded.
			doc.Save(filename);
		}

		protected void RemoveEmptyElements(DomCollection collection)
		{
			DomObject rootObject = collection.RootDomObject;
			
			RemoveEmptyElements(rootObject);
		}
		
		private void RemoveEmptyElements(DomObject o)
		{
			// The annotations of each node's type decide, by child name, which children to drop,
			// and the walk then recurses into each child.
			ObjectAnnotations oa = new ObjectAnnotations(o.Type);
			
			foreach (DomObject childObject in o.Children)
			{
				if (oa.RemoveEmpty(((Pridaren.Dom.Internal.DomMetaRef)childObject.MetaElement).Name))
				{
					childObject.Parent.RemoveChild(childObject);
				}
				
				RemoveEmptyElements(childObject);
			}
		}
		
		private void UpdateDatabase()
		{
			// Without an object service nothing happens; otherwise the record is created on first
			// save and updated afterwards.
			if (ObjectManager.ObjectService != null)
			{	
				bool exists = ObjectManager.ObjectService.Exists(Uuid);
				if (!exists)
				{
					ObjectManager.ObjectService.Create(Uuid);
				}
				else
				{
					ObjectManager.ObjectService.Update(Uuid);
				}
			}
		}

		private void CopyObjectBag(ObjectBag from, ObjectBag to)
		{
			foreach (string key in from.Keys)
			{
				object o = from[key];
				// Nested lists and bags are copied into the containers the target already holds
				// under the same key, which AddObjectBag built from the schema; scalars are
				// assigned directly.
				if (o is ObjectList)
				{
					CopyObjectLists((ObjectList)o, (ObjectList)to[key]);
				}
				else if (o is ObjectBag)
				{
					CopyObjectBag((ObjectBag)o, (ObjectBag)to[key]);
				}
				else
				{
					to[key] = o;
				}
			}
		}

		private void CopyObjectLists(ObjectList from, ObjectList to)
		{
			for (int i = 0; i < from.Count; ++i)
			{
				object o = from[i];
				if (o is ObjectList)
				{
					// Nested items are rebuilt through AddExistingObjectList and
					// AddExistingObjectBag, so each gets its own DOM structure under the target
					// list before its contents are copied.
					AddExistingObjectList((ObjectList)o, to);
				}
				else if (o is ObjectBag)
				{
					AddExistingObjectBag((ObjectBag)o, to);
				}
				else
				{
					to.Add(o);
				}
			}
		}

		private void AddDomResourceOverrides(ObjectLocalResource res, DomObject domRes)
		{
			if (res.HasOverrides)
			{
				foreach (ResourceOverride ro in res.Overrides)
				{
					// Attributes equal to their defaults (min_age 0, locale "*-*",
					// parental_control -1) are left out. An override for "en-GB" with the other
					// values at default is written as an override carrying only locale and file.
					DomObject ovr = domRes.CreateChild("override");
					if (ro.MinAge > 0)
					{
						ovr.SetAttribute("min_age", ro.MinAge.ToString());
					}
					if (ro.Locale != "*-*")
					{
						ovr.SetAttribute("locale", ro.Locale);
					}
					if (ro.ParentalControlLevel != -1)
					{
						ovr.SetAttribute("parental_control", ro.ParentalControlLevel.ToString());
					}
					ovr.SetAttribute("file", ro.Filename);
					domRes.AddChild("override", ovr);
				}

				// tag a _default with the original version of the filename.
				domRes.SetAttribute("file", null);
				{
					// After the file attribute is cleared, a final override holding only the
					// resource's own file is appended. LoadLocalResources recognises that
					// all-default entry and restores it as the resource's File.
					DomObject ovr = domRes.CreateChild("override");
					ovr.SetAttribute("file", res.File);
					domRes.AddChild("override", ovr);
				}
			}
		}

        #region IParentable Members

        /// <summary>
        /// Always null, so this object is the top of every parent chain.
        /// </summary>
        public IParentable Parent
        {
            get { return null; }
        }

        public object ParentObject
        {
            get { return null; }
        }

        /// <summary>
        /// Shows the object's name in the current application language, which is null when there is
        /// no header or no matching phrase.
        /// </summary>
        public override string ToString()
        {
            return GetName(ApplicationLocalisation.Instance.Language);
        }

        #endregion  
    }
}
