/*
 * Models a scene description held as XML: a tool version string, one SdcData entry per language
 * and a list of LegalData age-rating entries. LoadFromFile reads the file with XmlSerializer, adds
 * an empty entry for every supported language the file lacks, and then runs Initialise on every
 * entry with this object. If the file does not exist, Create builds a fresh object instead. Save
 * does not serialize the object; it builds the XML by hand with XmlDocument in a fixed element
 * order and leaves out values repeated from the first language. BuildFolder is never written to
 * the file, so the caller's value is set after each load.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using Home.Core;
using Home.Object;

namespace Home.Scene.Interfaces
{
	/// <summary>
	/// XML class to represent scene description file
	/// </summary>
     [XmlRoot("XML")]
	public class SceneDescription
	{
		#region Data
        /// <summary>
        /// LANVALIO version of this scenedescription
        /// </summary>
        private string m_lanvalioVersion;

        /// <summary>
        /// Version used by this scenedescription
        /// </summary>
        private string m_version;

        /// <summary>
        /// Internal build folder
        /// </summary>
        private string m_buildFolder;

        /// <summary>
        /// Language info
        /// </summary>
        private List<SdcData> m_data;

        /// <summary>
        /// Legal info
        /// </summary>
        private List<LegalData> m_legal;
		#endregion

		#region Constructor
        /// <summary>
        /// Internal default constructor
        /// </summary>
        internal SceneDescription()
            : this(PathUtils.GetBuildFolder())
        {
        }

        /// <summary>
        /// Internal constructor
        /// </summary>
        internal SceneDescription(string buildFolder)
        {
            // Both lists exist before any caller sees the object, so Data and Legal are empty
            // rather than null on a new instance.
            m_data = new List<SdcData>();
            m_legal = new List<LegalData>();
            // Goes through the property setter, so the stored folder is simplified and ends with
            // an added "/".
            BuildFolder = buildFolder;
        }
        #endregion

        #region Loading and Saving
        /// <summary>
        /// Create a new default object
        /// </summary>
        /// <returns></returns>
        public static SceneDescription Create(string buildFolder)
        {
            SceneDescription newObject = new SceneDescription(buildFolder);

            // Makes one entry per supported language, in that list's order, so the first supported
            // language becomes the default entry returned by GetDefaultData.
            foreach (string lang in ObjectManager.SupportedLanguages)
            {
                SdcData setting = new SdcData();
                setting.Language = lang;
                // Each entry is initialised with its owning object here. LoadFromFile initialises
                // these entries a second time when it falls back to Create.
                setting.Initialise(newObject);
                newObject.Data.Add(setting);
            }

            return newObject;
        }

        /// <summary>
        /// Initialised object
        /// </summary>
        private void Initialise()
        {
            foreach (SdcData p in Data)
            {
                p.Initialise(this);
            }
        }

        /// <summary>
        /// Gets the default data entry
        /// </summary>
        /// <returns></returns>
        public SdcData GetDefaultData()
        {
            // The default entry is the first one in the list. After Create it is the first
            // supported language; after a load it is the first LANGUAGE element in the file. An
            // empty list gives null.
            if (m_data.Count > 0)
            {
                return m_data[0];
            }

            return null;
        }

        /// <summary>
        /// Gets a data entry for the specified culture
        /// </summary>
        /// <param name="lang">Language to use</param>
        /// <returns></returns>
        public SdcData GetData(string lang)
        {
            // Linear search using string ==, which is ordinal and case-sensitive. If two entries
            // share a language, the first one wins; a language with no entry gives null.
            foreach (SdcData p in m_data)
            {
                if (lang == p.Language)
                {
                    return p;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets an (existing or new) data entry for the specified culture
        /// </summary>
        /// <param name="lang">Language to use</param>
        /// <returns></returns>
        public SdcData GetOrCreateData(string lang)
        {
            // Unlike the entries made by Create, an entry added here does not get Initialise
            // called on it.
            SdcData item = GetData(lang);
            if (item == null)
            {
                item = new SdcData();
                item.Language = lang;
                Data.Add(item);
            }

            return item;
        }

        /// <summary>
        /// Load existing object from an XML file.
        /// </summary>
        /// <returns></returns>
        public static SceneDescription LoadFromFile(string path, string buildFolder)
        {
            SceneDescription retVal = null;

            // A missing file is not an error; it yields a default object with one empty entry per
            // supported language.
            if (File.Exists(path))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SceneDescription));

                // Read the file and initialise thes DomObject
                XmlTextReader reader = new XmlTextReader(path);
                // With no resolver, the reader does not fetch external resources such as DTDs or
                // entities that the file refers to.
                reader.XmlResolver = null;
                retVal = (SceneDescription)serializer.Deserialize(reader);
                // BuildFolder is marked XmlIgnore, so the deserialized object never gets a value
                // from the file; it is always set from the argument.
                retVal.BuildFolder = buildFolder;

                // Ensure that we have a valid description section for each language
                foreach (string lang in ObjectManager.SupportedLanguages)
                {
                    // Languages found in the file but absent from the supported list are kept.
                    // Missing ones are appended at the end, so the file's first entry remains the
                    // default.
                    SdcData data = retVal.GetData(lang);
                    if (data == null)
                    {
                        data = new SdcData();
                        data.Language = lang;
                        retVal.Data.Add(data);
                    }
                }

                reader.Close();
            }
            else
            {
                retVal = Create(buildFolder);
            }

            // Both branches reach this call, so entries appended during the load are initialised
            // as well.
            retVal.Initialise();
            return retVal;
        }

        /// <summary>
        /// Save to the specified file
        /// </summary>
        /// <param name="filename">Filename to save to</param>
        public void Save(string filename)
        {
            // The XML is built by hand so that element order and the omission of repeated values
            // can be controlled, which the serializer attributes alone would not give.
            XmlDocument document = new XmlDocument();
            XmlDeclaration xmldecl = document.CreateXmlDeclaration("1.0", "utf-8", null);
            document.AppendChild(xmldecl);

            XmlElement root = null;
            root = document.CreateElement("XML");
            document.AppendChild(root);

            XmlAttribute attribute = document.CreateAttribute("lanvalio_version");
            // The saved version always comes from the current configuration, not from the
            // LanvalioVersion value that was loaded.
            attribute.Value = Config.Instance.LanvalioVersion;
            root.Attributes.Append(attribute);
            
            // Must be saved in correct order
            // SDC_VERSION
            if (!String.IsNullOrEmpty(Version))
            {
                // root is reused as the current element from here on, while
                // document.DocumentElement stays the XML root that every section is appended to.
                root = document.CreateElement("SDC_VERSION");
                root.InnerText = Version;
                document.DocumentElement.AppendChild(root);
            }

            XmlAttribute language = null;
            XmlElement nameElem = null;
            XmlElement descElem = null;
            XmlElement makerElem = null;
            XmlElement makerImageElem = null;
            XmlElement smallImageElem = null;
            XmlElement largeImageElem = null;

            // These hold the first non-null value seen for each field. A later language writes a
            // field only when its value differs from that first value. Example: with Name "Home"
            // for the first language and "Home" for the second, only the first gets a NAME
            // element; a third language with "Maison" gets one.
            string prevName = null;
            string prevDesc = null;
            string prevMaker = null;
            string prevMakerImage = null;
            string prevSmallImage = null;
            string prevLargeImage = null;
            
            // Set up the language entries
            // LANGUAGE.
            foreach (SdcData item in m_data)
            {
                // Each entry starts a new LANGUAGE element, with the language code stored in the
                // REGION attribute.
                root = document.CreateElement("LANGUAGE");
                language = document.CreateAttribute("REGION");
                language.Value = item.Language;
                root.Attributes.Append(language);

                // NAME
                nameElem = document.CreateElement("NAME");
                nameElem.InnerText = item.Name;
                // The first language always passes this test because prevName is still null. Null
                // or empty names are never written.
                if (prevName == null || prevName != item.Name)
                {
                    if (item.Name != "" && item.Name != null)
                    {
                        root.AppendChild(nameElem);
                    }
                }

                // DESCRIPTION
                descElem = document.CreateElement("DESCRIPTION");
                descElem.InnerText = item.Description;
                if (prevDesc == null || prevDesc != item.Description)
                {
                    if (item.Description != "" && item.Description != null)
                    {
                        root.AppendChild(descElem);
                    }
                }

                // MAKER
                makerElem = document.CreateElement("MAKER");
                makerElem.InnerText = item.Maker;
                if (prevMaker == null || prevMaker != item.Maker)
                {
                    if (item.Maker != "" && item.Maker != null)
                    {
                        root.AppendChild(makerElem);
                    }
                }

                // MAKER_IMAGE
                makerImageElem = document.CreateElement("MAKER_IMAGE");
                makerImageElem.InnerText = item.MakerImageInternal;
                if (prevMakerImage == null || prevMakerImage != item.MakerImageInternal)
                {
                    if (item.MakerImageInternal != null && item.MakerImageInternal != "")
                    {
                        root.AppendChild(makerImageElem);
                    }
                }

                // SMALL_IMAGE
                smallImageElem = document.CreateElement("SMALL_IMAGE");
                smallImageElem.InnerText = item.SmallImageInternal;
                if (prevSmallImage == null || prevSmallImage != item.SmallImageInternal)
                {
                    if (item.SmallImageInternal != "" && item.SmallImageInternal != null)
                    {
                        root.AppendChild(smallImageElem);
                    }
                }

                // LARGE_IMAGE
                largeImageElem = document.CreateElement("LARGE_IMAGE");
                largeImageElem.InnerText = item.LargeImageInternal;
                if (prevLargeImage == null || prevLargeImage != item.LargeImageInternal)
                {
                    if (item.LargeImageInternal != null && item.LargeImageInternal != "")
                    {
                        root.AppendChild(largeImageElem);
                    }
                }

                // Set the 'previous' strings.
                if (prevName == null)
                {
                    // Each prev value is set only once, so later languages are compared against
                    // the first language with a non-null value, not against the language just
                    // before them.
                    prevName = item.Name;
                }

                if (prevDesc == null)
                {
                    prevDesc = item.Description;
                }

                if (prevMaker == null)
                {
                    prevMaker = item.Maker;
                }

                if (prevMakerImage == null)
                {
                    prevMakerImage = item.MakerImageInternal;
                }

                if (prevSmallImage == null)
                {
                    prevSmallImage = item.SmallImageInternal;
                }

                if (prevLargeImage == null)
                {
                    prevLargeImage = item.LargeImageInternal;
                }

                // Only add the lang tag if there are children
                if (root.HasChildNodes || item.Archives.Archives.Count > 0)
                {
                    // Archives
                    if (item.Archives.Archives.Count > 0)
                    {
                        // ARCHIVES
                        XmlElement archivesElem = document.CreateElement("ARCHIVES");

                        // ARCHIVE
                        foreach (SdcArchive archive in item.Archives.Archives)
                        {
                            // Each archive becomes an ARCHIVE element holding its value as text,
                            // with its size in a size attribute.
                            XmlElement archiveElem = document.CreateElement("ARCHIVE");
                            archiveElem.InnerText = archive.Value;
                            XmlAttribute sizeAttribute = document.CreateAttribute("size");
                            sizeAttribute.Value = archive.Size.ToString();
                            archiveElem.Attributes.Append(sizeAttribute);
                            archivesElem.AppendChild(archiveElem);
                        }

                        root.AppendChild(archivesElem);
                    }

                    // A LANGUAGE element whose fields all repeat the first language's values and
                    // that has no archives is left out of the file, unless pre-downloads add it
                    // below.
                    document.DocumentElement.AppendChild(root);
                }

                // Add preDownload
                if (item.PreDownloads != null && item.PreDownloads.PreDownloads.Count > 0)
                {
                    // PREDOWNLOAD
                    XmlElement preDownloadElem = document.CreateElement("PREDOWNLOAD");

                    // OBJECT
                    foreach (SdcPreDownload download in item.PreDownloads.PreDownloads)
                    {
                        // Each pre-download becomes an OBJECT element inside PREDOWNLOAD.
                        XmlElement preDownElem = document.CreateElement("OBJECT");
                        preDownElem.InnerText = download.Value;
                        preDownloadElem.AppendChild(preDownElem);
                    }

                    root.AppendChild(preDownloadElem);
                    // If the LANGUAGE element was already appended above, appending it again moves
                    // it. It is already the last child, so the order does not change. Otherwise,
                    // pre-downloads alone are enough to write the element.
                    document.DocumentElement.AppendChild(root);
                }
            }

            XmlAttribute countryAttr = null;
            XmlAttribute ratingSystemAttr = null;
            XmlAttribute ratingValueAttr = null;
            XmlAttribute minimumAgeAttr = null;
            XmlAttribute parentalControlAttr = null;
            XmlAttribute contentTypeAttr = null;
            XmlAttribute additionalDataAttr = null;
            
            // Add our age rating entries to the file
            foreach (var item in Legal)
            {
                // One age_rating element is written per Legal entry, after all LANGUAGE elements.
                root = document.CreateElement("age_rating");

                // String attributes are written only when they are non-empty.
                if ((item.Country != "") && (item.Country != null))
                {                    
                    countryAttr = document.CreateAttribute("country");
                    countryAttr.Value = item.Country;
                    root.Attributes.Append(countryAttr);
                }

                if ((item.RatingSystem != "") && (item.RatingSystem != null))
                {
                    ratingSystemAttr = document.CreateAttribute("rating_system");
                    ratingSystemAttr.Value = item.RatingSystem;
                    root.Attributes.Append(ratingSystemAttr);
                }

                if ((item.RatingValue != "") && (item.RatingValue != null))
                {
                    ratingValueAttr = document.CreateAttribute("rating_value");
                    ratingValueAttr.Value = item.RatingValue;
                    root.Attributes.Append(ratingValueAttr);
                }

                // The two numeric attributes are always written, using ToString on their values.
                minimumAgeAttr = document.CreateAttribute("minimum_age");
                minimumAgeAttr.Value = item.MinimumAge.ToString();
                root.Attributes.Append(minimumAgeAttr);

                parentalControlAttr = document.CreateAttribute("parental_control_level");
                parentalControlAttr.Value = item.ParentalControlLevel.ToString();
                root.Attributes.Append(parentalControlAttr);

                if ((item.ContentType != "") && (item.ContentType != null))
                {
                    contentTypeAttr = document.CreateAttribute("content_type");
                    contentTypeAttr.Value = item.ContentType;
                    root.Attributes.Append(contentTypeAttr);
                }

                if ((item.AdditionalData != "") && (item.AdditionalData != null))
                {
                    additionalDataAttr = document.CreateAttribute("additional_data");
                    additionalDataAttr.Value = item.AdditionalData;
                    root.Attributes.Append(additionalDataAttr);
                }

                document.DocumentElement.AppendChild(root);
            }

            // The document begins with the utf-8 declaration created at the start of Save.
            document.Save(filename);
        }
		#endregion

		#region Properties
        /// <summary>
        /// LANVALIO version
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
		/// Min tool version of scene
		/// </summary>
		[XmlElement("SDC_VERSION")]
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
		/// Langauge data
		/// </summary>
		[XmlElement("LANGUAGE")]
		public List<SdcData> Data
		{
			get
			{
                return m_data;
			}
			
			set
			{
                m_data = value;
			}
		}

        /// <summary>
        /// Legal data
        /// </summary>
        [XmlElement("age_rating")]
        public List<LegalData> Legal
        {
            get
            {
                return m_legal;
            }

            set
            {
                m_legal = value;
            }
        }

        /// <summary>
        /// Path to our LANVALIO build folder.
        /// </summary>
        [XmlIgnore()]
        public string BuildFolder
        {
            get
            {
                return m_buildFolder;
            }

            set
            {
                // The simplified path always gets a trailing "/" added, so callers can append file
                // names directly.
                m_buildFolder = PathUtils.SimplifyPath(value) + "/";
            }
        }
		#endregion
	}
}
