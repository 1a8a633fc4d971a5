using System;
using System.Windows.Forms;
using Home.Object;

namespace LocalisationWizard
{
    static class Program
    {
        /// <summary>
        /// Builds the master localisation file of the current project from its objects. The
        /// object folder is only read, so the object manager runs without the database.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Home.Core.FileUtils.Primer.Initialise();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            ObjectManager.Create(false);

            Application.Run(new LocalisationWizardForm());
        }
    }
}
