/*
 * Adds the textures found in a particle effect file as unprotected children and gives the file
 * itself as its intermediate path.
 */
using System.Collections.Generic;
using System.IO;

namespace Home.Assets.Packaging
{
	public class ParticleAssetNode : AssetNode
	{
		internal ParticleAssetNode( string filePath, string resourceRoot, bool protect )
			: this( filePath, resourceRoot, "", protect )
		{
		}

		internal ParticleAssetNode( string filePath, string resourceRoot, string repath, bool protect )
			: base( filePath, resourceRoot, repath, protect )
		{
		}

		protected override void CalculateChildren()
		{
			base.CalculateChildren();

			// A missing file is not an error; it just yields no texture children.
			if ( !File.Exists( FullPath ) )
			{
				return;
			}

			List<string> textures = Utils.ScanEfxFileForTextures( FullPath );
			foreach ( string texture in textures )
			{
				// Children are built directly as plain AssetNode objects, not through
				// AssetNode.Create.
				this.AddChild( new AssetNode( texture, m_resourceRoot, m_repath, false ) );
			}
		}

		public override string FullIntermediatePath
		{
			get
			{
				return FullPath;
			}
		}
	}
}
