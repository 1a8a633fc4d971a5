using System;
using System.Collections.Generic;
using System.Linq;
using static PS3TMAPI;
using System.Threading;
using Program = System.Windows.Forms.Application;
using System.Timers;

namespace Home.TargetComms
{
	// This class allows access to the full API (for power users!)
	// Do NOT use this conjunction with Sony's Target Manager.
	public static class PS3TargetManager
	{
		public delegate void ConnectHandler(PS3Target target);
		public delegate void ConnectCompleteHandler(PS3Target target, PS3TMAPI.SNRESULT result);
		public delegate void ConnectExceptionHandler(PS3Target target, Exception exception);
	
		// Events for connect errors and disconnect
		public static event ConnectHandler OnConnecting = null;
		public static event ConnectHandler OnConnected = null;
		public static event ConnectCompleteHandler OnConnectFailed = null;
		public static event ConnectExceptionHandler OnConnectException = null;
		public static event ConnectHandler OnDisconnected = null;
		public static event EventHandler OnReinitialised = null;

		// Private members
		private static PS3Target m_connectedTarget;
		private static Dictionary<string, PS3Target> m_targetMap = new Dictionary<string, PS3Target>();
		private static bool m_isInitialised = false;
		private static bool m_connecting = false;
		private static SynchronizationContext m_synchronizationContext;
		private static System.Timers.Timer m_updateTimer = new System.Timers.Timer();

		// Explicit initialisation method (recommended way of using this class)
		public static void Initialise()
		{
			// If we've already initialised, don't bother recalling
			if(IsInitialised)
			{
				return;
			}

			// Init TMAPI
			SNRESULT result = PS3TMAPI.InitTargetComms();
			PS3TargetUtils.ThrowOnError(result);

			// If we are running in a Windows message loop, register for events
			if(SynchronizationContext.Current != null)
			{
				// Need this to marshall the calls back to the UI thread later
				m_synchronizationContext = SynchronizationContext.Current; 
				
				// Start the update timer so that the target manager is polled regularly
				m_updateTimer.Elapsed += new ElapsedEventHandler(UpdateTimer_Elapsed);
				// Timer callbacks arrive on a thread-pool thread; UpdateTimer_Elapsed marshals
				// them onto the captured UI context.
				m_updateTimer.Start();
				
				// Register for application exit event so we can kill the target manager timer
				Program.ApplicationExit += new EventHandler(Application_ApplicationExit);
			}

			m_isInitialised = true;
		}

		// Initialisation part two (builds target list, need this because 
		// it might be called more than once)
		public static void BuildTargetList()
		{
			// Get all targets
			EnumerateTargetsCallback callback = new EnumerateTargetsCallback(OnGotTarget);
			SNRESULT result = PS3TMAPI.EnumerateTargets(callback);
			PS3TargetUtils.ThrowOnError(result);
		}

		public static void ConnectToTarget(string targetName)
		{
			// PreConnect throws TargetNotFoundException for unknown names before any connect is
			// attempted.
			PS3Target target = PreConnect(targetName);
			SNRESULT result = target.Connect();

			if(!PS3TMAPI.SUCCEEDED(result))
			{
				throw new PS3TargetException(result);
			}
		}

		public static void ConnectToTargetAsync(string targetName, ConnectCompleteHandler userConnectCallback)
		{
			PS3Target target = PreConnect(targetName);
			target.ConnectAsync(userConnectCallback);
		}

		private static PS3Target PreConnect(string targetName)
		{
			// Check the target is in our map
			PS3Target target = GetTarget(targetName);
			if(target == null)
			{
				throw new TargetNotFoundException(targetName);
			}

			// Set before OnConnecting fires; it is cleared only in AsyncConnectComplete, so a
			// connect that throws leaves it set.
			m_connecting = true;
			
			// Call the OnConnecting callback to show that we're trying to connect
			if(OnConnecting != null)
			{
				OnConnecting(target);
			}

			return target;
		}

		internal static void AsyncConnectComplete(PS3Target target, SNRESULT result)
		{
			// Call the callback to tell the application it's worked or not
			if (PS3TMAPI.SUCCEEDED(result))
			{
				// This is the connected target, the only target we're ever actually connected to
				ConnectedTarget = target;

				if(OnConnected != null)
				{
					OnConnected(target);
				}
			}
			else if(OnConnectFailed!= null)
			{
				OnConnectFailed(target, result);
			}
			m_connecting = false;
		}

		internal static void AsyncConnectException(PS3Target target, Exception exception) 
		{
			if(OnConnectException != null) 
			{
				OnConnectException(target, exception);
			}
		}

		public static void Disconnect()
		{
			if(!IsConnectedToTarget)
			{
				return;
			}

			Disconnect(ConnectedTarget.Name);
		}

		public static void Disconnect(string targetName)
		{
			PS3Target target = GetTarget(targetName);

			if(target == null)
			{
				throw new TargetNotFoundException(targetName);
			}

			target.Disconnect();

			// If we're disconnecting from the one we're actually connected to
			// we need to fire an event
			if(IsConnectedToTarget && targetName == ConnectedTarget.Name)
			{
				ConnectedTarget = null;
				if(OnDisconnected != null)
				{
					OnDisconnected(target);
				}
			}
		}

