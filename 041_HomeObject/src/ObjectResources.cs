using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using Home.Core;

namespace Home.Object
{
	public class ResourceEventArgs : EventArgs
	{
		public enum ResourceChangedEventType
		{
			kNameChanged,
			kTypeChanged,
			kInternalResourceChanged,
			kExternalResourceChanged,
			kDeferredLoadingChanged,
			kResourceOverrideChanged,
			kMemoryPoolChanged,
			kProtectedChanged,
			kIdChanged,
		}

		public ResourceEventArgs(ResourceChangedEventType type)
		{
			m_eventType = type; 
		}

		public ResourceEventArgs(string oldName, string newName)
		{
			m_oldName = oldName;
			m_newName = newName;
			m_eventType = ResourceChangedEventType.kNameChanged;
		}

		/// <summary>
		/// Memory pool events keep the same old and new name so listeners can still identify the
		/// resource.
		/// </summary>
		public ResourceEventArgs( string name, ObjectResource.MemoryPool memoryPool)
		{
			m_oldName = name;
			m_newName = name;
			m_eventType = ResourceChangedEventType.kMemoryPoolChanged;
			m_memoryPool = memoryPool;
		}

		public ResourceEventArgs(string oldName, string newName, string value, ResourceChangedEventType type)
		{
			m_oldName = oldName; 
			m_newName = newName;
			m_eventType = type;

			// Only these event types carry a string value; any other type passed to this
			// constructor throws.
			switch( type )
			{
				case ResourceChangedEventType.kInternalResourceChanged:
				m_file = value;
					break;
				case ResourceChangedEventType.kTypeChanged:
				m_type = value;
					break;
				case ResourceChangedEventType.kDeferredLoadingChanged:
				m_deferredLoading = value;
					break;
				case ResourceChangedEventType.kProtectedChanged:
				m_protected = value;
					break;
				case ResourceChangedEventType.kIdChanged:
				m_id = value;
					break;
				default:
					throw new System.InvalidOperationException();
			};
		}

		/// <summary>
		/// External changes always report both the external name and the UUID, whichever one
		/// changed.
		/// </summary>
		public ResourceEventArgs(string oldName, string newName, string externalName, Uuid uuid)
		{
			m_oldName = oldName;
			m_newName = newName;
			m_externalName = externalName;
			m_uuid = uuid;
			m_eventType = ResourceChangedEventType.kExternalResourceChanged; 
		}

		public ResourceChangedEventType EventType
		{
			get
			{
				return m_eventType;
			}
		}
		public string NewName
		{
			get
			{
				return m_newName;
			}
		}
		public string OldName
		{
			get
			{
				return m_oldName;
			}
		}
		public string Type
		{
			get
			{
				return m_type;
			}
		}
		public string File
		{
			get
			{
				return m_file;
			}
		}
		public string ExternalName
		{
			get
			{
				return m_externalName;
			}
		}
		public string DeferredLoading
		{
			get
			{
				return m_deferredLoading;
			}
		}
		public string Protected
		{
			get
			{
				return m_protected;
			}
		}
		public string Id
		{
			get
			{
				return m_id;
			}
		}
		public Uuid ObjectUuid
		{
			get
			{
				return m_uuid;
			}
		}
		public ObjectResource.MemoryPool MemoryPool
		{
			get
			{
				return m_memoryPool;
			}
		}			

		ObjectResource.MemoryPool m_memoryPool;
		private ResourceChangedEventType m_eventType;
		
		// Type
		private string m_oldName;
		private string m_newName;
		private string m_type;	
		// Resource
		private string m_file;
		// External
		private string m_externalName;
		private Uuid m_uuid;
		// Deferred Loading
		private string m_deferredLoading;
		// Protected
		private string m_protected;
		// Id
		private string m_id;
	
	}

	public abstract class ObjectResource : IParentable, IObjectData
	{
		private static string[] m_propertiesToCompare = new string[] {"Type", "Name", "Memory", "Protected", "DeferredLoading", "HasOverrides"};

