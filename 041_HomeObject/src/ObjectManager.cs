using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Text.RegularExpressions;
using Pridaren.Dom;
using Pridaren.Dom.Internal;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Home.Core;
using Home.Object;
using Home.Object.Dom;
using Home.BAR;
using Home.Object.Localisation.Dom;
using Home.Object.Service;
using Home.Graphics;
using Home.Object.ObjectCatalogue;
using System.Drawing;
using System.Windows.Forms;

namespace Home.Object
{
	/// <summary>
	/// This class performs all management functions for IObjectDef. 
	/// </summary>
	public class ObjectManager
	{
		//Constants used to indicate what type of object file is being worked with
		private enum ObjectFileType { kError, kStandard, kPackage };

		#region Global Constants

		/// <summary>
		/// The general objects namespace (URI after xmlns=)
		/// </summary>
		public const string ms_objectNamespace = "http://home.soltaza.net/schema/object";
		/// <summary>
		/// The general localisation namespace (URI after xmlns=)
		/// </summary>
		public const string ms_objectLocalisationNamespace = "http://home.soltaza.net/schema/localisation/1_0_0";

		#endregion //Global Constants

		#region Private Constants
		
		//The relative file name of the object, resource, 
		//localisation and metadata files 
		private const string ms_objectFilename = "object.xml";
		private const string ms_resourcesFilename = "resources.xml";
		private const string ms_localisationFilename = "localisation.xml";
		private const string ms_metadataFilename = "metadata.xml";

		// object editor stores some state information in this file. Currently we don't
		// use it, but we still create it to be able to load non-corrupt object files.
		private const string ms_editorFilename = "editor.oxml";

		private const string ms_odcFilename = "object.odc";
		private const string ms_validationFilename = "validations.xml";

		private const string ms_loggerName = "ObjectManagerLogger"; 

		#endregion //Private Constants
		
		#region Private Static Variables
		
		//Singleton
		private static ObjectManager m_instance = null;
		
		private static string[] m_internalComponents = 
		{
			"portable",
			"text_label",
			"clothing_collection",
			"trophy",
			"rig"
		};

		// The application localisation
		private static ApplicationLocalisation m_localisation = null;

		//The path to the objects folder
		private static string m_objectFolder = null;

		//This is the project directory path i.e. where the "build/objects" dir and "resources" dirs are in the same dir
		private static string m_resourceRoot = null;

		// The path to the schema folder
		private static string m_schemaFolder = null;

		private const string ms_masterLocalisationFilename = "object_master.xml";
		private static Uri m_masterLocalisationUri = null;

		//The object service (used for queueing db requests)
		private static ObjectService m_objectService = null;

		#endregion //Private Static Variables

		#region Private Constructors
		/// <summary>
		/// Return the singleton ObjectManager instance.
		/// This is only used if you want to do mass data management
		/// and don't care about locks or sending requests to the packaging service.
		/// Use the non-static Uri constructor and load objects as needed.
		/// </summary>
		/// <returns></returns>
		public static ObjectManager CreateSynchronous()
		{
			// The synchronous flag is set before the singleton check, so it stays set even when
			// this call then throws because an instance already exists.
			ObjectService.Synchronous = true;

			if (m_instance == null)
			{
				// Initialise, called from the constructor, has already stored this object in
				// m_instance. This assignment stores the same object again.
				m_instance = new ObjectManager();
			}
			else
			{
				// Every factory allows exactly one instance per process. A second Create or
				// CreateSynchronous throws, whichever overload was used first.
				throw new System.InvalidOperationException("ObjectManager has already been created");
			}
			
			return m_instance;
		}
		
		public static ObjectManager Create()
		{
			if (m_instance == null)
			{
				m_instance = new ObjectManager();
			}
			else
			{
				throw new System.InvalidOperationException("ObjectManager has already been created");
			}
			
			return m_instance;
		}

		/// <summary>
		/// Factory method to create ObjectManager. If you pass a value 
		/// of false for the useDatabase parameter, then the object manager
		/// will make no effort to connect to the database server or use
		/// source control.
		/// </summary>
		/// <param name="useDatabase"></param>
		/// <returns></returns>
		public static ObjectManager Create(bool useDatabase)
		{
			if (m_instance == null)
			{
				// When useDatabase is false, m_objectService stays null. DeleteObject and any
				// other caller of ObjectService must check for null.
				m_instance = new ObjectManager(useDatabase);
			}
			else
			{
				throw new System.InvalidOperationException("ObjectManager has already been created");
			}

			return m_instance;
		}

		public static ObjectManager Create(string objectFolder, string resourceRoot, 
			string schemaFolder)
		{
			if (m_instance == null)
			{
				m_instance = new ObjectManager(objectFolder, resourceRoot, schemaFolder);
			}
			else
			{
				throw new System.InvalidOperationException("ObjectManager has already been created");
			}
			
			return m_instance;
		}
		
		/// <summary>
		/// Factory method to create ObjectManager. If you pass a value 
		/// of false for the useDatabase parameter, then the object manager
		/// will make no effort to connect to the database server or use
		/// source control.
		/// </summary>
		/// <param name="objectFolder"></param>
		/// <param name="resourceRoot"></param>
		/// <param name="schemaFolder"></param>
		/// <returns></returns>
		public static ObjectManager Create(string objectFolder, string resourceRoot,
			string schemaFolder, bool useDatabase)
		{
			if (m_instance == null)
			{
				m_instance = new ObjectManager(objectFolder, resourceRoot, schemaFolder, useDatabase);
			}
			else
			{
				throw new System.InvalidOperationException("ObjectManager has already been created");
			}

			return m_instance;
		}

