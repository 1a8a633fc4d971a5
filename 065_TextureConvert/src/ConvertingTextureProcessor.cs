/*
 * Turns one source texture into the destination format by running external tools. doIt first makes
 * a DDS file with the hub texture tool, unless the input is already DDS. Then, only when the
 * output ends in .gtf, it runs dds2gtf from the project's tools folder on that DDS. Each tool's
 * output and error lines are echoed to the console. checkExit turns a nonzero exit code into an
 * exception after deleting the output file.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace TextureConvert
{
    class ConvertingTextureProcessor : TextureProcessor
    {

        string _hubTexTool;

        public ConvertingTextureProcessor(string inPath, string outPath, string hubTexTool)
            : base(inPath, outPath)
        {
            _hubTexTool = hubTexTool;
        }
        public override void doIt()
        {
            // The project root is the text before "/build/" in the output or, failing that, before
            // "/artsource/" in the input. If neither is present, Substring gets -1 and throws.
            int buildPos = m_output.IndexOf("/build/");
            // An output folder need not be under build; the project is then the one above the source's artsource.
            string pathToProject = buildPos >= 0 ? m_output.Substring(0, buildPos) : m_input.Substring(0, m_input.IndexOf("/artsource/"));
            
            string ddsOutput = Path.ChangeExtension(m_output, ".dds");


            ProcessStartInfo procInfo = new ProcessStartInfo();
            procInfo.CreateNoWindow = true;
            procInfo.RedirectStandardOutput = true;
            procInfo.RedirectStandardError = true;
            procInfo.UseShellExecute = false;

            // With a DDS input and an output not ending in .gtf, no tool runs at all.
            if (Path.GetExtension(m_input) == ".dds")
            {
                ddsOutput = m_input;
            }
            else
            {
                // hubtex is being called
                procInfo.FileName = _hubTexTool;
                procInfo.Arguments = string.Format("-format dxt -i \"{0}\" -o \"{1}\"", m_input, ddsOutput);
                 

                Process proc = Process.Start(procInfo);
                // Attaching the handlers after Start is enough, because lines are read only once
                // BeginErrorReadLine and BeginOutputReadLine are called.
                proc.OutputDataReceived += new DataReceivedEventHandler(proc_DataReceived);
                proc.ErrorDataReceived += new DataReceivedEventHandler(proc_DataReceived);
                proc.BeginErrorReadLine();
                proc.BeginOutputReadLine();
                proc.WaitForExit();
                checkExit(proc);
                
            }
            if (Path.GetExtension(m_output) == ".gtf")
            {
                // call dds2gtf
                // A full path, since a relative one is not found from the current directory under Mono.
                procInfo.FileName = Path.GetFullPath(String.Format("{0}\\tools\\ATGTools\\bin\\dds2gtf.exe", pathToProject));
                procInfo.Arguments = String.Format("\"{0}\" -o \"{1}\"", ddsOutput, m_output);
                 

                Process proc = Process.Start(procInfo);
                proc.OutputDataReceived += new DataReceivedEventHandler(proc_DataReceived);
                proc.ErrorDataReceived += new DataReceivedEventHandler(proc_DataReceived);
                proc.BeginErrorReadLine();
                proc.BeginOutputReadLine();
                proc.WaitForExit();
                checkExit(proc);
                
            }
        }

        private void checkExit(Process proc)
        {
            if (proc.ExitCode != 0)
            {
                // The output removed here is the placeholder Main created, and Main catches the
                // thrown exception and reports it.
                if (File.Exists(m_output))
                    File.Delete(m_output);
                throw new Exception(String.Format("{0} exited with code {1}", proc.StartInfo.FileName, proc.ExitCode));
            }
        }

        void proc_DataReceived(object sender, DataReceivedEventArgs e)
        {
            System.Console.WriteLine(e.Data);
        }

    }
}
