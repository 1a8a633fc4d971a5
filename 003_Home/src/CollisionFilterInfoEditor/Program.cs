/*
 * Allows one editor per Windows session: the first process to create the named mutex opens Form1
 * with the command-line arguments, and any later launch only shows a warning.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Home.Dcc.CollisionFilter;
using Home.Core;

namespace CollisionFilterInfoEditor
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            string appName = "CollisionFilterInfoEditor";
            bool createdNew = false;
            Mutex mutex = new Mutex(true, "Local\\" + appName, out createdNew);
            if (createdNew)
            {
                mutex.ReleaseMutex();
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new Form1(args));
            }
            else
            {
                mutex.WaitOne();
                mutex.ReleaseMutex();
                MessageBox.Show("Another editor is already open!", "Collision Filter Info Editor", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            // Keeps the mutex reachable until Main returns, so garbage collection cannot close its
            // handle while the form runs and let another launch create it anew.
            GC.KeepAlive(mutex);
        }
    }
}