		/// <summary>
		/// This constructor and the next one use the folders exactly as given. They do not simplify
		/// the paths or set a schema resolver, unlike the parameterless constructor.
		/// </summary>
		private ObjectManager(string objectFolder, string resourceRoot, string schemaFolder)
		{
			// Set the object folder information
			m_objectFolder = objectFolder;
			m_resourceRoot = resourceRoot;
			m_schemaFolder = schemaFolder;

			// Initialise reads m_schemaFolder through LoadSchema, so the folder fields must be
			// assigned before this call.
			Initialise();

			m_objectService = new ObjectService();
		}

		private ObjectManager(string objectFolder, string resourceRoot, string schemaFolder, bool useDatabase)
		{
			// Set the object folder information
			m_objectFolder = objectFolder;
			m_resourceRoot = resourceRoot;
			m_schemaFolder = schemaFolder;

			Initialise();

			if (useDatabase)
			{
				m_objectService = new ObjectService();
			}
		}

		private ObjectManager()
		{
			m_objectFolder = PathUtils.Simplify(Path.Combine(PathUtils.GetProjectRoot(), "build/objects"));
			m_resourceRoot = PathUtils.Simplify(PathUtils.GetProjectRoot());
			m_schemaFolder = PathUtils.Simplify(Path.Combine(PathUtils.GetToolsRoot(), "schema"));
			// Only this constructor installs the file stream resolver for schema includes. It must
			// run before Initialise, because Initialise loads the schemas.
			DomSchemaRegistry.SchemaResolver = new FileStreamResolver(m_schemaFolder);
		
		    Initialise();

			m_objectService = new ObjectService();
		}

		private ObjectManager(bool useDatabase)
		{
			m_objectFolder = PathUtils.Simplify(
                Path.Combine(PathUtils.GetProjectRoot(), "build/objects"));
			m_resourceRoot = PathUtils.Simplify(PathUtils.GetProjectRoot());
			m_schemaFolder = PathUtils.Simplify(
                Path.Combine(PathUtils.GetToolsRoot(), "schema"));

			Initialise();

			// If we're not using the database, don't create the service
			if (useDatabase)
			{
				m_objectService = new ObjectService();
			}		
		}
		#endregion //Private Contructors

		#region Singleton
		
		/// <summary>
		/// Singleton accessor
		/// </summary>
		/// <returns></returns>
		public static ObjectManager Instance
		{
			get { return m_instance; }
			// The setter replaces the singleton without resetting any static state. The folders,
			// service and localisation set by the first instance remain in effect.
			set { m_instance = value; }
		}
		
		#endregion //Singleton

		#region Fields

		//A dictionary of components
		private Dictionary<string,ComponentDefinition> m_componentDefinitions;
        private Dictionary<string, DomComplexType> m_componentComplexTypes;
		
		//A dictionary of all loaded objects
		// Looked up, added to and cleared in Synchronized members: the object index is built on a
		// thread through this cache (ObjectService) while the window reads objects
		private Dictionary<string, IObjectDef> m_loadedObjects;


		// Object service used to resolve source control paths and perform checkin outs, etc.
		private ISourceControlService m_sourceControlService = null;

		#endregion //Fields

		#region Public Methods (Object Creating, Cloning, Deleting & Retrieving)
		
		/// <summary>
		/// Create a new object
		/// </summary>
		/// <returns>The newly created object</returns>
		public IObjectDef CreateObject()
		{
			//Generate the new uuid
			Uuid uuid = Uuid.NewUuid();
			//Add the object
			return CreateObject(uuid);
		}

		/// <summary>
		/// Create a new object
		/// </summary>
		/// <param name="uuid"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public IObjectDef CreateObject(Uuid uuid)
		{
			//Make sure the object does't exist
			if (DoesObjectExist(uuid))
			{
				// Only object.xml is checked here. An existing package for the same uuid does not
				// block creation.
				throw new ObjEdObjectAlreadyExistsException(uuid.ToString());
			}
			
			//Create a uri for this uuid
			Uri objUri = CreateObjectUri(uuid);

			//Create a new object definition
			IObjectDef result = new ObjectDef(uuid);

			//Create a header component
			ObjectComponent header = result.CreateComponent("header");
			//Add it to the object definition
			result.AddComponent(header);
			//Create a default name
			header.SetValue("name", "Untitled", true);

			//Add to the dictionary
			m_loadedObjects.Add(ToLoadedObjectKey(objUri), result);

			// Update the object's ODC
			result.Odc.Update(result);

			return result;
		}

		/// <summary>
		/// Force the setting of default header values. Typically
		/// used when an object has been cloned or replaced.
		/// </summary>
		/// <param name="o"></param>
		public void SetDefaultHeaderData(IObjectDef o, string name, string desc)
		{
			SetDefaultHeaderData(o, name, desc, false);
		}

