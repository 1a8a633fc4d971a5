using System.IO;

using Home.Core;
using Home.Scene.Interfaces;
namespace Home.Assets.Packaging
{
	public class SdcAssetNode : AssetNode
	{
		internal SdcAssetNode( string filePath, string resourceRoot, bool protect )
			: this( filePath, resourceRoot, "", protect )
		{
		}

		internal SdcAssetNode( string filePath, string resourceRoot, string repath, bool protect )
			: base( filePath, resourceRoot, repath, protect )
		{
		}

		protected override void CalculateChildren()
		{
			base.CalculateChildren();
			// The root is given a trailing slash, so stripping it from image paths leaves relative
			// paths. The same string is passed on as the children's resource root.
			string root = ResourceRoot + "/";
			SceneDescription sd = SceneDescription.LoadFromFile( FullPath, root );

			foreach ( SdcData data in sd.Data )
			{
				if ( !string.IsNullOrEmpty( data.SmallImage ) )
				{
					AddChild( AssetNode.Create( data.SmallImage.Replace( root, "" ), root, m_repath, false ) );
				}
				if ( !string.IsNullOrEmpty( data.LargeImage ) )
				{
					AddChild( AssetNode.Create( data.LargeImage.Replace( root, "" ), root, m_repath, false ) );
				}
				if ( !string.IsNullOrEmpty( data.MakerImage ) )
				{
					AddChild( AssetNode.Create( data.MakerImage.Replace( root, "" ), root, m_repath, false ) );
				}
			}
		}
	}
}
