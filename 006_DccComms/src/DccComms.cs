/*
 * Connects processes over a .NET Remoting IPC channel. A host process publishes one DccComms
 * singleton through RegisterWellKnownService and supplies the real work through SetImpl. Client
 * processes get a proxy through Get, and their Call and CallAsync requests run on the host object,
 * which forwards them to that implementation. Clients register event sinks, and the host calls
 * back into them, dropping any sink whose remote call fails.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;
using System.Runtime.Serialization.Formatters;
using System.Collections;
using System.Runtime.Remoting.Channels.Ipc;
using System.Diagnostics;

namespace DccComms
{
	public class DccComms : MarshalByRefObject
	{
		/// <summary>
		/// Static and process-wide, so SetImpl has to run in the host before the first remote Call
		/// or CallAsync arrives.
		/// </summary>
		protected static IDccComms m_impl;
		private List<DccCommsEventSink> m_sinks = new List<DccCommsEventSink>();
		/// <summary>
		/// Set by the constructor when the remoting runtime creates the host singleton, and by Get,
		/// where it holds the client-side proxy.
		/// </summary>
		protected static DccComms _instance;

		protected DccComms()
		{
			_instance = this;
		}

		public static DccComms Get(string uniqueId)
		{
			try
			{
				BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
				serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
				BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();

				IDictionary props = new Hashtable();
				string hostHandle = Process.GetCurrentProcess().Handle.ToString();
				// The process handle is appended so each client process registers its own port
				// name, even when several clients share one id.
				props["portName"] = "HomeDccClient" + uniqueId + hostHandle;

				// Register the client channels
				IpcChannel ipcChannel = new IpcChannel(props, clientProvider, serverProvider);
				ChannelServices.RegisterChannel(ipcChannel, false);
			}
			catch (RemotingException)
			{
				// Nothing to do here. Clients CAN register twice
			}
			catch (System.Reflection.TargetInvocationException)
			{
				// Under Mono a second registration of the same port fails this way instead
			}

			// Connect
			DccComms dccComms = (DccComms)Activator.GetObject(typeof(DccComms), "ipc://HomeDcc" + uniqueId + "/Comms");
			_instance = dccComms;
			return dccComms;
		}

		public static void RegisterWellKnownService(string uniqueId)
		{
			BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
			serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
			BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();

			IDictionary props = new Hashtable();
			props["portName"] = "HomeDcc" + uniqueId;

			// Register the client channels
			IpcChannel ipcChannel = new IpcChannel(props, clientProvider, serverProvider);
			ChannelServices.RegisterChannel(ipcChannel, false);

			// register this as well known service
			RemotingConfiguration.RegisterWellKnownServiceType(typeof(DccComms), "Comms", WellKnownObjectMode.Singleton);
		}

		public override Object InitializeLifetimeService()
		{
			// A null lease means the object never expires, so proxies to it stay valid however
			// long clients stay idle.
			return null;
		}

		public static void SetImpl(IDccComms impl)
		{
			m_impl = impl;
		}

		public void AddEventSink(DccCommsEventSink sink)
		{
			lock (m_sinks)
			{
				m_sinks.Add(sink);
			}
		}

		public void RemoveEventSink(DccCommsEventSink sink)
		{
			lock (m_sinks)
			{
				m_sinks.Remove(sink);
			}
		}

		public object Call(string func)
		{
			return m_impl.Call(func, new object[] {});
		}

		public object Call(string func, params object[] args)
		{
			return m_impl.Call(func, args);
		}

		public void CallAsync(string func)
		{
			m_impl.CallAsync(func, new object[] { });
		}

		public void CallAsync(string func, params object[] args)
		{
			m_impl.CallAsync(func, args);
		}

		public void RaiseDccExit()
		{
			// get a temporary copy of the sinks
			DccCommsEventSink[] sinks;

			lock (m_sinks)
			{
				sinks = m_sinks.ToArray();
			}

			int index = 0;

			// raise the event
			foreach (DccCommsEventSink sink in sinks)
			{
				try
				{
					sink.OnDccExit(this, EventArgs.Empty);
				}
				catch (RemotingException)
				{
					lock (m_sinks)
					{
						// The sink's position in the copy is used to remove it from the live list.
						// Stepping index back keeps later positions in line: with A, B, C and B
						// failing at index 1, C is then looked up at index 1.
						m_sinks.RemoveAt(index);
						--index;
					}
				}
				++index;
			}
		}

		public int RaiseUserEvent(string eventName, params string[] args)
		{
			// get a temporary copy of the sinks
			DccCommsEventSink[] sinks;

			lock (m_sinks)
			{
				sinks = m_sinks.ToArray();
			}

			int result = 0;
			int index = 0;

			// raise the event
			foreach (DccCommsEventSink sink in sinks)
			{
				try
				{
					// Each sink's return value is OR-ed into the result, so sinks returning 1 and
					// 4 give 5. With no sinks the result is 0.
					result |= sink.OnUserEvent(this, eventName, args);
				}
				catch (RemotingException)
				{
					lock (m_sinks)
					{
						m_sinks.RemoveAt(index);
						--index;
					}
				}
				++index;
			}

			return result;
		}

		public static DccComms Instance
		{
			get
			{
				return _instance;
			}
		}
	}

	public interface IDccComms
	{
		object		Call(string func, object[] args);
		void		CallAsync(string func, object[] args);
	}
}
