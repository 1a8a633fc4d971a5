/*
 * Application exception for this library. The Serializable attribute and the serialization
 * constructor let it be passed by value across a remoting channel.
 */
using System;
using System.Runtime.Serialization;

namespace DccComms
{
	[Serializable]
	public class DccCommsException : ApplicationException
	{
		public DccCommsException() : base()
		{
		}

		public DccCommsException(string message) : base(message)
		{
		}

		protected DccCommsException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public DccCommsException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
