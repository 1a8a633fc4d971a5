/*
 * Defines an object definition that lives packed inside a zip, and a serialisable holder for
 * strings keyed by memory location. The PackedObjectDef constructor unzips <uuid>.zip from the
 * object folder into a per-object folder under the system temp path and extracts the BAR archive
 * found there. It then reads the object, resource and localisation collections, the metadata (with
 * values from the catalogue entry added), the ODC and the manifest from those extracted files.
 * Write saves through the base class, repacks the folder into a fresh BAR and zip, and copies that
 * zip over the original. Close deletes the temp folder.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Pridaren.Dom;
using Home.Dcc.Object;
using Home.Object;
using Home.SCM;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.BZip2;
using Home.BAR;
using System.Xml;


namespace Home.Object
{
    [System.Serializable]
    public class heat
    {
        /// <summary>
        /// Values are keyed by the lower-case name of a MemoryLocation member, and each XML
        /// property reads and writes one key.
        /// </summary>
        private Dictionary<string, string> m_data;

        public heat()
        {
            m_data = new Dictionary<string, string>();

        }

        /// <summary>
        /// Data itself is left out of XML serialisation. Only the main, host, vram, ppu and net
        /// keys travel through the properties below, so any other key is lost on a round trip.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Dictionary<string, string> Data
        {
            get { return m_data; }
            set { m_data = value; }
        }

        [System.Xml.Serialization.XmlElement("main")]
        public string main
        {
            get
            {
                // A missing key reads as null, and XmlSerializer then omits the element. Assigning
                // null stores a null value under the key; it does not remove the key.
                if (m_data.ContainsKey(MemoryLocation.MAIN.ToString().ToLower()) == false)
                {
                    return null;
                }
                else
                {
                    return m_data[MemoryLocation.MAIN.ToString().ToLower()];
                }
            }

            set
            {
                m_data[MemoryLocation.MAIN.ToString().ToLower()] = value;
            }
        }

        [System.Xml.Serialization.XmlElement("host")]
        public string host
        {
            get
            {
                if (m_data.ContainsKey(MemoryLocation.HOST.ToString().ToLower()) == false)
                {
                    return null;
                }
                else
                {
                    return m_data[MemoryLocation.HOST.ToString().ToLower()];
                }
            }

            set
            {
                m_data[MemoryLocation.HOST.ToString().ToLower()] = value;
            }
        }

        [System.Xml.Serialization.XmlElement("vram")]
        public string vram
        {
            get
            {
                if (m_data.ContainsKey(MemoryLocation.VRAM.ToString().ToLower()) == false)
                {
                    return null;
                }
                else
                {
                    return m_data[MemoryLocation.VRAM.ToString().ToLower()];
                }
            }

            set
            {
                m_data[MemoryLocation.VRAM.ToString().ToLower()] = value;
            }
        }

        [System.Xml.Serialization.XmlElement("ppu")]
        public string ppu
        {
            get
            {
                if (m_data.ContainsKey(MemoryLocation.PPU.ToString().ToLower()) == false)
                {
                    return null;
                }
                else
                {
                    return m_data[MemoryLocation.PPU.ToString().ToLower()];
                }
            }

            set
            {
                m_data[MemoryLocation.PPU.ToString().ToLower()] = value;
            }
        }

        [System.Xml.Serialization.XmlElement("net")]
        public string net
        {
            get
            {
                if (m_data.ContainsKey(MemoryLocation.NET.ToString().ToLower()) == false)
                {
                    return null;
                }
                else
                {
                    return m_data[MemoryLocation.NET.ToString().ToLower()];
                }
            }

            set
            {
                m_data[MemoryLocation.NET.ToString().ToLower()] = value;
            }
        }
    }

    internal class PackedObjectDef : ObjectDef
    {
        private string m_lanvalioVersion;

        public PackedObjectDef(Uuid u)
        {
            // m_uuid is set before UnPack, because UnPack reads TempFolder and ObjectZipFilename,
            // and both are built from this.Uuid.
            m_uuid = u;

            UnPack(u);

            // Every extracted file is resolved against m_uri. The trailing separator that
            // TempFolder adds makes relative Uris resolve inside the folder rather than beside it.
            m_uri = new Uri(TempFolder);

            // For a UUID u, the files are read from <temp>/objects/u/, for example objects/u/
            // followed by ObjectManager.ObjectFilename.
            Uri objFilesUri = new Uri(m_uri, String.Format("objects/{0}/", u.ToString()));
            Uri objUri = new Uri(objFilesUri, ObjectManager.ObjectFilename);
            Uri resUri = new Uri(objFilesUri, ObjectManager.ResourcesFilename);
            Uri locUri = new Uri(objFilesUri, ObjectManager.LocalisationFilename);
            Uri metaUri = new Uri(objFilesUri, ObjectManager.MetadataFilename);

            m_repository = new DomRepository();

            // Only three collections are read here. ObjectMetadata below opens the metadata file
            // with the same repository.
            m_objectCollection = m_repository.ReadCollection(objUri);
            m_resourceCollection = m_repository.ReadCollection(resUri);
            m_localisationCollection = m_repository.ReadCollection(locUri);

            m_components = LoadComponents();
            m_localResources = LoadLocalResources();
            m_externalResources = LoadExternalResources();
            m_localisedItems = LoadLocalisedItems();

            m_metadata = new ObjectMetadata(metaUri, m_repository, this);

            // Catalogue values are set on the metadata loaded from the file before it is bound.
            // The dirty flag is cleared afterwards, so loading alone does not mark the metadata as
            // changed.
            LoadMetadataFromCatalogue();
            
            m_metadata.Bind(this);
            m_metadataFileDirty = false;

            // The ODC is loaded from the extracted copy in the temp folder, not from the zip.
            m_odc = ObjectManager.LoadOdc(OdcFileUri.LocalPath, ObjectManager.BuildFolder);
            LoadManifest();
        }

        private void UnPack(Uuid u) {
            String tempZip = ObjectZipFilename;
            string tempFolder = TempFolder;

            // Any leftover folder for this UUID is deleted first so files from an earlier unpack
            // cannot mix with this one. Two instances for the same UUID share this folder.
            if (Directory.Exists(tempFolder))
            {
                Directory.Delete(tempFolder, true);
            }

            FastZip fz = new FastZip();
            fz.ExtractZip(tempZip, tempFolder, "");

            // The zip must hold <uuid>.BAR at its root. The BAR's entries are then extracted over
            // the same temp folder.
            string barPath = Path.Combine(tempFolder, String.Format("{0}.BAR", u.ToString())); ;

            BARArchive bar = new BARArchive(barPath, ObjectManager.ObjectFolder);
            bar.Load();

            bar.ExtractAll(tempFolder);
        }

        private void LoadMetadataFromCatalogue()
        {
            DomObject rootElement = Home.Object.ObjectCatalogue.Manager.LoadEntryFromFile(CatalogueEntryUri.LocalPath);

            // Each child becomes a metadata item named after its element. A lang attribute takes
            // precedence over territory, so a child with both is stored under its language only. A
            // child with neither is stored without a qualifier.
            foreach (DomObject child in rootElement.Children)
            {
                string sType = child.MetaElement.Name;
                string sLang = "";
                string sTerritory = "";

                if (child.TryGetAttribute("lang") != null)
                {
                    sLang = child.TryGetAttribute("lang").ToString();
                }

                if (child.TryGetAttribute("territory") != null)
                {
                    sTerritory = child.TryGetAttribute("territory").ToString();
                }

                // child.Value must not be null, since ToString is called on it directly.
                string sVal = child.Value.ToString();

                if (sLang != "")
                {
                    m_metadata.SetData(sType, sVal, "lang", sLang);
                }
                else if (sTerritory != "")
                {
                    m_metadata.SetData(sType, sVal, "territory", sTerritory);
                }
                else
                {
                    m_metadata.SetData(sType, sVal);
                }
            }
        }

        private void LoadManifest()
        {
            m_lanvalioVersion = "";
            XmlDocument manifestDoc = new XmlDocument();
            // The manifest is <uuid>.manifest at the root of the temp folder. XmlDocument.Load
            // throws if the file is missing. A missing LanvalioVersion node leaves the version empty.
            manifestDoc.Load(System.IO.Path.Combine(m_uri.LocalPath, this.Uuid.ToString() + ".manifest"));

            // The //LanvalioVersion path matches the first such element anywhere in the document,
            // not only directly under the root.
            XmlNode lanvalioNode = manifestDoc.DocumentElement.SelectSingleNode("//LanvalioVersion");

            if (lanvalioNode != null)
                m_lanvalioVersion = lanvalioNode.InnerText;
        }

        private bool Pack()
        {
            String zipname = TempZipFilename;
            String dir = TempFolder;
            // The BAR is written at the temp folder root, beside the objects folder it packs.
            String bar = Path.Combine(dir, String.Format("{0}.BAR", this.Uuid.ToString()));

            BARArchive archive = new BARArchive(bar, dir);
            // Only the objects folder goes into the BAR.
            AddDirToBar(archive, Path.Combine(dir,"objects\\"));
            archive.Save();

            FastZip fz = new FastZip();
            // With recurse set to false, only files at the temp folder root go into the zip, such
            // as the BAR and the manifest. The objects folder is not added, so its files reach the
            // zip only through the BAR.
            fz.CreateZip(zipname, dir, false, "");

            // Pack always reports true; any failure surfaces as an exception instead.
            return true;
        }

        private void AddDirToBar(BARArchive archive, String dir)
        {
            // List of files to exclude.
            List<String> exclusion = new List<String>();
            // Names are compared in lower case, so metadata.xml and <uuid>.bar are skipped
            // whatever their letter case. The same list applies in every subfolder.
            exclusion.Add("metadata.xml");
           exclusion.Add(String.Format("{0}.bar",this.Uuid.ToString()).ToLower());

            // Add individual objects..
            {
                string[] fileList = Directory.GetFiles(dir);

                foreach (string fileName in fileList)
                {
                    if (!exclusion.Contains(Path.GetFileName(fileName).ToLower()))
                    {
                        // GetFiles returns full paths for an absolute dir, so Path.Combine returns
                        // fileName unchanged.
                        archive.AddFile(Path.Combine(dir, fileName));
                    }
                }
            }

            // Recurse through folders..
            {
                string[] dirList = Directory.GetDirectories(dir);

                foreach (string subDir in dirList)
                {
                    // Recursion adds the files of every nested folder with the same exclusions.
                    AddDirToBar(archive, subDir);
                }
            }
        }

        private void DeleteTempFolder()
        {
            if (Directory.Exists(TempFolder))
            {
                Directory.Delete(TempFolder, true);
            }
        }

        private void SwapZips()
        {
            // Copy in the temporary zip into the real file.
            File.Copy(TempZipFilename, ObjectZipFilename, true);
            File.Delete(TempZipFilename);
        }

        public string TempFolder
        {
            get
            {
                string systemTempFolder = Path.GetTempPath();
                // For UUID u this gives <system temp>\__u\. The trailing separator lets Uris built
                // from this path treat it as a directory.
                return Path.Combine(systemTempFolder, String.Format("__{0}\\", this.Uuid.ToString()));
            }
        }

        public string TempZipFilename
        {
            get
            {
                // The leading underscore keeps the repacked zip apart from ObjectZipFilename in
                // the same folder until SwapZips runs.
                return Path.Combine(ObjectManager.ObjectFolder, String.Format("_{0}.zip", this.Uuid.ToString()));
            }
        }

        public string ObjectZipFilename
        {
            get
            {
                return Path.Combine(ObjectManager.ObjectFolder, String.Format("{0}.zip", this.Uuid.ToString()));
            }
        }

        override public Uri Uri
        {
            get
            {
                // Points at the unpacked temp folder, so code using Uri sees the extracted copy
                // rather than the zip.
                return new Uri(TempFolder);
            }
        }

        override public Uri CatalogueEntryUri
        {
            get
            {
                string tempFilename = Path.Combine(TempFolder, ObjectManager.CatalogueEntryFilename);
                return new Uri(tempFilename);
            }
        }

        override public Uri OdcFileUri
        {
            get
            {
                string tempFilename = Path.Combine(TempFolder, ObjectManager.OdcFilename);
                return new Uri(tempFilename);
            }
        }

        override public string LanvalioVersion
        {
            get
            {
                return m_lanvalioVersion;
            }
        }

        override public void Write()
        {
            // The order matters. The base write saves the files and StripEmptyLocalisationElements
            // runs next. Only after both is the folder packed and swapped in; packing earlier
            // would ship the files as they were before this write.
            base.Write();
            StripEmptyLocalisationElements();
            Pack();
            SwapZips();
        }

        override public void Close()
        {
            // Close only removes the temp folder and writes nothing. Changes are dropped unless
            // Write was called first.
            DeleteTempFolder();
        }
    }
}
