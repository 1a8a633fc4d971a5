/*
 * Base for files that belong to an object; its package path is FilePath exactly as given, with no
 * further mapping.
 */
namespace Home.Assets.Packaging
{
	public class ObjectFileAssetNode : AssetNode
	{
		internal ObjectFileAssetNode( string filePath, string resourceRoot, bool protect )
			: this( filePath, resourceRoot, "", protect )
		{
		}

		internal ObjectFileAssetNode( string filePath, string resourceRoot, string repath, bool protect )
			: base( filePath, resourceRoot, repath, protect )
		{
		}

		public override string PackagePath
		{
			get
			{
				return FilePath;
			}
		}
	}
}
