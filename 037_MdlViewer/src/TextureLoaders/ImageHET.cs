using OpenTK.Graphics.OpenGL;

namespace TextureLoaders
{
    internal static class ImageHET
    {
        /// <summary>
        /// The .het layout is described nowhere in this project, so no texture is made: the
        /// default texture comes back and the view binds its fallback in its place.
        /// </summary>
        public static void LoadFromDisk(string filename, out uint textureHandle, out TextureTarget dimension)
        {
            textureHandle = TextureLoaderParameters.OpenGLDefaultTexture;
            dimension = TextureTarget.Texture2D;
        }
    }
}
