using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Home.Core;
using Home.Graphics;
using Home.Object;

namespace Home.Object
{
    /// <summary>
    /// Class to provide methods that handle accessing data when its existance cannot be guaranteed. 
    /// Get methods return a default string instead of throwing an exception. 
    /// Set methods return true on success and false on fail.
    /// </summary>
    public class SafeObjectAccess
    {
        #region Constants

        /// <summary>
        /// A phrase containing this tag, in any case, counts as not localised in IsObjectLocalised.
        /// </summary>
        public const string UnlocalisedTag = "*Not Localised";

        #endregion

        #region Components and Resources

        /// <summary>
        /// Gets the component with the required reference, creating it if it doesn't already exist.
        /// </summary>
        /// <param name="objectDef">Object definition.</param>
        /// <param name="component">Reference of the required component.</param>
        /// <returns></returns>
        public static ObjectComponent ForceGetComponent(IObjectDef objectDef, string component)
        {
            ObjectComponent compo = objectDef.GetComponent(component);
            if (null == compo)
            {
                // A new component is added to the definition, so later GetComponent calls find it.
                compo = objectDef.CreateComponent(component);
                objectDef.AddComponent(compo);
            }

            return compo;
        }

        /// <summary>
        /// Sets the properties of a resource with the required resource reference, or creates a new resource if it doesn't already exist.
        /// </summary>
        /// <param name="objectDef">Object definition.</param>
        /// <param name="name">Reference of the resource.</param>
        /// <param name="type">Type.</param>
        /// <param name="file">Filename.</param>
        public static void ForceSetResource(IObjectDef objectDef, string name, string type, string file)
        {
            // A resource that exists but is not an ObjectLocalResource counts as missing, and a
            // new local resource is added under the same name.
            ObjectLocalResource resource = objectDef.GetResource(name) as ObjectLocalResource;

            if (null == resource)
            {
                resource = objectDef.CreateLocalResource(type, file);
                resource.Name = name;
                objectDef.AddLocalResource(resource);
            }
            else
            {
                // An existing resource is updated in place and keeps its name.
                resource.File = file;
                resource.Type = type;
            }
        }
        #endregion
        #region Localised Strings

        /// <summary>
        /// Gets the display language name of the object definition.
        /// </summary>
        /// <param name="objectDef">Object definition.</param>
        /// <returns></returns>
        public static string GetDisplayLanguageName(IObjectDef objectDef)
        {
            // The current thread culture is used, not the UI culture.
            string threadLanguage = Thread.CurrentThread.CurrentCulture.Name;
            Odc odc = objectDef.Odc;
            OdcData languageData = odc.GetLanguageData(threadLanguage);
            // The thread culture is used only when the object holds language data for it.
            // Otherwise the ODC default language is used.
            if (languageData == null)
            {
                return odc.DefaultLanguage;
            }
            return threadLanguage;
        
        }

