/*
 * Packages one catalogue's asset tree. Package finds the tree and rebuilds the output and temp
 * folders. It copies the BAR's files into temp and the loose files into the output, and lets a
 * script plug-in prepare the scripts. It then writes the BAR, runs the description and manifest
 * plug-ins, and zips the results. Info and Error pass messages from the catalogue, the BAR writer
 * and the plug-ins to the caller's events. Error also counts failures in m_errors, which Package
 * checks after finding the tree and after copying intermediates. Create runs all this on the
 * calling thread and CreateAsync on a BackgroundWorker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

using Home.Assets.Packaging.PackagePlugins;
using Home.BAR;
using Home.Core;
using Home.Object;
using ICSharpCode.SharpZipLib.Zip;

namespace Home.Assets.Packaging
{
	/// <summary>
	/// Builds the package of one catalogue: the files of its tree go into a BAR through a temp
	/// folder, the package plug-ins prepare scripts, thumbnails and the manifest in the output
	/// folder, and everything outside the BAR plus the BAR itself is zipped.
	/// </summary>
	public class Packager
	{
		public Packager( AssetCatalogue catalogue, string outputFolder, string name, PackageOptions options )
		{
			m_catalogue = catalogue;
			m_outputFolder = PathUtils.SimplifyPath( outputFolder );
			m_name = name;
			m_options = options;
		}

		#region Properties

		public PackageOptions Options
		{
			get
			{
				return m_options;
			}
		}

		public AssetCatalogue Catalogue
		{
			get
			{
				return m_catalogue;
			}
		}

		public string OutputFolder
		{
			get
			{
				return m_outputFolder;
			}
		}

		/// <summary>
		/// The zip written by the last run, or null.
		/// </summary>
		public string ZipFile
		{
			get
			{
				return m_zipFile;
			}
		}

		#endregion

		#region Events

		public event Events.ProgressHandler OnInfoProgress;
		public event Events.ProgressHandler OnErrorProgress;
		public event Events.CompletedHandler OnCompleted;

		private void Info( string msg )
		{
			if ( OnInfoProgress != null )
			{
				OnInfoProgress( msg );
			}
		}

		private void Error( string msg )
		{
			// Counts every error, including those passed on from the catalogue and the plug-ins,
			// so Package can decide to throw. Package resets the count to zero at its start.
			m_errors++;
			if ( OnErrorProgress != null )
			{
				OnErrorProgress( msg );
			}
		}

		private void Completed()
		{
			if ( OnCompleted != null )
			{
				OnCompleted();
			}
		}

		private void CatalogueInfo( string msg )
		{
			// Catalogue progress appears only in verbose mode. TrimEnd drops the line end the
			// catalogue puts on each of its messages.
			if ( m_options.Verbose )
			{
				Info( msg.TrimEnd() );
			}
		}

		private void CatalogueError( string msg )
		{
			// Catalogue errors always go through and count toward m_errors, whatever the
			// verbosity.
			Error( msg.TrimEnd() );
		}

		#endregion

		#region Create

		/// <summary>
		/// Packages on this thread; a failure throws.
		/// </summary>
		public void Create()
		{
			// If Package throws, the exception reaches the caller and OnCompleted is not raised.
			Package();
			Completed();
		}

		/// <summary>
		/// Packages on a worker; a failure is reported as an error before OnCompleted.
		/// </summary>
		public void CreateAsync()
		{
			BackgroundWorker worker = new BackgroundWorker();
			worker.DoWork += ( object sender, DoWorkEventArgs args ) =>
			{
				// Package runs on a thread-pool thread, so the Info and Error handlers are called
				// on that thread while it runs.
				Package();
			};
			worker.RunWorkerCompleted += ( object sender, RunWorkerCompletedEventArgs args ) =>
			{
				// An exception from Package arrives here as args.Error; only its message is
				// reported. OnCompleted is raised either way.
				if ( args.Error != null )
				{
					Error( args.Error.Message );
				}
				Completed();
			};
			worker.RunWorkerAsync();
		}

		private void Package()
		{
			// Reset for each run so nothing carries over from an earlier one. m_zipFile stays null
			// unless this run writes the zip.
			m_errors = 0;
			m_zipFile = null;
			Info( string.Format( "Packaging {0}{1}", m_catalogue.FullPath, m_options.Validated ? "" : " (not validated)" ) );

			// Find the asset tree.
			m_catalogue.OnInfoProgress += CatalogueInfo;
			// These handlers are attached only while Find runs and are removed in finally even if
			// Find throws. A catalogue used again later therefore stops calling into this
			// packager.
			m_catalogue.OnErrorProgress += CatalogueError;
			try
			{
				m_catalogue.Find();
			}
			finally
			{
				m_catalogue.OnInfoProgress -= CatalogueInfo;
				m_catalogue.OnErrorProgress -= CatalogueError;
			}
			// Any catalogue error, or a tree with no root node, ends the run before the output
			// folder is touched.
			if ( m_errors > 0 || m_catalogue.Assets.Length == 0 )
			{
				throw new Exception( string.Format( "Failed to find the assets of {0}", m_catalogue.FullPath ) );
			}

			// Fresh output and temp folders.
			string tempFolder = m_options.TempDirectory != null ? PathUtils.SimplifyPath( m_options.TempDirectory ) : Path.Combine( m_outputFolder, "BarTemp" );
			// The whole output folder is deleted and recreated, so whatever an earlier package
			// left there is gone. With no TempDirectory set, temp is output/BarTemp and is made
			// afresh after the output folder.
			if ( Directory.Exists( m_outputFolder ) )
			{
				PathUtils.DeleteDirectory( m_outputFolder, true );
			}
			Directory.CreateDirectory( m_outputFolder );
			if ( Directory.Exists( tempFolder ) )
			{
				PathUtils.DeleteDirectory( tempFolder, true );
			}
			Directory.CreateDirectory( tempFolder );

			// nonBarContents lists the files beside the BAR for the plug-ins, and zipContents
			// lists the files to zip. Both hold full paths under the output folder, which the zip
			// entry names depend on.
			List<string> nonBarContents = new List<string>();
			List<string> zipContents = new List<string>();

			// Copy the archive's files to the temp folder, and the loose ones to the output.
			foreach ( AssetNode node in GetBarContents() )
			{
				// Each file lands at its package path under temp, so repath folders become real
				// folders there. A missing source file throws out of CopyFile and ends the run.
				CopyFile( node.FullPath, Path.Combine( tempFolder, node.PackagePath ) );
			}
			foreach ( string file in GetLooseFiles() )
			{
				// Loose files go to the output root under their file name alone, wherever they
				// came from.
				string dst = Path.Combine( m_outputFolder, Path.GetFileName( file ) );
				CopyFile( file, dst );
				nonBarContents.Add( dst );
				zipContents.Add( dst );
			}

			// Compile or copy the scripts; this may swap nodes of the tree.
			Dictionary<string, object> luaProperties = new Dictionary<string, object>();
			// The script plug-in reads these settings by name. Flags is "-s" when debug info is
			// stripped and empty otherwise.
			luaProperties.Add( "Compile", m_options.CompileLuaScripts );
			luaProperties.Add( "Flags", m_options.StripDebugInfo ? "-s" : "" );
			luaProperties.Add( "ExcludedScriptsFromRecompile", m_options.ExcludedScriptsFromRecompile );
			luaProperties.Add( "TempBarFolder", tempFolder );
			luaProperties.Add( "ResourceRoot", m_catalogue.Root );
			// Object packages and scene packages prepare their scripts with different plug-ins.
			if ( m_options.Format == PackageOptions.PackageFormat.kObject )
			{
				RunPlugin( new ObjectLuaPrepackagePlugin( m_catalogue, m_outputFolder, luaProperties ) );
			}
			else
			{
				RunPlugin( new SceneLuaPrepackagePlugin( m_catalogue, m_outputFolder, luaProperties ) );
			}

			// Computed again because the script plug-in may have swapped nodes of the tree, so the
			// BAR gets the nodes the tree holds now.
			List<AssetNode> barContents = GetBarContents();
			if ( m_options.AddLuaSourceToBar )
			{
				AddLuaSources( barContents, tempFolder );
			}

			// Intermediates go beside the BAR, under their path in the project.
			if ( m_options.IncludeIntermediateFiles )
			{
				foreach ( string intermediate in GetIntermediateFiles() )
				{
					// For example, with a root of C:/proj/build, C:/proj/maya/a.mb is copied to
					// output/maya/a.mb.
					string dst = Path.Combine( m_outputFolder, GetProjectRelativePath( intermediate ) );
					CopyFile( intermediate, dst );
					nonBarContents.Add( dst );
					zipContents.Add( dst );
				}
				// GetIntermediateFiles raised one error per missing file. The count also includes
				// any error the script plug-in reported, since the plug-in's errors feed the same
				// Error.
				if ( m_errors > 0 )
				{
					throw new Exception( string.Format( "Intermediate files of {0} are missing", m_catalogue.FullPath ) );
				}
			}

			// Write the BAR.
			string barFile = Path.Combine( m_outputFolder, m_name + ".BAR" );
			BARArchive bar = new BARArchive( barFile, tempFolder );
			bar.DefaultCompression = Home.BAR.CompressionMethod.OptimalMedium;
			if ( m_options.Verbose )
			{
				bar.OnMessage += ( object sender, BARMessageEventArgs args ) => { Info( args.Message ); };
			}
			// Files are read back from temp at the same package paths they were copied to, so the
			// BAR's layout follows PackagePath.
			bar.BeginUpdate();
			foreach ( AssetNode node in barContents )
			{
				bar.AddFile( Path.Combine( tempFolder, node.PackagePath ) );
			}
			bar.EndUpdate();
			bar.Save();
			Info( string.Format( "Created {0}", barFile ) );
			// The BAR goes on both lists so the plug-ins see it and it gets zipped.
			nonBarContents.Add( barFile );
			zipContents.Add( barFile );

			// Thumbnails and description, then the manifest.
			Dictionary<string, object> properties = new Dictionary<string, object>();
			// The description and manifest plug-ins read these by name. The two lists are passed
			// as the same objects, so anything a plug-in adds to them is zipped too.
			properties.Add( "ManifestOutput", m_name + ".manifest" );
			properties.Add( "BarFile", barFile );
			properties.Add( "Root", m_catalogue.Root );
			properties.Add( "BarContents", barContents );
			properties.Add( "BarTempFolder", tempFolder );
			properties.Add( "NonBarContents", nonBarContents );
			properties.Add( "ZipContents", zipContents );
			if ( m_options.Format == PackageOptions.PackageFormat.kObject )
			{
				// The object's description file is listed only if the plug-in reports success; it
				// sits in the output root under ObjectManager.OdcFilename.
				if ( RunPlugin( new OdcPackagePlugin( m_catalogue, m_outputFolder, properties ) ) )
				{
					string odc = Path.Combine( m_outputFolder, ObjectManager.OdcFilename );
					nonBarContents.Add( odc );
					zipContents.Add( odc );
				}
			}
			else
			{
				if ( RunPlugin( new SdcPackagePlugin( m_catalogue, m_outputFolder, properties ) ) )
				{
					// The scene's description file keeps the file name of the first description
					// node that Utils.GetAssets returns.
					SdcAssetNode sdc = Utils.GetAssets<SdcAssetNode>( m_catalogue.Assets )[ 0 ];
					string sdcFile = Path.Combine( m_outputFolder, Path.GetFileName( sdc.FilePath ) );
					nonBarContents.Add( sdcFile );
					zipContents.Add( sdcFile );
				}
			}
			// The manifest plug-in's result is not checked here; the manifest is zipped only if
			// its file exists afterwards.
			RunPlugin( new ManifestPackagePlugin( m_catalogue, m_outputFolder, properties ) );
			string manifest = Path.Combine( m_outputFolder, m_name + ".manifest" );
			if ( File.Exists( manifest ) )
			{
				zipContents.Add( manifest );
			}

			// Zip.
			string zipFolder = m_options.ZipOutputDirectory != null ? PathUtils.SimplifyPath( m_options.ZipOutputDirectory ) : m_outputFolder;
			if ( !Directory.Exists( zipFolder ) )
			{
				Directory.CreateDirectory( zipFolder );
			}
			string zipPath = Path.Combine( zipFolder, m_name + ".zip" );
			// An existing zip is deleted first so ZipFile.Create starts an empty archive.
			if ( File.Exists( zipPath ) )
			{
				File.Delete( zipPath );
			}
			ZipFile zip = ICSharpCode.SharpZipLib.Zip.ZipFile.Create( zipPath );
			zip.BeginUpdate();
			foreach ( string file in zipContents )
			{
				// Entry names are paths relative to the output folder. For example, with output
				// C:/out, C:/out/maya/a.mb becomes maya/a.mb.
				string entry = PathUtils.GetNormalizedPath( file.Substring( m_outputFolder.Length ) ).TrimStart( '/' );
				// A FileDataSource opens its file only when CommitUpdate writes the archive, so
				// every listed file must still exist until then.
				zip.Add( new FileDataSource( file ), entry );
			}
			zip.CommitUpdate();
			zip.Close();
			// Set only once the zip is closed, so ZipFile is non-null only after a complete run.
			m_zipFile = zipPath;
			Info( string.Format( "Created {0}", zipPath ) );

			// Clean up.
			if ( m_options.DeleteTempDirectory && Directory.Exists( tempFolder ) )
			{
				// Temp is removed only when DeleteTempDirectory is set; otherwise it stays, inside
				// the output folder by default.
				PathUtils.DeleteDirectory( tempFolder, true );
			}
			// The output folder is removed only when the zip was written somewhere else, since
			// deleting it while it holds the zip would lose the package.
			if ( m_options.DeleteArchive && !PathUtils.IsPathInFolder( zipPath, m_outputFolder ) && Directory.Exists( m_outputFolder ) )
			{
				PathUtils.DeleteDirectory( m_outputFolder, true );
			}
		}

		#endregion

		#region Contents

		/// <summary>
		/// The files that go into the BAR, once each by package path: all but the editor file, the
		/// description files with their thumbnails (the plug-ins put those beside the BAR) and the
		/// loose files.
		/// </summary>
		private List<AssetNode> GetBarContents()
		{
			List<AssetNode> contents = new List<AssetNode>();
			foreach ( AssetNode node in m_catalogue.Assets )
			{
				AddBarContents( node, contents );
			}
			return contents;
		}

		private void AddBarContents( AssetNode node, List<AssetNode> contents )
		{
			// These nodes return before their children are walked, so nothing under a description
			// file reaches the BAR.
			if ( node is OdcAssetNode || node is SdcAssetNode )
			{
				return;
			}
			// Editor and scene-project nodes and loose files are left out themselves, but their
			// children are still walked.
			if ( !( node is ObjectAssetNode || node is SceneProjectAssetNode || IsLoose( node.FullPath ) ) )
			{
				// Duplicates are dropped case-insensitively by package path, keeping the first one
				// met. For example, Scripts/A.lua and scripts/a.lua give a single entry.
				string key = node.PackagePath.ToLower();
				if ( !contents.Exists( n => n.PackagePath.ToLower() == key ) )
				{
					contents.Add( node );
				}
			}
			foreach ( AssetNode child in node.Children )
			{
				AddBarContents( child, contents );
			}
		}

		/// <summary>
		/// The catalogue entry and the validation results sit beside the BAR.
		/// </summary>
		private List<string> GetLooseFiles()
		{
			List<string> files = new List<string>();
			foreach ( AssetNode node in m_catalogue.AllNodes() )
			{
				// Duplicates are found here by exact full path, unlike the case-insensitive check
				// used for the BAR.
				if ( IsLoose( node.FullPath ) && !files.Contains( node.FullPath ) )
				{
					files.Add( node.FullPath );
				}
			}
			// The validations file beside the root file is added even when no node names it.
			string validations = Path.Combine( Path.GetDirectoryName( m_catalogue.FullPath ), ObjectManager.ValidationsFilename );
			if ( File.Exists( validations ) && !files.Contains( PathUtils.SimplifyPath( validations ) ) )
			{
				files.Add( PathUtils.SimplifyPath( validations ) );
			}
			return files;
		}

		private bool IsLoose( string path )
		{
			string name = Path.GetFileName( path ).ToLower();
			// Only the file name counts, compared without case, so a loose file is recognised in
			// any folder.
			return name == ObjectManager.CatalogueEntryFilename.ToLower() || name == ObjectManager.ValidationsFilename.ToLower();
		}

		/// <summary>
		/// Every intermediate file the tree names; a missing one is an error.
		/// </summary>
		private List<string> GetIntermediateFiles()
		{
			List<string> files = new List<string>();
			foreach ( AssetNode node in m_catalogue.AllNodes() )
			{
				string intermediate = node.FullIntermediatePath;
				// Nodes with no intermediate, one that is the file itself, or one already listed
				// are skipped.
				if ( intermediate == null || intermediate == node.FullPath || files.Contains( intermediate ) )
				{
					continue;
				}
				// A missing file is reported and skipped, so every missing file is listed before
				// Package throws.
				if ( !File.Exists( intermediate ) )
				{
					Error( string.Format( "Intermediate file {0} of {1} not found", intermediate, node.FilePath ) );
					continue;
				}
				files.Add( intermediate );
			}
			return files;
		}

		/// <summary>
		/// The source of each compiled script is put in the BAR beside it, for debugging.
		/// </summary>
		private void AddLuaSources( List<AssetNode> barContents, string tempFolder )
		{
			foreach ( LuaAssetNode lua in Utils.GetAssets<LuaAssetNode>( m_catalogue.Assets ) )
			{
				string source = lua.FullIntermediatePath;
				if ( source == null )
				{
					continue;
				}
				// The source must lie under the node's resource root. For example, root
				// C:/proj/build and source C:/proj/build/scripts/a.lua give scripts/a.lua.
				string relative = PathUtils.GetNormalizedPath( source.Substring( lua.ResourceRoot.Length ) ).TrimStart( '/' );
				AssetNode sourceNode = new AssetNode( relative, lua.ResourceRoot, lua.Repath, lua.Protected );
				// A source whose package path is already in the BAR is not added a second time.
				if ( barContents.Exists( n => n.PackagePath.ToLower() == sourceNode.PackagePath.ToLower() ) )
				{
					continue;
				}
				CopyFile( source, Path.Combine( tempFolder, sourceNode.PackagePath ) );
				// Added after the copy into temp, so the BAR writer finds it at its package path.
				barContents.Add( sourceNode );
			}
		}

		/// <summary>
		/// A path under the project (the folder holding the build folder) relative to it, else
		/// the file name.
		/// </summary>
		private string GetProjectRelativePath( string path )
		{
			// The project is the folder above the build folder; it is null when the root has no
			// parent folder.
			string project = Path.GetDirectoryName( m_catalogue.Root );
			string simple = PathUtils.SimplifyPath( path );
			if ( project != null && PathUtils.IsPathInFolder( simple, project ) )
			{
				// For example, project C:/proj and file C:/proj/maya/a.mb give maya/a.mb.
				return PathUtils.GetNormalizedPath( simple.Substring( project.Length ) ).TrimStart( '/' );
			}
			return Path.GetFileName( simple );
		}

		private static void CopyFile( string src, string dst )
		{
			if ( !File.Exists( src ) )
			{
				// A missing source throws, which ends Package, or is reported as an error under
				// CreateAsync.
				throw new FileNotFoundException( string.Format( "File {0} not found", src ), src );
			}
			string folder = Path.GetDirectoryName( dst );
			if ( !Directory.Exists( folder ) )
			{
				Directory.CreateDirectory( folder );
			}
			File.Copy( src, dst, true );
			// Clears any read-only flag carried over from the source, so a later overwrite of the
			// copy with File.Copy does not fail.
			File.SetAttributes( dst, FileAttributes.Normal );
		}

		#endregion

		private bool RunPlugin( PackagePlugin plugin )
		{
			Info( string.Format( "Running {0}", plugin.Name ) );
			plugin.OnInfoProgress += Info;
			plugin.OnErrorProgress += Error;
			// The plug-in's errors count toward m_errors through Error. The bool result tells the
			// caller whether the plug-in produced its output.
			return plugin.Run();
		}

		private AssetCatalogue m_catalogue;
		private string m_outputFolder;
		private string m_name;
		private PackageOptions m_options;
		private string m_zipFile;
		private int m_errors;
	}
}
