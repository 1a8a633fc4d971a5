/*
 * Gives a scene project one child, the .scene file of the same name and folder, added only when
 * that file exists on disk; children from the base class come first.
 */
using System.IO;

namespace Home.Assets.Packaging
{
	public class SceneProjectAssetNode : AssetNode
	{
		internal SceneProjectAssetNode( string filePath, string resourceRoot, bool protect )
			: this( filePath, resourceRoot, "", protect )
		{
		}

		internal SceneProjectAssetNode( string filePath, string resourceRoot, string repath, bool protect )
			: base( filePath, resourceRoot, repath, protect )
		{
		}

		protected override void CalculateChildren()
		{
			base.CalculateChildren();

			string scene = Path.ChangeExtension( FilePath, ".scene" );
			string fullScene = Path.ChangeExtension( FullPath, ".scene" );
			if ( File.Exists( fullScene ) )
			{
				AssetNode sceneAsset = AssetNode.Create( scene, m_resourceRoot, m_repath, false );
				AddChild( sceneAsset );
			}
		}
	}
}
