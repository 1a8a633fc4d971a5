using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Home.Core;
using Home.Core.FileUtils;
using Home.Object;
using LocalisationWizard;
using Xunit;

namespace LocalisationWizard.Tests
{
    public class WizardTests
    {
        /// <summary>
        /// Shows the wizard, clicks Next to its object list page and waits for the scan to end.
        /// </summary>
        private static void ShowAndScan(LocalisationWizardForm form)
        {
            form.Show();
            Application.DoEvents();
            form.GetNextButton().PerformClick();
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!form.GetRetryButton().Visible && DateTime.Now < end)
            {
                Application.DoEvents();
            }
        }

        /// <summary>
        /// A made content project with one object and one object folder missing its files; the
        /// wizard is stepped through its pages as the user would.
        /// </summary>
        [Fact]
        public void WizardWritesTheMasterFileAndListsBrokenObjects()
        {
            Primer.Initialise();
            string repo = PathUtils.GetToolsRoot();
            string root = Path.Combine(Path.GetTempPath(), "lwiz_" + Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(root, "bin"));
            Directory.CreateDirectory(Path.Combine(root, "Project/build/objects"));
            foreach (string dir in new[] { "config", "schema" })
            {
                foreach (string file in Directory.GetFiles(Path.Combine(repo, dir), "*.x*", SearchOption.AllDirectories))
                {
                    string target = Path.Combine(root, dir, file.Substring(Path.Combine(repo, dir).Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
            }
            Primer.Initialise(Path.Combine(root, "Project"));
            PathUtils.ResetToolsRoot();
            Config.Instance = null;
            ObjectManager om = ObjectManager.Create(false);

            IObjectDef lamp = om.CreateObject();
            om.SetDefaultHeaderData(lamp, "Lamp", "A lamp", true);
            lamp.GetLocalisedItem("kName").SetLocalisedPhrase("de-DE", "Lampe");
            lamp.Write();
            Uuid broken = Uuid.NewUuid();
            Directory.CreateDirectory(Path.Combine(ObjectManager.ObjectFolder, broken.ToString()));

            using (LocalisationWizardForm form = new LocalisationWizardForm())
            {
                ShowAndScan(form);
                Assert.Equal(4, form.MasterDocument.Errors.Count);
                Assert.Equal(broken.ToString(), form.MasterDocument.Errors[0].Uuid.ToString());
                form.GetNextButton().PerformClick();
                form.Close();
            }

            XmlDocument master = new XmlDocument();
            master.Load(Path.Combine(root, "Project/Build/Localisation/object_master.xml"));
            XmlNamespaceManager ns = new XmlNamespaceManager(master.NameTable);
            ns.AddNamespace("l", ObjectManager.ms_objectLocalisationNamespace);
            string phrase = string.Format("/l:LOCALISATION/l:GROUP[@name='{0}']/l:PHRASE[l:LANG[@ID='REF']='kName']/l:LANG[@ID='de-DE']", lamp.Uuid);
            Assert.Equal("Lampe", master.SelectSingleNode(phrase, ns).InnerText);
            Assert.Null(master.SelectSingleNode(string.Format("//l:GROUP[@name='{0}']", broken), ns));

            // hidden while its scan still runs, the object list page gives the scan up and returns
            using (LocalisationWizardForm form = new LocalisationWizardForm())
            {
                form.Show();
                Application.DoEvents();
                form.GetNextButton().PerformClick();
                ((WizardObjectList)form.Controls.Find("WizardObjectList", true)[0]).OnHide();
                Assert.True(form.GetNextButton().Enabled);
            }

            // with no objects folder the scan throws: its error is listed, and Next stays off so
            // the incomplete document is not written over the master file
            Directory.Delete(ObjectManager.ObjectFolder, true);
            using (LocalisationWizardForm form = new LocalisationWizardForm())
            {
                ShowAndScan(form);
                Assert.False(form.GetNextButton().Enabled);
                Assert.Null(Assert.Single(form.MasterDocument.Errors).Uuid);
            }
            Directory.Delete(root, true);
        }
    }
}
