using System.Collections.Generic;
using System.Xml.Serialization;

namespace Home.Scene.Interfaces
{
	/// <summary>
	/// One LANGUAGE section of a scene description (.sdc): the scene's name, description, maker and
	/// images for one region, with the archives and pre-downloads listed under it.
	/// </summary>
	public class SdcData
	{
		/// <summary>
		/// Image paths in the file start with this variable, which stands for the build folder.
		/// </summary>
		private const string kBuildRoot = "[BUILD_ROOT]";

		private SceneDescription m_owner;
		private string m_language;
		private string m_name;
		private string m_description;
		private string m_maker;
		private string m_makerImage;
		private string m_smallImage;
		private string m_largeImage;
		private SdcArchives m_archives = new SdcArchives();
		private SdcPreDownloads m_preDownloads = new SdcPreDownloads();

		/// <summary>
		/// Binds the entry to the description it belongs to, whose build folder the image paths
		/// resolve against.
		/// </summary>
		public void Initialise(SceneDescription owner)
		{
			m_owner = owner;
		}

		[XmlAttribute("REGION")]
		public string Language
		{
			get { return m_language; }
			set { m_language = value; }
		}

		[XmlElement("NAME")]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		[XmlElement("DESCRIPTION")]
		public string Description
		{
			get { return m_description; }
			set { m_description = value; }
		}

		[XmlElement("MAKER")]
		public string Maker
		{
			get { return m_maker; }
			set { m_maker = value; }
		}

		/// <summary>
		/// The maker image as written in the file, e.g. "[BUILD_ROOT]scenes/maker.png".
		/// </summary>
		[XmlElement("MAKER_IMAGE")]
		public string MakerImageInternal
		{
			get { return m_makerImage; }
			set { m_makerImage = value; }
		}

		[XmlElement("SMALL_IMAGE")]
		public string SmallImageInternal
		{
			get { return m_smallImage; }
			set { m_smallImage = value; }
		}

		[XmlElement("LARGE_IMAGE")]
		public string LargeImageInternal
		{
			get { return m_largeImage; }
			set { m_largeImage = value; }
		}

		/// <summary>
		/// The maker image with the build folder in place of [BUILD_ROOT].
		/// </summary>
		[XmlIgnore]
		public string MakerImage
		{
			get { return Resolve(m_makerImage); }
		}

		[XmlIgnore]
		public string SmallImage
		{
			get { return Resolve(m_smallImage); }
		}

		[XmlIgnore]
		public string LargeImage
		{
			get { return Resolve(m_largeImage); }
		}

		[XmlElement("ARCHIVES")]
		public SdcArchives Archives
		{
			get { return m_archives; }
			set { m_archives = value; }
		}

		[XmlElement("PREDOWNLOAD")]
		public SdcPreDownloads PreDownloads
		{
			get { return m_preDownloads; }
			set { m_preDownloads = value; }
		}

		private string Resolve(string path)
		{
			if (string.IsNullOrEmpty(path) || m_owner == null)
			{
				return path;
			}
			return path.Replace(kBuildRoot, m_owner.BuildFolder);
		}
	}

	/// <summary>
	/// The ARCHIVES list of a LANGUAGE section.
	/// </summary>
	public class SdcArchives
	{
		private List<SdcArchive> m_archives = new List<SdcArchive>();

		[XmlElement("ARCHIVE")]
		public List<SdcArchive> Archives
		{
			get { return m_archives; }
			set { m_archives = value; }
		}
	}

	/// <summary>
	/// An archive of the scene's package: its file name and its size in bytes.
	/// </summary>
	public class SdcArchive
	{
		private string m_value;
		private long m_size;

		[XmlText]
		public string Value
		{
			get { return m_value; }
			set { m_value = value; }
		}

		[XmlAttribute("size")]
		public long Size
		{
			get { return m_size; }
			set { m_size = value; }
		}
	}

	/// <summary>
	/// The PREDOWNLOAD list of a LANGUAGE section.
	/// </summary>
	public class SdcPreDownloads
	{
		private List<SdcPreDownload> m_preDownloads = new List<SdcPreDownload>();

		[XmlElement("OBJECT")]
		public List<SdcPreDownload> PreDownloads
		{
			get { return m_preDownloads; }
			set { m_preDownloads = value; }
		}
	}

	/// <summary>
	/// An object the client downloads before it enters the scene.
	/// </summary>
	public class SdcPreDownload
	{
		private string m_value;

		[XmlText]
		public string Value
		{
			get { return m_value; }
			set { m_value = value; }
		}
	}
}
