// Stand-in for the outside Pridaren framework: the thumbnail resolver that draws model files, and the
// other DOM editor types the scene editor (036) builds on. Written from this project's callers.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Pridaren.Dom.Editors
{
    /// <summary>
    /// Makes thumbnails of the files of one extension by drawing them into a bitmap kept on disk
    /// beside the file. Drawing is plain here: the bitmap is blank.
    /// </summary>
    public class RenderableThumbnailResolver : IThumbnailResolver
    {
        public RenderableThumbnailResolver(string extension)
        {
            m_extension = extension;
        }

        public virtual bool CanResolve(IAsset asset)
        {
            string path = ThumbnailService.GetAssetPath(asset);
            return path != null && path.EndsWith(m_extension, StringComparison.InvariantCultureIgnoreCase);
        }

        public virtual Image Resolve(IAsset asset)
        {
            string path = ThumbnailService.GetAssetPath(asset);
            if (path == null || !File.Exists(path))
            {
                return null;
            }
            string thumbPath = GetThumbnailPath(path);
            if (!File.Exists(thumbPath) || File.GetLastWriteTime(path) > File.GetLastWriteTime(thumbPath))
            {
                GenThumbnail(null, path, thumbPath);
            }
            return new Bitmap(thumbPath);
        }

        /// <summary>
        /// Where the thumbnail of the file is kept.
        /// </summary>
        protected string GetThumbnailPath(string path)
        {
            return path + ".thumb.png";
        }

        /// <summary>
        /// Draws the file into the thumbnail bitmap and saves it.
        /// </summary>
        protected void GenThumbnail(DomRepository repository, string path, string thumbPath)
        {
            using (Bitmap bitmap = new Bitmap(ThumbnailSize, ThumbnailSize))
            {
                bitmap.Save(thumbPath, ImageFormat.Png);
            }
        }

        private const int ThumbnailSize = 96;
        private string m_extension;
    }
}
