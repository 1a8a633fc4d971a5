using System.IO;

namespace Home.Assets
{
	/// <summary>
	/// Makes the Asset for a file: models become HomeModelAssets, and the textures that models
	/// and ocean files name become children.
	/// </summary>
	public class AssetFactory
	{
		private static AssetFactory ms_Instance = new AssetFactory();

		public static AssetFactory Instance
		{
			get { return ms_Instance; }
		}

		private AssetFactory()
		{
		}

		/// <summary>
		/// The asset goes in the BAR at its path under resource_root/build.
		/// </summary>
		public Asset Create(string path, AssetPackager packager, string resourceRoot, bool isProtected)
		{
			return Create(path, packager, resourceRoot, isProtected, false);
		}

		public Asset Create(string path, AssetPackager packager, string resourceRoot, bool isProtected, bool clothing)
		{
			string inGamePath = Utils.GetBuildRelativePath(path, resourceRoot);
			return Create(path, inGamePath, resourceRoot, packager, isProtected, clothing);
		}

		/// <summary>
		/// The asset goes in the BAR in the folder inGameFolder, under its own name.
		/// </summary>
		public Asset Create(string path, string inGameFolder, AssetPackager packager, string resourceRoot, bool isProtected, bool clothing)
		{
			string inGamePath = Path.Combine(inGameFolder, Path.GetFileName(path));
			return Create(path, inGamePath, resourceRoot, packager, isProtected, clothing);
		}

		private Asset Create(string path, string inGamePath, string resourceRoot, AssetPackager packager, bool isProtected, bool clothing)
		{
			inGamePath = inGamePath.Replace('\\', '/').TrimStart('/');
			if (packager != null)
			{
				packager.OnFindAssetsProgress(string.Format("Adding {0}", inGamePath));
			}

			Asset asset;
			AbstractResourceLister lister = null;
			string ext = Path.GetExtension(path).ToLower();
			if (ext == ".mdl")
			{
				asset = new HomeModelAsset(path, inGamePath, resourceRoot, isProtected, clothing);
				lister = new MDLResourceLister(path);
			}
			else
			{
				asset = new Asset(path, inGamePath, resourceRoot, isProtected, clothing);
				if (ext == ".ocean")
				{
					lister = new OceanResourceLister(path);
				}
			}

			if (lister != null && File.Exists(path))
			{
				lister.Analyse();
				string buildRoot = Path.Combine(resourceRoot, "build");
				foreach (string resource in lister.ResourceList)
				{
					string relative = resource.Replace('\\', '/').TrimStart('/');
					asset.Children.Add(new Asset(Path.Combine(buildRoot, relative), relative, resourceRoot, isProtected, clothing));
				}
			}
			return asset;
		}
	}
}
