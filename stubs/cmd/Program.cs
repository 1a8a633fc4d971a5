// Stand-in for the host's command interpreter (cmd): runs "/c command" and returns its exit code.
// "rem" does nothing; any other command is handed on to /bin/sh. Written from this project's
// callers (057 PipelineLib starts "cmd /c rem do nothing" for its CreateFile, AppendFile,
// DeleteFile and RunPipeline steps).
using System;
using System.Diagnostics;

namespace Cmd
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2 || !String.Equals(args[0], "/c", StringComparison.OrdinalIgnoreCase))
            {
                Console.Error.WriteLine("Usage: cmd /c command");
                return 1;
            }
            if (String.Equals(args[1], "rem", StringComparison.OrdinalIgnoreCase))
            {
                return 0;
            }

            Process proc = new Process();
            proc.StartInfo.FileName = "/bin/sh";
            proc.StartInfo.Arguments = "-c \"" + String.Join(" ", args, 1, args.Length - 1).Replace("\"", "\\\"") + "\"";
            proc.StartInfo.UseShellExecute = false;
            proc.Start();
            proc.WaitForExit();
            return proc.ExitCode;
        }
    }
}
