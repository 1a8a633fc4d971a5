/*
 * Adds the small, large and maker images named in an object description file as unprotected
 * children, turning their build-folder paths into paths relative to ResourceRoot.
 */
using System;
using System.IO;

using Home.Object;

namespace Home.Assets.Packaging
{
	public class OdcAssetNode : ObjectFileAssetNode
	{
		internal OdcAssetNode( string filePath, string resourceRoot, bool protect )
			: this( filePath, resourceRoot, "", protect )
		{
		}

		internal OdcAssetNode( string filePath, string resourceRoot, string repath, bool protect )
			: base( filePath, resourceRoot, repath, protect )
		{
		}

		protected override void CalculateChildren()
		{
			base.CalculateChildren();

			Odc odc = ObjectManager.LoadOdc( FullPath, ResourceRoot );

			// Replace is case-sensitive, so only image paths whose build-folder part is already
			// lower-case are shortened; for example stripping c:/p/build/ from c:/p/build/ui/s.png
			// leaves ui/s.png.
			string buildFolder = odc.BuildFolder.ToLower();

			foreach ( OdcData data in odc.OdcData )
			{
				if ( !string.IsNullOrEmpty( data.SmallImage ) )
				{
					AddChild( AssetNode.Create( data.SmallImage.Replace( buildFolder, "" ), ResourceRoot, m_repath, false ) );
				}
				if ( !string.IsNullOrEmpty( data.LargeImage ) )
				{
					AddChild( AssetNode.Create( data.LargeImage.Replace( buildFolder, "" ), ResourceRoot, m_repath, false ) );
				}
				if ( !string.IsNullOrEmpty( data.MakerImage ) )
				{
					AddChild( AssetNode.Create( data.MakerImage.Replace( buildFolder, "" ), ResourceRoot, m_repath, false ) );
				}
			}
		}
	}
}
