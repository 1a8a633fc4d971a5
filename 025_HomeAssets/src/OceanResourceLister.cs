/*
 * Collects DDS texture paths from an ocean file's text, via Utils.ScanFileForTextures, into the
 * inherited resource list.
 */
namespace Home.Assets
{
	internal class OceanResourceLister : AbstractResourceLister
	{
		public OceanResourceLister(string fileName)
			: base(fileName)
		{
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
