/*
 * Gives the base connection status display this editor's tray icons: a connected icon, a
 * disconnected icon and four frames for the connecting state. All of them, and the NotifyIcon, are
 * static, so every instance shares one tray icon. The constructor makes that tray icon visible.
 */
using System.Windows.Forms;

using Belravel.Atf;
using Belravel.Atf.Controls;
using Belravel.Atf.VectorMath;

using Home.Profile;
using Home.Plugin;
using Home.Graphics;
using Pridaren.Editors.Plugins;
using Home.Editors;

namespace SceneEditor
{
    public class SceneEditorConnectionStatus : ConnectionStatus
    {
        public SceneEditorConnectionStatus()
            : base()
        {
            // The tray icon is static and shared, so creating any instance shows the same icon.
            m_systemTrayIcon.Visible = true;
        }

        static System.Drawing.Icon m_connectedIcon = SceneEditor.Properties.Resources.SE48x48_Connected;
        static System.Drawing.Icon m_disconnectedIcon = SceneEditor.Properties.Resources.SE48x48_Disconnected;
        /// <summary>
        /// Frames shown in order while a connection is being made.
        /// </summary>
        static System.Drawing.Icon[] m_connectingIcons = { SceneEditor.Properties.Resources.SE48x48_Connecting1, SceneEditor.Properties.Resources.SE48x48_Connecting2, SceneEditor.Properties.Resources.SE48x48_Connecting3, SceneEditor.Properties.Resources.SE48x48_Connecting4 };
        static NotifyIcon m_systemTrayIcon = new NotifyIcon();


        protected override System.Drawing.Icon ConnectedIcon
        {
            get { return m_connectedIcon; }
        }

        protected override System.Drawing.Icon DisconnectedIcon
        {
            get { return m_disconnectedIcon; }
        }

        protected override System.Drawing.Icon[] ConnectingIcons
        {
            get { return m_connectingIcons; }
        }

        protected override NotifyIcon SystemTrayIcon
        {
            get { return m_systemTrayIcon; }
        }
    }
}
