// Stand-in for the devkit's target-run tool ps3run.exe (a device tool of the SN installation):
// there is no kit, so it prints what it was asked to load and run, "-r <program> <switches...>",
// and fails when the program file is missing. Written from this project's caller (027's
// Home.Core.Target.Ps3, for the object editor's Validate/Preview on ps3 and the scene editor's
// Launch Home).
using System;
using System.IO;

namespace Ps3Run
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2 || args[0] != "-r")
            {
                Console.WriteLine("ps3run: usage: ps3run -r <program> [switches]...");
                return 1;
            }
            if (!File.Exists(args[1]))
            {
                Console.WriteLine("ps3run: cannot load {0}: no such file", args[1]);
                return 1;
            }
            Console.WriteLine("ps3run: load {0}", args[1]);
            Console.WriteLine("ps3run: run with {0}", String.Join(" ", args, 2, args.Length - 2));
            return 0;
        }
    }
}
