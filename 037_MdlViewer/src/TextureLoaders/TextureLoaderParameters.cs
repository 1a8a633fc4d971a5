namespace TextureLoaders
{
    public static class TextureLoaderParameters
    {
        /// <summary>
        /// The texture name a loader hands back when it loads nothing; 0 is GL's "no texture", so
        /// the view binds its fallback instead.
        /// </summary>
        public static uint OpenGLDefaultTexture = 0;
    }
}
