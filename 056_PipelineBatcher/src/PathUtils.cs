using Home.Core;

namespace PipelineBatcher
{
	public class PathUtils
	{
		public static string GetNormalizedPath( string path )
		{
			return Home.Core.PathUtils.GetNormalizedPath( path );
		}
		
		public static string GetRelativePath(  string fullPath, string basePath )
        {
		    // A path that is already relative, as read back from the config file, is kept.
		    if (!System.IO.Path.IsPathRooted( fullPath ))
		    {
		        return fullPath;
		    }
		    // The arguments are swapped: the base path goes first, then the full path.
		    return Home.Core.PathUtils.GetRelativeDifference( basePath, fullPath );
        }
	}
}
