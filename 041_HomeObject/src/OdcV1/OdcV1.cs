using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using AgeRating;
using AgeRating.Data;
using Home.Core;
using Home.Object;



namespace Home.Object.OdcV1
{
    /// <summary>
    /// 
    /// ODC Object.
    /// 
    /// </summary>
    [XmlRoot("odc")]
    public class Odc : IOdc
    {
        #region Private Fields

        private string m_lanvalioVersion;
        private string m_fileVersion;
        private string m_version;
        private string m_uuid;
        private List<LocalisedElement> m_names;
        private List<LocalisedElement> m_descriptions;
        private List<LocalisedElement> m_makers;
        private List<LocalisedElement> m_makerImages;
        private List<LocalisedElement> m_smallImages;
        private List<LocalisedElement> m_largeImages;
        private List<ComponentData> m_componentData;
        private EntitlementData m_entitlements;
        private LegalData m_legalData;
        private heat m_heatdata;

        #endregion

        #region Constructors

        /// <summary>
        /// 
        /// Constructor.
        /// 
        /// </summary>        
        public Odc()
        {
            m_componentData = new List<ComponentData>();
            m_entitlements = new EntitlementData();
            m_legalData = new LegalData();
            m_names = new List<LocalisedElement>();
            m_descriptions = new List<LocalisedElement>();
            m_makers = new List<LocalisedElement>();
            m_smallImages = new List<LocalisedElement>();
            m_largeImages = new List<LocalisedElement>();
            m_makerImages = new List<LocalisedElement>();
            m_heatdata = new heat();
           
            Uuid = "";
            Version = "";
            FileVersion = "1.0";
        }

        #endregion

        /// <summary>
        /// 
        /// Initialise this ODC.
        /// 
        /// </summary>
        internal void Initialise()
        {
        }

        #region Public Methods

