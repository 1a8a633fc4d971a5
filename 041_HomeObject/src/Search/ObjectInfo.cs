/*
 * Holds the display and search data for one object: its identity, header fields, a thumbnail and
 * metadata lookup. It can be built from an object definition, reading the "header" component, or
 * filled in through its setters. Name resolves through a fallback chain, setting ThumbnailPath
 * loads the image at once, and GetMetadataItem is the lookup that MetadataSearchFilter relies on.
 */
using System;
using System.Collections.Generic;
using System.IO;


using System.Drawing;
using System.Drawing.Imaging;

using ICSharpCode.SharpZipLib.Zip;

using Home.Object;
using Home.Core;


using Home.Graphics;

namespace Home.Object.Search
{
    /// <summary>
    /// Object info, holds the info about an object
    /// </summary>
    public class ObjectInfo
    {
        public ObjectInfo()
        {
        }

        public ObjectInfo(IObjectDef o, Image thumbnail)
        {
            this.m_uuid = o.Uuid;

            ObjectComponent header = o.GetComponent("header");
            // Without a header component the object still gets a placeholder name and empty
            // strings, so later reads of Name, Author, Description and Version return values.
            if (header == null)
            {
                this.m_name = "Unknown name";
                this.m_author = "";
                this.m_description = "";
                this.m_version = "";
            }
            else
            {
                this.m_name = header.GetData("name").ToString();
                this.m_author = header.GetData("author").ToString();
                this.m_description = header.GetData("description").ToString();
                this.m_version = header.GetData("object_version").ToString();
            }

            this.m_thumbnail = thumbnail;
        }

        private Uuid m_uuid;

        public Uuid Uuid
        {
            get { return m_uuid; }
            set { m_uuid = value; }
        }

        private string m_name = "";

        private string m_nameLocalized;

        public string Name
        {
            get
            {
                // Precedence is a non-empty localized name, then the stored name, then the
                // localized "NotLocalised" phrase. Setting Name does not hide a localized name
                // that is already set.
                if (!string.IsNullOrEmpty(m_nameLocalized))
                    return m_nameLocalized;
                if (!string.IsNullOrEmpty(m_name))
                    return m_name;
                return ApplicationLocalisation.Instance.GetPhrase("NotLocalised");
            }
            set { m_name = value; }
        }

        public string NameLocalized
        {
            // Write-only; its value is read back only through Name.
            set { m_nameLocalized = value; }
        }

        private Image m_thumbnail;

        public Image Thumbnail
        {
            get { return m_thumbnail; }
            set { m_thumbnail = value; }
        }

        private int m_thumbnailIndex; //Just used for sorting in the listview

        public int ThumbnailIndex
        {
            get { return m_thumbnailIndex; }
            set { m_thumbnailIndex = value; }
        }

        private string m_thumbnailPath;

        public string ThumbnailPath
        {
            get { return m_thumbnailPath; }
            set 
            { 
                // Setting the path also replaces Thumbnail straight away, so the image is read
                // when the path is assigned, not on first use.
                m_thumbnailPath = value;

                //Load the image from the build location now
                if (m_thumbnailPath != null)
                {
                    // The build-root marker in the stored path is resolved against
                    // ObjectManager.BuildFolder to get a file path on disk.
                    string path = ThumbnailResults.RemoveBuildRootMarker(m_thumbnailPath, ObjectManager.BuildFolder);
                    if (File.Exists(path))
                    {
                        m_thumbnail = ImageUtils.LoadImage(path);
                    }
                    else
                    {
                        // A missing file, like a null path below, falls back to the shared
                        // not-found image rather than keeping the previous thumbnail.
                        m_thumbnail = ObjectManager.ThumbnailNotFound;
                    }
                }
                else
                {
                    m_thumbnail = ObjectManager.ThumbnailNotFound;
                }

                // Throws if neither the load nor the fallback produced an image; m_thumbnailPath
                // has already been assigned by this point.
                if (m_thumbnail == null)
                {
                    throw new Exception("Thumbnail could not be found");
                }
            }
        }

        private string m_author;

        public string Author
        {
            get { return m_author; }
            set { m_author = value; }
        }

        private string m_description;

        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        private string m_version;

        public string Version
        {
            get { return m_version; }
            set { m_version = value; }
        }

        private DateTime m_lastEditDate;

        public DateTime LastEditDate
        {
            get { return m_lastEditDate; }
            set { m_lastEditDate = value; }
        }

        private ObjectMetadata m_metadata;

        private List<ObjectMetadataItem> m_metadataList;

        public string GetMetadataItem(string name)
        {
            // A non-null list takes precedence: m_metadata is not consulted even when the name is
            // absent from the list. Names compare exactly and case-sensitively, and the first
            // match is returned.
            if (m_metadataList != null)
            {
                foreach (ObjectMetadataItem item in m_metadataList)
                {
                    if (item.Name == name)
                        return item.Value;
                }
            }
            else if (m_metadata != null)
            {
                return m_metadata.GetData(name);
            }

            // Null means there is no such entry, which is how MetadataSearchFilter detects a miss.
            return null;
        }
    }
}
