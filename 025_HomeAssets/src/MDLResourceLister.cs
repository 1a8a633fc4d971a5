/*
 * Lists the DDS texture paths named in a model file's text by running Utils.ScanFileForTextures
 * over the source path and appending each match to a list the constructor creates empty.
 */
using System.Collections.Generic;

namespace Home.Assets
{
	public class MDLResourceLister : AbstractResourceLister
	{
		public MDLResourceLister(string fileName)
			: base(fileName)
		{
			m_ResourceList = new List<string>();
		}

		public override void Analyse()
		{
			foreach (string resource in Utils.ScanFileForTextures(m_SourcePath))
			{
				this.m_ResourceList.Add(resource);
			}
		}
	}
}
