/*
 * Records the files that make up a package, with a hash for each, and the object UUIDs it depends
 * on, and saves or loads that record as XML. Entries live in one table keyed by path: archive
 * entries under their in-game path, other entries under a lower-case path relative to an archive
 * folder. The Add methods fill the table and keep the first entry for each key. The serializer
 * reads the table through BAREntries and NonBAREntries and refills it through their setters on
 * load, so the array an entry appears in is what restores its InBAR flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;

using Home.Core;
using Home.Core.Hash;
using Home.Object;

namespace Home.Assets
{
	public class Manifest
	{
		/// <summary>
		/// The getter always reports the current config value; the empty setter lets the serializer
		/// treat this as a read-write property, so a loaded value is discarded.
		/// </summary>
		public string LanvalioVersion
		{
			get 
			{
				return Home.Core.Config.Instance.LanvalioVersion; 
			}
			set
			{ 
			}
		}
		public string SourceFile
		{
			get { return m_SourceFile; }
			// Setting the source also re-derives PackageType from it; if PackageType is assigned
			// afterwards, that value replaces the derived one.
			set
			{
				m_SourceFile = value;
				m_Type = DeduceTypeFromSourceFile(value);
			}
		}
		public PackageAssetType PackageType
		{
			get { return m_Type; }
			set
			{
				m_Type = value;
			}
		}

		/// <summary>
		/// Counts every entry in the table, archived or not; the setter does nothing, so a stored
		/// count is ignored on load.
		/// </summary>
		public int FileCount
		{
			get { return m_MFEHash.Values.Count; }
			set { }
		}
		
		public string ResourceRoot
		{
			get { return m_ResourceRoot; }
			set { m_ResourceRoot = value; }
		}
		
		public string BARFile
		{
			get { return m_BARFile; }
			// Only the file name is kept, e.g. C:\out\pkg\scene.bar becomes scene.bar.
			set { m_BARFile = Path.GetFileName(value); }
		}

		/// <summary>
		/// UUID strings gathered by AddDependentObject; duplicates are kept.
		/// </summary>
		List<string> m_dependentObjects = new List<string>();

		// object Uuids
		public bool AddDependentObject(string objectId)
		{
			// Constructing a Uuid serves only as validation: a string it rejects with an exception
			// is not stored, and the method returns false.
			try
			{
				new Uuid(objectId);
				m_dependentObjects.Add(objectId);
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		[XmlIgnore]
		public ManifestFileEntry[] AllEntries
		{
			// Returns a copy of the table's values, so changing the array does not change the
			// manifest; the order follows Hashtable enumeration.
			get { ManifestFileEntry[] ret = new ManifestFileEntry[m_MFEHash.Values.Count]; m_MFEHash.Values.CopyTo(ret, 0); return ret; }
			set
			{
				// Entries are stored under their Path, overwriting any entry already there, and
				// their InBAR flag is left as given.
				foreach (ManifestFileEntry mfe in value) 
				{ 
					m_MFEHash[mfe.Path] = mfe;
				} 
			}
		}

		[XmlArray]
		[XmlArrayItem(ElementName = "Entry")]
		public ManifestFileEntry[] BAREntries
		{
			get { 
				List<ManifestFileEntry> entries = new List<ManifestFileEntry>();

				foreach (ManifestFileEntry mfe in m_MFEHash.Values)
				{
					// InBAR is not written to XML, so this split into BAREntries and NonBAREntries
					// is what carries the flag through a save.
					if (mfe.InBAR)
					{
						entries.Add(mfe);
					}
				}

				return entries.ToArray(); 
			}

			set
			{ 
				foreach(ManifestFileEntry mfe in value)
				{
					// Everything read back from the BAR array is marked as archived, restoring the
					// flag the XML does not store; a later entry with the same Path replaces an
					// earlier one.
					mfe.InBAR = true;
					m_MFEHash[mfe.Path] = mfe;
				} 
			}
		}

		[XmlArray]
		[XmlArrayItem(ElementName = "Entry")]
		public ManifestFileEntry[] NonBAREntries
		{
			get
			{
				List<ManifestFileEntry> entries = new List<ManifestFileEntry>();

				foreach (ManifestFileEntry mfe in m_MFEHash.Values)
				{
					if (!mfe.InBAR)
					{
						entries.Add(mfe);
					}
				}

				return entries.ToArray();
			}
			set
			{
				foreach (ManifestFileEntry mfe in value)
				{
					// Counterpart of the BAREntries setter: entries read from this array are
					// marked as outside the archive.
					mfe.InBAR = false;
					m_MFEHash[mfe.Path] = mfe;
				}
			}
		}

		[XmlArray()]
		[XmlArrayItem(ElementName = "Entry")]
		public string[] DependantObjects
		{
			get { return m_dependentObjects.ToArray(); }
			// Each loaded id goes through AddDependentObject, so strings that fail UUID validation
			// are dropped without notice.
			set { foreach (string x in value) { AddDependentObject(x); } }
		}

		/// <summary>
		/// Starts with an empty table and type Unknown; the public constructor chains here before
		/// it sets the source file.
		/// </summary>
		private Manifest()
		{
			m_MFEHash = new Hashtable();
			m_Type = PackageAssetType.Unknown;
		}
		
		public Manifest(string srcFile)
			: this()
		{
			SourceFile = srcFile;
		}

		/// <summary>
		/// The extension is matched case-sensitively: the scene extension gives Scene and .oxml
		/// gives Object, e.g. objects/chair.oxml. Script needs the whole argument to be exactly
		/// package.xml, so that name with a folder in front stays Unknown.
		/// </summary>
		private PackageAssetType DeduceTypeFromSourceFile(string fileName)
		{
			PackageAssetType ret = PackageAssetType.Unknown;

			if (Path.GetExtension(fileName) == Scene.SceneConverter.SceneExtension)
			{
				ret = PackageAssetType.Scene;
			}
			else if (Path.GetExtension(fileName) == ".oxml")
			{
				ret = PackageAssetType.Object;
			}
			else if (fileName == "package.xml")
			{
				ret = PackageAssetType.Script;
			}

			return ret;
		}

		public void AddBarEntry(string fullPath, string inGamePath, bool isProtected)
		{
			// The file is hashed from its full path on disk, while the entry is keyed and named by
			// its in-game path.
			Hash hashValue = Hash.FromFile(fullPath);

			ManifestFileEntry mfe = new ManifestFileEntry();
			mfe.Name = inGamePath;
			mfe.HashValue = hashValue;
			mfe.InBAR = true;
			mfe.Path = inGamePath;
			mfe.Protected = isProtected;

			// The first entry for a path wins; a later call with the same in-game path is ignored,
			// even if the file differs.
			if (!m_MFEHash.Contains(inGamePath))
			{
				m_MFEHash.Add(inGamePath, mfe);
			}
		}

		public void AddNonBarEntry(string fullPath, string archiveDir)
		{
			// Null or empty input adds nothing and raises nothing.
			if (fullPath == null || fullPath == string.Empty)
				return;

			// Simplification handles e.g. "\build\..\something\wibble.txt"
			string simpleTargetPath = PathUtils.SimplifyPath(fullPath).ToLower();
			string simpleArchiveDir = PathUtils.SimplifyPath(archiveDir).ToLower();

			// Both sides are simplified and lowered before the test, so case does not matter; a
			// file outside the archive folder throws ArgumentException.
			if (!simpleTargetPath.Contains(simpleArchiveDir))
				throw new ArgumentException(string.Format("Root path {0} not found in path {1}", simpleArchiveDir, simpleTargetPath));

			// Removing the folder text and then any leading separators leaves the key, e.g.
			// C:\Out\Pkg\cat.xml under c:\out\pkg gives \cat.xml and then cat.xml.
			string relativePath = simpleTargetPath.Replace(simpleArchiveDir, "");

			relativePath = relativePath.TrimStart(new char[] { '\\', '/' });

			Hash hashValue = Hash.FromFile(fullPath);
			
			string name = Path.GetFileName(fullPath);
			
			ManifestFileEntry mfe = new ManifestFileEntry();
			mfe.Name = name;
			mfe.HashValue = hashValue;
			mfe.InBAR = false;
			mfe.Path = relativePath;
			
			if (!m_MFEHash.Contains(relativePath))
			{
				m_MFEHash.Add(relativePath, mfe);
			}
		}

		public void AddAllAssets(List<Asset> assetList)
		{
			foreach (Asset asset in assetList)
				AddAssetRecursive(asset);
		}

		public void AddNonAsset(string fileName, string archiveDir)
		{
			if (fileName == null || fileName == string.Empty)
				return;

			// Both paths switch to forward slashes before the folder is found and stripped, so the
			// key uses forward slashes, e.g. C:\res\out\sub\a.txt under C:\res\out becomes
			// sub/a.txt.
			fileName = fileName.Replace('\\', '/');
			archiveDir = archiveDir.Replace('\\', '/');

			// This containment test runs before lowering, so the folder text must appear with
			// matching case; a miss throws ArgumentException.
			if (!fileName.Contains(archiveDir))
				throw new ArgumentException(string.Format("Root path {0} not found in path {1}", archiveDir, fileName));

			string relativePath = fileName.ToLower().Replace(archiveDir.ToLower(), "");

			relativePath = relativePath.TrimStart(new char[] { '\\', '/' });

			Hash hashValue = Hash.FromFile(fileName);

			string name = Path.GetFileName(fileName);

			ManifestFileEntry mfe = new ManifestFileEntry();
			mfe.Name = name;
			mfe.HashValue = hashValue;
			mfe.InBAR = false;
			mfe.Path = relativePath;

			if (!m_MFEHash.Contains(relativePath))
			{
				m_MFEHash.Add(relativePath, mfe);
			}
		}

		/// <summary>
		/// Adds the asset and then its children, depth-first; each is hashed from its disk Path and
		/// keyed by its InGamePath. Children are still visited when their parent's key was already
		/// present.
		/// </summary>
		private void AddAssetRecursive(Asset asset)
		{
			Hash hashValue = Hash.FromFile(asset.Path);

			ManifestFileEntry mfe = new ManifestFileEntry();
			mfe.Name = asset.InGamePath;
			mfe.HashValue = hashValue;
			mfe.InBAR = true;
			mfe.Path = asset.InGamePath;
            mfe.Protected = asset.Protected;

			if (!m_MFEHash.Contains(asset.InGamePath))
			{
				m_MFEHash.Add(asset.InGamePath, mfe);
			}

			foreach(Asset child in asset.Children)
				AddAssetRecursive(child);
		}
		
		/// <summary>
		/// Exact, case-sensitive key lookup; a missing name yields null, since the Hashtable
		/// indexer returns null for absent keys.
		/// </summary>
		internal ManifestFileEntry FindEntry(string name)
		{
			ManifestFileEntry ret = null;

			ret = (ManifestFileEntry)m_MFEHash[name];

			return ret;
		}

		/// <summary>
		/// FileMode.Create replaces any existing file at outPath.
		/// </summary>
		public void Write(string outPath)
		{
			// Write myself into the file
			using (FileStream fs = new System.IO.FileStream(outPath, System.IO.FileMode.Create))
			{
				XmlSerializer sr = new XmlSerializer(typeof(Manifest));

				sr.Serialize(fs, this);
			}
		}

		public static Manifest Load(string filePath)
		{
			Manifest ret = null;

			using (FileStream fileStream = new FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(Manifest));
				// Deserializing runs the property setters, which rebuild the entry table and the
				// dependency list from the stored arrays.
				ret = (Manifest)serializer.Deserialize(fileStream);
			}

			return ret;
		}




		private Hashtable	m_MFEHash;
		private string m_SourceFile;
		private string m_ResourceRoot;
		private string m_BARFile;
		private PackageAssetType m_Type;
	}

	[XmlRootAttribute("Entry")]
	public class ManifestFileEntry
	{

		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}
		public string Path
		{
			get { return m_Path; }
			set { m_Path = value; }
		}

		[XmlIgnore()]
		internal Hash HashValue
		{
			get { return m_Hash; }
			set { m_Hash = value; }
		}

		/// <summary>
		/// Serialized form of the hash: it is written with Hash.ToString and turned back into a
		/// Hash with Hash.Parse on load.
		/// </summary>
		[XmlElement("Hash")]
		public string HashString
		{
			get { return m_Hash.ToString(); }
			set { m_Hash = Hash.Parse(value); }
		}
		[XmlIgnore()]
		public bool InBAR
		{
			get { return m_InBAR; }
			set { m_InBAR = value; }
		}

		[XmlIgnore()]
		public bool IsProtectable
		{
			// Only archived entries can carry a protection flag.
			get { return InBAR; }
		}

		[XmlIgnore()]
		public bool Protected
		{
			get { return m_Protected; }
			set { m_Protected = value; }
		}

		[XmlElement("Protected")]
		public string IsProtected
		{
			// Returns null for entries outside the archive, and XmlSerializer omits null element
			// values, so the Protected element appears, as true or false, only for archived
			// entries.
			get { if (IsProtectable) { return Protected.ToString().ToLower(); } else { return null; } }
			set
			{
				// A missing element leaves Protected at its default of false; a present one must
				// parse as a boolean, or bool.Parse throws.
				if (value != null)
				{
					m_Protected = bool.Parse(value);
				}
			}
		}

		public ManifestFileEntry()
		{
			m_Name = string.Empty;
			m_Hash = new Hash();
			m_InBAR = false;
			m_Protected = false;
		}

		private string m_Name;
		private Hash m_Hash;
		private bool m_InBAR;
		private string m_Path;
		private bool m_Protected;
	}
}