        /// <summary>
        /// 
        /// Load ODC from given file path.
        /// 
        /// </summary>
        /// <param name="path">ODC file loation.</param>
        /// <returns>Odc.</returns>
        internal static Home.Object.Odc LoadFromFile(string path, string buildFolder)
        {
            // New XmlDocument to validate ODC schema with.
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while the file is
            // parsed.
            doc.XmlResolver = null;
            
            // Create ODC bag, we edit ODC layer.
            Home.Object.Odc odc = Home.Object.Odc.Create(buildFolder);

            

            try
            {
                // Load ODC file.
                doc.Load(path);
            }
            catch (Exception)
            {
                // Return null if can't load document.

                return null;
            }

            // Initialise version.
            odc.FileVersion = "1.0";

            // Initialise Language.            
            odc.DefaultLanguage = "en-GB";

            // Get default language from ODC            
            XmlNodeList _defaultNodes = doc.SelectNodes("//*[@default='true']");

            // Check for more than 1 language and set default language if not set to en-GB
            if (_defaultNodes.Count > 0)
            {
                // Only the first element marked default='true' decides the language, whatever its
                // tag; if it has no lang attribute, en-GB stays.
                try
                {
                    if (_defaultNodes[0].Attributes["lang"] != null)
                    {
                        // Hmm have to manually find lang?
                        odc.DefaultLanguage = _defaultNodes[0].Attributes["lang"].Value;
                    }
                }
                catch (Exception)
                {
                    // Whatever, use default
                }
            }

            // Initialise whole rest of the thing with default language.

            // Initialise common Nodes.

            // Common Version.
            XmlNode versionNode = doc.SelectSingleNode("//version");

            // Common UUId.
            XmlNode uuidNode = doc.SelectSingleNode("//uuid");

            // LANVALIO Version.
            XmlNode lanvalioVersionNode = doc.SelectSingleNode("//odc/@lanvalio_version");
                        
            // Common Version.
            odc.Version = versionNode.InnerText;

            // Common UUId.
            odc.Uuid = uuidNode.InnerText;

            // Version of LANVALIO.
            if (lanvalioVersionNode != null)
            {
                odc.LanvalioVersion = lanvalioVersionNode.InnerText;
            }
            else
            {
                // Files written without an lanvalio_version attribute are treated as coming from this
                // LANVALIO version.
                odc.LanvalioVersion = "1.3.2";
            }

            // Initialise language nodes.
            foreach (string language in ObjectManager.SupportedLanguages)
            {
                // See if this language is supported by the ODC Object.
                OdcData odcData = odc.GetLanguageData(language);

                // Every supported language gets an entry, even with no text in the file, so later
                // code can rely on GetLanguageData finding each one.
                if (odcData == null)
                {
                    // If not found, add language to our object.
                    odcData = new OdcData(odc);
                    odc.OdcData.Add(odcData);
                }


                // Select node with given language, if fail fall back to default.
                // Doing manually... grr.
                XmlNode nameNode = doc.SelectSingleNode(string.Format("//name[@lang=\"{0}\"]", language));

                // If we fail to find node for lang, assume default.
                if (nameNode == null)
                {
                    // A language with no node of its own copies the default-marked node, so a file
                    // with only an en-GB name gives that name to every language.
                    nameNode = doc.SelectSingleNode(string.Format("//name[@default=\"true\"]"));
                }

                // Update Name.
                if (nameNode != null)
                {
                    odcData.Name = nameNode.InnerText;
                }

                // Select node with given language, if fail fall back to default.
                // Doing manually... grr.
                XmlNode descriptionNode = doc.SelectSingleNode(string.Format("//description[@lang=\"{0}\"]", language));

                // If we fail to find node for lang, assume default.
                if (descriptionNode == null)
                {
                    descriptionNode = doc.SelectSingleNode(string.Format("//description[@default=\"true\"]"));
                }

                // Update description.
                if (descriptionNode != null)
                {
                    odcData.Description = descriptionNode.InnerText;
                }



                // Select node with given language, if fail fall back to default.
                // Doing manually... grr.
                XmlNode smallImageNode = doc.SelectSingleNode(string.Format("//small_image[@lang=\"{0}\"]", language));

                // If we fail to find node for lang, assume default.
                if (smallImageNode == null)
                {
                    smallImageNode = doc.SelectSingleNode(string.Format("//small_image[@default=\"true\"]"));
                }

                // Set small image.
                if (smallImageNode != null)
                {
                    odcData.SmallImageInternal = smallImageNode.InnerText;
                }



                // Select node with given language, if fail fall back to default.
                // Doing manually... grr.
                XmlNode largeImageNode = doc.SelectSingleNode(string.Format("//large_image[@lang=\"{0}\"]", language));

                // If we fail to find node for lang, assume default.
                if (largeImageNode == null)
                {
                    largeImageNode = doc.SelectSingleNode(string.Format("//large_image[@default=\"true\"]"));
                }

                // Set large image.
                if (largeImageNode != null)
                {
                    odcData.LargeImageInternal = largeImageNode.InnerText;
                }



                // Select node with given language, if fail fall back to default.
                // Doing manually... grr.
                XmlNode makerImageNode = doc.SelectSingleNode(string.Format("//maker_image[@lang=\"{0}\"]", language));

                // If we fail to find node for lang, assume default.
                if (makerImageNode == null)
                {
                    makerImageNode = doc.SelectSingleNode(string.Format("//maker_image[@default=\"true\"]"));
                }

                // Set maker image.
                if (makerImageNode != null)
                {
                    odcData.MakerImageInternal = makerImageNode.InnerText;
                }



                // Select node with given language, if fail fall back to default.
                // Doing manually... grr.
                XmlNode makerNode = doc.SelectSingleNode(string.Format("//maker[@lang=\"{0}\"]", language));

                // If we fail to find node for lang, assume default.
                if (makerNode == null)
                {
                    makerNode = doc.SelectSingleNode(string.Format("//maker[@default=\"true\"]"));
                }

                // Set maker.
                if (makerNode != null)
                {
                    odcData.Maker = makerNode.InnerText;
                }
            }


            // Update Data Element.
            XmlNodeList dataNode = doc.SelectNodes("//data");

            // For each data node
            foreach (XmlNode node in dataNode)
            {
                // Create component
                ComponentData ComponentData = new ComponentData(node.Attributes["component"].Value);

                // Add to Odc
                odc.ComponentData.Add(ComponentData);

                // Select sub elements.
                XmlNodeList dataElements = node.SelectNodes("element");


                // For each data sub-element.
                foreach (XmlNode dataNode2 in dataElements)
                {
                    ComponentDataElement component = new ComponentDataElement();

                    // Component Name.
                    component.Name = dataNode2.Attributes["name"].Value;

                    // Component Value.
                    component.Value = dataNode2.InnerText;

                    ComponentData.Elements.Add(component);
                }
            }

            // Update Entitlement Data.
            XmlNodeList entitlementNodes = doc.SelectNodes("//entitlements/entitlement_id");
            XmlNodeList categoryNodes = doc.SelectNodes("//entitlements/category_id");
            XmlNodeList productNodes = doc.SelectNodes("//entitlements/product_id");
            XmlNodeList heatdata = doc.SelectNodes("//heat");

            foreach (XmlNode node in entitlementNodes)
            {
                string key = node.InnerText;
                // Every entitlement, category and product id needs a territory attribute, or the
                // load throws.
                string region = node.Attributes["territory"].Value;

                odc.Entitlements.EntitlementIds.Add(new TerritoryId(key, region));
            }

            foreach (XmlNode node in categoryNodes)
            {
                string key = node.InnerText;
                string region = node.Attributes["territory"].Value;

                odc.Entitlements.CategoryIds.Add(new TerritoryId(key, region));
            }

            foreach(XmlNode node in productNodes)
            {
                string key = node.InnerText;
                string region = node.Attributes["territory"].Value;

                odc.Entitlements.ProductIds.Add(new TerritoryId(key, region));
            }

            // Update Legal Data
            XmlNodeList legalNodes = doc.SelectNodes("//legal/age_rating");

            foreach (XmlNode node in legalNodes)
            {
                OdcAgeRatingData data = new OdcAgeRatingData();

                if (node.Attributes["country"] != null)
                {
                    data.Country = node.Attributes["country"].Value.ToString();
                }

                if (node.Attributes["rating_system"] != null)
                {
                    data.RatingSystem = node.Attributes["rating_system"].Value.ToString();
                }

                if (node.Attributes["rating"] != null)
                {
                    data.Rating = node.Attributes["rating"].Value.ToString();
                }

                if (node.Attributes["minimum_age"] != null)
                {
                    // Int32.Parse throws on a non-numeric age or level, which aborts the whole
                    // load rather than skipping one rating.
                    data.MinimumAge = Int32.Parse(node.Attributes["minimum_age"].Value);
                }

                if (node.Attributes["parental_control_level"] != null)
                {
                    data.ParentalControlLevel = Int32.Parse(node.Attributes["parental_control_level"].Value);
                }

                if (node.Attributes["content_type"] != null)
                {
                    data.ContentDescriptors = node.Attributes["content_type"].Value.ToString();
                }

                if (node.Attributes["additional_data"] != null)
                {
                    data.AdditionalData = node.Attributes["additional_data"].Value.ToString();
                }


                // Add Age Rating Data to our ODC Object.
                odc.Legal.AgeRatings.Add(data);
            }

            // Update Heat Data
            foreach (XmlNode node in heatdata)
            {
                foreach (MemoryLocation location in Enum.GetValues(typeof(MemoryLocation)))
                {
                    // Element names are the MemoryLocation enum names in lower case, and the same
                    // string is the key in HeatData.Data.
                    string aType = location.ToString().ToLower();

                    // The leading // searches the whole document rather than this heat node, so
                    // with several heat nodes each location reads the first match anywhere.
                    XmlNode heatNode = node.SelectSingleNode(string.Format("//{0}", aType));


                    // Empty elements are skipped so the existing entry for that location is kept.
                    if (heatNode != null && !string.IsNullOrEmpty(heatNode.InnerText))
                    {                        
                        odc.HeatData.Data[aType] = heatNode.InnerText;
                    }

                }
            }

        // The returned object is the current-format Odc, not this version-one class; null is
        // returned only when the file cannot be loaded.
        return odc;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// 
        /// LANVALIO Version Number..
        /// 
        /// This needs to be stored, yet hidden from us.
        /// 
        /// </summary>
        [XmlAttribute("lanvalio_version")]
        public string LanvalioVersion
        {
            get
            {
                return m_lanvalioVersion;
            }

            set
            {
                m_lanvalioVersion = value;
            }
        }

        /// <summary>
        /// 
        /// File Version Number.
        /// 
        /// </summary>
        [XmlAttribute("version")]
        public string FileVersion
        {
            get
            {
                return m_fileVersion;
            }

            set
            {
                m_fileVersion = value;
            }
        }

        /// <summary>
        /// 
        /// ODC Version Number.
        /// 
        /// </summary>
        [XmlElement("version")]
        public string Version
        {
            get
            {
                return m_version;
            }

            set
            {
                m_version = value;
            }
        }

        /// <summary>
        /// 
        /// UUID for ODC.
        /// 
        /// </summary>
        [XmlElement("uuid")]
        public string Uuid
        {
            get
            {
                return m_uuid;
            }

            set
            {
                m_uuid = value;
            }
        }

        /// <summary>
        /// 
        /// List of localised names.
        /// 
        /// </summary>
        [XmlElement("name")]    
        public List<LocalisedElement> Names
        {
            get
            {
                return m_names;
            }

            set
            {
                m_names = value;
            }
        }

        /// <summary>
        /// 
        /// List of localised descriptions.
        /// 
        /// </summary>
        [XmlElement("description")]    
        public List<LocalisedElement> Descriptions
        {
            get
            {
                return m_descriptions;
            }

            set
            {
                m_descriptions = value;
            }
        }

        /// <summary>
        /// 
        /// List of localised makers.
        /// 
        /// </summary>
        [XmlElement("maker")]
        public List<LocalisedElement> Makers
        {
            get
            {
                return m_makers;
            }

            set
            {
                m_makers = value;
            }
        }

        /// <summary>
        /// 
        /// List of localised maker images.
        /// 
        /// </summary>
        [XmlElement("maker_image")]
        public List<LocalisedElement> MakerImages
        {
            get
            {
                return m_makerImages;
            }

            set
            {
                m_makerImages = value;
            }
        }

        /// <summary>
        /// 
        /// List of localised small image filenames.
        /// 
        /// </summary>
        [XmlElement("small_image")]
        public List<LocalisedElement> SmallImages
        {
            get
            {
                return m_smallImages;
            }

            set
            {
                m_smallImages = value;
            }
        }

        /// <summary>
        /// 
        /// List of large image filenames.
        /// 
        /// </summary>
        [XmlElement("large_image")]
        public List<LocalisedElement> LargeImages
        {
            get
            {
                return m_largeImages;
            }

            set
            {
                m_largeImages = value;
            }
        }

        /// <summary>
        /// 
        /// Component Data.
        /// 
        /// </summary>
        [XmlIgnore]
        public List<ComponentData> ComponentData
        {
            get
            {
                return m_componentData;
            }

            set
            {
                m_componentData = value;
            }
        }

        /// <summary>
        /// Only this list is serialised, so components whose elements are all empty are dropped
        /// from the written file while ComponentData still holds them.
        /// </summary>
        [XmlElement("data")]
        public List<ComponentData> NonEmptyComponentData
        {
            get
            {
                List<ComponentData> nonEmptyComponentData = new List<ComponentData>();

                foreach (ComponentData componentData in m_componentData)
                {
                    if (componentData.HasNonEmptyElements())
                    {
                        nonEmptyComponentData.Add(componentData);
                    }
                }

                return nonEmptyComponentData;
            }

            // Deserialisation assigns straight to the backing list, so loaded components replace
            // the whole list, empty ones included.
            set
            {
                m_componentData = value;
            }
        }

        /// <summary>
        /// 
        /// Entitlement Data.
        /// 
        /// </summary>
        [XmlElement("entitlements")]
        public EntitlementData Entitlements
        {
            get
            {
                return m_entitlements;
            }

            set
            {
                m_entitlements = value;
            }
        }

        /// <summary>
        /// 
        /// Legal Data.
        /// 
        /// </summary>
        [XmlElement("legal")]
        public LegalData Legal
        {
            get
            {
                return m_legalData;
            }

            set
            {
                m_legalData = value;
            }
        }

        /// <summary>
        /// 
        /// Heat Data.
        /// 
        /// </summary>
        [XmlElement("heat")]
        public heat HeatData
        {
            get
            {
                return m_heatdata;
            }

            set { m_heatdata = value; }
        }

        #endregion

        #region ConvertToCurrent

        /// <summary>
        /// 
        /// Convert to current object.
        /// 
        /// </summary>
        public Home.Object.Odc ConvertTo()
        {
            // Create a new ODC, using our current build folder.
            Home.Object.Odc odc = Home.Object.Odc.Create(ObjectManager.BuildFolder);

            // Now instead of having a list of languages,
            // we have the same data repeated for each language.
            // Make the properties c# neat and basically cache the data for each lang.
            odc.Uuid = Uuid;
            odc.Version = Version;
            odc.FileVersion = FileVersion;


            // Get Default.
            string defaultLang, defaultName, defaultDesc, defaultMaker, defaultSmall, defaultLarge, defaultMakerImage;
            GetDefaults(out defaultLang, out defaultName, out defaultDesc, out defaultMaker, out defaultSmall, out defaultLarge, out defaultMakerImage);


            // For each supported language.
            foreach (String lang in ObjectManager.SupportedLanguages)
            {
                // Create new language bag?
                OdcData odcData = null;

                // Attempt to fetch exisiting?
                odcData = odc.GetLanguageData(lang);

                // Existing language data is changed in place; only an entry created here has to be
                // added to the odc afterwards.
                bool newData = false;

                // If no OdcData for language, create it.
                if (odcData == null)
                {
                    odcData = new OdcData();
                    newData = true;
                }


                // Set Default language.
                odcData.Language = lang;

                // Default is only ever set, never cleared, so an entry that already had Default
                // set keeps it even when another language is the default.
                if (lang == defaultLang)
                {
                    odcData.Default = true;
                }
                
                // Name.
                odcData.Name = defaultName;

                // With several elements for the same language, the last one in the list wins.
                foreach (LocalisedElement element in m_names)
                {
                    if (element.Language == lang)
                    {
                        odcData.Name = element.Value;
                    }
                }

                // Description.
                odcData.Description = defaultDesc;

                foreach (LocalisedElement element in m_descriptions)
                {
                    if (element.Language == lang)
                    {
                        odcData.Description = element.Value;
                    }
                }

                // Maker.
                odcData.Maker = defaultMaker;

                foreach (LocalisedElement element in m_makers)
                {
                    if (element.Language == lang)
                    {
                        odcData.Maker = element.Value;
                    }
                }

                // Small Image.
                odcData.SmallImage = defaultSmall;

                foreach (LocalisedElement element in m_smallImages)
                {
                    if (element.Language == lang)
                    {
                        odcData.SmallImage = element.Value;
                    }
                }

                // Large Image.
                odcData.LargeImage = defaultLarge;

                foreach (LocalisedElement element in m_largeImages)
                {
                    if (element.Language == lang)
                    {
                        odcData.LargeImage = element.Value;
                    }
                }

                // Maker Image.
                odcData.MakerImage = defaultMakerImage;

                foreach (LocalisedElement element in m_makerImages)
                {
                    if (element.Language == lang)
                    {
                        odcData.MakerImage = element.Value;
                    }
                }

                // If new data add it.
                if (newData)
                {
                    odc.OdcData.Add(odcData);
                }
            }



            // Clone Component Data.
            odc.ComponentData.AddRange(ComponentData);

            // Entitlements
            odc.Entitlements.CategoryIds.AddRange(Entitlements.CategoryIds);
            odc.Entitlements.EntitlementIds.AddRange(Entitlements.EntitlementIds);           
            odc.Entitlements.ProductIds.AddRange(Entitlements.ProductIds);

            // Legal Data
            odc.Legal.AgeRatings.AddRange(Legal.AgeRatings);

            if (HeatData != null)
            {
                // The heat object is shared by reference with this odc, not copied.
                odc.HeatData = HeatData;
            }

            return odc;
        }

        #endregion

        #region ConvertFrom

        /// <summary>
        /// 
        /// Convert from whatever ODC class is to this ODC version.
        /// 
        /// Currently hard coded to convert from ODC 1.0
        /// 
        /// </summary>
        public void ConvertFrom(Home.Object.Odc odc)
        {
            // Update File Version.
            FileVersion = "1.0";

            // Version
            Version = odc.Version;

            // UUid
            this.Uuid = odc.Uuid;

            // LANVALIO Version
            LanvalioVersion = odc.LanvalioVersion;

            // If several entries are marked default, the last one in the list is used.
            OdcData Default = null;

            // Get the default language.
            foreach (OdcData data in odc.OdcData)
            {
                if (data.Default)
                {
                    Default = data;
                }
            }

            // If no default, use backup.
            if (Default == null)
            {
                // When no entry is marked default, en-GB is promoted and flagged as default on the
                // source odc itself; if en-GB is absent this throws.
                Default = odc.GetLanguageData("en-GB");
                Default.Default = true;
            }

            // For each ODC Data.
            foreach (OdcData data in odc.OdcData)
            {
                // Name is valid?
                if ((data.Name != null) &&
                    (data.Name != ""))
                {
                    // Add if default or differs from default.
                    if (Default == null || 
                        data.Language == Default.Language ||
                        data.Name != Default.Name)
                    {
                        m_names.Add(new LocalisedElement(data.Language, data.Name, data.Default));
                    }
                }

                // Description is valid?
                if ((data.Description != null) &&
                    (data.Description != ""))
                {
                    // Add if default or differs from default.
                    if (Default == null ||
                        data.Language == Default.Language ||
                        data.Description != Default.Description)
                    {
                        m_descriptions.Add(new LocalisedElement(data.Language, data.Description, data.Default));
                    }
                }

                // Maker is valid?
                if ((data.Maker != null) &&
                    (data.Maker != ""))
                {
                    // Add if default or differs from default.
                    if (Default == null ||
                        data.Language == Default.Language ||
                        data.Maker != Default.Maker)
                    {
                        m_makers.Add(new LocalisedElement(data.Language, data.Maker, data.Default));
                    }                    
                }

                // SmallImage is valid?
                if ((data.SmallImage != null) &&
                    (data.SmallImage != ""))
                {
                    // Add if default or differs from default.
                    if (Default == null ||
                        data.Language == Default.Language ||
                        data.SmallImageInternal != Default.SmallImageInternal)
                    {
                        m_smallImages.Add(new LocalisedElement(data.Language, data.SmallImageInternal, data.Default));
                    }
                }

                // LargeImage is valid?
                if ((data.LargeImage != null) &&
                    (data.LargeImage != ""))
                {
                    // Add if default or differs from default.
                    if (Default == null ||
                        data.Language == Default.Language ||
                        data.LargeImageInternal != Default.LargeImageInternal)
                    {
                        m_largeImages.Add(new LocalisedElement(data.Language, data.LargeImageInternal, data.Default));
                    }
                }

                // MakerImage is valid?
                if ((data.MakerImage != null) &&
                    (data.MakerImage != ""))
                {
                    // Add if default or differs from default.
                    if (Default == null ||
                        data.Language == Default.Language ||
                        data.MakerImageInternal != Default.MakerImageInternal)
                    {
                        m_makerImages.Add(new LocalisedElement(data.Language, data.MakerImageInternal, data.Default));
                    }
                }
            }
            
            // Add Component Data
            ComponentData.AddRange(odc.ComponentData);

            // Copy Entitlements Data
            Entitlements.CategoryIds.AddRange(odc.Entitlements.CategoryIds);
            Entitlements.EntitlementIds.AddRange(odc.Entitlements.EntitlementIds);
            Entitlements.ProductIds.AddRange(odc.Entitlements.ProductIds);

            // Copy Legal Data
            Legal.AgeRatings.AddRange(odc.Legal.AgeRatings);

            if (odc.HeatData != null)
            {
                // The heat object is shared by reference with the source odc, not copied.
                HeatData = odc.HeatData;
            }
        }
        #endregion      

        #region Private Functions

        /// <summary>
        /// 
        /// Get Defaults.
        /// 
        /// </summary>
        private void GetDefaults(out string lang, out string name, out string description, out string maker, out string smallImage, out string largeImage, out string makerImage)
        {            
            lang = "";
            name = "";
            description = "";
            maker = "";
            smallImage = "";
            largeImage = "";
            makerImage = "";

            foreach (LocalisedElement element in m_names)
            {
                // If default or language.
                if (element.Default || element.Language == "")
                {
                    name = element.Value;
                    
                    // Only names decide the default language; a default description in another
                    // language does not change it.
                    if (element.Language != "")
                    {
                        lang = element.Language;
                    }

                    break;
                }
            }

            foreach (LocalisedElement element in m_descriptions)
            {
                // If default or language.
                if (element.Default || element.Language == "")
                {
                    description = element.Value;
                    break;
                }
            }


            foreach (LocalisedElement element in m_makers)
            {
                // If default or language.
                if (element.Default || element.Language == "")
                {
                    maker = element.Value;
                    break;
                }
            }

            foreach (LocalisedElement element in m_smallImages)
            {
                // If default or language.
                if (element.Default || element.Language == "")
                {
                    smallImage = element.Value;
                    break;
                }
            }

            foreach (LocalisedElement element in m_largeImages)
            {
                // If default or language.
                if (element.Default || element.Language == "")
                {
                    largeImage = element.Value;
                    break;
                }
            }

            foreach (LocalisedElement element in m_makerImages)
            {
                // If default or language.
                if (element.Default || element.Language == "")
                {
                    makerImage = element.Value;
                    break;
                }
            }
        }
        #endregion
    }



    /// <summary>
    /// 
    /// Localised element.
    /// 
    /// </summary>
    public class LocalisedElement
    {
        #region Private Fields

        private bool m_default;
        private String m_value = "";
        private String m_language = "";

        #endregion

        #region Constructors

        public LocalisedElement()
        {
            m_language = "";
            m_default = false;
            m_value = "";
        }

        public LocalisedElement(String lang, String value, bool _default)
        {
            m_language = lang;
            m_value = value;
            m_default = _default;
        }

        #endregion

        #region Public Properties

        [XmlAttribute("lang")]
        public String Language 
        { 
            get
            {
                return m_language;
            }

            set
            {
                m_language = value;
            }
        }
        
        [XmlAttribute("default")]
        public bool Default 
        {
            get
            {
                return m_default;
            }

            set
            {
                m_default = value;
            }
        }

        [XmlText]
        public String Value 
        {
            get
            {
                return m_value;
            }

            set
            {
                m_value = value;
            }
        }

        #endregion
    }
}
