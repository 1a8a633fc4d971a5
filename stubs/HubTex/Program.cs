// Stand-in for the outside texture tool HubTex.exe: reads "-flag value" pairs, checks the input
// (and -alphaFilename, -fillIn) exist, and writes the -o output (and -fillOut) from the input's
// bytes. No texture conversion is done. Written from this project's callers (005, 065).
using System;
using System.Collections.Generic;
using System.IO;

namespace HubTex
{
    class Program
    {
        static int Main(string[] args)
        {
            Dictionary<string, string> options = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (!args[i].StartsWith("-"))
                {
                    Console.WriteLine("HubTex: unexpected argument {0}", args[i]);
                    return 1;
                }
                options[args[i].Substring(1)] = args[i + 1];
            }

            if (!options.ContainsKey("i") || !options.ContainsKey("o"))
            {
                Console.WriteLine("HubTex: usage: HubTex -i <input> -o <output> [-flag value]...");
                return 1;
            }

            foreach (string input in new string[] { "i", "alphaFilename", "fillIn" })
            {
                if (options.ContainsKey(input) && !File.Exists(options[input]))
                {
                    Console.WriteLine("HubTex: cannot open {0}", options[input]);
                    return 1;
                }
            }

            string output = options["o"];
            string dir = Path.GetDirectoryName(Path.GetFullPath(output));
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(output, File.ReadAllBytes(options["i"]));
            Console.WriteLine("HubTex: wrote {0}", output);

            if (options.ContainsKey("fillOut"))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(options["fillOut"])));
                File.WriteAllText(options["fillOut"], Path.GetFileName(options["i"]));
                Console.WriteLine("HubTex: wrote {0}", options["fillOut"]);
            }
            return 0;
        }
    }
}