        /// <summary>
        /// Gets the object name string of the given object definition for the object name's language.
        /// Returns defaultValue if the string does not exist or the component does not exist.
        /// </summary>
        /// <param name="objectDef">Object definition.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns></returns>
        public static string SafeGetLocalisedNameString(IObjectDef objectDef, string defaultValue)
        {
            // Any failure along the chain, such as a missing header component, yields
            // defaultValue.
            try
            {
                object retValue = objectDef.GetComponent("header").GetData("name");
                string name = retValue as string;
                string language = SafeObjectAccess.GetDisplayLanguageName(objectDef);
                return objectDef.GetLocalisedItem(name).GetLocalisedPhrase(language);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Sets the object name object for the objects name's language to the passed name value.
        /// </summary>
        /// <param name="objectDef">Object definition.</param>
        /// <param name="name">Name value to set.</param>
        public static void SafeSetLocalisedNameString(IObjectDef objectDef, string name)
        {
            // Failures are swallowed, so the caller cannot tell whether the name was set.
            try
            {
                object retValue = objectDef.GetComponent("header").GetData("name");
                string localisedName = retValue as string;
                string language = SafeObjectAccess.GetDisplayLanguageName(objectDef);
                objectDef.GetLocalisedItem(localisedName).SetLocalisedPhrase(language, name);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Determines if the object name of the given object definition has been localised into another language.
        /// </summary>
        /// <param name="objectDef">Object definition to check.</param>
        /// <returns></returns>
        public static bool IsObjectLocalised(IObjectDef objectDef)
        {
            // A missing header component throws here, because this method has no try block.
            string localisedName = objectDef.GetComponent("header").GetData("name") as string;
            // get the name of the object
            ObjectLocalisedItem item = objectDef.GetLocalisedItem(localisedName);
            string language = GetDisplayLanguageName(objectDef);
            if (item == null)
            {
                return false;
            }
            // Returns true as soon as any supported language other than the display language holds
            // a non-empty phrase without the unlocalised tag.
            foreach (string supportedLanguage in ObjectManager.SupportedLanguages)
            {
                if (language != supportedLanguage)
                {
                    // A null phrase from GetLocalisedPhrase would throw at the ToLower call below.
                    string localisedPhrase = item.GetLocalisedPhrase(supportedLanguage);
                    if (!(localisedPhrase.ToLower().Contains(UnlocalisedTag.ToLower())) && localisedPhrase != String.Empty)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the named localised string for the objects language.
        /// If this fails or does not exist it returns the defaultValue.
        /// </summary>
        /// <param name="reference">Localised string reference.</param>
        /// <param name="_objectDef">Object definition.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns></returns>
        public static string SafeGetLocalisedString(string reference, IObjectDef _objectDef, string defaultValue)
        {
            try
            {
                return _objectDef.GetLocalisedItem(reference).GetLocalisedPhrase(GetDisplayLanguageName(_objectDef));
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        #endregion

        #region Lists

        /// <summary>
        /// Gets the object from the list if it exists or null if it doesn't.
        /// </summary>
        /// <param name="list">List of objects.</param>
        /// <param name="index">Element index of the object.</param>
        /// <returns></returns>
        public static object SafeGetListElement(ObjectList list, int index)
        {
            // Out-of-range indices, including negative ones, give null instead of throwing.
            if (index >= list.Count || index < 0)
            {
                return null;
            }
            return list[index];
        }
        #endregion
        #region Resources

        /// <summary>
        /// Returns filename of a resource of the given object definition and the resource's name.  
        /// Returns defaultValue if the resource doesn't exist.
        /// </summary>
        /// <param name="objectDef">Object definition.</param>
        /// <param name="name">Name of the resource.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns></returns>
        public static string SafeGetResourceFile(IObjectDef objectDef, string name, string defaultValue)
        {
            ObjectLocalResource localResource = objectDef.GetResource(name) as ObjectLocalResource;
            if (null == localResource)
            {
                return defaultValue;
            }
            // A resource that exists but has a null File also returns null, not defaultValue.
            return localResource.File;
        }

        /// <summary>
        /// Sets the filename value of a resource of the given object definition and the resource's name.
        /// </summary>
        /// <param name="objectDef">Object definition.</param>
        /// <param name="name">Name of the resource.</param>
        /// <param name="file">File name to set.</param>
        /// <returns></returns>
        public static bool SafeSetResourceFile(IObjectDef objectDef, string name, string file)
        {
            ObjectLocalResource localResource = objectDef.GetResource(name) as ObjectLocalResource;
            if (null == localResource)
            {
                return false;
            }
            localResource.File = file;
            return true;
        }

        #endregion

        #region Object Bags

        /// <summary>
        /// Gets the string value stored in the object bag with the key given.
        /// If the key does not exist in the dictionary or the value is not a string, the default value is returned.
        /// </summary>
        /// <param name="bag">Object bag to check.</param>
        /// <param name="key">Key of the string value.</param>
        /// <param name="defaultString">Default string value.</param>
        /// <returns></returns>
        public static string SafeGetBagString(ObjectBag bag, string key, string defaultString)
        {

            // A null bag is accepted here, unlike SafeGetBagObject and SafeSetBagString.
            if (bag == null)
            {
                return defaultString;
            }

            //Does the bag contain the key
            if (bag.ContainsKey(key))
            {
                //Get the item for the key
                object obj = bag[key];
                //The object might be of the wrong type
                if (obj is string)
                {
                    return obj as string;
                }
                else
                {
                    return defaultString;
                }
            }
            return defaultString;
        }

        public static object SafeGetBagObject(ObjectBag bag, string key)
        {
            // The bag must not be null.
            if (bag.ContainsKey(key))
            {
                return bag[key];
            }
            return null;
        }

        /// <summary>
        /// Sets the object bag string value with the key given, adding it if it doesn't already exist.
        /// </summary>
        /// <param name="bag">Object bag.</param>
        /// <param name="key">Key of the string value.</param>
        /// <param name="value">String value.</param>
        public static void SafeSetBagString(ObjectBag bag, string key, string value)
        {
            // Adds the key or overwrites it, so a repeated key is never an error.
            if (bag.ContainsKey(key))
            {
                bag[key] = value;
            }
            else
            {
                bag.Add(key, value);
            }
        }

        #endregion

        #region Components

        /// <summary>
        /// Returns the value of the string value at the passed key in the components bag.
        /// </summary>
        /// <param name="component">Object component.</param>
        /// <param name="key">Key of the string in the bag.</param>
        /// <param name="defaultString">Default string value.</param>
        /// <returns></returns>
        public static string SafeGetComponentString(ObjectComponent component, string key, string defaultString)
        {
            try
            {
                // A value that is present but not a string yields null, not defaultString. Only a
                // thrown exception gives the default.
                return component.GetData(key) as string;
            }
            catch (Exception)
            {
                return defaultString;
            }
        }

        /// <summary>
        /// Sets the string value at the required key in the components bag to the passed value. 
        /// </summary>
        /// <param name="component">Object component.</param>
        /// <param name="key">Key of the string in the bag.</param>
        /// <param name="value">String value.</param>
        /// <returns></returns>
        public static bool SafeSetComponentString(ObjectComponent component, string key, string value)
        {
            try
            {
                component.SetValue(key, value, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region Metadata

        /// <summary>
        /// Gets the value of the metadata string at the given key.  Returns the default string if it doesn't exist.
        /// </summary>
        /// <param name="objectDef">Object definition.</param>
        /// <param name="key">Key of the string to get.</param>
        /// <param name="defaultString">Default string.</param>
        /// <returns></returns>
        public static string SafeGetMetaDataString(IObjectDef objectDef, string key, string defaultString)
        {
            try
            {
                // As with the component getter, a non-string value yields null rather than
                // defaultString.
                return objectDef.Metadata.GetData(key) as string;
            }
            catch (Exception)
            {
                return defaultString;
            }
        }

        /// <summary>
        /// Sets the string value at the given key to the passed value.
        /// </summary>
        /// <param name="objectDef">Object definition.</param>
        /// <param name="key">Key of the metadata string to set.</param>
        /// <param name="value">String value to set.</param>
        /// <returns></returns>
        public static bool SafeSetMetaDataString(IObjectDef objectDef, string key, string value)
        {
            try
            {
                objectDef.Metadata.SetData(key, value);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the value of the string at the required key in the metadata.
        /// </summary>
        /// <param name="metadata">Object metadata.</param>
        /// <param name="key">Key for the string.</param>
        /// <param name="defaultString">Default string to return if the key doesn't exist.</param>
        /// <returns></returns>
        public static string SafeGetMetaDataString(ObjectMetadata metadata, string key, string defaultString)
        {
            try
            {
                return metadata.GetData(key) as string;
            }
            catch (Exception)
            {
                return defaultString;
            }
        }

        /// <summary>
        /// Sets the value of the string at the given key in the metadata.
        /// </summary>
        /// <param name="metadata">Object metadata.</param>
        /// <param name="key">Key for the metadata string.</param>
        /// <param name="value">String to set.</param>
        /// <returns></returns>
        public static bool SafeSetMetaDataString(ObjectMetadata metadata, string key, string value)
        {
            try
            {
                
                metadata.SetData(key, value);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region Clothing

        /// <summary>
        /// Safely gets the files of the clothing object lod resources. Gets the resource names from the model 0 data bag and then gets the resource files of the object.
        /// Returns a list of file names; resources that don't exist are skipped.
        /// </summary>
        /// <param name="uuid">Uuid of the object.</param>
        /// <returns></returns>
        public static List<string> SafeGetClothingObjectLodResources(Uuid uuid)
        {
            // Only resources that exist, and whose File is not null, appear in the result. Its
            // order follows lod1 to lod3.
            IObjectDef object_def = ObjectManager.Instance.GetObject(uuid);

            List<string> resources_for_grep = new List<string>();

            List<string> resource_names = SafeGetClothingObjectLodSources(uuid);
            foreach (var resource in resource_names)
            {
                string file = SafeGetResourceFile(object_def, resource, null);
                if (file != null)
                {
                    resources_for_grep.Add(file);
                }
            }
            return resources_for_grep;

        }

        /// <summary>
        /// Safely gets the clothing object lod sources. Returns a list of the resource values.
        /// </summary>
        /// <param name="uuid">Uuid of the object.</param>
        /// <returns></returns>
        public static List<string> SafeGetClothingObjectLodSources(Uuid uuid)
        {

            List<string> resources = new List<string>();

            //Collect a resource name for each lod
            IObjectDef object_def = ObjectManager.Instance.GetObject(uuid);

            // ObjectManager.Instance.GetObject may return null. An unknown object gives an empty list.
            if (object_def == null)
            {
                return resources;
            }

            ObjectComponent component = object_def.GetComponent("clothing");
            if (component == null)
            {
                return resources;
            }

            ObjectList models_list = component.GetData("models") as ObjectList;
            if (models_list == null)
            {
                return resources;
            }

            // Only the first model entry is read.
            ObjectBag lod0_bag = SafeObjectAccess.SafeGetListElement(models_list, 0) as ObjectBag;
            if (lod0_bag == null)
            {
                return resources;
            }

            ObjectBag lods_bag = SafeObjectAccess.SafeGetBagObject(lod0_bag, "lods") as ObjectBag;
            if (lods_bag == null)
            {
                return resources;
            }

            // Reads keys lod1, lod2 and lod3. Missing keys and non-string values are skipped, so
            // the list holds 0 to 3 names.
            for (int lod = 1; lod < 4; lod++)
            {
                string res = SafeObjectAccess.SafeGetBagString(lods_bag, "lod" + lod, null);
                if (res != null)
                {
                    resources.Add(res);
                }

            }
            return resources;

        }

        /// <summary>
        /// Gets the clothing object component Id.
        /// </summary>
        /// <param name="uuid">Object Uuid.</param>
        /// <returns></returns>
        public static string SafeGetClothingObjectComponentId(Uuid uuid)
        {

            IObjectDef object_def = ObjectManager.Instance.GetObject(uuid);

            if (object_def == null)
            {
                return null;
            }

            ObjectComponent component = object_def.GetComponent("clothing");
            if (component == null)
            {
                return null;
            }

            return SafeObjectAccess.SafeGetComponentString(component, "type", null);
        }

        /// <summary>
        /// Gets the rig uuid of the clothing item with the given object uuid.
        /// </summary>
        /// <param name="uuid">Clothing item object Uuid.</param>
        /// <returns></returns>
        public static Uuid SafeGetClothingObjectRigUuid(Uuid uuid)
        {

            IObjectDef object_def = ObjectManager.Instance.GetObject(uuid);

            if (object_def == null)
            {
                return null;
            }

            // The "rigs" metadata string is parsed as one Uuid. A missing, non-string or
            // unparsable value gives null.
            string rig_uuid = SafeObjectAccess.SafeGetMetaDataString(object_def.Metadata, "rigs", null);
            if (rig_uuid == null)
            {
                return null;
            }
            Uuid rig_uuid_obj;
            try
            {
                rig_uuid_obj = new Uuid(rig_uuid);
            }
            catch (Exception)
            {
                return null;
            }
            return rig_uuid_obj;
        }

        /// <summary>
        /// Gets the rig id string from the clothing item with the given Uuid.
        /// </summary>
        /// <param name="uuid">Clothing item object Uuid.</param>
        /// <returns></returns>
        public static string SafeGetClothingObjectRigId(Uuid uuid)
        {
            

            //Search for the rig
            Uuid rig_uuid_obj = SafeObjectAccess.SafeGetClothingObjectRigUuid(uuid);
            if (rig_uuid_obj == null)
            {
                return null;
            }
            // Only these two rig identifiers map to ids. Any other rig gives null.
            switch (rig_uuid_obj.ToString())
            {
                case "00000000-00000000-00000010-00000000":
                    return "Male01";
                case "00000000-00000000-00000010-00000001":
                    return "Female01";
                default:
                    return null;
                
            }
        }
        #endregion

        #region Get By Resource Type

        /// <summary>
        /// Gets a list of resource names by resource type for the given object definition Uuid.
        /// </summary>
        /// <param name="uuid">Object definition Uuid.</param>
        /// <param name="resourceType">Type of resource to get.</param>
        /// <returns></returns>
        public static List<string> SafeGetResourceNames(Uuid uuid, string resourceType)
        {

            List<string> strings = new List<string>();

            IObjectDef object_def = ObjectManager.Instance.GetObject(uuid);

            if (object_def == null)
            {
                return strings;
            }

            // The loop casts every resource to ObjectLocalResource, so a resource of another type
            // would throw.
            foreach (ObjectLocalResource res in object_def.Resources)
            {
                if (res.Type == resourceType)
                {
                    strings.Add(res.Name);
                }
            }
            return strings;
        }

        /// <summary>
        /// Safely gets the resource files of a certain type in the given object definition.
        /// </summary>
        /// <param name="uuid">Object definition Uuid.</param>
        /// <param name="resourceType">Type of resource to get.</param>
        /// <returns></returns>
        public static List<string> SafeGetResources(Uuid uuid, string resourceType)
        {
            List<string> strings = new List<string>();

            IObjectDef object_def = ObjectManager.Instance.GetObject(uuid);

            if (object_def == null)
            {
                return strings;
            }

            foreach (ObjectLocalResource res in object_def.Resources)
            {
                if (res.Type == resourceType)
                {
                    strings.Add(res.File);
                }
            }
            return strings;
        }

        /// <summary>
        /// Removes the resources from the given object of the given type and whose names match the given regexp.
        /// </summary>
        /// <param name="objectDef">Object definition to remove from.</param>
        /// <param name="resourceType">Type of resources to remove.</param>
        /// <param name="nameRegex">Regex for names to match for removal.</param>

        public static void RemoveResources(IObjectDef objectDef, string resourceType, string nameRegex)
        {

            // Matches are gathered first and removed afterwards, so the Resources collection is
            // not modified while it is enumerated.
            List<ObjectLocalResource> archetypeResources = new List<ObjectLocalResource>();

            bool isOfType = false;
            foreach (ObjectLocalResource res in objectDef.Resources)
            {
                isOfType = (res.Type == resourceType);

                // Regex.IsMatch is unanchored, so the pattern can match any part of the name. The
                // type comparison is case-sensitive.
                if (isOfType && Regex.IsMatch(res.Name, nameRegex)) // Add it if matching regex & type
                {
                    archetypeResources.Add(res);
                }
            }

            foreach (ObjectLocalResource res in archetypeResources)
            {
                objectDef.RemoveResource(res);
            }
        }

        /// <summary>
        /// Removes all resources of the given type from the object.
        /// </summary>
        /// <param name="objectDef">Object definition.</param>
        /// <param name="resourceType">Type of resource to remove.</param>
        public static void RemoveResources(IObjectDef objectDef, string resourceType)
        {

            // ".*" matches every name, including an empty one.
            RemoveResources(objectDef, resourceType, ".*");
        }

        #endregion

        #region Overriden Resources

        /// <summary>
        /// Gets the local resource of the given object definition and resource reference.
        /// If this resource has an override for the given user, it returns this file.
        /// Otherwise it will return the default resource.
        /// </summary>
        /// <param name="objectDef">Object definition.</param>
        /// <param name="resourceRef">Reference of the resource to get.</param>
        /// <param name="user">User the override check is made for.</param>
        /// <param name="absolute">If true, the returned file path is the full working path.
        /// If false, the returned file is relative to the build folder.</param>
        /// <returns></returns>
        public static string GetUserOverridenFile(IObjectDef objectDef, string resourceRef, User user, bool absolute)
        {
            ObjectLocalResource localResource = objectDef.GetResource(resourceRef) as ObjectLocalResource;
            if (localResource == null)
            {
                return null;
            }

            // An applicable override replaces the default file. The absolute flag then picks the
            // relative or the working path.
            ResourceOverride overridden = localResource.GetResourceOverride(user);
            if (overridden == null)
            {
                if (!absolute)
                {
                    // The relative form is the stored File value.
                    return localResource.File;
                }
                else
                {
                    return localResource.FullFilePath;
                }
            }

            if (!absolute)
            {
                return overridden.Filename;
            }
            else
            {
                return overridden.FullFilePath;
            }
        }
        #endregion

        #region Thumbnails

        public static System.Drawing.Bitmap GetThumbnailNotFoundBitmap()
        {
            return Home.Object.Properties.Resources.thumb_not_found;
        }

        /// <summary>
        /// Gets the small thumbnail for the given object definition.  
        /// Returns a not found thumbnail if no thumbnail exists.
        /// </summary>
        /// <param name="objectDef">Object definition.</param>        
        /// <returns></returns>
        public static System.Drawing.Image GetSmallThumbnail(IObjectDef objectDef)
        {
            if (objectDef == null)
            {
                return Home.Object.Properties.Resources.thumb_not_found;
            }
            string thumbnail_path = GetDisplaySmallThumbnailPath(objectDef);
            // A null path, when no ODC entry matches the display language, makes File.Exists
            // return false, so the not-found image is used.
            if (System.IO.File.Exists(thumbnail_path))
            {
                return ImageUtils.LoadImage(thumbnail_path);
            }
            else
            {
                return Home.Object.Properties.Resources.thumb_not_found;
            }
        }



        /// <summary>
        /// Gets the small image thumbnail path of the given object definition.
        /// </summary>
        /// <param name="objectDef">Object definition.</param>
        /// <returns></returns>
        public static string GetDisplaySmallThumbnailPath(IObjectDef objectDef)
        {
            string language = GetDisplayLanguageName(objectDef);
            // The first ODC entry whose language equals the display language, compared
            // case-sensitively, provides the path.
            foreach (OdcData data in objectDef.Odc.OdcData)
            {
                if (language == data.Language)
                {
                    return data.SmallImage;
                }
            }
            return null;
        }
        #endregion

        #region Clothing Collection

        /// <summary>
        /// Adds an item with the given Uuid to the given clothing collection object definition.
        /// </summary>
        /// <param name="objectDef">Clothing collection object definition.</param>
        /// <param name="uuid">Uuid of the clothing item in the clothing collection.</param>
        public static void AddClothingItemBag(IObjectDef objectDef, Uuid uuid)
        {
            if (objectDef == null)
            {
                return;
            }

            // The indexer is used without a ContainsKey check, unlike GetClothingItemBags.
            ObjectComponent compo = objectDef.Components["clothing_collection"];
            if (compo == null)
            {
                return;
            }

            ObjectList clothing_items = compo.GetData("clothing_items") as ObjectList;
            if (clothing_items == null)
            {
                return;
            }
            if (uuid == null)
            {
                return;
            }

            // Each call appends a new bag, so adding the same Uuid twice gives two entries.
            ObjectBag new_item = objectDef.AddObjectBag("item", clothing_items);
            SafeSetBagString(new_item, "item_id", uuid.ToString());
        }

        /// <summary>
        /// Gets the list of clothing item bags from the given clothing collection object definition.
        /// </summary>
        /// <param name="objectDef">Clothing collection object definition.</param>
        /// <returns></returns>
        public static List<ObjectBag> GetClothingItemBags(IObjectDef objectDef)
        {
            List<ObjectBag> object_bags = new List<ObjectBag>();
            if (objectDef == null)
            {
                return object_bags;
            }
            
            if (!objectDef.Components.ContainsKey("clothing_collection"))
            {
                return object_bags;
            }
            ObjectComponent compo = objectDef.Components["clothing_collection"];

            ObjectList clothing_items = compo.GetData("clothing_items") as ObjectList;
            if (clothing_items == null)
            {
                return object_bags;
            }

            // Every element is cast to ObjectBag, so an element of another type would throw.
            foreach (ObjectBag bag in clothing_items)
            {
                object_bags.Add(bag);
            }
            return object_bags;
        }
        #endregion

        #region Rigs

        /// <summary>
        /// Gets the name of a rig from its Uuid.
        /// </summary>
        /// <param name="rigUuid">Rig Uuid.</param>
        /// <param name="defaultValue">Default string if the Uuid does not match any rigs.</param>
        /// <returns></returns>
        public static string SafeGetRigNameFromUuid(Uuid rigUuid, string defaultValue)
        {
            // Unknown rigs return defaultValue. A null rigUuid throws here.
            switch (rigUuid.ToString())
            {
                case "00000000-00000000-00000010-00000000":
                    return "Male";
                case "00000000-00000000-00000010-00000001":
                    return "Female";
                default:
                    return defaultValue;
            }

        }

        /// <summary>
        /// Gets the name of the rig of the clothing item with the given Uuid.
        /// </summary>
        /// <param name="clothingItemUuid">Clothing item Uuid.</param>
        /// <param name="defaultValue">Default value if the clothing item has no rig UUID.</param>
        /// <returns></returns>
        public static string SafeGetClothingObjectRigName(Uuid clothingItemUuid, string defaultValue)
        {
            // The clothing item's rig Uuid comes from its "rigs" metadata. A missing or unparsable
            // value returns defaultValue.
            Uuid rigUuid = SafeObjectAccess.SafeGetClothingObjectRigUuid(clothingItemUuid);
            if (rigUuid == null)
            {
                return defaultValue;
            }
            return SafeGetRigNameFromUuid(rigUuid, defaultValue);
        }

        #endregion
    }
}
