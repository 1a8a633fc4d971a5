/*
 * Adds the textures a model file refers to as unprotected child assets. Its intermediate path is
 * the one reported by Utilities.GetSourcePathForModel, simplified.
 */
using System.IO;

using Home.Object;

namespace Home.Assets.Packaging
{
	public class MdlAssetNode : AssetNode
	{
		internal MdlAssetNode( string filePath, string resourceRoot, bool protect )
			: this( filePath, resourceRoot, "", protect )
		{
		}
		
		internal MdlAssetNode( string filePath, string resourceRoot, string repath, bool protect )
			: base( filePath, resourceRoot, repath, protect )
		{
		}

		protected override void CalculateChildren()
		{
			base.CalculateChildren();

			try
			{
				foreach ( string texture in Utils.ScanMdlForTextures( FullPath ) )
				{
					// When IgnoreModelDds is set, textures ending in .dds in any case are left
					// out.
					if ( !IgnoreModelDds || !texture.ToLower().EndsWith( ".dds" ) )
					{
						AssetNode child = AssetNode.Create( texture.TrimStart( new char[] { '\\' } ), m_resourceRoot, m_repath, false );
						AddChild( child );
					}
				}
			}
			catch ( InvalidDataException )
			{
				// If the structured scan rejects the file, a generic texture scan is used instead,
				// and there the .dds filter is not applied.
				foreach ( string texture in Utils.ScanFileForTextures( FullPath ) )
				{
					AssetNode child = AssetNode.Create( texture.TrimStart( new char[] { '\\' } ), m_resourceRoot, m_repath, false );
					AddChild( child );
				}
			}
			catch ( FileNotFoundException )
			{
			}
		}

		public override string FullIntermediatePath
		{
			get
			{
				string cachePath = Utilities.GetSourcePathForModel( FullPath );
				return Home.Core.PathUtils.SimplifyPath( cachePath );
			}
		}
	}
}
