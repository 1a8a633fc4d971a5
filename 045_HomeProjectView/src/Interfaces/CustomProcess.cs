/*
 * Forwards IProcess calls to Process.Start for a file, an executable with arguments, or a prepared
 * ProcessStartInfo; the started Process is not returned.
 */
using System.Diagnostics;

namespace Home.Project.View.Interfaces
{
   public class CustomProcess : IProcess
    {
        public void Start(string process, string argument)
        {
            Process.Start(process, argument);
        }

        public void Start(ProcessStartInfo info)
        {
            Process.Start(info);
        }

        public void Start(string fileName)
        {
            Process.Start(fileName);
        }
    }
}
