using Home.Core;

namespace Home.Internal.Migration
{
    /// <summary>
    /// PathUtils.ToWindowsPath called on the path itself.
    /// </summary>
    public static class PathExtensions
    {
        public static string ToWindowsPath(this string path)
        {
            return PathUtils.ToWindowsPath(path);
        }
    }
}