		/// <summary>
		/// Force the setting of default header values. Typically
		/// used when an object has been cloned or replaced.
		/// </summary>
		/// <param name="o"></param>
		/// <param name="currentLocaleOnly">When this is true, other locales contain no data</param>
		public void SetDefaultHeaderData(IObjectDef o, string name, string desc, bool currentLocaleOnly)
		{
			// The object must already have a "header" component.
			ObjectComponent header = o.Components["header"];
			string nameKey = "kName";
			string descKey = "kDesc";
			string defaultName = ApplicationLocalisation.Instance.GetPhrase("NotLocalised");
			string defaultDesc = ApplicationLocalisation.Instance.GetPhrase("NotLocalised");
			// The default text is the localised "NotLocalised" phrase with the given text
			// appended. For example, the phrase "[NL] " and the name "Chair" give "[NL] Chair".
			defaultName += name;
			defaultDesc += desc;

			// Set up the header component		
			header.SetValue("name", nameKey, true);
			header.SetValue("description", descKey, true);
			header.SetValue("object_version", "1.0", true);
			header.SetValue("author", SystemInformation.UserName, true);

			// Deal with localised names
			// Set all locales to default values
			ObjectLocalisedItem nameLocItem = o.GetLocalisedItem(nameKey);
			if (nameLocItem == null)
			{
				nameLocItem = o.CreateLocalisedItem(nameKey);
				o.AddLocalisedItem(nameLocItem);
			}

			ObjectLocalisedItem descLocItem = o.GetLocalisedItem(descKey);
			if (descLocItem == null)
			{
				descLocItem = o.CreateLocalisedItem(descKey);
				o.AddLocalisedItem(descLocItem);
			}
			
			// Clear all other languages if we're only supporting one locale at the moment
			if (currentLocaleOnly && Config.Instance.SupportedLanguages.Contains(ApplicationLocalisation.Instance.Language))
			{
				// Blank the other locales
				foreach (string lang in SupportedLanguages)
				{
					nameLocItem.SetLocalisedPhrase(lang, string.Empty);
					descLocItem.SetLocalisedPhrase(lang, string.Empty);
				}

				// Set current locale
				nameLocItem.SetLocalisedPhrase(ApplicationLocalisation.Instance.Language, name);
				descLocItem.SetLocalisedPhrase(ApplicationLocalisation.Instance.Language, desc);
			}
			else
			{
				// Set default locales
				foreach (string lang in SupportedLanguages)
				{
					nameLocItem.SetLocalisedPhrase(lang, defaultName);
					descLocItem.SetLocalisedPhrase(lang, defaultDesc);
				}
			}

			// Update the object's ODC
			o.Odc.Update(o);

		}

		/// <summary>
		/// Clone an object
		/// </summary>
		/// <param name="o"></param>
		/// <returns></returns>
		public IObjectDef Clone(IObjectDef o)
		{
			// Only local object definitions can be cloned
			if (o is Home.Object.ObjectDef)
			{
				return new ObjectDef(Uuid.NewUuid(), o as ObjectDef);
			}
			else
			{
				throw new Exception("Not clonable");
			}
		}

		/// <summary>
		/// Create an empty oxml editor file
		/// </summary>
		/// <param name="uuid"></param>
		public void CreateEditorFile(Uuid uuid)
		{
			// Creates the file named by EditorFilename (editor.oxml) in the object's folder.
			Uri fileUri = new Uri(CreateObjectUri(uuid), EditorFilename);
			XmlQualifiedName type = new XmlQualifiedName("editor", ms_objectNamespace);
            DomCollection document = new DomCollection(fileUri, type);
			document.Write(null);
		}

		/// <summary>
		/// Delete the specified object
		/// </summary>
		/// <param name="uuid"></param>
		public void DeleteObject(Uuid uuid)
		{
			Uri uri = CreateObjectUri(uuid);
			
			//Clear the object cache
			ObjectManager.Instance.ClearCache(uuid);
			
			// Find the files to delete
			string useDir, objectFile, resourceFile, localisationFile, metadataFile, editorFile, 
				validationsFile, packageFile, catalogueEntryFile;
			useDir = uri.LocalPath;						
			objectFile = Path.Combine(useDir, ms_objectFilename); 
			resourceFile = Path.Combine(useDir, ms_resourcesFilename); 
			localisationFile = Path.Combine(useDir, ms_localisationFilename); 
			metadataFile = Path.Combine(useDir, ms_metadataFilename);
			editorFile = Path.Combine(useDir, ms_editorFilename); 
			packageFile = Path.Combine(useDir, ms_odcFilename); 
			catalogueEntryFile = Path.Combine(useDir, CatalogueEntryFilename); 
			validationsFile = Path.Combine(useDir, ms_validationFilename); 
			
			// Delete the files if they exist
			if (File.Exists(objectFile))
				File.Delete(objectFile);
			if (File.Exists(resourceFile))
				File.Delete(resourceFile);
			if (File.Exists(localisationFile))
				File.Delete(localisationFile);
			if (File.Exists(metadataFile))
				File.Delete(metadataFile);
			if (File.Exists(editorFile))
				File.Delete(editorFile);
			if (File.Exists(packageFile))
				File.Delete(packageFile);
			if (File.Exists(catalogueEntryFile))
				File.Delete(catalogueEntryFile);
			if (File.Exists(validationsFile))
				File.Delete(validationsFile);

			// Delete the object folder if it's empty
			if (Directory.Exists(uri.LocalPath))
			{
				// The search covers subfolders too. The folder, with any empty subfolders, is
				// removed only when no file remains anywhere beneath it.
				string[] files = Directory.GetFiles(
					uri.LocalPath, "*", SearchOption.AllDirectories);
				if (files.Length == 0)
					Directory.Delete(uri.LocalPath, true);
			}

			// Delete from the database
			if (ObjectManager.ObjectService != null && ObjectManager.ObjectService.Exists(uuid))
			{
				ObjectManager.ObjectService.Delete(uuid);
			}
		}

		/// <summary>
		/// Get the object's title, localised for the current locale
		/// </summary>
		/// <param name="objUuid"></param>
		/// <returns></returns>
		public string GetObjectName(Uuid objUuid)
		{
			string objName = null;

			IObjectDef objDef = ObjectManager.Instance.GetObject(objUuid);

            if (objDef != null)
            {
                // Get the object's title localised
                ObjectComponent objHeader = objDef.GetComponent("header");
                // The header "name" value is a localisation key. If no localised item exists for
                // it, the key itself is returned. The result is null if the object cannot be
                // loaded, and a missing header component is not handled here.
                string nameKey = objHeader.GetData("name").ToString();
                ObjectLocalisedItem objTitle = objDef.GetLocalisedItem(nameKey);
                if (objTitle == null)
                {
                    // Object doesn't have a localised name, use the name key
                    objName = nameKey;
                }
                else
                {
                    objName = objTitle.GetLocalisedPhrase(ApplicationLocalisation.Instance.Language);
                }
            }

			return objName;
		}