		public static void Update()
		{
			// First detect whether the Target Manager has crashed...
			string version;
			// A failed version query is taken to mean the target manager service has gone away, so
			// comms are fully rebuilt.
			SNRESULT result = PS3TMAPI.GetTMVersion(out version);
			if(PS3TMAPI.FAILED(result))
			{
				// Unregister target events
				foreach(PS3Target target in Targets)
				{
					PS3TMAPI.CancelTargetEvents(target.hId);
				}
				
				// Close target comms
				PS3TMAPI.CloseTargetComms();

				// Reinitialise target comms
				PS3TMAPI.InitTargetComms();
				
				// Clear target map
				m_targetMap.Clear();

				// Rebuild target list
				BuildTargetList();

				// If we were actually connected to a target try to reconnect to it
				if(IsConnectedToTarget)
				{
					string targetName = ConnectedTarget.Name;
					
					// Check whether it's still in the list before attempting to reconnect
					if(m_targetMap.ContainsKey(targetName))
					{
						// Disconnect runs before the rebuilt map is used to reconnect, so
						// ConnectedTarget is null and the reconnect goes through the normal path.
						Disconnect();
						ConnectToTargetAsync(targetName, null);		
					}
					else
					{
						PS3Target lostTarget = ConnectedTarget;
						ConnectedTarget = null;
						if(OnDisconnected != null)
						{
							OnDisconnected(lostTarget);
						}
					}
				}

				// Fire the reinitialised event
				if(OnReinitialised != null)
				{
					OnReinitialised(null, EventArgs.Empty);
				}
			}

			// Then call kick to process any pending events as they won't be otherwise provided
			PS3TMAPI.Kick();
		}
		#region OnGotTarget Delegate

		private static int OnGotTarget(int id)
		{
			SNRESULT result = SNRESULT.SN_S_OK;
			TargetInfo get;
			// Every info flag is set so GetTargetInfo fills all the fields Create reads.
			PS3TMAPI.TargetInfoFlag Invalid = (PS3TMAPI.TargetInfoFlag)0xFF;
			get = new TargetInfo();         // Get information about target "id"

			get.Flags = Invalid;
			get.Target = id;
			result = PS3TMAPI.GetTargetInfo(ref get);
			if(result != SNRESULT.SN_S_OK)
			{
				PS3TargetUtils.ThrowOnError(result);
			}

			TCPIPConnectProperties connectProps;
			// The result of this call is not checked.
			result = PS3TMAPI.GetConnectionInfo(id, out connectProps);

			PS3Target target = PS3Target.Create(id, get, connectProps);
			// Keyed by name, so two targets with the same name leave only the last one in the map.
			m_targetMap[target.Name] = target;
			
			// Register for changes on our attachment status
			target.ConnectStatusChanged += new PS3Target.ConnectStatusDelegate(Target_ConnectStatusChanged);

			// Returning zero lets enumeration continue to the next target.
			return 0;
		}
		#endregion

		private static void Target_ConnectStatusChanged(PS3Target target, ConnectStatus status)
		{
			// We're not connected to a target, and we're not in the process of connecting
			// and there is a free target, connect to it - this is the connect on boot route
			if(!IsConnectedToTarget && !m_connecting && status == ConnectStatus.Connected)
			{
				ConnectToTarget(target.Name);
				return;
			}
			
			// We're connected to the target, we see the disconnect event
			if(IsConnectedToTarget && target.Name == ConnectedTarget.Name && status != ConnectStatus.Connected)
			{
				Disconnect(ConnectedTarget.Name);
				return;
			}
		}

		private static void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Send blocks the timer thread until Update finishes on the UI thread, so ticks cannot
			// overlap there.
			m_synchronizationContext.Send(r => Update(), null);
		}

		private static void Application_ApplicationExit(object sender, EventArgs e)
		{
			if(m_updateTimer != null)
			{
				m_updateTimer.Stop();
			}
		}

		// Public properties
		public static PS3Target ConnectedTarget
		{
			get { return m_connectedTarget; }
			private set { m_connectedTarget = value; }
		}
		public static bool IsConnectedToTarget
		{
			get { return (ConnectedTarget != null); }
		}
		public static Dictionary<string, PS3Target>.KeyCollection TargetNames
		{
			get { return m_targetMap.Keys; }
		}
		public static Dictionary<string, PS3Target>.ValueCollection Targets
		{
			get { return m_targetMap.Values; }
		}

		public static bool IsInitialised
		{
			get { return m_isInitialised; }
		}

		public static PS3Target GetTarget(string name)
		{
			if(!m_targetMap.ContainsKey(name))
			{
				return null;
			}

			return m_targetMap[name];
		}

		public static bool IsLanvalioApiApp
		{
			get
			{
				var assembly = System.Reflection.Assembly.GetEntryAssembly();

				if (assembly == null)
				{
					return false;
				}

				string appName = assembly.FullName;
				// Compares against the assembly full name, which begins with the simple name, and
				// is case-sensitive.
				return appName.StartsWith("LanvalioApi");
			}
		}

		/// <summary>
		/// Returns null when the API has no default or its id is not in the current target map.
		/// </summary>
		public static PS3Target GetDefaultTarget()
		{
			int id;
			SNRESULT result = PS3TMAPI.GetDefaultTarget(out id);
			if(PS3TMAPI.FAILED(result))
			{
				return null;
			}
			foreach(PS3Target t in Targets)
			{
				if(t.hId == id)
				{
					return t;
				}
			}
			return null;
		}
	}
}
