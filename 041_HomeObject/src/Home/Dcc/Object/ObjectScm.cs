/*
 * Puts an object's files under source control for add, edit or delete, and returns their local
 * paths. Each public Open method passes a verb to OpenFor. OpenFor first points the p4 client at a
 * personal server when that profile is active. It then collects the object's files and hands them
 * to the configured source control provider. Errors from the provider are shown in a message box.
 * The paths are returned whether or not the operation succeeded, and the list is empty if the
 * object has no files.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Home.Core;
using Home.Object;
using Home.SCM;

namespace Home.Dcc.Object
{
    public class ObjectScm
    {
        public static List<string> OpenForAdd(Uuid uuid)
        {
            return OpenFor(uuid, "add");
        }

        public static List<string> OpenForEdit(Uuid uuid)
        {
            return OpenFor(uuid, "edit");
        }

        public static List<string> OpenForDelete(Uuid uuid)
        {
            return OpenFor(uuid, "delete");
        }

        /// <summary>
        /// The personal server's P4PORT: the PersonalServerP4Port setting of SourceControlOptions
        /// in config/HomeToolsConfig.xml, else this machine
        /// </summary>
        public static string PersonalServerP4Port
        {
            get
            {
                // The file is looked for and loaded again on every read of this property.
                string path = System.IO.Path.Combine(PathUtils.GetToolsRoot(), "config/HomeToolsConfig.xml");
                if (System.IO.File.Exists(path))
                {
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    // A null XmlResolver keeps Load from fetching external DTDs or entities.
                    doc.XmlResolver = null;
                    doc.Load(path);
                    // The XPath selects the attribute node itself, so Value is its text. A missing
                    // file, element or attribute all fall back to the default below.
                    System.Xml.XmlNode port = doc.SelectSingleNode("/HomeToolsConfig/SourceControlOptions/@PersonalServerP4Port");
                    if (port != null)
                    {
                        return port.Value;
                    }
                }
                return "localhost:1666";
            }
        }

        private static List<string> OpenFor(Uuid uuid, string what)
        {
            try
            {
                Config config = Config.Instance;
                // Under the personal-server profile, the p4 client is pointed at the personal
                // server first. If that fails, a message box is shown and the operation carries on.
                if (config.Profile == Config.ProfileType.PERSONAL_SERVER)
                {
                    // Process.Start returns without waiting for the p4 process to finish.
                    System.Diagnostics.Process.Start("p4", "set P4PORT=" + PersonalServerP4Port);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            // Paths are gathered before the provider is looked up, so they are returned even when
            // no provider exists and nothing is done.
            List<string> paths = GetExistingObjectPaths(uuid);

            SourceControlResult res = null;
            ISourceControlProvider prov = SourceControlManager.GetProvider();

            if (prov != null)
            {
                // Any verb other than add, edit or delete leaves res null, so nothing is shown.
                switch (what)
                {
                    case "add":
                        res = prov.Add(paths.ToArray());
                        break;
                    case "edit":
                        res = prov.CheckOut(paths.ToArray());
                        break;
                    case "delete":
                        res = prov.Delete(paths.ToArray());
                        break;
                }
            }

            if (res != null)
            {
                string errors = string.Empty;
                // Each line gets a prefix and a trailing newline. For example, errors "a" and "b"
                // give "Error:   a\nError:   b\n".
                foreach (string error in res.Errors)
                {
                    errors += "Error:   " + error + "\n";
                }

                string warnings = string.Empty;
                foreach (string warning in res.Warnings)
                {
                    warnings += "Warning: " + warning + "\n";
                }

                string info = string.Empty;
                foreach (string i in res.Information)
                {
                    info += "Info   : " + i + "\n";
                }

                string msg = errors + warnings + info;

                // Only errors open a message box. A result that holds only warnings or information
                // shows nothing.
                if (errors != string.Empty)
                {
                    MessageBox.Show(errors, "Perforce Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return paths;
        }

        /// <summary>
        /// LocalPath decodes percent-escapes, so a space in a file name comes back as a space.
        /// </summary>
        public static List<string> GetExistingObjectPaths(Uuid uuid)
        {
            // get the files of the object excluding 'validations.xml'
            IObjectDef od = ObjectManager.Instance.GetObject(uuid);
            Uri[] files = ObjectManager.GetObjectFilelist(od);
            List<string> paths = new List<string>();
            foreach (Uri u in files)
            {
                // The test is case-insensitive and checks only the end of the path. Any file whose
                // name ends in validations.xml, such as myvalidations.xml, is also left out.
                string path = u.LocalPath;
                if (path.ToLower().EndsWith("validations.xml") == false)
                {
                    paths.Add(path);
                }
            }
            return paths;
        }
    }
}