		public IObjectDef GetObject(string uuid)
		{
			// An invalid uuid string returns null instead of throwing.
			if (Uuid.IsValid(uuid) == false)
				return null;

			Uuid thisUuid = new Uuid(uuid);
			return ObjectManager.Instance.GetObject(thisUuid);
		}

		/// <summary>
		/// Path based object retrieval
		/// </summary>
		/// <param name="uuid"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public IObjectDef TryGetObject(Uuid uuid)
		{
			Uri objUri = CreateObjectUri(uuid);

			// Test the cache
			if (IsObjectLoaded(uuid))
			{
				return m_loadedObjects[ToLoadedObjectKey(objUri)];
			}		
			else
			{
				// If the object exists
				if (DoesObjectExist(uuid) ||
					DoesObjectPackageExist(uuid))
				{
					// Load up the object file type
					IObjectDef retObj = null;
					// Unlike GetObject, this method does not catch load exceptions, so a failing
					// ObjectDef or PackedObjectDef constructor propagates to the caller. Nothing
					// is cached in that case.
					ObjectFileType type = GetObjectType(uuid);					
					switch (type)
					{
						case ObjectFileType.kStandard :
							retObj = new ObjectDef(uuid);
							break;
						case ObjectFileType.kPackage :
							retObj = new PackedObjectDef(uuid);
							break;
                        default :
                            break;
					}
					
					// Add to the dictionary
					m_loadedObjects.Add(ToLoadedObjectKey(objUri), retObj);

					return retObj;
				}
			}

			return null;
		}

