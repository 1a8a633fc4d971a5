/*
 * Base for client objects that receive host events by reference. OnDccExit is one-way, so the host
 * does not wait for it.
 */
using System;
using System.Runtime.Remoting.Messaging;

namespace DccComms
{
	public abstract class DccCommsEventSink : MarshalByRefObject
	{
		[OneWay]
		public abstract void OnDccExit(Object sender, EventArgs e);

		public abstract int OnUserEvent(Object sender, string eventName, string[] args);

		public DccCommsEventSink()
		{
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
