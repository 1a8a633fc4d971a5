// LiveUnsupportedInConfigurationException.cs
//

using System;

namespace Belravel.Live.Client
{
	/// <summary>
	/// During initialization, a feature was requested that wasn't supported in the configured debug target. 
	/// </summary>
	public class LiveUnsupportedInConfigurationException : LiveException
	{
		/// <summary>
		/// Construct an LiveUnsupportedInConfigurationException
		/// </summary>
		public LiveUnsupportedInConfigurationException(string message)
			: base(message)
		{

		}

		/// <summary>
		/// Construct an LiveUnsupportedInConfigurationException
		/// </summary>
		public LiveUnsupportedInConfigurationException(string message, Exception inner)
			: base(message, inner)
		{

		}
	}
}
