using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace DccLink.Tests
{
    /// <summary>
    /// Runs bin/DccHost.exe on a scene file made from the given XML, under an id of its own.
    /// </summary>
    public sealed class DccHostRun : IDisposable
    {
        public readonly string Id = "Test" + Guid.NewGuid().ToString("N").Substring(0, 8);
        public readonly string ScenePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
        readonly Process m_process = new Process();

        public DccHostRun(string sceneXml)
        {
            File.WriteAllText(ScenePath, sceneXml);
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "bin", "DccHost.exe")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            m_process.StartInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "bin", "DccHost.exe") + "\" \"" + ScenePath + "\" " + Id);
            m_process.StartInfo.UseShellExecute = false;
            m_process.StartInfo.RedirectStandardInput = true;
            m_process.StartInfo.RedirectStandardOutput = true;
            m_process.Start();
            m_process.StandardOutput.ReadLine(); // "DCC stand-in serving ..." once the service is up
        }

        public string Scene()
        {
            return File.ReadAllText(ScenePath);
        }

        /// <summary>
        /// Polls the scene file until it holds the text (for commands run when the DCC is idle).
        /// </summary>
        public bool SceneHas(string text)
        {
            for (int i = 0; i < 50 && !Scene().Contains(text); i++)
                Thread.Sleep(100);
            return Scene().Contains(text);
        }

        public void Dispose()
        {
            m_process.StandardInput.WriteLine("quit");
            if (!m_process.WaitForExit(5000))
                m_process.Kill();
            File.Delete(ScenePath);
        }
    }
}
