/*
 * Finds the textures a Maya scene refers to and adds each as a child asset. CalculateChildren
 * picks a scanner by extension: .ma files are read as text and matched with a shared static regex,
 * and .mb files go through Utils.ScanFileForPaths. Each scanner returns a map from a path relative
 * to a root to that root. Paths starting with // take the lower-cased resource root, and rooted
 * paths are split at their artsource or build folder. The lower-cased roots are worked out lazily
 * on first use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Home.Assets.Packaging
{
	public class MayaAssetNode : AssetNode
	{
		internal MayaAssetNode( string filePath, string resourceRoot, bool protect )
			: this( filePath, resourceRoot, "", protect )
		{
		}

		internal MayaAssetNode( string filePath, string resourceRoot, string repath, bool protect )
			: base( filePath, resourceRoot, repath, protect )
		{
		}
		
		protected override void CalculateChildren()
		{
			base.CalculateChildren();

			// Roots are filled here on the first call rather than in the constructor, because both
			// texture scanners below read m_artsource.
			if ( m_artsource == null || m_build == null )
			{
				InitialisePaths();
			}
			// The comparison is case-sensitive, so a file ending in .MA or .MB gets no texture
			// children here.
			if ( Path.GetExtension( FullPath ) == ".ma" )
			{
				foreach ( KeyValuePair<string, string> entry in GetMayaAsciiTextures() )
				{
					// The key is the path relative to the root and the value is the root; children
					// are not protected.
					AssetNode child = AssetNode.Create( entry.Key, entry.Value, m_repath, false );
					AddChild( child );
				}
			}
			else if ( Path.GetExtension( FullPath ) == ".mb" )
			{
				foreach ( KeyValuePair<string, string> entry in GetMayaBinaryTextures() )
				{
					AssetNode child = AssetNode.Create( entry.Key, entry.Value, m_repath, false );
					AddChild( child );
				}
			}
		}

		private void SetupRegex()
		{
			m_extensions = new string[ 4 ] { ".dds", ".png", ".psd", ".jpg" };
			// Group 1 captures the text between a pair of double quotes that ends with the
			// formatted extension text; the compiled pattern is static and shared by all
			// instances.
			m_re = new Regex( string.Format( "\"([^\"]*{0})\"", ( object[] )m_extensions ), RegexOptions.Compiled );
		}
		
		private void InitialisePaths()
		{
			m_artsource = m_resourceRoot.ToLower();
			m_build = m_artsource.ToLower().Replace( "artsource", "build" );
		}

		private Dictionary<string, string> GetMayaAsciiTextures()
		{
			if ( m_extensions == null )
			{
				SetupRegex();
			}
			Dictionary<string, string> textures = new Dictionary<string, string>();

			using ( StreamReader sr = new StreamReader( FullPath ) )
			{
				string contents = sr.ReadToEnd();

				MatchCollection matches = m_re.Matches( contents );
				
				foreach ( Match match in matches )
				{
					// Lower-casing first keeps references that differ only in case down to one
					// entry in the dictionary.
					string path = match.Groups[ 1 ].ToString().ToLower();
					string root = null;
					if ( path.StartsWith( "//" ) ) // treated as artsource root
					{
						// Example: //textures/wood.dds becomes textures/wood.dds, relative to
						// m_artsource.
						path = path.TrimStart( new char[] { '/' } );
						path = Home.Core.PathUtils.SimplifyPath( path );
						root = m_artsource;
					}
					else
					{
						path = Home.Core.PathUtils.SimplifyPath( path );
						string[] temp = SplitPath( path );
						root = temp[ 0 ];
						path = temp[ 1 ];
					}
					// Only the first root seen for a given relative path is kept.
					if ( !textures.ContainsKey( path ) )
					{
						textures.Add( path, root );
					}
				}
			}
			return textures;
		}

		private Dictionary<string, string> GetMayaBinaryTextures()
		{
			List<string> matches = Utils.ScanFileForPaths( FullPath, "dds" );
			Dictionary<string, string> textures = new Dictionary<string, string>();

			foreach ( string match in matches )
			{
				string path = Home.Core.PathUtils.SimplifyPath( match );
				string root = null;
				// For binary files a "//" path gets m_artsource as its root, as in the ascii case.
				if ( path.StartsWith( "//" ) )
				{
					path = path.TrimStart( new char[] { '/' } );
					root = m_artsource;
				}
				else
				{
					path = Home.Core.PathUtils.SimplifyPath( path );
					string[] temp = SplitPath( path );
					root = temp[ 0 ];
					path = temp[ 1 ];
				}
				if ( !textures.ContainsKey( path ) )
				{
					textures.Add( path, root );
				}
			}
			return textures;
		}

		/// <summary>
		/// Example: c:/proj/artsource/tex/a.dds splits into c:/proj/artsource/ and tex/a.dds.
		/// /artsource/ is searched before /build/, and a rooted path with neither throws
		/// InvalidDataException.
		/// </summary>
		private string[] SplitPath( string path )
		{
			string[] temp = new string[ 2 ];
			if ( Path.IsPathRooted( path ) )
			{
				int index = path.ToLower().IndexOf( "/artsource/" );
				if ( index < 0 )
				{
					index = path.ToLower().IndexOf( "/build/" );
					if ( index < 0 )
					{
						throw new InvalidDataException( string.Format( "Path {0} doesn't contain an artsource directory", path ) );
					}
					temp[ 0 ] = path.Substring( 0, index + "/build/".Length );
					temp[ 1 ] = path.Substring( index + "/build/".Length );
				}
				else
				{
					temp[ 0 ] = path.Substring( 0, index + "/artsource/".Length );
					temp[ 1 ] = path.Substring( index + "/artsource/".Length );
				}
			}
			return temp;
		}

		private string MakeRelative( string path )
		{
			if ( Path.IsPathRooted( path ) )
			{
				int index = path.ToLower().IndexOf( "/artsource/" );
				if ( index < 0 )
				{
					index = path.ToLower().IndexOf( "/build/" );
					if ( index < 0 )
					{
						throw new InvalidDataException( "Path doesn't contain an artsource directory" );
					}
					path = path.Substring( index + "/build/".Length );
				}
				else
				{
					path = path.Substring( index + "/artsource/".Length );
				}
			}
			return path;
		}

		private static string[] m_extensions;
		private static Regex m_re;

		private string m_artsource;
		private string m_build;

	}
}
