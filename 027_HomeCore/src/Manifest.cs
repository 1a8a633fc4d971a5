/*
 * Records every file under a root directory as a relative path plus the text of its MD5 hash, for
 * XML serialization through Utils<T>. Manifest.Init walks the tree and builds one Entry per file,
 * and each Entry finds its file by joining Manifest.Root with its own path. The back-reference
 * from Entry to Manifest is private and is not written to XML, so a loaded Entry needs Init before
 * UpdateHash can run.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections.ObjectModel;
using Home.Core;

namespace Home.Core
{
	[Serializable]
	public sealed class Manifest
	{
		[XmlAttribute("Root")]
		public String Root
		{
			get
			{
				return m_root;
			}
			set
			{
				m_root = value;
			}
		}

		[XmlAttribute("LanvalioVersion")]
		public String LanvalioVersion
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

		[XmlAttribute("LanvalioRelease")]
		public String LanvalioRelease
		{
			get
			{
				return m_lanvalioRelease;
			}
			set
			{
				m_lanvalioRelease = value;
			}
		}

		[XmlArray("Entries")]
		[XmlArrayItem("Entry")]
		public Collection<Entry> Entries
		{
			get
			{
				return m_entries;
			}
			set
			{
				m_entries = value;
			}
		}

		public void Init(String root, String lanvalioVersion, String lanvalioRelease)
		{
			m_root = root;
			m_lanvalioVersion = lanvalioVersion;
			m_lanvalioRelease = lanvalioRelease;

			DirectoryInfo di = new DirectoryInfo(root);
			// Recurses into all subdirectories; each file found is appended to Entries, which Init
			// never clears, so a second call adds duplicates.
			FileInfo[] files = di.GetFiles("*", SearchOption.AllDirectories);
			foreach (FileInfo fi in files)
			{
				String relativePath = PathUtils.GetRelativeDifference(m_root, fi.FullName);
				Entry entry = new Entry();
				entry.Init(this, relativePath);
				entry.UpdateHash();
				this.Entries.Add(entry);
			}
		}

		private Collection<Entry> m_entries = new Collection<Entry>();
		private String m_root;
		private String m_lanvalioVersion;
		private String m_lanvalioRelease;
	}

	[Serializable]
	[XmlRoot("Entry")]
	public sealed class Entry
	{
		public void Init(Manifest manifest, String relativePath)
		{
			m_Manifest = manifest;
			m_RelativePath = relativePath;
		}

		public void UpdateHash()
		{
			String filename = Path.Combine(m_Manifest.Root, m_RelativePath);
			FileInfo fi = new FileInfo(filename);
			// A file missing at hash time gets an empty hash instead of an exception.
			m_Hash = fi.Exists ? new Home.Core.Hash.Hash(fi).ToString() : String.Empty;
		}

		[XmlAttribute("Hash")]
		public String Hash
		{
			get
			{
				return m_Hash;
			}
			set
			{
				m_Hash = value;
			}
		}
		
		[XmlAttribute("File")]
		public String RelativePath
		{
			get
			{
				return m_RelativePath;
			}
			set
			{
				m_RelativePath = value;
			}
		}

		private Manifest m_Manifest;
		private String m_RelativePath;
		private String m_Hash;
	}

	public static class Utils<T>
	{
		public static void Save(T obj, String filepath)
		{
			// FileMode.Create truncates any existing file before the XML is written.
			using (FileStream file = new FileStream(filepath, FileMode.Create))
			{
				XmlSerializer xs = new XmlSerializer(typeof(T));
				xs.Serialize(file, obj);
			}
		}

		public static T Load(String filepath)
		{
			T item;
			using (FileStream file = File.OpenRead(filepath))
			{
				XmlSerializer xs = new XmlSerializer(typeof(T));
				item = (T)xs.Deserialize(file);
			}
			return item;
		}
	}
}
