// Stand-in for the outside converter dds2gtf.exe: "dds2gtf <in.dds> -o <out.gtf>" checks the input
// exists and writes the output from its bytes. No format conversion is done. Written from this
// project's caller (065).
using System;
using System.IO;

namespace Dds2Gtf
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 3 || args[1] != "-o")
            {
                Console.WriteLine("dds2gtf: usage: dds2gtf <input.dds> -o <output.gtf>");
                return 1;
            }
            if (!File.Exists(args[0]))
            {
                Console.WriteLine("dds2gtf: cannot open {0}", args[0]);
                return 1;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(args[2])));
            File.WriteAllBytes(args[2], File.ReadAllBytes(args[0]));
            Console.WriteLine("dds2gtf: wrote {0}", args[2]);
            return 0;
        }
    }
}
