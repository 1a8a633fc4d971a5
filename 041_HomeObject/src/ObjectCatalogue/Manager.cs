/*
 * Maintains an object catalogue document, loaded from a path or started empty, holding one
 * "object" entry per object uuid. Each entry is built from an object's metadata and ODC heat data
 * and is shaped by ObjectAnnotations built from the catalogue entry type: items can be dropped
 * when empty, excluded, or renamed. UpdateObject and Update change the in-memory catalogue, and
 * Write persists it. The class can also write per-object catalogueentry.xml files, check whether
 * an existing entry file still matches a freshly built one, and write a Lua table mapping en-GB
 * names to uuids once LuaCataloguePath has been set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Pridaren.Dom;

using Home.Object.Database;


namespace Home.Object.ObjectCatalogue
{
    public class Manager
    {
        /// <summary>
        /// This is the namespace of both the catalogue root element object_catalogue and the root
        /// element object of each per-object entry file.
        /// </summary>
        private const string ms_kObjectCatalogueNamespace = "http://home.soltaza.net/schema/objectcatalogue";
        private const string ms_kCatalogueEntryFilename = "catalogueentry.xml";

        private string m_cataloguePath;
        private string m_luaCataloguePath;
        private ObjectAnnotations m_annotations;
        private DomCollection m_catalogue;
        private DomRepository m_repository;

        /// <summary>
        /// When the file exists but is not well-formed XML, the load falls back to an empty
        /// catalogue at the same path, so the catalogue starts empty and its earlier content is not
        /// loaded.
        /// </summary>
        public Manager(string cataloguePath)
        {
            m_cataloguePath = cataloguePath;
            m_repository = new DomRepository();
            // These annotations drive every filtering and renaming decision made by CreateEntry.
            m_annotations = new ObjectAnnotations(Object.Dom.DomCatalogueEntry.Type);

            if (File.Exists(m_cataloguePath))
            {
                // read the schema and the catalogue file
                try
                {
                    m_catalogue = m_repository.ReadCollection(new Uri(m_cataloguePath));
                }
                catch (XmlException)
                {
                    Console.Write("Failed to load catalogue, creating a new one.");

                    // if we have an Xml parsing exception when reading the file
                    // make a new catalogue, but without reading the schema
                    m_catalogue = new DomCollection(new Uri(m_cataloguePath), new XmlQualifiedName("object_catalogue", ms_kObjectCatalogueNamespace));
                }
            }
            else
            {
                m_catalogue =
                    new DomCollection(new Uri(m_cataloguePath), new XmlQualifiedName("object_catalogue", ms_kObjectCatalogueNamespace));
            }
        }

        #region Metadata/Catalogue interaction Methods

        /// <summary>
        /// Replaces the object's catalogue entry in place. Uuids are compared after lowercasing
        /// both sides, the old entry is removed, and the new one is rebuilt and inserted at the old
        /// index. For example, a match at index 2 of 5 puts the new entry back at 2, while no match
        /// leaves i at 5, which is the end of the list. An object with no metadata is logged and
        /// left untouched.
        /// </summary>
        public void UpdateObject(IObjectDef objdef)
        {
            Uuid objectUuid = objdef.Uuid;
            ObjectMetadata objectMetadata = objdef.Metadata;
            Odc odc = objdef.Odc;

            if (objectMetadata == null)
            {
                Console.Write($"No metadata for object: {objectUuid.ToString()}\n");
                return;
            }

            // delete the old one from the catalogue, this won't fail if it doesn't exist
            IList<DomObject> objectList = m_catalogue.RootDomObject.GetChildren("object");

            DomObject oldObject = null;
            int i = 0;
            // i is declared outside the loop so that it still holds the matched index, or the
            // count when nothing matched, when the insert runs.
            for (i = 0; i < objectList.Count; i++)
            {
                DomObject obj = objectList[i];

                if (obj.GetAttribute("uuid").ToString().ToLower() == objectUuid.ToString().ToLower())
                {
                    oldObject = obj;
                    break;
                }
            }

            if (oldObject != null)
            {
                m_catalogue.RootDomObject.RemoveChild(oldObject);
            }

            DomObject newObject = m_catalogue.RootDomObject.CreateChild("object");

            CreateEntry(newObject, objectUuid, objectMetadata, odc);

            // Should be inserted in the place of was in the catalogue
            m_catalogue.RootDomObject.InsertChild("object", i, newObject);
        }

        /// <summary>
        /// Fetches each object through ObjectManager and updates its entry. A SystemException for
        /// one uuid is logged and the loop moves on, and uuids that return no object are skipped.
        /// </summary>
        public void Update(Uuid[] uuids)
        {
            IObjectDef obj;

            // for each of the uuids, get the object, the metadata
            // and update the catalogue
            foreach (Uuid objectUuid in uuids)
            {
                try
                {
                    obj = ObjectManager.Instance.GetObject(objectUuid);

                    if (obj != null)
                    {
                        UpdateObject(obj);
                    }
                }
                catch (SystemException e)
                {
                    Console.Write($"Warning: {e.Message} , in Object: {objectUuid.ToString()}\n");
                }
            }
        }

        /// <summary>
        /// Builds an entry in a fresh in-memory collection placed at catalogueentry.xml relative to
        /// the object's Uri, without writing it. IsCatalogueEntryUpToDate compares against this
        /// result.
        /// </summary>
        private DomObject CreateEntry(IObjectDef objectDef)
        {
            Uuid objectUuid = objectDef.Uuid;
            ObjectMetadata objectMetadata = objectDef.Metadata;
            Odc odc = objectDef.Odc;

            // create the file which will be the catalogue entry
            Uri uri = new Uri(objectDef.Uri, ms_kCatalogueEntryFilename);
            DomCollection collection = new DomCollection(uri, new XmlQualifiedName("object", ms_kObjectCatalogueNamespace));
            DomObject newObject = collection.RootDomObject;

            DomObject entry = CreateEntry(newObject, objectUuid, objectMetadata, odc);

            return entry;
        }

        /// <summary>
        /// Fills the given node in a fixed order: the uuid attribute, then the metadata items, then
        /// the heat data. The odc argument must be non-null, because its HeatData is read without a
        /// check.
        /// </summary>
        private DomObject CreateEntry(DomObject newObject, Uuid uuid, ObjectMetadata metadata, Odc odc)
        {
            // create the attribute for the Uuid.
            newObject.SetAttribute("uuid", uuid.ToString());

            // add the metadata items
            if (metadata != null && metadata.All.Count > 0)
            {
                foreach (ObjectMetadataItem item in metadata.All)
                {
                    // The remove-empty test uses the raw metadata item name, before any renaming
                    // for the catalogue. Both null and "" count as empty.
                    if (m_annotations.RemoveEmpty(item.Name))
                    {
                        if ((item.Value == "") || (item.Value == null)) continue;
                    }

                    if (m_annotations.ExcludeFromCatalogue(item.Name)) continue;

                    // Attributed items keep their own element name and carry their attribute. Only
                    // plain items are renamed through the annotations.
                    if (item is AttributedObjectMetadataItem)
                    {
                        AttributedObjectMetadataItem attItem = item as AttributedObjectMetadataItem;
                        DomObject entryChild = newObject.CreateChild(attItem.Name);
                        entryChild.SetAttribute(attItem.AttributeName, attItem.AttributeValue);
                        entryChild.Value = attItem.Value;

                        newObject.AddChild(attItem.Name, entryChild);
                    }
                    else
                    {
                        // the catalogue entry will be named as in the annotations
                        // or default to the metadata item name if there is no annotation
                        string entry = m_annotations.GetCatalogueEntryName(item.Name);
                        DomObject entryChild = newObject.CreateChild(entry);

                        // set the value from the metadata
                        entryChild.Value = item.Value;

                        newObject.AddChild(entry, entryChild);
                    }
                }
            }

            // add the heat data data
            if (odc.HeatData != null)
            {
                if (odc.HeatData.Data.Count > 0)
                {
                    foreach (KeyValuePair<string, string> kvp in odc.HeatData.Data)
                    {
                        // heat data elements are lower case and suffixed _heat
                        // e.g. environmental_heat
                        string name = $"{kvp.Key.ToLower()}_heat";
                        if (m_annotations.RemoveEmpty(name))
                        {
                            if ((kvp.Value == "") || (kvp.Value == null)) continue;
                        }

                        DomObject child = newObject.CreateChild(name);
                        child.Value = kvp.Value;
                        newObject.AddChild(name, child);
                    }
                }
            }

            return newObject;
        }

        /// <summary>
        /// Reads a single entry file into an object typed by the registered catalogueEntryType. An
        /// XmlException from malformed content reaches the caller.
        /// </summary>
        public static DomObject LoadEntryFromFile(string entryFilename)
        {
            XmlQualifiedName typeName = new XmlQualifiedName("catalogueEntryType", ms_kObjectCatalogueNamespace);
            DomComplexType complexType = DomSchemaRegistry.GetComplexType(typeName);

            DomObject obj = new DomObject(complexType);

            DomCollection collection = new DomCollection(new Uri(entryFilename), obj);
            collection.Read(null);

            return collection.RootDomObject;
        }

        /// <summary>
        /// An entry counts as up to date only when the file on disk equals a freshly built entry
        /// according to DomObject.AreEqual. A file that cannot be parsed as XML counts as out of
        /// date.
        /// </summary>
        public bool IsCatalogueEntryUpToDate(IObjectDef objectDef)
        {
            string entryFilename = Path.Combine(objectDef.Uri.LocalPath, ObjectManager.CatalogueEntryFilename);
            DomObject existingEntry;

            try
            {
                existingEntry = LoadEntryFromFile(entryFilename);
            }
            catch (XmlException)
            {
                return false;
            }

            DomObject newEntry = CreateEntry(objectDef);

            return DomObject.AreEqual(existingEntry, newEntry);
        }

        public void Write()
        {
            // Write out the current
            m_catalogue.Write(null);
        }

        /// <summary>
        /// Builds the entry in the same way as the private CreateEntry(IObjectDef) and then writes
        /// it to the object's catalogueentry.xml.
        /// </summary>
        public void WriteCatalogueEntry(IObjectDef o)
        {
            Uuid objectUuid = o.Uuid;
            ObjectMetadata objectMetadata = o.Metadata;
            Odc odc = o.Odc;

            // create the file which will be the catalogue entry
            Uri uri = new Uri(o.Uri, ms_kCatalogueEntryFilename);
            DomCollection collection = new DomCollection(uri, new XmlQualifiedName("object", ms_kObjectCatalogueNamespace));
            DomObject newObject = collection.RootDomObject;
            CreateEntry(newObject, objectUuid, objectMetadata, odc);

            collection.Write(null);
        }
        #endregion

        #region Lua Catalogue Generator

        /// <summary>
        /// Rewrites the whole Lua file. It starts with an empty objectId table and adds one line
        /// per distinct en-GB name, such as objectId[ "Chair" ] = "&lt;uuid&gt;". The first uuid
        /// seen for a name wins, and uuids without an ODC or en-GB data are skipped.
        /// </summary>
        public void UpdateLuaCatalogue(Uuid[] uuids)
        {
            if (m_luaCataloguePath == null)
            {
                Console.Write("No lua catalogue path set.\n");
                return;
            }

            TextWriter writer = new StreamWriter(m_luaCataloguePath);
            Dictionary<string, bool> odcList = new Dictionary<string, bool>();

            writer.WriteLine("objectId = {}");

            foreach (Uuid objectUuid in uuids)
            {
                Odc odc = ObjectManager.GetOdc(objectUuid);
                if (odc != null)
                {
                    OdcData odcData = odc.GetLanguageData("en-GB");

                    if (odcData != null)
                    {
                        string name = odcData.Name;

                        if (!odcList.ContainsKey(name))
                        {
                            odcList.Add(name, true);
                            writer.WriteLine($"objectId[ \"{name}\" ] = \"{objectUuid.ToString()}\"");
                        }
                    }
                }
            }

            writer.Close();
        }

        /// <summary>
        /// This must be set before UpdateLuaCatalogue, which otherwise only logs a message and
        /// returns.
        /// </summary>
        public string LuaCataloguePath
        {
            get
            {
                return m_luaCataloguePath;
            }
            set
            {
                m_luaCataloguePath = value;
            }
        }

        /// <summary>
        /// Exposes the per-object entry file name without needing a Manager instance.
        /// </summary>
        public static string CatalogueEntryFilename
        {
            get
            {
                return ms_kCatalogueEntryFilename;
            }
        }

        #endregion
    }

}
