/*
 * Builds a scene's children: the sibling .sdc file when it exists, then every entry in the scene's
 * asset list with its listed type. The intermediate path is the scene path with the scene project
 * extension, whether or not that file exists.
 */
using System;
using System.IO;

using Home.Scene.Interfaces;
using Home.Core;
using Home.Scene;

namespace Home.Assets.Packaging
{
	public class SceneAssetNode : AssetNode
	{
		internal SceneAssetNode( string filePath, string resourceRoot, bool protect )
			: this( filePath, resourceRoot, "", protect )
		{
		}

		internal SceneAssetNode( string filePath, string resourceRoot, string repath, bool protect )
			: base( filePath, resourceRoot, repath, protect )
		{
		}

		protected override void CalculateChildren()
		{
			base.CalculateChildren();

			string sdc = Path.ChangeExtension( FilePath, ".sdc" );
			string fullSdc = Path.ChangeExtension( FullPath, ".sdc" );
			if ( File.Exists( fullSdc ) )
			{
				AssetNode sdcAsset = AssetNode.Create( sdc, m_resourceRoot, m_repath, false );
				AddChild( sdcAsset );
			}

			// Maps each dependency path to a type string that is passed on to AssetNode.Create.
			System.Collections.Generic.Dictionary<string, string> dependancies = Home.Scene.Utilities.GetAssetListTypes( FullPath );
			foreach ( string file in dependancies.Keys )
			{
				// Check to see if the dependancy is infact itself.
				if ( Path.GetExtension( file ) == SceneConverter.SceneExtension )
				{
					// Both sides go through GetComparablePath, so differing spellings of the same
					// relative path still count as a self-reference; only entries with the scene
					// extension are checked.
					string filePath = PathUtils.GetComparablePath( FilePath );
					string dependencyPath = PathUtils.GetComparablePath( file );
					if ( dependencyPath == filePath )
					{
						string error = String.Format( "The scene must not contain itself within its own assets list, please remove the asset '{0}'", dependencyPath );
						throw new Exception( error );
					}
				}

				string fileType = dependancies[ file ];
				AssetNode child = AssetNode.Create( file, fileType, m_resourceRoot, m_repath, false );
				AddChild( child );
			}
		}

		public override string FullIntermediatePath
		{
			get
			{
				return Path.ChangeExtension( FullPath, SceneConverter.SceneProjectExtension );
			}
		}
	}
}
