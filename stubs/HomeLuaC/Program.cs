// Stand-in for the outside Lua compiler HomeLuaC.exe: "HomeLuaC [-s] -o <out.luac> <in.lua>" writes
// the output as a Lua 5.1 chunk signature ("\x1bLuaQ") followed by the script text; with -s the
// script's "--" comment lines are left out. No byte code is generated. Problems go to standard
// error, which the caller reads as compile errors. Written from this project's caller (041).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace HomeLuaC
{
    class Program
    {
        static int Main(string[] args)
        {
            bool strip = false;
            string output = null;
            string input = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "-s")
                {
                    strip = true;
                }
                else if (args[i] == "-o" && i + 1 < args.Length)
                {
                    output = args[++i];
                }
                else if (args[i].Length > 0)
                {
                    input = args[i];
                }
            }
            if (input == null || output == null)
            {
                Console.Error.WriteLine("HomeLuaC: usage: HomeLuaC [-s] -o <output.luac> <input.lua>");
                return 1;
            }
            if (!File.Exists(input))
            {
                Console.Error.WriteLine("HomeLuaC: cannot open {0}", input);
                return 1;
            }

            List<string> lines = new List<string>();
            using (FileStream fs = new FileStream(input, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(fs))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (strip && line.TrimStart().StartsWith("--"))
                    {
                        continue;
                    }
                    lines.Add(line);
                }
            }

            using (FileStream fs = new FileStream(output, FileMode.Create))
            {
                byte[] signature = { 0x1b, (byte)'L', (byte)'u', (byte)'a', (byte)'Q', 0 };
                fs.Write(signature, 0, signature.Length);
                byte[] text = Encoding.UTF8.GetBytes(string.Join("\n", lines.ToArray()));
                fs.Write(text, 0, text.Length);
            }
            return 0;
        }
    }
}
