using System;
using System.Windows.Forms;

namespace PipelineBatcher
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run( new MainWindow() );
        }
    }
}