        /// <summary>
        /// Path based object retrieval
        /// </summary>
        /// <param name="uuid"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public IObjectDef GetObject(Uuid uuid)
        {
            Uri objUri = CreateObjectUri(uuid);

            // Test the cache
            if (IsObjectLoaded(uuid))
            {
                return m_loadedObjects[ToLoadedObjectKey(objUri)];
            }
            else
            {
                // If the object exists
                if (DoesObjectExist(uuid) ||
                    DoesObjectPackageExist(uuid))
                {
                    // Any failure while loading returns null and leaves nothing in the cache, so a
                    // later call retries the load from disk.
                    try
                    {
                        // Load up the object file type
                        IObjectDef retObj = null;
                        ObjectFileType type = GetObjectType(uuid);
                        switch (type)
                        {
                            case ObjectFileType.kStandard:
                                retObj = new ObjectDef(uuid);
                                break;
                            case ObjectFileType.kPackage:
                                retObj = new PackedObjectDef(uuid);
                                break;
                            default:
                                break;
                        }

                        // Add to the dictionary
                        m_loadedObjects.Add(ToLoadedObjectKey(objUri), retObj);

                        return retObj;
                    }
                    catch (IOException)
                    {
                        // Ignore and return null since we want to assume that the file can't be found. This is so
                        // LoadUtil can cope with missing or inaccessible files
                        return null;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }

            return null;
        }

		#endregion //Public Methods (Object Creating, Cloning, Deleting & Retrieving)

		#region Object File Names
		
		/// <summary>
		/// Get a list of object files full paths associated with the given object
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static Uri[] GetObjectFilelist(IObjectDef obj)
		{
			if (obj != null)
			{
				Uri[] filelist = new Uri[]
					{
						obj.ObjectFileUri,
						obj.ResourceFileUri,
						obj.MetadataFileUri,
						obj.LocalisationFileUri,
						new Uri(obj.Uri, EditorFilename),
						new Uri(obj.Uri, OdcFilename),
						new Uri(obj.Uri, CatalogueEntryFilename),
						new Uri(obj.Uri, ValidationsFilename)
					};
				return filelist;
			}
			else
			{
				return new Uri[] { };
			}
		}

		/// <summary>
		/// Get a list of names of all the axml files in the object folder
		/// </summary>
		public static string[] ObjectFilenames
		{
			get
			{
				string[] objFiles = new string[]
				{
					ms_objectFilename, 
					ms_resourcesFilename, 
					ms_metadataFilename, 
					ms_localisationFilename,
					ms_editorFilename,
					ms_odcFilename,
					CatalogueEntryFilename,
					ms_validationFilename
				};
				
				return objFiles;
			}
		}

		/// <summary>
		/// Check if the file is an object file
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public static bool IsObjectFilename(string fileName)
		{
			foreach (string f in ObjectFilenames)
				if (f == fileName)
					return true;

			return false;
		}

		#endregion

		#region Odc Data Services

		public static Odc GetOdc(Uuid uuid)
		{
			// For a loaded object, this returns its in-memory ODC, which reflects unsaved edits.
			// Otherwise, the ODC is read from disk.
			if (Instance != null && Instance.IsObjectLoaded(uuid))
			{
				// Return updated data from loaded object
				IObjectDef obj = Instance.GetObject(uuid);
				return obj.Odc;
			}

			return LoadOdc(uuid);
		}

		/// <summary>
		/// Check if the odc that is being read in is either an unversioned or a v1.0 file and perform the load
		/// based on what is returned there. This rule will need to be expanded when newer versions
		/// of the odc file are created.
		/// </summary>
		/// <param name="odcPath"></param>
		public static Odc LoadOdc(string odcPath, string buildFolder)
		{
			if (File.Exists(odcPath))
			{
				try
				{
					// Load and parse file
					XmlReader reader = XmlReader.Create(odcPath);
					Odc result = null;

					// Load the document
					XmlDocument doc = new XmlDocument();
					doc.Load(reader);
					// The reader is closed before the version loaders run, because each of them
					// opens odcPath again by path.
					reader.Close();

					// Determine which version is being referenced. If the header does not exist load the original version
					if (doc.DocumentElement.Attributes["version"] == null)
					{
						result = Odc.LoadFromFile(odcPath, buildFolder);
					}
					else
					{
						// Determine which version is being referenced.
						string version = doc.DocumentElement.Attributes["version"].Value;
						switch (version)
						{
							case "1.0" :
								result = OdcV1.Odc.LoadFromFile(odcPath, buildFolder);
								// Files read by the version 1.0 loader start as not dirty.
								result.Dirty = false;
								break;
							// An unrecognised version returns null.
							default :
								break;
						}
					}

					return result;
				}
				catch (Exception)
				{
					// Any parse or load failure returns null. A missing file also returns null.
					return null;
				}
			}

			return null;
		}

		/// <summary>
		/// Warning - use to create temporary objects only. Use GetOdc instead
		/// will perform checks to see if an object is loaded.
		/// </summary>
		/// <param name="uuid"></param>
		/// <returns></returns>
		public static Odc LoadOdc(Uuid uuid)
		{
			// The ODC path is {ObjectFolder}/{uuid}/object.odc, matching the file DeleteObject
			// removes.
			string path = Path.Combine(ObjectFolder, Path.Combine(uuid.ToString(), ms_odcFilename));
			return LoadOdc(path, BuildFolder);
		}

		#endregion
    
		#region Public Methods (Object Paths/Uri's)

		/// <summary>
		/// Creates a uri path for the object.
		/// </summary>
		/// <param name="uuid"></param>
		/// <returns></returns>
		public Uri CreateObjectUri(Uuid uuid)
		{
			// The trailing "/" makes the URI a folder. Resolving a relative name against it
			// appends that name; for example, new Uri(objUri, "object.xml") gives
			// ".../{uuid}/object.xml" instead of replacing the uuid segment.
			string uuidPath = Path.Combine(m_objectFolder, uuid.ToString() + @"/");
			return new Uri(uuidPath);
		}

		/// <summary>
		/// This function returns the UUID that pertains to the object at the
		/// specified URI. If there is no UUID associated with the path then
		/// null should be returned, signifying this is not a valid object path
		/// </summary>
		/// <param name="uri"></param>
		/// <returns></returns>
		public static Uuid GetUuidFromObjectUri(Uri uri)
		{
			string directory = Path.GetDirectoryName(uri.LocalPath);
			// The pattern matches four groups of eight hex digits separated by hyphens, with
			// optional braces. It searches the whole local path, so the first such group anywhere
			// in the path is used.
			string regex = (@".*" +
				@"(?<uuid>(\{){0,1}" +
				@"[0-9a-fA-F]{8}\-[0-9a-fA-F]{8}\-[0-9a-fA-F]{8}\-[0-9a-fA-F]{8}" +
				@"(\}){0,1}?).*");
			Regex re = new Regex(regex);
			Match m = re.Match(uri.LocalPath);
			if (m.Success)
			{
				return new Uuid(m.Groups["uuid"].Value);
			}
			return null;
		}

		/// <summary>
		/// Converts a relative URI to it's associated UUID
		/// </summary>
		/// <param name="uri"></param>
		/// <returns></returns>
		public static Uuid GetUuidFromRelativeObjectUri(Uri uri)
		{
			string regex = (@".*" +
				@"(?<uuid>(\{){0,1}" +
				@"[0-9a-fA-F]{8}\-[0-9a-fA-F]{8}\-[0-9a-fA-F]{8}\-[0-9a-fA-F]{8}" +
				@"(\}){0,1}?).*");
			Regex re = new Regex(regex);
			// OriginalString is used because a relative Uri has no LocalPath.
			Match m = re.Match(uri.OriginalString);
			if (m.Success)
			{
				return new Uuid(m.Groups["uuid"].Value);
			}
			return null;
		}

		#endregion //Public Methods (Object Paths/Uri's)
        
		#region Public Methods (File IO)

		/// <summary>
		/// Check if the object path exists
		/// </summary>
		/// <param name="uuid"></param>
		/// <returns></returns>
		public bool DoesObjectExist(Uuid uuid)
		{
			// Only the unpacked form counts here: the object exists when its folder holds
			// object.xml. A package is checked separately by DoesObjectPackageExist.
			string uuidPath = Path.Combine(m_objectFolder, uuid.ToString() + @"/");
			
			//Check to see if the object file exists
			string objFile = Path.Combine(uuidPath, ms_objectFilename);
			return File.Exists(objFile);
		}

		public bool DoesObjectPackageExist(Uuid uuid)
		{
			// A package is a sibling file named "{uuid}.zip" in the objects folder, not a file
			// inside the object's own folder.
			string packagePath = Path.Combine(m_objectFolder, string.Format("{0}.zip", uuid.ToString()));
			return File.Exists(packagePath);
		}

		#endregion //Public Methods (File IO)

		#region Object IO Functions

		//Singleton list of resource types
		private static Dictionary<string, string[]> ms_resourceTypeExtensions = null;

		public static bool IsAllowedResource(string resourceName)
		{
			foreach (DomMetaElement elem in DomLocalResourceList.Type.Children)
				if (elem.Name == resourceName)
					return true;
						
			return false;
		}

		public static bool HasDefaultProtectValue(string resourceName)
		{
			if (IsAlwaysProtected(resourceName) ||
				IsAlwaysUnprotected(resourceName))
				return true;

			return false;
		}

		public static bool IsResourceTypeInternal(string resourceType)
		{
			if (resourceType != null)
			{
				// The annotation holds a comma-separated list. Each entry is compared exactly and
				// case-sensitively, with no trimming, so "a, b" does not match "b".
				string allowed = DomResources.Type.FindAnnotation("home.objed.resourceTypeInternal", "values");
				if (allowed != null)
				{
					string[] allowedList = allowed.Split(new char[] { ',' });
					foreach (string type in allowedList)
						if (type == resourceType)
							return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Does a given resource type have a protect state of "always protected"
		/// </summary>
		/// <param name="resourceType"></param>
		/// <returns></returns>
		public static bool IsAlwaysProtected(string resourceType)
		{
			if (resourceType != null)
			{
				string allowed = DomResources.Type.FindAnnotation("home.objed.alwaysprotected", "values");
				if (allowed != null)
				{
					string[] allowedList = allowed.Split(new char[] { ',' });
					foreach (string type in allowedList)
						if (type == resourceType)
							return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Does a given resource type have a protect state of "always unprotected"
		/// </summary>
		/// <param name="resourceType"></param>
		/// <returns></returns>
		public static bool IsAlwaysUnprotected(string resourceType)
		{
			if (resourceType != null)
			{
				string allowed = DomResources.Type.FindAnnotation("home.objed.alwaysunprotected", "values");
				if (allowed != null)
				{
					string[] allowedList = allowed.Split(new char[] { ',' });
					foreach (string type in allowedList)
						if (type == resourceType)
							return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Get an allowed resource type that matches the current extension
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		public static string[] GetResourceTypesForFile(string filename)
		{
			// The mapping is built once, on the first call, and reused for the life of the
			// process.
			if (ms_resourceTypeExtensions == null)
			{
				ms_resourceTypeExtensions = new Dictionary<string, string[]>();
				string allowed = DomResources.Type.FindAnnotation("home.objed.resourceTypeMappings", "values");
				if (allowed != null)
				{
					string[] allowedList = allowed.Split(new char[] { ',' });
					foreach (string type in allowedList)
					{
						// Each entry has the form "types:ext", where the types are joined by '-'.
						// For example, "model-file:mdl" maps the extension "mdl" to
						// ["model","file"]. An entry without ':' throws IndexOutOfRangeException.
						string[] typeMaps = type.Split(new char[] { ':' });
						string resourceType = typeMaps[0];
						string[] exts = resourceType.Split(new char[] { '-' });
						// A repeated extension throws ArgumentException from Dictionary.Add, and
						// the partly filled dictionary stays cached.
						ms_resourceTypeExtensions.Add(typeMaps[1], exts);
					}
				}
			}

			// The extension is looked up without its dot and case-sensitively. A name with no
			// extension maps to the empty key.
			string extension = Path.GetExtension(filename).Replace(".", "");
			if (ms_resourceTypeExtensions.ContainsKey(extension))
				return ms_resourceTypeExtensions[extension];
			else
				return new string[] { "file" }; // default to "file"
		}

		#endregion

		#region Additional Methods
		
		/// <summary>
		/// Writes all the loaded object definitions
		/// </summary>
		public void WriteAll()
		{
			// Every cached object is written, whether or not it has changed. An exception from one
			// Write stops the remaining writes.
			foreach (IObjectDef objDef in m_loadedObjects.Values)
			{
				objDef.Write();
			}
		}

		#endregion //Additional Methods
		
		//Begin Singleton Access

		#region Components
		
		/// <summary>
		/// Gets the description of a component from its name
		/// </summary>
		/// <param name="name">Name of the component for which to fetch the description</param>
		/// <returns>The description of the specified component</returns>
		public ComponentDefinition GetComponentDefinition(string name)
		{
			// An unknown name throws KeyNotFoundException instead of returning null.
			return m_componentDefinitions[name];
		}

		// Get the default value for a given property of a component
		public object GetDefaultValue(string component, string property)
		{
			ComponentDefinition cDef = GetComponentDefinition(component);
			if (cDef == null)
			{
				return null;
			}

			// Returns null when the component type has no child element with this property name.
			DomMetaElement elem = cDef.ComplexType.GetChild(property);
			if (elem == null)
			{
				return null;
			}
			return elem.DefaultValue;
		}
		
		#endregion //Components

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void ClearCache()
		{
			m_loadedObjects.Clear();
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void ClearCache(Uuid uuid)
		{
			m_loadedObjects.Remove(ToLoadedObjectKey(CreateObjectUri(uuid)));
		}

		#region Public Methods

		/// <summary>
		/// Sets up the object cache, schemas, DOM interfaces and component definitions
		/// </summary>
		internal void Initialise()
		{
			// The cache is recreated on every Initialise. The one-time work below is skipped
			// whenever m_instance is already set.
			m_loadedObjects = new Dictionary<string, IObjectDef>();

			// Schema loading, interface registration and persister registration happen only for
			// the first instance. Registering them a second time would repeat global
			// registrations.
			if (m_instance == null)
			{
				//Set to the instance
				m_instance = this;

				// Make the application localisation singleton
				m_localisation = new ApplicationLocalisation();
				
				//Load up the schema's
				LoadSchema();
				
				// Register the DOM interfaces
				DomInterfaceRegistry.RegisterInterface<DomObjectDef>();
				DomInterfaceRegistry.RegisterInterface<DomResources>();
				DomInterfaceRegistry.RegisterInterface<DomMetadataSet>();
				DomInterfaceRegistry.RegisterInterface<DomLocalResourceList>();
				DomInterfaceRegistry.RegisterInterface<DomExternalResourceList>();
				DomInterfaceRegistry.RegisterInterface<DomLocalisedPhraseCollection>();
				DomInterfaceRegistry.RegisterInterface<DomLocalisedPhrase>();
				DomInterfaceRegistry.RegisterInterface<DomObjectBag>();
				DomInterfaceRegistry.RegisterInterface<DomCatalogueEntry>();
				DomInterfaceRegistry.RegisterInterface<Dom.Types.ComponentDataTypeString>();
				DomInterfaceRegistry.RegisterInterface<Dom.Types.ComponentDataTypeBool>();
				DomInterfaceRegistry.RegisterInterface<Dom.Types.ComponentDataTypeInt>();
				DomInterfaceRegistry.RegisterInterface<Dom.Types.ComponentDataTypeUInt>();
				DomInterfaceRegistry.RegisterInterface<Dom.Types.ComponentDataTypeFloat>();
				DomInterfaceRegistry.RegisterInterface<Dom.Types.ComponentDataTypeVector>();
				DomInterfaceRegistry.RegisterInterface<Dom.Types.ComponentDataTypeList>();
				DomInterfaceRegistry.RegisterInterface<Dom.Types.ComponentDataTypeBag>();
				DomInterfaceRegistry.RegisterInterface<LocalisationDocumentType>();
				DomInterfaceRegistry.RegisterInterface<LocalisationGroupType>();
				DomInterfaceRegistry.RegisterInterface<LocalisationPhraseType>();
				DomInterfaceRegistry.RegisterInterface<LocalisationLanguageType>();

				//Register the persister
				DomPersister.RegisterPersister(new ObjectFilePersister("xml"));
			}

			// Component definitions come from complex types already in the schema registry. On the
			// first instance, this must follow LoadSchema.
			LoadComponents();

		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Determines whether the given object is stored as a standard
		/// object folder or as a package
		/// </summary>
		/// <param name="u"></param>
		/// <returns></returns>
		
		private ObjectFileType GetObjectType(Uuid u)
		{
			// When both forms exist, the standard folder wins over the package.
			if (DoesObjectExist(u))
			{
				// Check the object filename exists
				return ObjectFileType.kStandard;
			}
			else if (DoesObjectPackageExist(u))
			{
				// Package file
				return ObjectFileType.kPackage;
			}
			// Callers check DoesObjectExist or DoesObjectPackageExist before calling this method,
			// so kError is not expected on their path.
			return ObjectFileType.kError;
		}

		internal Dictionary<string, ComponentDefinition> GetRegisteredComponentTypes()
		{
			return this.m_componentDefinitions;
		}

		/// <summary>
		/// Preload necessary schema's
		/// </summary>
		private void LoadSchema()
		{
			// Make sure the annotations schema is loaded first			
			DomSchemaRegistry.Load(Path.Combine(m_schemaFolder, "ObjectEditor.xsd"));
			DomSchemaRegistry.Load(Path.Combine(m_schemaFolder, "ObjEd/object.xsd"));
			DomSchemaRegistry.Load(Path.Combine(m_schemaFolder, "ObjEd/resources.xsd"));
			DomSchemaRegistry.Load(Path.Combine(m_schemaFolder, "ObjEd/localisation.xsd"));
			DomSchemaRegistry.Load(Path.Combine(m_schemaFolder, "ObjEd/metadata.xsd"));
			DomSchemaRegistry.Load(Path.Combine(m_schemaFolder, "ObjectCatalogue.xsd"));
			DomSchemaRegistry.Load(Path.Combine(m_schemaFolder, "ObjectCatalogueEntry.xsd"));
			DomSchemaRegistry.Load(Path.Combine(m_schemaFolder, "localisation.xsd"));
		}

		/// <summary>
		/// Load components
		/// </summary>
		private void LoadComponents()
		{
            m_componentDefinitions = new Dictionary<string,ComponentDefinition>();
			m_componentComplexTypes = new Dictionary<string,DomComplexType>();

			// Iterate through to find objects
			foreach (DomComplexType type in DomSchemaRegistry.GetComplexTypes())
			{
				// Only complex types with a "component" annotation become components. Their name
				// and description may be null when those annotations are absent.
				string comp = type.FindAnnotation("home.objed", "component");
				string name = type.FindAnnotation("home.objed", "name");
				string description = type.FindAnnotation("home.objed", "description");

				if (comp != null)
                {
					// Dictionary.Add throws ArgumentException if two schema types declare the same
					// component name.
					m_componentDefinitions.Add(comp, new ComponentDefinition(comp, type, name, description));
				}				
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		private bool IsObjectLoaded(Uuid uuid)
		{
			Uri objUri = CreateObjectUri(uuid);
			return m_loadedObjects.ContainsKey(ToLoadedObjectKey(objUri));
		}

		private string ToLoadedObjectKey(Uri uri)
		{
			// Object URIs end in a separator, so GetDirectoryName strips only that trailing part.
			// For example, ".../objects/{uuid}/" gives the key ".../objects/{uuid}". Every cache
			// lookup must build its key through this method, or the keys will not match.
			return Path.GetDirectoryName(uri.LocalPath);
		}

		#endregion

		#region Public Properties
		
		/// <summary>
		/// Gets a list of the available components
		/// </summary>
		public string[] AvailableComponents
		{
			get
			{
				string[] result = new string[m_componentDefinitions.Keys.Count];
				m_componentDefinitions.Keys.CopyTo(result, 0);
				return result;
			}
		}

		/// <summary>
		/// Get the allowed types of resources
		/// </summary>
		public string[] AllowedResources
		{
			get
			{
				List<string> allowedResources = new List<string>();

				// Only the home profile sees internal only resources
				bool isHomeProfile = Config.Instance.Profile == Config.ProfileType.kHomeProfile;
				foreach (DomMetaElement elem in DomLocalResourceList.Type.Children)
				{
					if (isHomeProfile || !IsResourceTypeInternal(elem.Name))
						allowedResources.Add(elem.Name);
				}

				return allowedResources.ToArray();
			}
		}

		// Source control management
		public ISourceControlService SourceControlService
		{
			get { return m_sourceControlService; }
			set { m_sourceControlService = value; }
		}

		/// <summary>
		/// Object folder path
		/// </summary>
		public static string ObjectFolder
		{
			get { return m_objectFolder; }
			set { m_objectFolder = value; }
		}

		/// <summary>
		/// Project root folder path
		/// </summary>
		public static string ResourceRoot
		{
			get { return m_resourceRoot; }
			set { m_resourceRoot = value; }
		}

		/// <summary>
		/// Project build folder path
		/// </summary>
		public static string BuildFolder
		{
			// The trailing "/" lets relative URIs resolve inside the Build folder.
			get { return PathUtils.SimplifyPath(Path.Combine(m_resourceRoot, "Build")) + @"/"; }
		}

		/// <summary>
		/// Objected schema path
		/// </summary>
		public static string SchemaFolder
		{
			get { return m_schemaFolder; }
		}

		public static ObjectService ObjectService
		{
			get { return m_objectService; }
		}

		#endregion // Public Properties

		#region Public Static Properties

		/// <summary>
		/// Gets a list of the component descriptions (Helpm the user find unsupported components)
		/// </summary>
		public string[] ComponentDescriptions
		{
			get
			{
				string[] stuff = new string[m_componentDefinitions.Count];
				int i = 0;
				// The order follows the dictionary's enumeration. Entries are null for components
				// without a description annotation.
				foreach (ComponentDefinition desc in m_componentDefinitions.Values)
				{
					stuff[i] = desc.Description;
					i++;
				}
				return stuff;
			}
		}

		/// <summary>
		/// The relative file name of the object file
		/// </summary>
		public static string ObjectFilename
		{
			get { return ms_objectFilename; }
		}

		/// <summary>
		/// The relative file name of the resources file
		/// </summary>
		public static string ResourcesFilename
		{
			get { return ms_resourcesFilename; }
		}

		/// <summary>
		/// The relative file name of the localisation file
		/// </summary>
		public static string LocalisationFilename
		{
			get { return ms_localisationFilename; }
		}

		public static string ValidationsFilename
		{
			get { return ms_validationFilename; }
		}

		/// <summary>
		/// The relative filename of the metadata file
		/// </summary>
			public static string MetadataFilename
		{
			get { return ms_metadataFilename; }
		}

		/// <summary>
		/// The relative filename of the object ediot file
		/// </summary>
		public static string EditorFilename
		{
			get { return ms_editorFilename; }
		}

		/// <summary>
		/// The object definition file (ODC)
		/// </summary>
		public static string OdcFilename
		{
			get { return ms_odcFilename; }
		}

		/// <summary>
		/// The catalogue entry/requirements file
		/// </summary>
		public static string CatalogueEntryFilename
		{
			get { return Home.Object.ObjectCatalogue.Manager.CatalogueEntryFilename; }
		}
		
		/// <summary>
		/// The URI of the master localisation file (relative to build folder)
		/// </summary>
		public static Uri MasterLocalisationUri
		{
			get
			{
				// The URI is built once. Later changes to ResourceRoot do not affect it.
				if (m_masterLocalisationUri == null)
				{
					string masterdir = Path.Combine(BuildFolder, "Localisation/");
					masterdir = Path.Combine(masterdir, ms_masterLocalisationFilename);
					m_masterLocalisationUri = new Uri(masterdir);
				}
				return m_masterLocalisationUri;
			}
		}

		/// <summary>
		/// A list of all the languages which need to be supported
		/// by locale-specific object data. This is in number rather
		/// than ID form, ie 01 rather than en-US.
		/// </summary>
		public static string[] SupportedLanguages
		{
			get
			{
				return Config.Instance.SupportedLanguages.ToArray();
			}
		}

		/// <summary>
		/// A default image to represent missing thumbnails
		/// </summary>
		public static System.Drawing.Image ThumbnailNotFound
		{
			get
			{
				return Home.Object.Properties.Resources.thumb_not_found;
			}
		}

		public static string LoggerName
		{
			get { return ms_loggerName; }
		}

		#endregion //Public Static Properties

		/// <summary>
		/// Determines whether the given component type is meant to be visible
		/// only to HOMEeditor
		/// </summary>
		/// <param name="component"></param>
		/// <returns></returns>
		public static bool IsInternalOnlyComponent(string component)
		{
			// This membership is fixed in m_internalComponents and does not come from the schema
			// annotations.
			foreach (string comp in m_internalComponents)
				if (comp == component)
					return true;

			return false;
		}
	}

	#region Object Components

	public class ComponentDefinition
	{
		private string m_component;
		private DomComplexType m_complexType;
		private string m_displayName;
		private string m_description;
		
		public ComponentDefinition(string component, DomComplexType type, string displayName, string description)
		{
			this.m_component = component;
			this.m_complexType = type;
			m_displayName = displayName;
			m_description = description;
		}

		public string Component
		{
			get
			{
				return this.m_component;
			}
		}

		public DomComplexType ComplexType
		{
			get
			{
				return this.m_complexType;
			}
		}

		public string DisplayName
		{
			get { return m_displayName; }
		}

		public string Description
		{
			get { return m_description; }
		}
	}

	#endregion //Object Components

	#region ObjEd Exceptions

/// <summary>
/// Thrown when more than one instance of a component exists
/// </summary>
public class ObjEdMultipleComponentException : System.SystemException
{
	/// <summary>
	/// Exception called when more than one instance of a component exists where
	/// only one was expected
	/// </summary>
	/// <param name="type"></param>
	public ObjEdMultipleComponentException(string type) :
		base(string.Format("Error: multiple instances of component type {0} in object", type))
	{
	}
}

	/// <summary>
	/// Thrown when a required resource is removed
	/// </summary>
	public class ObjEdRemoveRequiredResourceException : System.SystemException
{
	/// <summary>
	/// Exception called when a required resource is removed
	/// </summary>
	/// <param name="msg"></param>
	public ObjEdRemoveRequiredResourceException(string msg) :
		base(msg)
	{
	}
}

	#endregion //ObjEd Exceptions
}
