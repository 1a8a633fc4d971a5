/*
 * Writes the package manifest for the first catalogue asset that is a scene or .oxml object file.
 * Entries come from the BarContents and NonBarContents properties, and each is checked to exist on
 * disk before being added. The manifest goes to ManifestOutput under OutputFolder; without such an
 * asset nothing is written and Run still returns true.
 */
using System.Collections.Generic;
using System.IO;

using Home.Scene;

namespace Home.Assets.Packaging.PackagePlugins
{
	public class ManifestPackagePlugin : PackagePlugin
	{
		public ManifestPackagePlugin( AssetCatalogue catalogue,
			string outputFolder,
			Dictionary<string, object> properties )
			: base( catalogue, outputFolder, properties )
		{
			Name = "Manifest Creation";
			string[] sources = new string[] { SceneConverter.SceneExtension, ".oxml" };
			m_sources.AddRange( sources );

			ValidateProperties( new string[] { "ManifestOutput", "BarFile", "Root", "BarContents", "BarTempFolder", "NonBarContents", "ZipContents" }, new string[] {} );
		}

		public override bool Run()
		{
			AssetNode sourceAsset = null;
			foreach ( AssetNode asset in Catalogue.Assets )
			{
				// Path.GetExtension keeps the dot and the list lookup is case-sensitive, so .OXML
				// does not match.
				if ( m_sources.Contains( Path.GetExtension( asset.FilePath ) ) )
				{
					sourceAsset = asset;
					break;
				}
			}

			if ( sourceAsset != null )
			{
				Manifest manifest = new Manifest( sourceAsset.FilePath );
				manifest.ResourceRoot = m_properties[ "Root" ].ToString();
				manifest.BARFile = m_properties[ "BarFile" ].ToString();

				List<AssetNode> barContents = m_properties[ "BarContents" ] as List<AssetNode>;
				foreach ( AssetNode asset in barContents )
				{
					if ( !File.Exists( asset.FullPath ) )
					{
						throw new FileNotFoundException( string.Format( "File {0} not found", asset.FullPath ) );
					}

					// The existence check uses the asset's FullPath, but the entry records the
					// copy under BarTempFolder at the same PackagePath.
					manifest.AddBarEntry( Path.Combine( m_properties[ "BarTempFolder" ].ToString(), asset.PackagePath ), asset.PackagePath, asset.Protected );
				}
				List<string> nonBarContents = m_properties[ "NonBarContents" ] as List<string>;
				foreach ( string asset in nonBarContents )
				{
					// Files with a .manifest extension are left out of the non-BAR entries.
					if ( Path.GetExtension( asset ) == ".manifest" )
					{
						continue;
					}
					else
					{
						if ( !File.Exists( asset ) )
						{
							throw new FileNotFoundException( string.Format( "File {0} not found", asset ) );
						}
						manifest.AddNonBarEntry( asset, OutputFolder );
					}
				}

				string manifestPath = Path.Combine( OutputFolder, m_properties[ "ManifestOutput" ].ToString() );
				manifest.Write( manifestPath );
			}
			return true;
		}

		private List<string> m_sources = new List<string>();
	}
}
