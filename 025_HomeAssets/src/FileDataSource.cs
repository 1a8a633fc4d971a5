using System.IO;

using ICSharpCode.SharpZipLib.Zip;

namespace Home.Assets
{
	/// <summary>
	/// A file on disk as the data of a zip entry; it is opened when the zip is written.
	/// </summary>
	public class FileDataSource : IStaticDataSource
	{
		private string m_path;

		public FileDataSource(string path)
		{
			m_path = path;
		}

		public Stream GetSource()
		{
			return File.OpenRead(m_path);
		}
	}
}
