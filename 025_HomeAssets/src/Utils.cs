/*
 * Shared helpers for the packagers. They walk asset node trees by type, turn full paths into paths
 * relative to the resource root or its build folder, and map a built collision file back to its
 * intermediate source. They also list the files that a model, a text file or a particle effect
 * refers to. The text and effect scanners return each path once, in the order first found.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

using Home.Core;
using Home.Model.Load;
using Home.Object;
using ICSharpCode.SharpZipLib.Zip;

namespace Home.Assets
{
	/// <summary>
	/// Callback types that report progress, with a message string, and completion for asset finding
	/// and for archive writing.
	/// </summary>
	public delegate void OnAssetFindProgressDelegate(string msg);

	public delegate void OnAssetFindCompletedDelegate();

	public delegate void OnArchiveWriteProgressDelegate(string msg);
	public delegate void OnArchiveWriteCompletedDelegate();


	/// <summary>
	/// Combines various calls used to clean up assets in the assets dll.
	/// </summary>
	public class Utils
	{
		/// <summary>
		/// Recursive look for asset elements given the gameassets node.
		/// </summary>
		/// <param name="assets">the game assets node</param>
		/// <returns>an xml node list of asset elements</returns>
		public static List<T> GetAssets<T>(Home.Assets.Packaging.AssetNode[] assets) where T : Home.Assets.Packaging.AssetNode
		{
			List<T> assetList = new List<T>();

			foreach (Home.Assets.Packaging.AssetNode assetsNode in assets)
			{
				// Depth-first walk: a matching node is added before its descendants, and the
				// children of non-matching nodes are searched too.
				if (assetsNode is T)
				{
					assetList.Add(assetsNode as T);
				}
				
				List<T> subAssets = GetAssets<T>(assetsNode.Children.ToArray());
				assetList.AddRange(subAssets);
			}

			return assetList;
		}
	

		internal static string GetBuildRelativePath (string fullPath, string resourceRoot)
		{
			string relativeToBuildPath = fullPath;
			
			// The build prefix is lowered, and the search runs on the lowered full path, so the
			// match ignores case while the returned slice keeps the original case.
			string resourcebuildPath = Path.Combine(resourceRoot, "build\\").ToLower();
			resourcebuildPath = PathUtils.Simplify(resourcebuildPath);
			fullPath = PathUtils.Simplify(fullPath);
			// A match is taken to be at the start, so the prefix's length is cut from the front; a
			// path without the prefix comes back exactly as passed in.
			if (fullPath.ToLower().IndexOf(resourcebuildPath) != -1)
			{
				relativeToBuildPath = fullPath.Substring(resourcebuildPath.Length);
			}
			return relativeToBuildPath;
		}
		
		internal static string GetResourceRootRelativePath (string fullPath, string resourceRoot)
		{
			string relativeToResourceRootPath = fullPath;

			string resourcePath = PathUtils.Simplify(resourceRoot).ToLower();
			string filePath = PathUtils.Simplify(fullPath).ToLower();

			// Here the result is the lowered path with the root's length cut off, so it may begin
			// with a separator; a path outside the root is returned as given.
			if (filePath.IndexOf(resourcePath) != -1)
			{
				relativeToResourceRootPath = filePath.Substring(resourcePath.Length);	
			}

			return relativeToResourceRootPath;
		}

		internal static string GetSourcePathForModel (Asset srcAsset)
		{
			return Utilities.GetSourcePathForModel(srcAsset.Path);
		}

		internal static string GetSourcePathForCollision (Asset srcAsset)
		{
			string sourcePath = null;
			
			// Only a .hkx path, matched with case, maps back, e.g. c:/res/build/col/a.hkx becomes
			// c:/res/intermediate/col/a.hkx.xml; other paths give null, and the
			// build-to-intermediate swap only applies to forward slashes.
			if (Path.GetExtension(srcAsset.Path) == ".hkx")
			{
				sourcePath = Path.ChangeExtension(srcAsset.Path, ".hkx.xml").ToLower();
				sourcePath = sourcePath.Replace("/build/", "/intermediate/");
			}
			
			return sourcePath;
		}
		
		public static List<string> ScanMdlForTextures(string sourceFile)
		{
			List<string> ret = new List<string>();

			string mdlDir;
			ModelData md = LoadModelMdl.Load(sourceFile, out mdlDir);

			// A model that fails to load raises InvalidDataException instead of giving an empty
			// list.
			if (md == null)
			{
				throw new System.IO.InvalidDataException(string.Format("Couldn't load {0}", sourceFile));
			}

			// Texture file names are gathered material by material, repeats included.
			foreach (ModelData.MaterialData mtd in md.materials)
			{
				if (mtd.textures.Length > 0)
				{
					foreach(ModelData.TextureData td in mtd.textures)
					{
						ret.Add(td.filename);
					}
				}
			}

			return ret;
		}

		internal static List<string> ScanFileForPaths(string sourceFile, string extension)
		{
			string fileText = string.Empty;
			List<string> ret = new List<string>();

			using (StreamReader reader = File.OpenText(sourceFile))
			{
				fileText = reader.ReadToEnd();
				reader.Close();
			}

			// Matches runs of text that begin with a drive letter such as C: and end with the
			// extension text.
			string expr = string.Format(@"([a-zA-Z]:)([/\\].(\w[\w ]*))*(.{0})" , extension);

			MatchCollection mc = Regex.Matches(fileText, expr);

			foreach (Match match in mc)
			{
				// A repeated match is kept once, compared exactly, in first-found order.
				if (!ret.Contains(match.Value))
				{
					ret.Add(match.Value);
				}
			}

			return ret;
		}

		internal static List<string> ScanFileForTextures(string sourceFile)
		{
			string fileText = string.Empty;
			List<string> ret = new List<string>();
			
			using (StreamReader reader = File.OpenText(sourceFile))
			{
				fileText = reader.ReadToEnd();
				reader.Close();
			}

			// Matches one or more folder segments of word characters, hyphens or whitespace, each
			// ended by a slash or backslash, then a file name ending in .dds in any case, e.g.
			// textures/wood_01.dds; a bare file name with no folder does not match.
			string expr = @"([\w-\s]+[\\/])+[\w-\s]+\.(d|D)(d|D)(s|S)";

			MatchCollection mc = Regex.Matches(fileText, expr);

			foreach (Match match in mc)
			{
				if (!ret.Contains(match.Value))
				{
					ret.Add(match.Value);
				}
			}

			return ret;
		}

		public static List<string> ScanEfxFileForTextures(string sourceFile)
		{
			string fileText = string.Empty;
			List<string> ret = new List<string>();

			string efxResourcePath = Path.Combine(PathUtils.GetToolsRoot(), @"External\ATG\ATGTools\ATGParticleTool\efxresource.exe");
			// A missing tool throws FileNotFoundException before any process is started.
			if (!File.Exists(efxResourcePath))
			{
				throw new FileNotFoundException("Could not find " + efxResourcePath, efxResourcePath);
			}

			Process p = new Process();
			// The tool gets -e and the quoted source path, and its standard output is redirected
			// so it can be read below.
			p.StartInfo = new ProcessStartInfo(efxResourcePath, "-e \"" + sourceFile + "\"");

			p.StartInfo.UseShellExecute = false;
			p.StartInfo.CreateNoWindow = true;
			p.StartInfo.WorkingDirectory = Environment.CurrentDirectory;
			p.StartInfo.RedirectStandardOutput = true;

			if (!p.Start())
				throw new Exception("Could not start efxresource.exe");

			string[] allowedExts = new string[] { ".dds", ".gtf" };
			using (StreamReader reader = p.StandardOutput)
			{
				// The output is read as the tool writes it, so a full pipe cannot block the tool;
				// the wait for exit follows the last line.
				string line = null;
				while ((line = reader.ReadLine()) != null)
				{
					line = line.Trim();

					// Only lines whose lowered extension is .dds or .gtf are kept; other output
					// lines are ignored.
					string ext = Path.GetExtension(line).ToLower();
					
					// The cast reaches Contains, which arrays expose only through their IList<T>
					// implementation.
					if (((IList<string>)allowedExts).Contains(ext))
					{
						if (!ret.Contains(line))
						{
							ret.Add(line);
						}
					}
				}
				p.WaitForExit();
			}

			return ret;
		}
	}
}
