using System;
using System.Collections.Generic;

namespace Home.Plugin
{
	/// <summary>
	/// Store the results of a pipeline run
	/// </summary>
	[Serializable]
	public class PluginResultsSet
	{ 
		#region Fields

		private List<PluginResult> m_results;

		#endregion

		public PluginResultsSet()
		{
			m_results = new List<PluginResult>();
		}

		/// <summary>
		/// Returns the live list, so changes made by callers affect the set.
		/// </summary>
		public List<PluginResult> Results
		{
			get { return m_results; }
		}

		public void Add(PluginResult result)
		{
			m_results.Add(result);
		}
	}
}
