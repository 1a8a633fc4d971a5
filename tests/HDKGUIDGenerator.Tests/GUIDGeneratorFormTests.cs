/*
 * Drives the UID generator form and its manager against a separate temp build folder for each
 * test. The form test checks that the text box shows the UID read from ClientUID.xml, and that the
 * generate button writes a new value back inside the same element. The close test checks that the
 * Close button disposes the form. The last test covers the manager's results for a missing file
 * (empty string), a malformed file (null), an unwritable folder (false) and a non-GUID value
 * (FormatException).
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace HDKGUIDGenerator.Tests
{
    public class GUIDGeneratorFormTests
    {
        private static string NewBuildFolder(string name)
        {
            // Each test gets its own named folder, emptied at the start, so no test sees another
            // test's ClientUID.xml.
            string dir = Path.Combine(Path.GetTempPath(), "HDKGUIDGeneratorTests", name, "build");
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void FormShowsTheUidAndGeneratesANewOne()
        {
            string build = NewBuildFolder("form");
            File.WriteAllText(Path.Combine(build, "ClientUID.xml"), "<ClientUID>0F1E2D3C-4B5A-6978-8796-A5B4C3D2E1F0</ClientUID>");
            UIDManager manager = new UIDManager();
            manager.BuildPath = build;

            using (GUIDGeneratorForm form = new GUIDGeneratorForm(manager))
            {
                form.Show();
                // Single requires exactly one text box on the form.
                TextBox uid = form.Controls.OfType<TextBox>().Single();
                Assert.Equal("0F1E2D3C-4B5A-6978-8796-A5B4C3D2E1F0", uid.Text);

                // PerformClick runs the click handler at once, so the file is rewritten before the
                // next line reads it.
                form.Controls.OfType<Button>().Single(b => b.Text == "Generate New UID").PerformClick();

                string saved = File.ReadAllText(Path.Combine(build, "ClientUID.xml"));
                Assert.NotEqual("0F1E2D3C-4B5A-6978-8796-A5B4C3D2E1F0", uid.Text);
                // The saved file holds only the element, with no XML declaration.
                Assert.Equal("<ClientUID>" + uid.Text + "</ClientUID>", saved);
                form.Close();
            }
        }

        [Fact]
        public void CloseButtonClosesTheMainWindow()
        {
            UIDManager manager = new UIDManager();
            manager.BuildPath = NewBuildFolder("close");

            GUIDGeneratorForm form = new GUIDGeneratorForm(manager);
            form.Show();
            form.Controls.OfType<Button>().Single(b => b.Text == "Close").PerformClick();
            // In WinForms, closing a form shown with Show disposes it.
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void MissingUnreadableOrUnwritableUidFile()
        {
            string build = NewBuildFolder("errors");
            UIDManager manager = new UIDManager();
            manager.BuildPath = build;
            Assert.Equal("", manager.ExistingUID);

            // An unclosed element is expected to read as null, not as an empty string.
            File.WriteAllText(manager.UIDPath, "<ClientUID>");
            Assert.Null(manager.ExistingUID);

            // This subfolder is never created, so writing the file there fails.
            manager.BuildPath = Path.Combine(build, "missing");
            Assert.False(manager.GenerateNewGuid());
            Assert.Throws<FormatException>(() => manager.ExistingUID = "not a guid");
        }
    }
}
