// Stand-in for the outside source-control command-line tool: "-a <action> -f <file> [-f <file>]..."
// opens each named file that exists for writing (clears its read-only bit) and reports it. There
// is no server, so nothing is checked out or added anywhere else. Written from this project's
// caller (065).
using System;
using System.Collections.Generic;
using System.IO;

namespace ScmTool
{
    class Program
    {
        static int Main(string[] args)
        {
            List<string> files = new List<string>();
            string action = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "-a")
                {
                    action = args[i + 1];
                }
                else if (args[i] == "-f")
                {
                    files.Add(args[i + 1]);
                }
            }
            if (action == null || files.Count == 0)
            {
                Console.WriteLine("ScmTool: usage: ScmTool -a <action> -f <file> [-f <file>]...");
                return 1;
            }

            int result = 0;
            foreach (string file in files)
            {
                if (!File.Exists(file))
                {
                    Console.WriteLine("ScmTool: {0} - no such file", file);
                    result = 1;
                    continue;
                }
                File.SetAttributes(file, File.GetAttributes(file) & ~FileAttributes.ReadOnly);
                Console.WriteLine("ScmTool: {0} - opened (action {1})", file, action);
            }
            return result;
        }
    }
}
