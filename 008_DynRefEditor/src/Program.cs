using System;
using System.Windows.Forms;

namespace DynRefEditor
{
    static class Program
    {
        /// <summary>
        /// Started by the DCC tool with its DccComms id as the first argument.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm(args.Length > 0 ? args[0] : ""));
        }
    }
}
