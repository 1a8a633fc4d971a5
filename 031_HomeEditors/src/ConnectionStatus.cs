/*
 * Mirrors the debug target's connection state in a tray icon, the status bar and, when present,
 * the Python service console. Initialize must run first: it shows the disconnected icon, fetches
 * the services, hooks the main form's Closed event and the target manager's connect events, and
 * creates the animation timer. The connecting event starts that timer, which cycles through the
 * connecting icons, and the connected and failed events stop it. Subclasses supply the tray
 * control and all icons.
 */
using System;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Home.TargetComms;
using Belravel.Atf;
using Belravel.Atf.Applications;
using System.Timers;
using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;
using static PS3TMAPI;
using PythonService = Pridaren.Editors.Services.PythonService;



namespace Home.Editors
{
	public abstract class ConnectionStatus : IPlugin
	{
		#region Public Members

		public bool Initialized
		{
			get { return m_initialised; }
		}

		public bool Initialize(PluginDictionary plugins)
		{
			// SystemTrayIcon and DisconnectedIcon come from the subclass, so they must already be
			// usable when Initialize runs.
			SystemTrayIcon.Icon = DisconnectedIcon;

			// Every handler calls m_statusService with no null check, so this service is required;
			// the Python service and main form are checked for null and are optional.
			m_statusService = plugins.GetPlugin<IStatusService>();
			m_pythonService = plugins.GetPlugin<PythonService>();
			IApplicationHostService appHostService = plugins.GetPlugin<IApplicationHostService>();
			if (appHostService != null)
			{
				m_mainForm = appHostService.MainForm;
			}

			if (m_mainForm != null)
			{
				m_mainForm.Closed += new EventHandler(MainForm_Closed);
			}


			// detect connection changes so the target can be displayed in the systray			
			PS3TargetManager.OnConnected     += new PS3TargetManager.ConnectHandler(PS3TargetManager_OnConnected);
			PS3TargetManager.OnConnecting    += new PS3TargetManager.ConnectHandler(PS3TargetManager_OnConnecting);
			PS3TargetManager.OnDisconnected  += new PS3TargetManager.ConnectHandler(PS3TargetManager_OnDisconnected);
			PS3TargetManager.OnConnectFailed += new PS3TargetManager.ConnectCompleteHandler(PS3TargetManager_OnConnectFailed);

			// The timer is created stopped; at 125 ms per tick the icon advances eight frames a
			// second once connecting begins.
			m_connectingTimer = new System.Timers.Timer(m_iconUpdateRate);
			m_connectingTimer.Elapsed += new ElapsedEventHandler(ConnectingTimer_Elapsed);

			// Initialized reports this flag, so it stays false until every subscription above is
			// in place.
			m_initialised = true;
			return m_initialised;
		}

		#endregion // Public Members

		#region Abstract Methods

		protected abstract Icon ConnectedIcon { get; }
		protected abstract Icon DisconnectedIcon { get; }
		protected abstract Icon[] ConnectingIcons { get; }

		protected abstract NotifyIcon SystemTrayIcon { get; }

		#endregion // Abstract Methods

		#region Private Members and Methods

		private void PS3TargetManager_OnConnected(PS3Target target)
		{
			// Stopping the animation first keeps the next tick from replacing the connected icon
			// set below.
			m_connectingTimer.Stop();

			string connectedMessage = string.Format("Connected to target '{0}'", target.Name);
			m_statusService.ShowStatus(connectedMessage);
			SystemTrayIcon.Icon = ConnectedIcon;
			SystemTrayIcon.Text = connectedMessage;

			if(m_pythonService != null)
				m_pythonService.PrintMessage(connectedMessage);
		}

		private void PS3TargetManager_OnConnecting(PS3Target target)
		{
			string connectingMessage = string.Format("Connecting to target '{0}'...", target.Name);
			m_statusService.ShowStatus(connectingMessage);

			if (m_mainForm != null)
			{
				m_mainForm.Refresh(); // to force updating the status bar
			}

			SystemTrayIcon.Text = connectingMessage;

			if (m_pythonService != null)
				m_pythonService.PrintMessage(connectingMessage);

			// m_iconIndex is not reset here, so each new attempt resumes the animation from the
			// frame where the last one stopped.
			m_connectingTimer.Start();
		}

		private void PS3TargetManager_OnConnectFailed(PS3Target target, SNRESULT result)
		{
			// The timer is stopped even when the message below is skipped, so a late failure still
			// halts the animation.
			m_connectingTimer.Stop();

			// This might be an asynchronous call from an attempted connect that finishes after a successful connect
			if (PS3TargetManager.IsConnectedToTarget == false)
			{
				// Get the problem as a string
				string failureText = string.Empty;
				// Only these two results get text; any other leaves failureText empty, giving
				// "Failed to connect to target 'X' " with a trailing space.
				if (result == SNRESULT.SN_E_COMMS_ERR)
				{
					failureText = "Communications with the target failed";
				}
				else if (result == SNRESULT.SN_E_TARGET_IN_USE)
				{
					failureText = "Target already in use";
				}
				string connectingMessage = string.Format("Failed to connect to target '{0}' {1}", target.Name, failureText);
				m_statusService.ShowStatus(connectingMessage);

				SystemTrayIcon.Icon = DisconnectedIcon;
				SystemTrayIcon.Text = "Disconnected";

				if(null != m_pythonService)
					m_pythonService.PrintError(connectingMessage);
			}
		}

		/// <summary>
		/// The status bar and console name the target, while the tray tooltip shows only
		/// "Disconnected".
		/// </summary>
		private void PS3TargetManager_OnDisconnected(PS3Target target)
		{
			string disconnectedMessage = string.Format("Disconnected from target '{0}'", target.Name);
			m_statusService.ShowStatus(disconnectedMessage);
			SystemTrayIcon.Icon = DisconnectedIcon;
			SystemTrayIcon.Text = "Disconnected";

			if (m_pythonService != null)
				m_pythonService.PrintMessage(disconnectedMessage);
		}

		/// <summary>
		/// Each tick shows the current frame and then advances; with four icons the index runs 0,
		/// 1, 2, 3, 0.
		/// </summary>
		private void ConnectingTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			SystemTrayIcon.Icon = ConnectingIcons[m_iconIndex];
			m_iconIndex++;
			if (m_iconIndex > ConnectingIcons.Length - 1)
			{
				m_iconIndex = 0;
			}
		}

		/// <summary>
		/// Subscribed only when Initialize found a main form; it clears the tray icon when that
		/// form closes.
		/// </summary>
		private void MainForm_Closed(object sender, EventArgs e)
		{
			if (SystemTrayIcon != null)
			{
				SystemTrayIcon.Icon = null;
			}
		}

		private bool m_initialised = false;

		private System.Timers.Timer m_connectingTimer;
		private int   m_iconIndex = 0;
		const int     m_iconUpdateRate = 125; // millisecs

		private PythonService m_pythonService;
		private IStatusService m_statusService;
		private Form m_mainForm;

		#endregion // Private Members and Methods
	}
}
