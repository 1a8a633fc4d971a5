// Stand-in for the host's file browser (explorer.exe, a host program): there is no window, so it
// prints the folder it was asked to show, with the file "/select," names, and lists the folder.
// Written from this project's callers (the editors' File > Explore..., HomeReport's Find Log,
// the project view, plug-in results and configuration results).
using System;
using System.IO;

namespace Explorer
{
    class Program
    {
        static int Main(string[] args)
        {
            // The callers write "/N,/SELECT,", "/select," and "/select, " before a quoted or bare path.
            string path = String.Join(" ", args).Trim();
            string selected = null;
            bool select = false;
            while (true)
            {
                if (path.StartsWith("/n,", StringComparison.OrdinalIgnoreCase))
                {
                    path = path.Substring("/n,".Length).TrimStart();
                }
                else if (path.StartsWith("/select,", StringComparison.OrdinalIgnoreCase))
                {
                    select = true;
                    path = path.Substring("/select,".Length).TrimStart();
                }
                else
                {
                    break;
                }
            }
            path = path.Trim('"').Replace('\\', '/');
            if (select)
            {
                selected = path;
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
