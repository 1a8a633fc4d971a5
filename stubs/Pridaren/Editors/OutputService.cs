// Stand-in for the outside Pridaren framework: OutputService, the output window of the editor host. Written from this project's callers.
using System;
using System.Windows.Forms;
using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;

namespace Pridaren.Editors.Host
{
    /// <summary>
    /// A read-only text window docked at the bottom of the main form that collects messages; it is the
    /// output writer that OutDevice and the editors' plug-ins write their lines to.
    /// </summary>
    public class OutputService : PluginBase, Belravel.Atf.IOutputWriter
    {
        private TextBox m_textBox = new TextBox();

        public OutputService()
        {
            m_textBox.Multiline = true;
            m_textBox.ReadOnly = true;
            m_textBox.ScrollBars = ScrollBars.Both;
            m_textBox.Dock = DockStyle.Bottom;
            m_textBox.Height = 120;
        }

        public Control Control
        {
            get { return m_textBox; }
        }

        public string Text
        {
            get { return m_textBox.Text; }
        }

        protected override bool Init(PluginDictionary plugins)
        {
            IApplicationHostService host = plugins.GetPlugin<IApplicationHostService>();
            MainForm mainForm = host == null ? null : host.MainForm as MainForm;
            if (mainForm != null)
            {
                mainForm.ClientPanel.Controls.Add(m_textBox);
            }
            return true;
        }

        /// <summary>
        /// Adds the text at the end; "\n" starts a new line. Text written from another thread, such as
        /// a packager's worker, is added on the window's own thread.
        /// </summary>
        public void Write(string text)
        {
            if (m_textBox.IsHandleCreated && m_textBox.InvokeRequired)
            {
                m_textBox.BeginInvoke(new Action<string>(Write), text);
                return;
            }
            m_textBox.AppendText((text ?? string.Empty).Replace("\r\n", "\n").Replace("\n", Environment.NewLine));
        }

        public void Clear()
        {
            m_textBox.Clear();
        }

        /// <summary>
        /// Writes the message, errors and warnings marked by their kind.
        /// </summary>
        public void Write(Belravel.Atf.OutputMessageType type, string message)
        {
            Write(type == Belravel.Atf.OutputMessageType.Info ? message : type + ": " + message);
        }
    }
}
