/*
 * Wraps one target handle for console I/O, program loading and connection tracking. Create fills
 * in the target's details, reads its initial status and subscribes to target events. Connecting,
 * whether synchronous or through the async worker, ends in OnAsyncConnectCompleted. That method
 * builds the stream table, hooks the output channel and notifies the manager before the caller's
 * callback runs. Commands go out on the input channel's stream, and TTY text from the output
 * channel is cleaned and raised through OnGotConsoleResponse. Because the stream table is filled
 * only after a successful connect, console calls before then find no stream to use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static PS3TMAPI;
using System.Timers;
using System.Text.RegularExpressions;

namespace Home.TargetComms
{
	public class PS3Target
	{
		public delegate void ConsoleReceiveDelegate(string msg, string channel);
		public event ConsoleReceiveDelegate OnGotConsoleResponse;
		public delegate void TTYStreamDataDelegate(PS3Target target, string streamName, string msg);

		public delegate void ConnectStatusDelegate(PS3Target target, ConnectStatus status);
		public event ConnectStatusDelegate ConnectStatusChanged;

		// Channels for communicating with the target
		private const string m_inputChannel = "USER 9";			// Commands are sent on channel 9
		/// <summary>
		/// Both names are keys into m_streamTable, so they must match stream names reported by
		/// ListTTYStreams.
		/// </summary>
		private const string m_outputChannel = "USER 6";		// Messages come back on channel 6

		public void LoadAndRunExecutable(string exePath)
		{
			uint processID;
			ulong entryPoint;
			SNRESULT result;

			// The load goes through the given exePath and the fixed number shown here.
			result = PS3TMAPI.ProcessLoad(m_hId, 999u, exePath, null, null, out processID, out entryPoint, default(LoadFlag));
			// The process ID and entry point are discarded; only a failing result surfaces, as a
			// PS3TargetException.
			PS3TargetUtils.ThrowOnError(result);
		}

		public void RunConsoleCommand(string cmd)
		{
			// The dictionary indexer throws KeyNotFoundException if the table has not been built
			// by a successful connect.
			uint streamID = m_streamTable[m_inputChannel];

			SNRESULT result;
			result = PS3TMAPI.SendTTY(m_hId, streamID, cmd + "\r\n");
			PS3TargetUtils.ThrowOnError(result);
		}

		/// <summary>
		/// Each argument is appended after a single space, so ("set", 1, "x") sends "set 1 x"; with
		/// no arguments only cmd is sent.
		/// </summary>
		public void RunConsoleCommand(string cmd, params Object[] args)
		{
			StringBuilder sb = new StringBuilder();

			sb.Append(cmd);

			foreach (var arg in args)
			{
				sb.AppendFormat(" {0}", arg);
			}

			string cmdstr = sb.ToString();
			RunConsoleCommand(cmdstr);
		}

		/// <summary>
		/// Runs the completion step on the calling thread with no user callback, then returns the
		/// result so the manager can throw on failure.
		/// </summary>
		internal PS3TMAPI.SNRESULT Connect()
		{
			PS3TMAPI.SNRESULT result = PS3TMAPI.Connect(m_hId, PS3TargetUtils.AppName);
			OnAsyncConnectCompleted(result, null);
			return result;
		}

		/// <summary>
		/// The worker runs the connect on a task and calls OnAsyncConnectCompleted back on the
		/// captured synchronization context.
		/// </summary>
		internal void ConnectAsync(PS3TargetManager.ConnectCompleteHandler userConnectCallback)
		{
			PS3AsyncConnectWorker worker = new PS3AsyncConnectWorker(this, userConnectCallback);
			worker.PerformAsyncConnect();
		}

		/// <summary>
		/// The stream list must be built before RegisterTTYHandler, which looks the channel up in
		/// it. The manager is told before the user callback, so ConnectedTarget is already set when
		/// that callback runs.
		/// </summary>
		internal void OnAsyncConnectCompleted(SNRESULT result, PS3TargetManager.ConnectCompleteHandler userConnectCallback)
		{
			// Connected
			if(PS3TMAPI.SUCCEEDED(result))
			{
				// Update the internal list of streams
				GenerateStreamList();

				RegisterTTYHandler(m_outputChannel);
			}

			// A comms error is treated as Unavailable without querying the target again.
			if(result == SNRESULT.SN_E_COMMS_ERR)
			{
				m_connectStatus = ConnectStatus.Unavailable;
			}
			else
			{
				m_connectStatus = GetConnectStatus();
			}
			
			PS3TargetManager.AsyncConnectComplete(this, result);

			// Also call the user callback delegate (if supplied)
			if(userConnectCallback != null)
			{
				userConnectCallback(this, result);
			}
		}

		/// <summary>
		/// The TTY handler is dropped even when not connected; the API disconnect is called only
		/// when the cached status says Connected.
		/// </summary>
		internal void Disconnect()
		{
			UnregisterTTYHandler(m_outputChannel);

			if(TargetConnectStatus != ConnectStatus.Connected)
			{
				return;
			}

			SNRESULT result = PS3TMAPI.Disconnect(m_hId);
			PS3TargetUtils.ThrowOnError(result);
		}

		/// <summary>
		/// Throws if the channel is not in the stream table, for example before the first
		/// successful connect.
		/// </summary>
		public void RegisterTTYHandler(string channel)
		{
			if(m_streamTable.ContainsKey(channel))
			{
				uint streamID = m_streamTable[channel];
				Object param = null;
				SNRESULT result = PS3TMAPI.RegisterTTYEventHandler(m_hId, streamID, new PS3TMAPI.TTYCallback(OnGotTTY), ref param);
				PS3TargetUtils.ThrowOnError(result);
			}
			else
			{
				string errorMessage = string.Format("The TTY channel '{0}' was not recognised", channel);
				throw new Exception(errorMessage);
			}
		}

		/// <summary>
		/// Returns quietly for unknown channels, so it can be called before any stream list exists.
		/// </summary>
		public void UnregisterTTYHandler(string channel)
		{
			if(!m_streamTable.ContainsKey(channel))
			{
				return;
			}

			uint streamID = m_streamTable[channel];
			PS3TMAPI.CancelTTYEvents(m_hId, streamID);
		}

		/// <summary>
		/// Rebuilds the table from scratch; if two streams share a name, the later index wins.
		/// </summary>
		private void GenerateStreamList()
		{
			TTYStream[] ttyStreams;
			SNRESULT result = PS3TMAPI.ListTTYStreams(m_hId, out ttyStreams);
			PS3TargetUtils.ThrowOnError(result);

			m_streamTable.Clear();
			foreach (TTYStream stream in ttyStreams)
			{
				m_streamTable[stream.Name] = stream.Index;
			}
		}

		/// <summary>
		/// A failed query yields Unavailable instead of throwing; on success the API value is cast
		/// by its number into this enum.
		/// </summary>
		private ConnectStatus GetConnectStatus()
		{
			PS3TMAPI.ConnectStatus connectStatus;
			string stateStr;

			SNRESULT result = PS3TMAPI.GetConnectStatus(m_hId, out connectStatus, out stateStr);

			if(PS3TMAPI.FAILED(result))
			{
				return ConnectStatus.Unavailable;
			}

			return (ConnectStatus)connectStatus;
		}

		/// <summary>
		/// Status is read before the event handler is registered; a failed registration throws
		/// PS3TargetException and no target is returned.
		/// </summary>
		internal static PS3Target Create(int id, TargetInfo ti, TCPIPConnectProperties connectProps)
		{
			PS3Target target = new PS3Target();

			target.m_hId = id;
			target.m_homeDir = ti.HomeDir;
			target.m_fileServeDir = ti.FSDir;
			target.m_info = ti.Info;
			target.m_name = ti.Name;
			target.m_type = ti.Type;
			target.m_IP = connectProps.IPAddress;
			target.m_port = connectProps.Port;
			target.m_connectStatus = target.GetConnectStatus();

			Object param = null;

			SNRESULT result = PS3TMAPI.RegisterTargetEventHandler(target.m_hId, new PS3TMAPI.TargetEventCallback(target.OnTargetEvent), ref param);
			PS3TargetUtils.ThrowOnError(result);

			return target;
		}

		/// <summary>
		/// Removes ANSI colour codes and trailing line breaks, so "\x1b[31mOK\r\n" becomes "OK".
		/// LastTTY is updated even with no subscriber. Single throws unless exactly one table entry
		/// has this stream ID.
		/// </summary>
		private void OnGotTTY(int id, uint streamId, SNRESULT res, string msg, Object data)
		{
			// Strip colour codes from the message
			msg = Regex.Replace(msg, "\\x1b\\[[0-9;]+m", string.Empty);

			// Trim the newline from the end
			msg = msg.TrimEnd('\r', '\n');

			// If the message is empty, return
			if(msg == string.Empty)
			{
				return;
			}

			m_lastMessage = msg;

			// If we haven't got a callback, return
			if(OnGotConsoleResponse == null)
			{
				return;
			}

			// Find the stream name that this message is coming from		
			string stream = m_streamTable.Single(kvp => kvp.Value == streamId).Key;

			// Pass the message back with the stream name
			OnGotConsoleResponse(msg, stream);
		}

		/// <summary>
		/// Stops at the first unit status change whose status is not Running, then re-reads the
		/// status and raises ConnectStatusChanged; the manager uses that event to auto-connect or
		/// disconnect.
		/// </summary>
		private void OnTargetEvent(int id, SNRESULT result, TargetEvent[] events, Object data)
		{
			bool somethingChanged = false;
			foreach(TargetEvent eventInfo in events)
			{
				TargetEvent eventData = eventInfo;

				UnitStatus unitStatus = eventData.EventData.UnitStatusChangeData.Status;

				if(eventData.Type == TargetEventType.UnitStatusChange && unitStatus != UnitStatus.Running)
				{
					somethingChanged = true;
					break;
				}
			}

			// Something changed that affects us
			if(somethingChanged)
			{
				m_connectStatus = GetConnectStatus();
				if(ConnectStatusChanged != null)
				{
					ConnectStatusChanged(this, m_connectStatus);
				}
			}
		}

		// Public properties
		public ConnectStatus TargetConnectStatus
		{
			// This is the cached value, refreshed only by Create, connect completion and
			// qualifying target events.
			get { return m_connectStatus; }
		}
		public string LastTTY
		{
			get { return m_lastMessage; }
		}
		/// <summary>
		/// The handle passed to every PS3TMAPI call made for this target.
		/// </summary>
		public int hId
		{
			get { return m_hId; }
		}
		public string Name
		{
			get { return m_name; }
		}
		public string HomeDirectory
		{
			get { return m_homeDir; }
		}
		public string FileServeDirectory
		{
			get { return m_fileServeDir; }
		}
		public string Info
		{
			get { return m_info; }
		}
		public string IP
		{
			get { return m_IP; }
		}
		public uint Port
		{
			get { return m_port; }
		}

		// Private members
		private int m_hId;
		private string m_name;
		private string m_homeDir;
		private string m_fileServeDir;
		private string m_info;
		private string m_IP;
		private uint m_port;
		private string m_type;

		private ConnectStatus m_connectStatus;
		private string m_lastMessage;

		/// <summary>
		/// Maps TTY stream names to stream indices; it is refilled on each successful connect.
		/// </summary>
		private Dictionary<string, uint> m_streamTable = new Dictionary<string, uint>();
	}
}
