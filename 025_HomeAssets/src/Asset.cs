using System.Collections.Generic;
using System.IO;

namespace Home.Assets
{
	/// <summary>
	/// A file of an old-style package: Path is where it is on disk, InGamePath where it goes in
	/// the BAR. Children are the files it refers to.
	/// </summary>
	public class Asset
	{
		private string m_Path;
		private string m_InGamePath;
		private string m_ResourceRoot;
		private bool m_Protected;
		private bool m_Clothing;
		private List<Asset> m_Children;

		public Asset(string path, string inGamePath, string resourceRoot, bool isProtected, bool clothing)
		{
			m_Path = path;
			m_InGamePath = inGamePath;
			m_ResourceRoot = resourceRoot;
			m_Protected = isProtected;
			m_Clothing = clothing;
			m_Children = new List<Asset>();
		}

		public string Path
		{
			get { return m_Path; }
		}

		public string InGamePath
		{
			get { return m_InGamePath; }
		}

		public string ResourceRoot
		{
			get { return m_ResourceRoot; }
		}

		public bool Protected
		{
			get { return m_Protected; }
		}

		public bool Clothing
		{
			get { return m_Clothing; }
		}

		public List<Asset> Children
		{
			get { return m_Children; }
		}

		public bool HasChildren()
		{
			return m_Children.Count > 0;
		}

		/// <summary>
		/// The file this one is built from, or null: collision files come from their .hkx.xml.
		/// </summary>
		public virtual string SourceFile
		{
			get { return Utils.GetSourcePathForCollision(this); }
		}
	}

	/// <summary>
	/// A model; its source is the .atgi the model was exported from.
	/// </summary>
	public class HomeModelAsset : Asset
	{
		public HomeModelAsset(string path, string inGamePath, string resourceRoot, bool isProtected, bool clothing)
			: base(path, inGamePath, resourceRoot, isProtected, clothing)
		{
		}

		public override string SourceFile
		{
			get { return Utils.GetSourcePathForModel(this); }
		}
	}
}
