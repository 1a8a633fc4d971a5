// Stand-in for the host's file browser (explorer.exe, a host program): there is no window, so it
// prints the folder it was asked to show, with the file "/select," names, and lists the folder.
// Written from this project's callers (the object and scene editors' File > Explore...).
using System;
using System.IO;

namespace Explorer
{
    class Program
    {
        static int Main(string[] args)
        {
            string path = String.Join(" ", args).Trim();
            string selected = null;
            if (path.StartsWith("/select,", StringComparison.OrdinalIgnoreCase))
            {
                selected = path.Substring("/select,".Length).Trim().Trim('"').Replace('\\', '/');
                path = Path.GetDirectoryName(selected);
            }
            if (!Directory.Exists(path))
            {
                Console.WriteLine("explorer: cannot find {0}", path);
                return 1;
            }
            Console.WriteLine("explorer: {0}{1}", path, selected == null ? "" : " (selected " + Path.GetFileName(selected) + ")");
            foreach (string entry in Directory.GetFileSystemEntries(path))
            {
                Console.WriteLine("  {0}", Path.GetFileName(entry));
            }
            return 0;
        }
    }
}
