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
		    // The arguments are swapped: the base path goes first, then the full path.
		    return Home.Core.PathUtils.GetRelativeDifference( basePath, fullPath );
        }
	}
}
