using System.Collections.Generic;

namespace Home.Assets
{
	/// <summary>
	/// Lists the files one asset file refers to; Analyse fills the list.
	/// </summary>
	public abstract class AbstractResourceLister
	{
		protected string m_SourcePath;
		protected List<string> m_ResourceList;

		public AbstractResourceLister(string fileName)
		{
			m_SourcePath = fileName;
			m_ResourceList = new List<string>();
		}

		public List<string> ResourceList
		{
			get { return m_ResourceList; }
		}

		public abstract void Analyse();
	}
}
