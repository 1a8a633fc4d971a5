/*
 * Treats an object file as the root of a fixed set of companion files in its own folder, adding
 * one child per name in ObjectManager.ObjectFilenames. It keeps FilePath unchanged as its package
 * path.
 */
using System.IO;

using Home.Object;

namespace Home.Assets.Packaging
{
	public class ObjectAssetNode : AssetNode
	{
		internal ObjectAssetNode( string filePath, string resourceRoot, bool protect )
			: this( filePath, resourceRoot, "", protect )
		{
		}

		internal ObjectAssetNode( string filePath, string resourceRoot, string repath, bool protect )
			: base( filePath, resourceRoot, repath, protect )
		{
		}

		protected override void CalculateChildren()
		{
			base.CalculateChildren();

			string folder = Path.GetDirectoryName( FilePath );

			foreach ( string fileName in ObjectManager.ObjectFilenames )
			{
				// editor.oxml is never packaged. validations.xml is added only when present on
				// disk, while every other name is added whether or not the file exists.
				if ( fileName == "editor.oxml" )
				{
					continue;
				}
				if ( fileName == "validations.xml" )
				{
					string v = Path.Combine( Path.GetDirectoryName( FullPath ), fileName );
					if ( !File.Exists( v ) )
					{
						continue;
					}
				}

				AssetNode child = AssetNode.Create( Path.Combine( folder, fileName ), m_resourceRoot, m_repath, false );
				AddChild( child );
			}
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
