using System;
using System.IO;

namespace Home.Assets.Packaging
{
	/// <summary>
	/// A resource catalogue of Maya assets.
	/// </summary>
	public class MayaCatalogue : AssetCatalogue
	{
		public MayaCatalogue( string path, string buildDir )
			: base(path, buildDir)
		{
		}

		/// <summary>
		/// Adds an AssetNode for the catalogue's file, using its path relative
		/// to the resource root.
		/// </summary>
		public override void Find()
		{
			// Assumes FullPath starts with m_resourceRoot; the prefix is cut by length alone, then
			// leading '/' removed, so "/res" + "/a/b.ma" gives "a/b.ma".
			string assetPath = FullPath.Substring( m_resourceRoot.Length ).TrimStart('/');

			try
			{
				AddNode( AssetNode.Create( assetPath, m_resourceRoot, false ) );
			}
			catch( Exception ex )
			{
				// Failures are reported, not rethrown, so one bad file does not stop the build.
				Error( String.Format( "Adding {0} : {1}", Path.GetFileName( assetPath ), ex.Message ) );
			}
		}

	} // End of class MayaCatalogue

} // End of namespace Home.Assets.Packaging
