/*
 * Builds a Packager for one input file, as an object package or a scene package. It first checks
 * that the input exists, then sets up PackageOptions for the format and names the package. It
 * pairs the input with the matching catalogue and adds the caller's non-null handlers to the
 * packager's events. The shorter overloads pass false for forceCompile and stripDebug.
 */
using System;
using System.IO;

using Home.Core;

namespace Home.Assets.Packaging
{
	/// <summary>
	/// Sets up a Packager for an object (its editor file) or a scene, with the callers' handlers
	/// attached to its events.
	/// </summary>
	public static class Factory
	{
		public static Packager CreateObjectPackager( string input, string build, string output,
			Events.ProgressHandler progress, Events.ProgressHandler error, Events.CompletedHandler completed,
			bool validated )
		{
			// Scripts are neither forced to compile nor stripped of debug info.
			return CreateObjectPackager( input, build, output, progress, error, completed, validated, false, false );
		}

		public static Packager CreateObjectPackager( string input, string build, string output,
			Events.ProgressHandler progress, Events.ProgressHandler error, Events.CompletedHandler completed,
			bool validated, bool forceCompile, bool stripDebug )
		{
			// A missing input throws here, before any options or packager exist.
			CheckInput( input );
			PackageOptions options = new PackageOptions( PackageOptions.PackageFormat.kObject );
			SetOptions( options, validated, forceCompile, stripDebug );

			// An object's package is named after its folder, the object's uuid.
			string name = Path.GetFileName( Path.GetDirectoryName( PathUtils.SimplifyPath( input ) ) );
			// The name is the input's folder. For example, C:/objs/X/y.oxml gives X, so the BAR is
			// X.BAR and the zip is X.zip.
			Packager packager = new Packager( new ObjectCatalogue( input, build ), output, name, options );
			Attach( packager, progress, error, completed );
			return packager;
		}

		public static Packager CreateScenePackager( string input, string build, string output,
			Events.ProgressHandler progress, Events.ProgressHandler error, Events.CompletedHandler completed,
			bool validated, SceneType sceneType )
		{
			return CreateScenePackager( input, build, output, progress, error, completed, validated, sceneType, false, false );
		}

		/// <summary>
		/// The scene type chose the validations already run; the package itself is the same for
		/// every type.
		/// </summary>
		public static Packager CreateScenePackager( string input, string build, string output,
			Events.ProgressHandler progress, Events.ProgressHandler error, Events.CompletedHandler completed,
			bool validated, SceneType sceneType, bool forceCompile, bool stripDebug )
		{
			CheckInput( input );
			PackageOptions options = new PackageOptions( PackageOptions.PackageFormat.kScene );
			SetOptions( options, validated, forceCompile, stripDebug );

			// The scene's package takes the input's file name without its extension. For example,
			// C:/scenes/Lobby.ext gives Lobby.
			string name = Path.GetFileNameWithoutExtension( input );
			Packager packager = new Packager( new SceneCatalogue( input, build ), output, name, options );
			Attach( packager, progress, error, completed );
			return packager;
		}

		private static void CheckInput( string input )
		{
			if ( !File.Exists( input ) )
			{
				throw new FileNotFoundException( string.Format( "File {0} not found", input ), input );
			}
		}

		private static void SetOptions( PackageOptions options, bool validated, bool forceCompile, bool stripDebug )
		{
			options.Validated = validated;
			// The packager turns StripDebugInfo into the "-s" flag it hands to the script plug-in.
			options.CompileLuaScripts = forceCompile;
			options.StripDebugInfo = stripDebug;
		}

		private static void Attach( Packager packager, Events.ProgressHandler progress, Events.ProgressHandler error, Events.CompletedHandler completed )
		{
			// Handlers are added with +=, so a packager can carry handlers from several callers; a
			// null handler is simply skipped.
			if ( progress != null )
			{
				packager.OnInfoProgress += progress;
			}
			if ( error != null )
			{
				packager.OnErrorProgress += error;
			}
			if ( completed != null )
			{
				packager.OnCompleted += completed;
			}
		}
	}
}
