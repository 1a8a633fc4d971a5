/*
 * Prepares every Lua script in the catalogue for the BAR. Scripts may be compiled and are copied
 * into the temp BAR folder, and subclasses are told through two abstract hooks to swap the
 * catalogue entry and its references to the new file. Compiled scripts on the exclusion list are
 * skipped outright, and other compiled scripts are traced back to their .lua source.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Home.Object;

namespace Home.Assets.Packaging.PackagePlugins
{
	public abstract class LuaPrepackagePlugin : PackagePlugin
	{
		public LuaPrepackagePlugin( AssetCatalogue catalogue,
			string outputFolder,
			Dictionary<string, object> properties )
			: base( catalogue, outputFolder, properties )
		{
			ValidateProperties( new string[] { "Compile", "Flags", 
				"ExcludedScriptsFromRecompile", "TempBarFolder", 
				"ResourceRoot" }, new string[] {} );
		}

		protected abstract void UpdateAssetCatalogue( LuaAssetNode originalAsset, string assetToAdd );

		protected abstract void UpdateAssetReferences( string assetToUpdate, string newPath );

		public override bool Run()
		{
			List<LuaAssetNode> luaAssets = Utils.GetAssets<LuaAssetNode>( Catalogue.Assets );

			foreach ( LuaAssetNode asset in luaAssets )
			{
				// This is read afresh for each asset, so the Repath combined in below does not
				// build up across iterations.
				string tempBarFolder = m_properties[ "TempBarFolder" ].ToString();
				bool compile = ( bool )m_properties[ "Compile" ];
				string assetPath = asset.FullPath;
				
				bool compiled = Home.Object.LuaCompilerUtils.IsLuaScriptCompiled( asset.FullPath );

				if ( compiled )
				{
					if ( !ShouldFileBeRecompiled( asset.FilePath ) )
					{
						continue;
					}
					assetPath = FindLuaSource( asset );
				}

				// With Compile on, the source is compiled, and the catalogue and references are
				// updated only for scripts that started as source. With Compile off, a compiled
				// script's source is copied and the catalogue is pointed at it, and a source
				// script is left alone.
				if ( compile )
				{
					string assetToAdd;
					try
					{
						assetToAdd = Home.Object.LuaCompilerUtils.CompileLuaScript( assetPath, m_properties[ "Flags" ].ToString() );
					}
					catch ( Exception e )
					{
						string msg = string.Format( "Failed to compile lua script '{0}': {1}", assetPath, e.Message );
						throw new Exception( msg );
					}
					tempBarFolder = Path.Combine( tempBarFolder, asset.Repath );
					UpdateTempBarFolder( assetToAdd, tempBarFolder );
					if ( !compiled )
					{
						UpdateAssetCatalogue( asset, assetToAdd );
						UpdateAssetReferences( asset.FilePath, assetToAdd );
					}
				}
				else if ( compiled )
				{
					tempBarFolder = Path.Combine( tempBarFolder, asset.Repath );
					UpdateTempBarFolder( assetPath, tempBarFolder );
					UpdateAssetCatalogue( asset, assetPath );
					UpdateAssetReferences( asset.FilePath, assetPath );
				}
			}
			return true;
		}

		private string FindLuaSource( LuaAssetNode compiledLuaAsset )
		{
			string sourceScriptFile = compiledLuaAsset.FullIntermediatePath;
			// FullIntermediatePath returns null when no source exists; File.Exists(null) is false,
			// so that case also throws.
			if ( sourceScriptFile == compiledLuaAsset.FullPath || !File.Exists( sourceScriptFile ) )
			{
				string msg = string.Format( "Failed to find lua script source file '{0}' for compiled lua script '{1}'", sourceScriptFile, compiledLuaAsset.FullPath );
				throw new Exception( msg );
			}
			return sourceScriptFile;
		}

		private void UpdateTempBarFolder( string assetToAdd, string tempBarFolder )
		{
			// Example: ResourceRoot c:/res, asset c:/res/scripts/a.luac and folder c:/tmp/bar/rp
			// give c:/tmp/bar/rp/scripts/a.luac.
			string outputFile = assetToAdd.Replace( m_properties[ "ResourceRoot" ].ToString(), tempBarFolder );

			// A read-only destination would make the overwriting copy fail, so its attributes are
			// cleared first.
			if ( File.Exists( outputFile ) )
			{
				// remove any read only attributes the existing file has
				File.SetAttributes( outputFile, FileAttributes.Normal );
			}

			if ( !Directory.Exists( Path.GetDirectoryName( outputFile ) ) )
			{
				Directory.CreateDirectory( Path.GetDirectoryName( outputFile ) );
			}

			File.Copy( assetToAdd, outputFile, true );
		}
		
		bool ShouldFileBeRecompiled( string assetFilePath )
		{
			if ( m_properties[ "ExcludedScriptsFromRecompile" ] != null )
			{
				string[] excludedScriptsFromRecompile = ( string[] )m_properties[ "ExcludedScriptsFromRecompile" ];
				foreach ( string excludedScriptFilePath in excludedScriptsFromRecompile )
				{
					// This is an exact, case-sensitive match on the relative FilePath; a null list
					// means every compiled script is recompiled.
					if ( excludedScriptFilePath == assetFilePath )
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}
