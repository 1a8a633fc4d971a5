/*
 * Creates a UIDManager, points it at the project root's build folder, and runs GUIDGeneratorForm
 * on it, but only when Home.Core.Config.Instance exists.
 */
using System;
using System.IO;

using Home.Core;

namespace HDKGUIDGenerator
{
	internal static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
            UIDManager uidManager = new UIDManager();

            // Without a config instance, Main returns without showing any window.
            if (Home.Core.Config.Instance != null)
            {
                string projectRoot = PathUtils.GetProjectRoot();
                string buildPath = Path.Combine(projectRoot, "build");
                // The setter appends "ClientUID.xml", so the UID file becomes build/ClientUID.xml
                // under the project root.
                uidManager.BuildPath = buildPath;

                System.Windows.Forms.Application.EnableVisualStyles();
                System.Windows.Forms.Application.SetCompatibleTextRenderingDefault( false );
                System.Windows.Forms.Application.Run(new GUIDGeneratorForm(uidManager));
            }
        }
	}
}
