/*
 * Supplies thumbnail images for assets by file extension. Each extension is paired with the image
 * at the same index in the thumbnail array, so the two arrays must keep the same length and order.
 */
using System;
using System.Drawing;
using System.IO;
using Home.Core;
using Home.Editors.Reporting;
using Home.Graphics;
using Pridaren.Dom.Editors;

namespace SceneEditor
{
	public class FileThumbnailResolver : IThumbnailResolver
	{
		public bool CanResolve(IAsset asset)
		{
			var uri = asset.SourceUri;
			if (uri == null) return false;
			string file = uri.OriginalString;
			foreach (string extention in m_extensions)
			{
				// This test is case-sensitive, unlike the match in Resolve, so an asset is claimed
				// only when its extension's case matches exactly.
				if (file.EndsWith(extention))
					return true;
			}
			// don't know, default condition
			return false;
		}

		public Image Resolve(IAsset asset)
		{
			string name = null;
			string filename = ThumbnailService.GetAssetPath(asset);
			for (int i = 0; i < m_extensions.Length; i++)
			{
				// The loop has no break, so when several extensions match, the last match decides
				// the image.
				if (filename.EndsWith(m_extensions[i], StringComparison.InvariantCultureIgnoreCase))
					name = Path.Combine(PathUtilities.GetSceneEditorResources(), m_thumbnails[i]);
			}


			if (name != null)
			{
				name = Path.Combine(Platform.GetNativeBinFolder(), name);
				try
				{
					Image image = ImageUtils.LoadImage(name);
					return image;
				}
				catch
				{
					// A failed load is reported, and null is returned.
					Error.Show("Couldn't load thumbnail image: " + name);
				}
			}
			return null;
		}

		private string[] m_extensions = { "probe", "hkx", "bnk", "mp3" };
		private string[] m_thumbnails = { @"Thumbnails\probe_file.png", @"Thumbnails\collision_file.png", @"Thumbnails\sound_bank.png", @"Thumbnails\sound_bank.png" };
	}
}