		internal ObjectResource( String name, String type, Boolean deferredLoading, Boolean isProtected, MemoryPool memory, IObjectDef parent)
		{
			m_name = name;
			m_type = type;
			m_deferredLoading = deferredLoading;
			m_protected = isProtected;
			m_memory = memory;
			m_parent = parent;
			m_overrides = new List<ResourceOverride>();
		}

		internal ObjectResource(String name, String type, Boolean deferredLoading, MemoryPool memory, IObjectDef parent)
		{
			m_name = name;
			m_type = type;
			m_deferredLoading = deferredLoading;

			// Without an explicit protect flag, types with a default take it from ObjectManager,
			// all others start unprotected.
			if (ObjectManager.HasDefaultProtectValue(Type))
			{
				// Set the default value for the protect property based on the resource type
				m_protected = ObjectManager.IsAlwaysProtected(Type);
			}
			else
			{
				m_protected = false;
			}
			
			m_memory = memory;
			m_parent = parent;
			m_overrides = new List<ResourceOverride>();
		}

		#region Overrides

		/// <summary>
		/// This overload compares names only, unlike Equals(object), which compares the listed
		/// properties.
		/// </summary>
		public bool Equals(ObjectResource res)
		{
			return res.Name == Name;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#endregion
		#region Properties

		/// <summary>
		/// Select the type of resource.   
		/// </summary>
		[Description("The type of resource.")]
		[Editor(typeof(PropertyEditing.ResourceTypeEditor), typeof(UITypeEditor))]
		public String Type
		{
			get
			{
				return m_type;
			}
			set
			{
				// A disallowed type throws before anything is stored, so the old type stays.
				if( !ObjectManager.IsAllowedResource(value) )
				{
					throw new System.InvalidOperationException(ApplicationLocalisation.Instance.GetPhrase("ResourceTypeNotAllowed"));
				}
				m_type = value; 
				OnChanged(new ResourceEventArgs(Name, Name, m_type, ResourceEventArgs.ResourceChangedEventType.kTypeChanged)); 

				// Changing the type may force Protected to the type's default; this bypasses the
				// Protected setter's validation and raises a second, separate kProtectedChanged
				// event after kTypeChanged.
				if (ObjectManager.HasDefaultProtectValue(Type))
				{
					// Check if the protect property must be changed
					Boolean protectValue = ObjectManager.IsAlwaysProtected(Type);
					SetProtectedToDefault(protectValue);
				}
			}
		}

		/// <summary>
		/// An identifier for a resource.  This must be unique within the object and is used to reference resources
		/// from script whilst the object is loaded.
		/// </summary>
		[Description("The name of the resource. This must be unique within the object and is used to reference resources from script.")]
		public String Name
		{
			get
			{
				return m_name;
			}
			set
			{
				// Renaming to the same name is a no-op and raises no event.
				if (m_name == value)
				{
					return;
				}
								
				// Only the empty string is rejected here; null is not.
				if (value == "")
				{
					throw new System.InvalidOperationException(ApplicationLocalisation.Instance.GetPhrase("Cannot have a blank name"));
				}

				// Verify that the new name is not a name that already exists in the object definition
				// (but do not include duplicates that occur in parent objects)
				// This is done in order to prevent the user from entering a new resource name that already exists in the object definition while editing
				// the name of an existing resource.
				if (Parent != null && Parent is IObjectDef)
				{
					IObjectDef parent = Parent as IObjectDef;
					ObjectResource res = parent.GetResource(value);
					if (res != null)
					{						
						string message = ApplicationLocalisation.Instance.GetPhrase("ResourceNameAlreadyExists");
						MessageBox.Show(message, "Failed to edit property", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
				}

				// The old name is kept so listeners can find the resource by its previous name.
				string oldName = m_name;
				m_name = value;
				OnChanged(oldName, m_name);
			}
		}

		/// <summary>
		/// If set to true, the resource will only be loaded if the data component requires it, or if the next object in the world
		/// specifies loading it.  By default, a resource will be deferred loaded as it can lead to better multitasking performance
		/// as well as smoother streaming.
		/// </summary>
		[Description("Determine whether the resource is loaded automatically by the Object, or whether it must be loaded and unloaded by script.")]
		public Boolean DeferredLoading
		{
			get
			{
				return m_deferredLoading;
			}
			set
			{
				m_deferredLoading = value;
				OnChanged(new ResourceEventArgs(Name, Name, m_deferredLoading.ToString(), ResourceEventArgs.ResourceChangedEventType.kDeferredLoadingChanged));
			}
		}

		/// <summary>
		/// If true, the resource can never be replaced at runtime. Default is false
		/// </summary>
		[Description("Specifies whether the resource will be protected.")]
		public Boolean Protected
		{
			get
			{
				return m_protected;
			}
			set
			{
				// Setting the same value raises no event and skips the validation prompt.
				if (m_protected != value)
				{
					// If the value has been set for a valid object name, then modify protected property
					if (ValidateProtectedModification())
					{
						m_protected = value;
						OnChanged(new ResourceEventArgs(Name, Name, m_protected.ToString(), ResourceEventArgs.ResourceChangedEventType.kProtectedChanged));
					}
				}
			}
		}

		/// <summary>
		/// What memory pool to use when trying to create generic allocations for this resource type.  
		/// Defaults to main.
		/// </summary>
		[Description("Set memory pool for generic allocations for this resource. Defaults to 'main'. (For Texture and Model files only the header data is moved. The rest of the resource continues to use the default\u00A0memory pool for that resource type.)")]
		public MemoryPool Memory
		{
			get
			{
				return m_memory;
			}
			set
			{
				m_memory = value;
				OnChanged(new ResourceEventArgs(Name, m_memory));
			}
		}

		[Browsable(false)]
		public bool HasId
		{
			get
			{
				return m_hasId;
			}
		}

		[Browsable(false)]
		public UInt32 Id
		{
			get
			{
				return m_id;
			}
			// Setting the Id also marks HasId permanently; nothing in this class clears it.
			set
			{
				m_id = value;
				m_hasId = true;
				OnChanged(new ResourceEventArgs(Name, Name, m_id.ToString(), ResourceEventArgs.ResourceChangedEventType.kIdChanged));  
			}			
		}
		
		[Browsable(false)]
		public bool IsReadOnly
		{
			get
			{
				// The lock state is computed on first read and cached for the lifetime of this
				// instance.
				if (!m_isLocked.HasValue)
				{
					m_isLocked = Utilities.IsLockedByTemplate(this);
				}
				return m_isLocked.Value;
			}
		}

		#endregion
        #region Resource Overrides

        /// <summary>
		/// Add a resource override to this resource.
		/// </summary>
		/// <param name="overide">The override to add</param>
		public void AddResourceOverride(ResourceOverride overide)
		{
			m_overrides.Add(overide);	
			OnChanged(new ResourceEventArgs(ResourceEventArgs.ResourceChangedEventType.kResourceOverrideChanged));
		}

		/// <summary>
		/// Add a resource override to this resource.
		/// </summary>
		/// <param name="regionCode">The region of the override</param>
		/// <param name="filename">The path to the replacement resource</param>
		/// <param name="minAge">The minimum user age required</param>
		/// <param name="parentalControlLevel">The lowest parental control level available to the user</param>
		/// <returns>The ResourceOverride instance that was created</returns>
		public virtual ResourceOverride AddResourceOverride(string regionCode, string filename, int minAge, int parentalControlLevel)
		{
			ResourceOverride overide = new ResourceOverride(regionCode, filename, minAge, parentalControlLevel);
			AddResourceOverride(overide); 
			return overide; 
		}

		/// <summary>
		/// Edit an existing resource override.
		/// </summary>
		/// <param name="regionCode">The region of the override</param>
		/// <param name="filename">The path to the replacement resource</param>
		/// <param name="minAge">The minimum user age required</param>
		/// <param name="parentalControlLevel">The lowest parental control level available to the user</param>
		public void EditOverride(ResourceOverride overide, string regionCode, string filename, int minAge, int parentalControlLevel)
		{
			overide.Locale = regionCode;
			overide.Filename = filename;
			overide.MinAge = minAge;
			overide.ParentalControlLevel = parentalControlLevel;
			OnChanged(new ResourceEventArgs(ResourceEventArgs.ResourceChangedEventType.kResourceOverrideChanged));
		}

		/// <summary>
		/// Remove an overide from this resource.
		/// </summary>
		/// <param name="overide"></param>
		public void DeleteOverride(ResourceOverride overide)
		{
			m_overrides.Remove(overide);	
			OnChanged(new ResourceEventArgs(ResourceEventArgs.ResourceChangedEventType.kResourceOverrideChanged));
		}

		/// <summary>
		/// Delete an overide from this resource.
		/// </summary>
		/// <param name="index">Index of the overide to remove</param>
		public void DeleteOverrideAt(int index)
		{
			// An out-of-range index is ignored silently and raises no event.
			if( index >= 0 && index < m_overrides.Count )
			{
				m_overrides.RemoveAt(index);	
				OnChanged(new ResourceEventArgs(ResourceEventArgs.ResourceChangedEventType.kResourceOverrideChanged));
			}
		}

		/// <summary>
		/// Return the resource override that this user will receive when the Object generates a resource tree from the content.
		/// </summary>
		/// <param name="user">The user whose details will be considered when performing the object build process</param>
		/// <returns>null if the user will receive no override</returns>
		public ResourceOverride GetResourceOverride(User user)
		{
			// Returns null both when there are no overrides and when none permits the user.
			if (!HasOverrides)
			{
				return null;
			}

			// Overrides are tried in list order and the first permitted one wins, so list order is
			// priority order.
			foreach (ResourceOverride ro in m_overrides)
			{
				if (ro.IsUserPermitted(user))
				{
					return ro;
				}
			}
			return null;
		}

		/// <summary>
		/// Move a resource override in the overide list order
		/// </summary>
		/// <param name="fromIndex"></param>
		/// <param name="toIndex"></param> 
		/// <returns>If the move was performed successfully</returns>
		public virtual bool MoveOverride(int fromIndex, int toIndex)
		{
			// Equal indices and out-of-range indices both return false with no event raised.
			if (fromIndex != toIndex)
			{
				// validate the indices 
				if (fromIndex >= 0 && fromIndex < m_overrides.Count &&
					toIndex >= 0 && toIndex < m_overrides.Count)
				{
					// exchange overrides at the given indices
					ResourceOverride ro = m_overrides[fromIndex];
					m_overrides[fromIndex] = m_overrides[toIndex];
					m_overrides[toIndex] = ro;
					OnChanged(new ResourceEventArgs(ResourceEventArgs.ResourceChangedEventType.kResourceOverrideChanged));
					return true;
				}
			}

			return false;
		}

		#endregion
		#region Compare equality
		public string[] GetLockedProperties()
		{
			return m_propertiesToCompare;
		}

		public override bool Equals(object obj)
		{		
			// Check for null values and compare run-time types.
			if (!(obj is ObjectResource))
				return false;

			ObjectResource resource = obj as ObjectResource;
			
			Type dataType = this.GetType();

			// Compare only the _properties_ defined in the template and not the values for the whole object (as ex. in the xml attributes)				
			foreach (string propName in m_propertiesToCompare)
			{
				// Properties are looked up by name on the runtime type; each name in the list must
				// exist and be non-null or this throws.
				PropertyInfo propInfo = dataType.GetProperty(propName);

				object valueFromThisData = propInfo.GetValue(this, null);
				object valueFromObjectData = propInfo.GetValue(resource, null);

				// Return false if the values of the current property does not match
				if (!valueFromThisData.Equals(valueFromObjectData))
				{
					return false;
				}
			}

			return true;
		}
		#endregion
		#region Internal?

		/// <summary>
		/// Bind and Unbind must be paired for the same ObjectDef, otherwise the handler keeps
		/// receiving events.
		/// </summary>
		internal void Bind(ObjectDef o)
		{
			Changed += o.ResourceChanged;
		}

		internal void Unbind(ObjectDef o)
		{
			Changed -= o.ResourceChanged;
		}

		#endregion
		#region Private Methods

		private void SetProtectedToDefault(bool defaultProtectedValue)
		{
			m_protected = defaultProtectedValue;
			OnChanged(new ResourceEventArgs(Name, Name, m_protected.ToString(), ResourceEventArgs.ResourceChangedEventType.kProtectedChanged));  
		}

		private bool ValidateProtectedModification()
		{																			
			if (ObjectManager.HasDefaultProtectValue(Type))
			{
				// Do not allow the protect property to be modified for resource types where the property must always be protected/unprotected
				// Check the protect value for the specific resource type
				if ((ObjectManager.IsAlwaysProtected(Type) && Protected == true || ObjectManager.IsAlwaysUnprotected(Type) && Protected == false))
				{					
					string message = "Failed to modify protect property for '" + Name + "', the resource type '" + Type + "' does not allow the protect property to be modified";
					
					// MessageBox for errors
					MessageBox.Show(message, "Failed to edit property", MessageBoxButtons.OK, MessageBoxIcon.Warning);

					return false;
				}
			}

			return true;
		}
		#endregion
		#region Changed			
		
		public delegate void ResourceChangedHandler(object sender, ResourceEventArgs e);
		// The actual event
		public event ResourceChangedHandler Changed;

		#endregion
		#region Protected Methods
		protected void OnChanged(String oldName, String newName)
		{
			OnChanged(new ResourceEventArgs(oldName, newName));
		}

		// Implement a OnChanged method to be used by all derived classes of ObjectResource
		protected void OnChanged(ResourceEventArgs args)
		{
			// Fire the event, by calling all the handlers that
			// are currently associated with this resource
			if (Changed != null)
			{			
				Changed(this, args);
			}
		}
		#endregion
		
		#region Public Properties
		public enum MemoryPool
		{
			host,
			main
		};
		
		private IObjectDef m_parent;
		/// <summary>
		/// Parent is null when the owning definition does not also implement IParentable.
		/// </summary>
		[Browsable(false)]public IParentable Parent
		{
			get
			{
				return m_parent as IParentable;
			}
		}

		[Browsable(false)]public object ParentObject
		{
			get
			{
				return m_parent;
			}
		}

		[Browsable(false)]public List<ResourceOverride> Overrides
		{
			get
			{
				return m_overrides;
			}
		}

		/// <summary>
		/// Always check if there are overrides, because it is possible to preview them.
		/// </summary>
		[Browsable(false)]
		public Boolean HasOverrides
		{
			get
			{
				// Used by GetResourceOverride and by Equals, where it is one of the compared
				// properties.
				return m_overrides.Count > 0;
			}
		}
		#endregion
		#region Private Collection
		string m_type;
		private String m_name;
		private Boolean m_deferredLoading;
		private Boolean m_protected;
		MemoryPool m_memory;
		private uint m_id;
		private bool m_hasId;

		private bool? m_isLocked;

		protected List<ResourceOverride> m_overrides;		
		#endregion
	}

	/// <summary>
	/// This class describes a resource (file) that is located locally in the same directory as the build directory the object resides in.
	/// </summary>
	/// <remarks>
	/// All local resources in an Object with the same name must be of the same type, otherwise the object will not build.
	/// </remarks>
	public class ObjectLocalResource : ObjectResource , IObjectClonable
	{
		public ObjectLocalResource( String name, String type, String file, bool deferredLoading, bool isProtected, IObjectDef parent)
			: base( name, type, deferredLoading, isProtected, MemoryPool.main, parent )
		{
			File = file;
		}
		
		public ObjectLocalResource( String name, String type, String file, bool deferredLoading, IObjectDef parent)
			: base( name, type, deferredLoading, MemoryPool.main, parent )
		{ 
			File = file;
		}

		public ObjectLocalResource( String name, String type, String file, bool deferredLoading, MemoryPool memory, IObjectDef parent)
			: base( name, type, deferredLoading, memory, parent )
		{ 
			File = file;
		}

		public ObjectLocalResource( String name, String type, String file, bool deferredLoading, bool isProtected, MemoryPool memory, IObjectDef parent)
			: base( name, type, deferredLoading, isProtected, memory, parent )
		{
			File = file;
		}

		#region Overrides
		/// <summary>
		/// Overrides default implementation in ObjectResource so as to make sure that the local object resource
		/// always has the default resource as its first override
		/// </summary>
		public override ResourceOverride AddResourceOverride(string regionCode, string filename, int minAge, int parentalControlLevel)
		{
			// Check to see if the first overide is already a default. If so, act like the base impl
			if (m_overrides.Count > 0 && 
				m_overrides[0].Locale == "*-*" && 
				m_overrides[0].MinAge == 0 &&
				m_overrides[0].ParentalControlLevel == -1)
			{	
				return base.AddResourceOverride(regionCode, filename, minAge, parentalControlLevel);
			}

			// If this impl is used to set the default resource...
			if (regionCode == "*-*" || regionCode == "")
			{
				if (minAge == 0 && parentalControlLevel == -1)
				{
					File = filename;
				}
			}
			return base.AddResourceOverride(regionCode, filename, minAge, parentalControlLevel);
		}

		/// <summary>
		/// Move a resource override in the overide list order
		/// </summary>
		/// <param name="fromIndex"></param>
		/// <param name="toIndex"></param>
		/// <returns></returns>
		public override bool MoveOverride(int fromIndex, int toIndex)
		{
			// The base call validates the indices and swaps, so the overrides list is only read
			// here after a successful swap.
			bool success = base.MoveOverride(fromIndex, toIndex);
			
			if (success)
			{
				// Moving an all-default override to index 0 makes its file the resource's File;
				// moves to other positions never touch File.
				if ((toIndex == 0) &&
					(m_overrides[toIndex].Locale == "*-*") && 
					(m_overrides[toIndex].MinAge == 0) && 
					(m_overrides[toIndex].ParentalControlLevel == -1))
				{
					File = m_overrides[toIndex].Filename;
				}				
			}

			return success;
		}
				
		#endregion
		#region Properties

		/// <summary>
		/// The path to the resource, this must be relative to the build directory the object
		/// will finally exist in
		/// </summary>
		[Editor(typeof(PropertyEditing.RelativePathEditor), typeof(UITypeEditor))]
		[Description("The path to the resource file")]
		public String File
		{
			get
			{
				// Return the value and let the user decide which seperator should be used (\\ or /)
				return m_file; 
			}
			set
			{
                // The file is simplified before any checks, so separator and rooted tests see the
                // normalised form.
                string simpleFile = PathUtils.Simplify(value);
                // Local resources are relative to the build folder, so one leading separator is
                // dropped; only the first is removed, so "//x" keeps one.
                if (simpleFile.StartsWith("\\") || simpleFile.StartsWith("/"))
				{
					// Always remove first path separator (local resources shouldn't start with a path separator since they are relative from the objectbuild folder)
					simpleFile = simpleFile.Substring(1);
				}
				
				// Check for absolute path
                if (Path.IsPathRooted(simpleFile))
				{
					// Only allow absolute paths if they are placed in the build folder!
                    if (!Utilities.IsPathUnderBuildFolder(simpleFile))
					{
						throw new InvalidOperationException(ApplicationLocalisation.Instance.GetPhrase("FileNotInBuildFolder"));
					}
					else 
					{
						// Remove the absolut path to the build folder from the absolute path (to only store the relative path to the file) 
						String buildFolder = ObjectManager.BuildFolder.ToLower();
						m_file = simpleFile.Substring(buildFolder.Length);
					}
				}
				else 
				{
					m_file = simpleFile;
				}
				
				// The event carries the stored relative value, not the value passed in.
				OnChanged(Name, Name, File);
			}
		}

		[Browsable(false)]
		public String FullFilePath
		{
			get
			{
				// Rebuilds an absolute path from the build folder and the stored relative File.
				return Path.Combine(ObjectManager.BuildFolder, File);
			}
		}		
		#endregion
		#region Private methods
		protected void OnChanged(String oldName, String newName, String file)
		{
			OnChanged(new ResourceEventArgs(oldName, newName, file, ResourceEventArgs.ResourceChangedEventType.kInternalResourceChanged));
		}
		#endregion
		#region IObjectClonable Members

		public IParentable Clone(IObjectDef parent)
		{
			// The clone copies protection and the memory pool explicitly.
			ObjectLocalResource clone = new ObjectLocalResource(Name, Type, File, DeferredLoading, Protected, Memory, parent);

			// Overrides are recreated rather than shared, and added straight to the list, so the
			// clone raises no override events.
			foreach (ResourceOverride ro in m_overrides)
			{
				ResourceOverride roClone = new ResourceOverride(ro.Locale, ro.Filename, ro.MinAge, ro.ParentalControlLevel);
				clone.Overrides.Add(roClone);
			}

			return clone;
		}

		#endregion
		#region Private properties
		private String m_file;
		#endregion
	}

	/// <summary>
	/// This class describes a resource that is not located in the same directory as the object build directory,
	/// instead it exists in a seperate object.
	/// </summary>
	public class ObjectExternalResource : ObjectResource , IObjectClonable
	{
		public ObjectExternalResource( String name, String type, String externalName, Uuid uuid, bool deferredLoading, bool isProtected, IObjectDef parent)
			: base( name, type, deferredLoading, isProtected, MemoryPool.main, parent )
		{
			m_externalName = externalName;
			m_objectUuid = uuid;
		}

		public ObjectExternalResource( String name, String type, String externalName, Uuid uuid, bool deferredLoading, IObjectDef parent)
			: base( name, type, deferredLoading, MemoryPool.main, parent )
		{
			m_externalName = externalName;
			m_objectUuid = uuid;
		}

		private void OnChanged(String oldName, String newName, String externalName, Uuid uuid)
		{
			OnChanged(new ResourceEventArgs(oldName, newName, externalName, uuid));
		}

		#region IObjectClonable Members

		public IParentable Clone(IObjectDef parent)
		{
			// The clone keeps the same external name, UUID and memory pool.
			ObjectExternalResource clone = new ObjectExternalResource(Name, Type, ExternalName, ObjectUuid, DeferredLoading, Protected, parent);
			clone.Memory = Memory;

			return clone;
		}

		#endregion
		#region Properties
		/// <summary>
		/// The name of the resource in the external object.  The resource in the external object should have
		/// the same type as specified in the local resource.
		/// </summary>
		public String ExternalName
		{
			get
			{
				return m_externalName;
			}
			set
			{
				m_externalName = value;
				OnChanged(Name, Name, ExternalName, ObjectUuid);
			}
		}

		/// <summary>
		/// The UUID of the external object.  This is used to match up the references correctly.
		/// </summary>
		public Uuid ObjectUuid
		{
			get
			{
				return m_objectUuid;
			}
			set
			{
				m_objectUuid = value;
				OnChanged(Name, Name, ExternalName, ObjectUuid);
			}
		}
		#endregion
		#region Private properties
		private String m_externalName;
		private Uuid m_objectUuid;
		#endregion

	}		
}
