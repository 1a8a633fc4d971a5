using System.Collections.Generic;
using System.IO;

namespace Home.Assets
{
	/// <summary>
	/// Orders the files of a BAR: grouped by type (extension), each file once, in the order
	/// first met within a group.
	/// </summary>
	public class AssetSorter
	{
		private List<string> m_Extensions = new List<string>();
		private Dictionary<string, List<string>> m_Groups = new Dictionary<string, List<string>>();

		public void Sort(List<Asset> assets)
		{
			m_Extensions.Clear();
			m_Groups.Clear();
			foreach (Asset asset in assets)
			{
				Add(asset);
			}
		}

		private void Add(Asset asset)
		{
			string ext = Path.GetExtension(asset.InGamePath).ToLower();
			if (!m_Groups.ContainsKey(ext))
			{
				m_Extensions.Add(ext);
				m_Groups.Add(ext, new List<string>());
			}
			if (!m_Groups[ext].Contains(asset.InGamePath))
			{
				m_Groups[ext].Add(asset.InGamePath);
			}
			foreach (Asset child in asset.Children)
			{
				Add(child);
			}
		}

		/// <summary>
		/// The in-game paths of all the files, group after group.
		/// </summary>
		public List<string> GetAllAssets()
		{
			List<string> all = new List<string>();
			foreach (string ext in m_Extensions)
			{
				all.AddRange(m_Groups[ext]);
			}
			return all;
		}
	}
}
