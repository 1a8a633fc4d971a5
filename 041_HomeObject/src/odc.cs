/*
 * Keeps an object's descriptive data and moves it between an XML file, an object definition and a
 * version 1 output format. The data covers localised names, descriptions, makers and images per
 * language, per-component name/value pairs, territory-keyed entitlement ids, age ratings and heat
 * values. LoadFromFile parses an existing file by XPath into an Odc that already holds an entry
 * for every supported language. Update refreshes the Odc from an IObjectDef, and
 * ComponentDataUpToDate and OdcEntitlementsMatchMetadata report whether a rewrite is needed.
 * WriteLatest serialises the result after converting it to OdcV1. Each OdcData keeps a
 * back-reference to its owning Odc, which its setters use to raise the shared Dirty flag and its
 * image properties use to reach BuildFolder.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Home.Core;

namespace Home.Object
{
    #region odc classes
    /// <summary>
    /// Root of the data. It owns the language entries, component data, entitlements, legal data and
    /// heat values, and carries a Dirty flag that its own setters and those of attached OdcData
    /// entries raise.
    /// </summary>
    [XmlRoot("odc")]
    public class Odc
    {
        /// <summary>
        /// Stamped into FileVersion by LoadFromFile, whatever the loaded file says.
        /// </summary>
        private static string CurrentVersion
        {
            get
            {
                return "1.0";
            }
        }

        /// <summary>
        /// Creation function.
        /// Populates all supported languages as default
        /// </summary>
        public static Odc Create(string buildFolder)
        {
            // Adds one entry per supported language, in Config order. These entries come from the
            // parameterless constructor and have no back-reference yet, so their setters do not
            // mark the odc dirty. Call Initialise or set Uuid before using their image properties,
            // which read BuildFolder through that reference.
            Odc odc = new Odc(buildFolder);
            foreach (string lang in Config.Instance.SupportedLanguages)
            {
                OdcData odcData = new OdcData();
                odcData.Language = lang;

                odc.OdcData.Add(odcData);
            }

            // This must run after the entries are added, because the setter only flags entries
            // that already exist. If en-GB is not a supported language, no entry becomes default
            // and the getter returns null.
            odc.DefaultLanguage = "en-GB";
            odc.LanvalioVersion = Config.Instance.LanvalioVersion;
            return odc;
        }

        /// <summary>
        /// Deep copy through the private copy constructor, so changes to the result leave the
        /// source untouched.
        /// </summary>
        public static Odc Create(Odc o)
        {
            return new Odc(o);
        }

        public static void WriteLatest(string path, Odc odc)
        {
            // The file is written in OdcV1 format, so the XML attributes on this class do not
            // shape it. The version tag is applied after ConvertFrom, so it replaces whatever the
            // conversion copied.
            string filename = path;

            // Copy the existing odc object to the OdcV1 format.
            OdcV1.Odc odcV1 = new OdcV1.Odc();
            odcV1.ConvertFrom( odc );

            // Tag it with our revision
            odcV1.LanvalioVersion = Config.Instance.LanvalioVersion;

            // Serialise the converted odc object.
            XmlSerializer serializer = new XmlSerializer(odcV1.GetType());

            // Output is indented. Closing the writer flushes the serialised document to the file.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            XmlWriter xmlWriter = XmlWriter.Create(filename, settings);
            serializer.Serialize( xmlWriter, odcV1 );
            xmlWriter.Close();
        }

        #region methods

        /// <summary>
        /// Gets language specific data for an odc object
        /// returns null if doesnt exist
        /// </summary>
        public OdcData GetLanguageData(string lang)
        {
            // Linear search that returns the first entry whose language matches exactly; string ==
            // is ordinal and case-sensitive, so "en-gb" does not match "en-GB".
            OdcData foundOdcData = null;

            foreach (OdcData odcData in m_odcData)
            {
                if (odcData.Language == lang)
                {
                    foundOdcData = odcData;
                    break;
                }
            }

            return foundOdcData;
        }

        /// <summary>
        /// Points every current language entry back at this odc. Entries built by XmlSerializer or
        /// the parameterless constructor start with no owner, and would otherwise neither mark the
        /// odc dirty nor reach BuildFolder.
        /// </summary>
        internal void Initialise()
        {
            foreach (OdcData odcData in m_odcData)
            {
                odcData.Initialise(this);
            }
        }

        /// <summary>
        /// Used to load an odc from an xml file
        /// returns null if file doesnt exist
        /// </summary>
        internal static Odc LoadFromFile(string path, string buildFolder)
        {
            // Starts from Create, so every supported language already has an entry before parsing.
            // Only the Load call is guarded: a missing or unreadable file returns null. The later
            // steps expect the version and uuid elements and the named attributes to be present.
            XmlDocument doc = new XmlDocument();
            Odc odc = Create(buildFolder);
            try
            {
                doc.Load(path);
            }
            catch (Exception)
            {
                return null;
            }
            // Set whatever version attribute the file carries.
            odc.FileVersion = CurrentVersion;

            // set default to en-GB for now
            odc.DefaultLanguage = "en-GB";

            // version
            XmlNode versionNode = doc.SelectSingleNode("//version");
            // The // prefix selects the first element with that name anywhere in the document.
            XmlNode uuidNode = doc.SelectSingleNode("//uuid");
            odc.Version = versionNode.InnerText;
            odc.Uuid = uuidNode.InnerText;

            // languages
            XmlNodeList languageNodeList = doc.SelectNodes("//language");
            // Each language element is matched by its type attribute. Name, description, maker and
            // the image paths are overwritten only when the child element exists, so absent
            // children keep the values the entry already had.
            foreach (XmlNode languageNode in languageNodeList)
            {
                string lang = languageNode.Attributes["type"].Value;

                OdcData odcData = odc.GetLanguageData(lang);
                if (odcData == null)
                {
                    // new language
                    odcData = new OdcData(odc);
                }

                // DefaultLanguage was just set to en-GB, so only that language's entry is flagged
                // default; every other entry is cleared.
                if (lang == odc.DefaultLanguage)
                {
                    odcData.Default = true;
                }
                else
                {
                    odcData.Default = false;
                }

                XmlNode nameNode = languageNode.SelectSingleNode("name");
                if (nameNode != null)
                {
                    odcData.Name = nameNode.InnerText;
                }

                XmlNode descNode = languageNode.SelectSingleNode("description");
                if (descNode != null)
                {
                    odcData.Description = descNode.InnerText;
                }

                XmlNode smallImageNode = languageNode.SelectSingleNode("small_image");
                if (smallImageNode != null)
                {
                    // Stored through the Internal setter, so the [BUILD_ROOT] token stays
                    // unexpanded and the odc is not marked dirty.
                    odcData.SmallImageInternal = smallImageNode.InnerText;
                }

                XmlNode largeImageNode = languageNode.SelectSingleNode("large_image");
                if (largeImageNode != null)
                {
                    odcData.LargeImageInternal = largeImageNode.InnerText;
                }

                XmlNode makerImageNode = languageNode.SelectSingleNode("maker_image");
                if (makerImageNode != null)
                {
                    odcData.MakerImageInternal = makerImageNode.InnerText;
                }

                XmlNode makerNode = languageNode.SelectSingleNode("maker");
                if (makerNode != null)
                {
                    odcData.Maker = makerNode.InnerText;
                }
            }
            // Each data element becomes a ComponentData named by its component attribute, and each
            // element child becomes a name/value pair. Two data elements with the same component
            // name give two entries, and GetComponentData later finds only the first.
            XmlNodeList dataNodes = doc.SelectNodes("//data");
            foreach (XmlNode node in dataNodes)
            {
                ComponentData componentData = new ComponentData(node.Attributes["component"].Value);

                // everything is a data element so no need to check
                odc.ComponentData.Add(componentData);
                XmlNodeList elementNodes = node.SelectNodes("element");
                foreach (XmlNode elementNode in elementNodes)
                {
                    ComponentDataElement elementData = new ComponentDataElement();
                    elementData.Name = elementNode.Attributes["name"].Value;
                    elementData.Value = elementNode.InnerText;
                    componentData.Elements.Add(elementData);
                }
            }

            // Ids are appended in document order with no merging. The Get...Id lookups return the
            // first id for a territory, so later duplicates for the same territory are not found
            // by them.
            XmlNodeList entitlementIdNodes = doc.SelectNodes("//entitlements/entitlement_id");
            XmlNodeList categoryIdNodes = doc.SelectNodes("//entitlements/category_id");
            XmlNodeList productIdNodes = doc.SelectNodes("//entitlements/product_id");
            XmlNodeList heatNodes = doc.SelectNodes("//heat");

            foreach (XmlNode entNode in entitlementIdNodes)
            {
                string value = entNode.InnerText;
                string territory = entNode.Attributes["territory"].Value;
                odc.Entitlements.EntitlementIds.Add(new TerritoryId(value, territory));
            }

            foreach (XmlNode catNode in categoryIdNodes)
            {
                string value = catNode.InnerText;
                string territory = catNode.Attributes["territory"].Value;
                odc.Entitlements.CategoryIds.Add(new TerritoryId(value, territory));

            }

            foreach (XmlNode prodNode in productIdNodes)
            {
                string value = prodNode.InnerText;
                string territory = prodNode.Attributes["territory"].Value;
                odc.Entitlements.ProductIds.Add(new TerritoryId(value, territory));
            }

            foreach (XmlNode heatNode in heatNodes)
            {
                // Every MemoryLocation value is tried, using its lowercased name as the element
                // name. A non-empty text is stored in HeatData.Data under that lowercased name.
                // The query starts with //, so it matches the first element of that name anywhere
                // in the document.
                foreach (var loc in Enum.GetValues(typeof(MemoryLocation)))
                {
                    string node_name = loc.ToString().ToLower();
                    System.Xml.XmlNode heat_data = heatNode.SelectSingleNode(String.Format("//{0}", node_name));
                    if (heat_data != null && !String.IsNullOrEmpty(heat_data.InnerText))
                    {
                        odc.HeatData.Data[node_name] = heat_data.InnerText;
                    }
                }
            }
            return odc;
        }

        /// <summary>
        /// Updates all data in an odc object from an objdef
        /// </summary>
        internal void Update(IObjectDef o)
        {
            // The header component is required: it supplies the version, the name key and the
            // legal list, and without it the method throws before changing anything.
            ObjectComponent header = o.GetComponent("header");
            if (header == null)
            {
                throw new ObjEdMissingHeaderException(ApplicationLocalisation.Instance.GetPhrase("MissingHeader") + o.Uuid.ToString());
            }

            Version = header.GetData("object_version").ToString();
            this.Uuid = o.Uuid.ToString();


            // Update component data in some generic way
            foreach (ObjectComponent component in o.Components.Values)
            {
                // Upsert per annotation. For example, a component with annotations "a" and "b" and
                // no stored data: "a" creates the ComponentData with one element, and "b" then
                // finds it and appends a second element. Annotated values must be strings or null,
                // as the (string) cast requires.
                foreach (string annotation in component.Annotations.OdcData)
                {
                    ComponentData cData = GetComponentData(component.Type);
                    if (cData == null)
                    {
                        // add new component
                        cData = new ComponentData(component.Type);
                        cData.Elements.Add(new ComponentDataElement(annotation, (string)component.GetData(annotation)));
                        m_componentData.Add(cData);
                    }
                    else
                    {
                        ComponentDataElement cElement = cData.GetElement(annotation);
                        if (cElement != null)
                        {
                            cElement.Name = annotation;
                            cElement.Value = (string)component.GetData(annotation);
                        }
                        else
                        {
                            cData.Elements.Add(new ComponentDataElement(annotation, (string)component.GetData(annotation)));
                        }
                    }

                }
            }

            // now handle loc items
            string name_key = header.GetData("name").ToString();

            OdcData odcData = null;
            OdcData newData = null;
            OdcData data = null;

            // With a localised name, CreateData fills every supported language from the object's
            // localised items. Entries created here use the parameterless constructor, so they
            // have no back-reference.
            ObjectLocalisedItem locItem = o.GetLocalisedItem(name_key);
            if (locItem != null)
            {
                foreach (string lang in Config.Instance.SupportedLanguages)
                {
                    odcData = GetLanguageData(lang);
                    if (odcData == null)
                    {
                        newData = new OdcData();

                        CreateData(o, lang, ref newData);
                        m_odcData.Add(newData);
                    }
                    else
                    {
                        // just update
                        CreateData(o, lang, ref odcData);
                    }
                }
            }
            else
            {
                // Without a localised name, a placeholder made of the NotLocalised phrase and the
                // raw key is used. New entries get it only for en-GB and keep a null name
                // otherwise, while existing entries all get it.
                foreach (string lang in Config.Instance.SupportedLanguages)
                {
                    data = GetLanguageData(lang);
                    if (data == null)
                    {
                        data = new OdcData(this);
                        data.Language = lang;
                        data.Name = null;

                        if (lang == "en-GB")
                        {
                            data.Name = ApplicationLocalisation.Instance.GetPhrase("NotLocalised") + name_key;
                        }

                        m_odcData.Add(data);
                    }
                    else
                    {
                        data.Name = ApplicationLocalisation.Instance.GetPhrase("NotLocalised") + name_key;
                    }
                }
            }


            // now handle entitlements
            foreach (ObjectMetadataItem item in o.Metadata.All)
            {
                AttributedObjectMetadataItem attributedItem = item as AttributedObjectMetadataItem;
                if (attributedItem != null)
                {
                    if (attributedItem.Name == "entitlement_id")
                    {
                        TerritoryId tItem = m_entitlements.GetEntitlementId(attributedItem.AttributeValue);
                        if (tItem == null)
                        {
                            m_entitlements.EntitlementIds.Add(new TerritoryId(attributedItem.Value, attributedItem.AttributeValue));
                        }
                        else
                        {
                            tItem.Value = attributedItem.Value;
                        }

                    }
                    else if (item.Name == "category_id")
                    {
                        TerritoryId tItem = m_entitlements.GetCategoryId(attributedItem.AttributeValue);
                        if (tItem == null)
                        {
                            m_entitlements.CategoryIds.Add(new TerritoryId(attributedItem.Value, attributedItem.AttributeValue));
                        }
                        else
                        {
                            tItem.Value = attributedItem.Value;
                        }
                    }
                    else if (item.Name == "product_id")
                    {
                        TerritoryId tItem = m_entitlements.GetProductId(attributedItem.AttributeValue);
                        if (tItem == null)
                        {
                            m_entitlements.ProductIds.Add(new TerritoryId(attributedItem.Value, attributedItem.AttributeValue));
                        }
                        else
                        {
                            tItem.Value = attributedItem.Value;
                        }

                    }
                }
            }

            // legal ages - always write all
            m_legalData.AgeRatings.Clear();
            ObjectList ratingDataObjects = header.GetData("legal") as ObjectList;
            foreach (object obj in ratingDataObjects)
            {
                ObjectBag bag = (obj as ObjectBag);
                OdcAgeRatingData ratingData = new OdcAgeRatingData();
                ratingData.CopyFrom(bag);
                m_legalData.AgeRatings.Add(ratingData);
            }
            // Marked dirty unconditionally, even when none of the values changed.
            m_dirty = true;

        }

        /// <summary>
        /// Compares odc data to objdef data.
        /// Used to determine whether or not we should rewrite the object
        /// </summary>
        internal bool ComponentDataUpToDate(IObjectDef objectDef)
        {
            // Returns false at the first mismatch and true only when every annotated value agrees
            // with the stored data.
            foreach (ObjectComponent component in objectDef.Components.Values)
            {
                foreach (string annotation in component.Annotations.OdcData)
                {
                    object objData = component.GetData(annotation);
                    object defValue = ObjectManager.Instance.GetDefaultValue(component.Type, annotation);
                    ComponentData component_data = GetComponentData(component.Type);
                    if (component_data == null)
                    {
                        // With no stored data for the component, the value counts as unchanged
                        // only when it is the registered default. The == operator here compares
                        // object references, so this holds when both are null or are the same
                        // instance.
                        if (objData == defValue)
                            continue;
                        else
                            return false;
                    }

                    // The stored value is plain text, so it is compared with the value's ToString;
                    // for example, an int 5 matches a stored "5". A null value matches only a null
                    // stored value, and a missing element always counts as out of date.
                    ComponentDataElement element = component_data.GetElement(annotation);
                    if (element != null)
                    {
                        // A null objData compares as null. The comparison is against the string form,
                        // because loaded element values are plain text.
                        if (element.Value != (objData == null ? null : objData.ToString()))
                            return false;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        internal void RemoveData(ObjectComponent component)
        {
            // Only removal of the "active" component clears the five heat fields. Other component
            // types change nothing here, and the stored ComponentData entries are left in place
            // either way.
            if (component.Type == "active")
            {
                // Reset memory when the whole component is being removed.
                HeatData.main = null;
                HeatData.host = null;
                HeatData.vram = null;
                HeatData.ppu = null;
                HeatData.net = null;
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// For Deserialization
        /// </summary>
        private Odc()
            : this(ObjectManager.BuildFolder)
        {

        }

        /// <summary>
        /// Serialised as the root's version attribute, separate from the version element held in
        /// m_version.
        /// </summary>
        private string m_fileVersion = "1.0";

        /// <summary>
        /// BuildFolder is the result of SimplifyPath with a "/" appended. The image setters swap
        /// this prefix for [BUILD_ROOT], and the getters swap it back.
        /// </summary>
        private Odc(string buildFolder)
        {
            m_buildFolder = PathUtils.SimplifyPath(buildFolder) + "/";

            m_odcData = new List<OdcData>();
            m_componentData = new List<ComponentData>();
            m_dirty = true;
            m_entitlements = new EntitlementData();
            m_legalData = new LegalData();
            m_heat = new heat();
        }

        /// <summary>
        /// Copies every list element by element, so the copy shares no lists with the source.
        /// </summary>
        private Odc(Odc odc)
        {
            this.m_buildFolder = PathUtils.SimplifyPath(odc.BuildFolder);
            m_odcData = new List<OdcData>();
            m_componentData = new List<ComponentData>();

            // Uuid's setter reattaches entries, but the list is still empty here; that is why each
            // copied entry below is built with this odc as its owner.
            this.Version = odc.Version;
            this.Uuid = odc.Uuid;

            foreach (OdcData oldData in odc.OdcData)
            {
                OdcData newData = new OdcData(this);
                newData.Language = oldData.Language;
                newData.Name = oldData.Name;
                newData.Description = oldData.Description;
                newData.Maker = oldData.Maker;
                newData.SmallImageInternal = oldData.SmallImageInternal;
                newData.LargeImageInternal = oldData.LargeImageInternal;
                newData.MakerImageInternal = oldData.MakerImageInternal;
                // The Default flag is copied per entry, so the copy keeps the source's default
                // language without going through the DefaultLanguage setter.
                newData.Default = oldData.Default;
                this.OdcData.Add(newData);
            }

            foreach (ComponentData cData in odc.ComponentData)
            {
                ComponentData newData = new ComponentData( cData.ComponentName );
                foreach (ComponentDataElement element in cData.Elements)
                {
                    newData.Elements.Add(new ComponentDataElement(element.Name, element.Value));
                }
                this.ComponentData.Add(newData);
            }

            m_entitlements = new EntitlementData();
            foreach (TerritoryId tId in odc.Entitlements.EntitlementIds)
            {
                m_entitlements.EntitlementIds.Add(new TerritoryId(tId.Value, tId.Territory));
            }

            foreach (TerritoryId tId in odc.Entitlements.CategoryIds)
            {
                m_entitlements.CategoryIds.Add(new TerritoryId(tId.Value, tId.Territory));
            }

            foreach (TerritoryId tId in odc.Entitlements.ProductIds)
            {
                m_entitlements.ProductIds.Add(new TerritoryId(tId.Value, tId.Territory));
            }

            m_legalData = new LegalData();
            foreach (OdcAgeRatingData data in odc.Legal.AgeRatings)
            {
                OdcAgeRatingData ratingData = new OdcAgeRatingData();
                ratingData.Country = data.Country;
                ratingData.Rating = data.Rating;
                ratingData.RatingSystem = data.RatingSystem;
                ratingData.MinimumAge = data.MinimumAge;
                ratingData.ParentalControlLevel = data.ParentalControlLevel;
                ratingData.ContentDescriptors = data.ContentDescriptors;
                ratingData.AdditionalData = data.AdditionalData;

                m_legalData.AgeRatings.Add(ratingData);
            }

            // Only the five named heat fields are copied onto a fresh heat object.
            m_heat = new heat();
            m_heat.host = odc.HeatData.host;
            m_heat.main = odc.HeatData.main;
            m_heat.net = odc.HeatData.net;
            m_heat.ppu = odc.HeatData.ppu;
            m_heat.vram = odc.HeatData.vram;
            m_dirty = true;
        }

        /// <summary>
        /// Reads the name, description and company keys from the header; the header must carry name
        /// and description values. The name item must exist, which the caller checks before
        /// calling. The description and maker items are optional.
        /// </summary>
        private void CreateData(IObjectDef o, string lang, ref OdcData data)
        {
            ObjectComponent header = o.GetComponent("header");
            string name_key = header.GetData("name").ToString();
            string desc_key = header.GetData("description").ToString();
            string maker_key = header.GetData("company") == null ? "" : header.GetData("company").ToString();

            ObjectLocalisedItem nameItem = o.GetLocalisedItem(name_key);
            ObjectLocalisedItem descItem = o.GetLocalisedItem(desc_key);
            ObjectLocalisedItem makerItem = String.IsNullOrEmpty(maker_key) ? null : o.GetLocalisedItem(maker_key);

            // A phrase missing for this language leaves the current name or description in place
            // rather than clearing it.
            if (nameItem.HasLanguage(lang))
            {
                data.Name = nameItem.GetLocalisedPhrase(lang);
            }

            if (descItem != null && descItem.HasLanguage(lang))
            {
                data.Description = descItem.GetLocalisedPhrase(lang);
            }

            // Without a localised phrase, the maker falls back to the raw company key, and to ""
            // when the header has no company. For example, a company key "k" with no localised
            // item gives Maker "k".
            if (makerItem != null && makerItem.HasLanguage(lang))
            {
                data.Maker = makerItem.GetLocalisedPhrase(lang);
            }
            else
            {
                data.Maker = maker_key;
            }

            // The language is set last, so for an entry created new by Update it is only assigned
            // here.
            data.Language = lang;
        }

        /// <summary>
        /// Linear search that returns the first entry with an exactly matching component name, or
        /// null.
        /// </summary>
        private ComponentData GetComponentData(string name)
        {
            ComponentData foundData = null;
            foreach (ComponentData data in ComponentData)
            {
                if (data.ComponentName == name)
                {
                    foundData = data;
                    break;
                }
            }
            return foundData;
        }
        #endregion

        #region fields
        private string m_version;
        /// <summary>
        /// Read by the OdcData image properties to expand and collapse the [BUILD_ROOT] token.
        /// </summary>
        public string BuildFolder { get { return m_buildFolder; } }

        public string DefaultLanguage
        {
            get
            {
                // Returns the language of the first entry flagged default, or null when none is
                // flagged.
                foreach (OdcData odcData in m_odcData)
                {
                    if (odcData.Default)
                    {
                        return odcData.Language;
                    }
                }
                return null;
            }
            set
            {
                // Marks the odc dirty even when the value is unchanged. Every entry is cleared,
                // then each entry with the matching language is flagged. A value that matches no
                // entry leaves none flagged.
                Dirty = true;
                foreach (OdcData odcData in m_odcData)
                {
                    odcData.Default = false;
                    if (odcData.Language == value)
                    {
                        odcData.Default = true;
                    }
                }
            }
        }

        [XmlAttribute("version")]
        public string FileVersion
        {
            get { return m_fileVersion; }
            set { m_fileVersion = value; }
        }

        [XmlElement("version")]
        public string Version
        {
            get { return m_version; }
            set
            {
                m_version = value;
                Dirty = true;
            }
        }

        /// <summary>
        /// Carries no XML attribute and does not mark the odc dirty. WriteLatest overwrites the
        /// written value with the configured one.
        /// </summary>
        public string LanvalioVersion
        {
            get { return m_lanvalioVersion; }
            set { m_lanvalioVersion = value; }
        }

        private string m_lanvalioVersion;


        private string m_uuid;
        [XmlElement("uuid")]
        public string Uuid
        {
            get
            {
                return m_uuid;
            }
            // Besides storing the id, this reattaches the entries present at that moment to this
            // odc; entries added later still need Initialise.
            set
            {
                m_uuid = value;
                foreach (OdcData odcData in m_odcData)
                {
                    odcData.Initialise(this);
                }
                Dirty = true;
            }
        }

        /// <summary>
        /// Each entry is serialised as a language element with a type attribute. Replacing the list
        /// does not reattach its entries to this odc.
        /// </summary>
        [XmlElement("language")]
        public List<OdcData> OdcData
        {
            get { return m_odcData; }
            set
            {
                m_odcData = value;
                Dirty = true;
            }
        }

        /// <summary>
        /// Full list of component data, which the serialiser does not see; NonEmptyComponentData
        /// below is the serialised view of it.
        /// </summary>
        [XmlIgnore]
        public List<ComponentData> ComponentData
        {
            get { return m_componentData; }
            set
            {
                m_componentData = value;
                Dirty = true;
            }
        }

        [XmlElement("data")]
        public List<ComponentData> NonEmptyComponentData
        {
            // Builds a new filtered list on each read, so a component whose elements are all null
            // or empty is left out of the output. Changes to the returned list do not reach
            // m_componentData.
            get
            {
                List<ComponentData> retval = new List<ComponentData>();
                foreach (ComponentData data in m_componentData)
                {
                    if (data.HasNonEmptyElements())
                    {
                        retval.Add(data);
                    }
                }
                return retval;
            }
            // Replaces the whole backing list, so ComponentData then returns the same list.
            set
            {
                m_componentData = value;
                Dirty = true;
            }
        }

        [XmlElement("entitlements")]
        public EntitlementData Entitlements
        {
            get { return m_entitlements; }
            set { m_entitlements = value; }
        }

        [XmlIgnore]
        public LegalData Legal
        {
            get { return m_legalData; }
            set { m_legalData = value; }
        }

        [XmlIgnore]
        public bool Dirty
        {
            get { return m_dirty; }
            set { m_dirty = value; }
        }

        [XmlElement("heat")]
        public heat HeatData
        {
            get { return m_heat; }
            set
            {
                m_heat = value;
            }
        }


        private string m_buildFolder;

        List<OdcData> m_odcData;

        List<ComponentData> m_componentData;

        private EntitlementData m_entitlements;

        private LegalData m_legalData;

        private bool m_dirty;

        private heat m_heat;
        #endregion
    }

    /// <summary>
    /// One language's text and image paths. Its back-reference to the owning odc is needed for
    /// dirty marking and for the image properties.
    /// </summary>
    public class OdcData
    {
        /// <summary>
        /// Raised only by the SmallImage setter for a non-null value, after the stored path is
        /// normalised; SmallImageInternal does not raise it.
        /// </summary>
        public delegate void SmallImageChangedHandler(OdcData odcData);
        public event SmallImageChangedHandler SmallImageChanged;

        #region methods
        /// <summary>
        /// Used by XmlSerializer and by Update. It leaves no owner, so Initialise or a Uuid set is
        /// needed before the image properties work.
        /// </summary>
        public OdcData()
        {
            m_odc = null;
        }

        public OdcData(Odc odc)
        {
            m_odc = odc;
        }

        public void Initialise(Odc odc)
        {
            m_odc = odc;
        }
        #endregion

        #region fields
        [XmlElement("name")]
        public string Name { get { return m_name; } set { m_name = value; Dirty = true; } }

        [XmlAttribute("type")]
        public string Language { get { return m_language; } set { m_language = value; Dirty = true; } }

        [XmlElement("description")]
        public string Description { get { return m_description; } set { m_description = value; Dirty = true; } }

        [XmlElement("maker")]
        public string Maker { get { return m_maker; } set { m_maker = value; Dirty = true; } }

        /// <summary>
        /// Raw stored form, still containing the [BUILD_ROOT] token. Serialisation, loading and
        /// copying use it, and it does not mark the odc dirty.
        /// </summary>
        [XmlElement("maker_image")]
        public string MakerImageInternal { get { return m_makerImage; } set { m_makerImage = value; } }

        [XmlIgnore]
        public string MakerImage
        {
            get
            {
                // Expands the token to the lowercased build folder. For example, with a stored
                // "[BUILD_ROOT]img/a.png" and a BuildFolder of "C:/B/", this returns
                // "c:/b/img/a.png". It needs an owner.
                string buildPath = m_odc.BuildFolder;
                if (m_makerImage != null)
                {
                    return m_makerImage.Replace("[BUILD_ROOT]", buildPath.ToLower());
                }
                return m_makerImage;
            }
            set
            {
                // The whole value is lowercased and each occurrence of the lowercased build folder
                // becomes the token. The second Replace restores the token's case, which ToLower
                // lowered if the value already contained it. For example, "C:/B/Img/A.png" becomes
                // "[BUILD_ROOT]img/a.png". A null value keeps the old path but still marks the odc
                // dirty.
                if (value != null)
                {
                    String buildPath = m_odc.BuildFolder;
                    this.m_makerImage = value.ToLower().Replace(buildPath.ToLower(), "[BUILD_ROOT]");
                    this.m_makerImage = this.m_makerImage.Replace("[build_root]", "[BUILD_ROOT]");
                }
                Dirty = true;
            }
        }

        [XmlElement("small_image")]
        public string SmallImageInternal { get { return m_smallImage; } set { m_smallImage = value; } }

        [XmlIgnore]
        public string SmallImage
        {
            get
            {
                string buildPath = m_odc.BuildFolder;
                if (m_smallImage != null)
                {
                    return m_smallImage.Replace("[BUILD_ROOT]", buildPath.ToLower());
                }
                return m_smallImage;
            }
            set
            {
                // Same normalisation as MakerImage; the change event fires only after a non-null
                // value has been stored.
                if (value != null)
                {
                    string buildPath = m_odc.BuildFolder;
                    this.m_smallImage = value.ToLower().Replace(buildPath.ToLower(), "[BUILD_ROOT]");
                    this.m_smallImage = this.m_smallImage.Replace("[build_root]", "[BUILD_ROOT]");
                    if (SmallImageChanged != null)
                    {
                        SmallImageChanged(this);
                    }
                }
                Dirty = true;
            }
        }

        [XmlElement("large_image")]
        public string LargeImageInternal { get { return m_largeImage; } set { m_largeImage = value; } }

        [XmlIgnore]
        public string LargeImage
        {
            get
            {
                string buildPath = m_odc.BuildFolder;
                if (m_largeImage != null)
                {
                    return m_largeImage.Replace("[BUILD_ROOT]", buildPath.ToLower());
                }
                return m_largeImage;
            }
            set
            {
                // Same normalisation as MakerImage; a null value keeps the old path.
                if (value != null)
                {
                    string buildPath = m_odc.BuildFolder;
                    this.m_largeImage = value.ToLower().Replace(buildPath.ToLower(), "[BUILD_ROOT]");
                    this.m_largeImage = this.m_largeImage.Replace("[build_root]", "[BUILD_ROOT]");
                }      
                Dirty = true;             
            }
        }

        [XmlIgnore]
        private bool Dirty
        {
            // Forwards to the owning odc's flag; with no owner, the change is not recorded.
            set
            {
                if (m_odc != null)
                {
                    m_odc.Dirty = value;
                }
            }
        }

        // not serializable
        [XmlIgnore]
        public bool Default { get { return m_default; } set { m_default = value; } }

        private string m_name;
        private string m_language;
        private string m_description;
        private string m_maker;
        private string m_makerImage;
        private string m_smallImage;
        private string m_largeImage;
        private bool m_default;
        private Odc m_odc;
        #endregion
    }

    /// <summary>
    /// A component's name/value elements. Elements is the full list, while the serialised
    /// NonEmptyElements view drops null or empty values.
    /// </summary>
    public class ComponentData
    {
        #region methods
        public ComponentData()
        {
            m_componentName = "";
            m_dataElements = new List<ComponentDataElement>();
        }

        public ComponentData(string componentName)
        {
            m_componentName = componentName;
            m_dataElements = new List<ComponentDataElement>();
        }

        /// <summary>
        /// Returns the first element whose name matches exactly, or null.
        /// </summary>
        public ComponentDataElement GetElement(string name)
        {
            ComponentDataElement foundItem = null;
            foreach (ComponentDataElement element in Elements)
            {
                if (element.Name == name)
                {
                    foundItem = element;
                    break;
                }
            }
            return foundItem;
        }

        /// <summary>
        /// Decides whether the component appears in the odc's data output. For example, elements
        /// with values "" and null give false, so the component is dropped.
        /// </summary>
        public bool HasNonEmptyElements()
        {
            foreach (ComponentDataElement item in m_dataElements)
            {
                if (item.Value != null && item.Value != "")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a new list that shares the element objects with the input.
        /// </summary>
        private List<ComponentDataElement> RemoveEmptyElements(List<ComponentDataElement> list)
        {
            List<ComponentDataElement> newList = new List<ComponentDataElement>();
            foreach (ComponentDataElement item in list)
            {
                if (item.Value != null && item.Value != "")
                {
                    newList.Add(item);
                }
            }
            return newList;
        }

        #endregion

        #region fields
        [XmlAttribute("component")]
        public string ComponentName { get { return m_componentName; } set { m_componentName = value; } }

        [XmlElement("element")]
        public List<ComponentDataElement> NonEmptyElements { get { return RemoveEmptyElements(m_dataElements); } set { m_dataElements = value; } }

        [XmlIgnore]
        public List<ComponentDataElement> Elements { get { return m_dataElements; } set { m_dataElements = value; } }

        private string m_componentName;
        List<ComponentDataElement> m_dataElements;
        #endregion
    }

    public class ComponentDataElement
    {
        #region methods
        public ComponentDataElement() { }
        public ComponentDataElement(string name, string value)
        {
            m_name = name;
            m_value = value;
        }

        #endregion

        #region fields
        [XmlAttribute("name")]
        public string Name { get { return m_name; } set { m_name = value; } }

        /// <summary>
        /// The value is written as the element's text content, under a name attribute.
        /// </summary>
        [XmlText]
        public string Value { get { return m_value; } set { m_value = value; } }

        private string m_name;
        private string m_value;
        #endregion
    }

    /// <summary>
    /// Three territory-keyed id lists. Lookups return the first id whose territory matches exactly,
    /// and serialisation goes through the filtered NonEmpty views.
    /// </summary>
    public class EntitlementData
    {
        #region methods
        public EntitlementData()
        {
            m_entitlementIds = new List<TerritoryId>();
            m_categoryIds = new List<TerritoryId>();
            m_productIds = new List<TerritoryId>();
        }

        public TerritoryId GetEntitlementId(string territory)
        {
            TerritoryId foundItem = null;
            foreach (TerritoryId id in EntitlementIds)
            {
                if (id.Territory == territory)
                {
                    foundItem = id;
                    break;
                }
            }
            return foundItem;
        }

        public TerritoryId GetCategoryId(string territory)
        {
            TerritoryId foundItem = null;
            foreach (TerritoryId id in CategoryIds)
            {
                if (id.Territory == territory)
                {
                    foundItem = id;
                    break;
                }
            }
            return foundItem;
        }

        public TerritoryId GetProductId(string territory)
        {
            TerritoryId foundItem = null;
            foreach (TerritoryId id in ProductIds)
            {
                if (id.Territory == territory)
                {
                    foundItem = id;
                    break;
                }
            }
            return foundItem;
        }
        #endregion

        #region fields
        [XmlIgnore]
        public List<TerritoryId> EntitlementIds { get { return m_entitlementIds; } set { m_entitlementIds = value; } }

        [XmlElement("entitlement_id")]
        public List<TerritoryId> NonEmptyEntitlementIds
        {
            get
            {
                // Builds a new list on each read, so ids with a null or empty value are left out
                // of the output; for example, an id with territory T and value "" is not written.
                List<TerritoryId> retval = new List<TerritoryId>(); ;
                foreach (TerritoryId id in EntitlementIds)
                {
                    if (id.Value != null && id.Value != "")
                    {
                        retval.Add(id);
                    }
                }
                return retval;
            }
            set { m_entitlementIds = value; }
        }

        [XmlIgnore]
        public List<TerritoryId> CategoryIds { get { return m_categoryIds; } set { m_categoryIds = value; } }

        [XmlElement("category_id")]
        public List<TerritoryId> NonEmptyCategoryIds
        {
            get
            {
                List<TerritoryId> retval = new List<TerritoryId>(); ;
                foreach (TerritoryId id in CategoryIds)
                {
                    if (id.Value != null && id.Value != "")
                    {
                        retval.Add(id);
                    }
                }
                return retval;
            }
            set { m_categoryIds = value; }
        }

        [XmlIgnore]
        public List<TerritoryId> ProductIds { get { return m_productIds; } set { m_productIds = value; } }

        [XmlElement("product_id")]
        public List<TerritoryId> NonEmptyProductIds
        {
            get
            {
                List<TerritoryId> retval = new List<TerritoryId>(); ;
                foreach (TerritoryId id in ProductIds)
                {
                    if (id.Value != null && id.Value != "")
                    {
                        retval.Add(id);
                    }
                }
                return retval;
            }
            set { m_productIds = value; }
        }

        /// <summary>
        /// Checks each attributed metadata item against the stored id of the same kind and
        /// territory, and returns false at the first mismatch. Stored ids with no matching metadata
        /// item do not cause a mismatch, and empty metadata returns true.
        /// </summary>
        public bool OdcEntitlementsMatchMetadata(ObjectMetadata metadata)
        {
            foreach (ObjectMetadataItem item in metadata.All)
            {
                AttributedObjectMetadataItem attributedItem = item as AttributedObjectMetadataItem;
                if (attributedItem != null)
	            {
                    TerritoryId valueTerritory = new TerritoryId(attributedItem.Value, attributedItem.AttributeValue);
                    if (attributedItem.Name == "entitlement_id")
		            {
                        TerritoryId tItem = GetEntitlementId(attributedItem.AttributeValue);
                        if (!CompareEntitlements(tItem, valueTerritory))
                        {
                            return false;
                        }
		            }
                    else if (item.Name == "category_id")
                    {
                        TerritoryId tItem = GetCategoryId(attributedItem.AttributeValue);
                        if (!CompareEntitlements(tItem, valueTerritory))
                        {
                            return false;
                        }
                    }
                    else if (item.Name == "product_id")
                    {
                        TerritoryId tItem = GetProductId(attributedItem.AttributeValue);
                        if (!CompareEntitlements(tItem, valueTerritory))
                        {
                            return false;
                        }
                    }
	            }
            }

            return true;
        }

        /// <summary>
        /// A missing stored id matches only an expected value that is null or empty. A present one
        /// must match it exactly with ordinal comparison. For example, missing vs "" gives true,
        /// while stored "A" vs "" gives false.
        /// </summary>
        private bool CompareEntitlements( TerritoryId actualValue, TerritoryId expectedValue )
        {
            if ( (actualValue == null) && (!String.IsNullOrEmpty(expectedValue.Value)) )
            {
                return false;
            }

            if ((actualValue != null) && (actualValue.Value != expectedValue.Value))
            {
                return false;
            }
            
            return true;
        }

        List<TerritoryId> m_categoryIds;
        List<TerritoryId> m_entitlementIds;
        List<TerritoryId> m_productIds;
        #endregion
    }

    public class TerritoryId
    {
        #region methods
        /// <summary>
        /// The parameterless form, used by serialisation, starts both strings as "" rather than
        /// null.
        /// </summary>
        public TerritoryId()
        {
            m_value = "";
            m_territory = "";
        }
        public TerritoryId(string value, string territory)
        {
            m_value = value;
            m_territory = territory;
        }

        #endregion

        #region fields
        [XmlAttribute("territory")]
        public string Territory { get { return m_territory; } set { m_territory = value; } }

        [XmlText]
        public string Value { get { return m_value; } set { m_value = value; } }

        private string m_value;
        private string m_territory;
        #endregion
    }

    /// <summary>
    /// Age ratings, which Update rebuilds from the header's legal list. The odc marks Legal
    /// XmlIgnore, so this data is not part of the odc's own serialised form.
    /// </summary>
    public class LegalData
    {
        public LegalData()
        {
            m_ageRatings = new List<OdcAgeRatingData>();
        }

        [XmlElement("age_rating")]
        public List<OdcAgeRatingData> AgeRatings
        {
            get { return m_ageRatings; }
            set { m_ageRatings = value; }
        }

        List<OdcAgeRatingData> m_ageRatings;
    }
    #endregion
}
