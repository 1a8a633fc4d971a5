/*
 * Picks the native binary folder from the process's pointer size and builds paths to the bin and
 * bin64 folders under the tools root. Each path goes through SimplifyPath, so separators come out
 * as forward slashes.
 */
using System;
using System.IO;

namespace Home.Core
{
    public class Platform
    {
        public static bool Is64bit 
        { 
            get { return (IntPtr.Size == 8); } 
        }

        public static bool Is32bit
        {
            get { return (IntPtr.Size == 4); }
        }

        // This function just returns the bin folder (bin or bin64) appropriate for the current executing platform.
        public static string GetNativeBinFolder ()
        {
            string platform;
            // Pointer size reflects the running process, not the machine, so a 32-bit process on a
            // 64-bit system gets bin. With tools root C:\Tools this returns C:/Tools/bin64 or
            // C:/Tools/bin.
            if (Is64bit) {
                platform = "bin64";
            } else {
                platform = "bin";
            }
            string platformPath = Path.Combine(PathUtils.GetToolsRoot(), platform); 
            return PathUtils.SimplifyPath(platformPath);
        }

        public static string GetBin32Folder ()
        {
            string platform = @"bin";
            string platformPath = Path.Combine(PathUtils.GetToolsRoot(), platform);
            return PathUtils.SimplifyPath(platformPath);
        }

        public static string GetBin64Folder ()
        {
            string platform = @"bin64";
            string platformPath = Path.Combine(PathUtils.GetToolsRoot(), platform);
            return PathUtils.SimplifyPath(platformPath);
        }
    }
}
