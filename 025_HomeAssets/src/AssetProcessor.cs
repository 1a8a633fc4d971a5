using System.Collections;
using System.Collections.Generic;

namespace Home.Assets
{
	/// <summary>
	/// Turns the files of a BAR into other files (e.g. textures into another format); each file
	/// that changes is recorded as an In/Out pair.
	/// </summary>
	public abstract class AssetProcessor
	{
		public class Record
		{
			public string In;
			public string Out;

			public Record(string inAsset, string outAsset)
			{
				In = inAsset;
				Out = outAsset;
			}
		}

		protected Hashtable m_OptionsHash = new Hashtable();
		private List<Record> m_Records = new List<Record>();

		/// <summary>
		/// Settings by name, e.g. "toolpath".
		/// </summary>
		public Hashtable Options
		{
			get { return m_OptionsHash; }
		}

		/// <summary>
		/// The files changed by the last DoIt.
		/// </summary>
		public List<Record> Records
		{
			get { return m_Records; }
		}

		public void DoIt(List<string> assets)
		{
			m_Records.Clear();
			foreach (string asset in assets)
			{
				// Null means the file is left as it is.
				string processed = ProcessAsset(asset);
				if (processed != null && processed != asset)
				{
					m_Records.Add(new Record(asset, processed));
				}
			}
		}

		protected abstract string ProcessAsset(string inAsset);
	}
}
