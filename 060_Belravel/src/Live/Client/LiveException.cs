/*
 * Turns integer status codes into typed exceptions. Check lets zero through, throws one of eleven
 * LiveException subclasses for each known negative code, and passes on any other nonzero code.
 * Each thrown exception takes its message from s_errorMsg. That field is thread-static, so it must
 * be set on the same thread that then calls Check. Every subclass only forwards its two
 * constructors to LiveException, so a single catch of LiveException handles all of them.
 */
using System;
using System.Diagnostics;

namespace Belravel.Live.Client
{
	/// <summary>
	/// Base of every exception that Check throws.
	/// </summary>
	public class LiveException : Exception
	{
		public LiveException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public LiveException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Each thread has its own copy, so a message set on one thread never reaches an exception
		/// thrown on another. On a thread that never set it, the value is null.
		/// </summary>
		[ThreadStatic]
		internal static string s_errorMsg;

		/// <summary>
		/// Turns a status code into an exception or a normal return. For example, -2147483645
		/// throws LiveInvalidArgumentException with this thread's s_errorMsg.
		/// </summary>
		internal static void Check(int result)
		{
			// Zero means success and skips the switch entirely.
			if (result != 0) {
				switch (result) {
				// The known codes are consecutive, running from int.MinValue + 1 (-2147483647) up
				// to int.MinValue + 11 (-2147483637).
				case -2147483647:
					throw new LiveUninitializedException(s_errorMsg);

				case -2147483646:
					throw new LiveAlreadyInitializedException(s_errorMsg);

				case -2147483645:
					throw new LiveInvalidArgumentException(s_errorMsg);

				case -2147483644:
					throw new LiveInvalidNodeNameException(s_errorMsg);

				case -2147483643:
					throw new LiveDuplicateNodeNameException(s_errorMsg);

				case -2147483642:
					throw new LiveNodeDeletedException(s_errorMsg);

				case -2147483641:
					throw new LiveInsufficientCapacityException(s_errorMsg);

				case -2147483640:
					throw new LiveCouldNotConnectException(s_errorMsg);

				case -2147483639:
					throw new LiveNotConnectedException(s_errorMsg);

				case -2147483638:
					throw new LiveOutOfMemoryException(s_errorMsg);

				case -2147483637:
					throw new LiveInternalErrorException(s_errorMsg);

				// Debug.Assert runs only in builds with DEBUG defined. Without it, an unknown
				// nonzero code returns normally, just as zero does.
				default:
					Debug.Assert(false);
					break;
				}
			}
		}
	}

	/// <summary>
	/// This subclass and the ten after it add no members. Each exists so callers can catch one
	/// code's failure by type.
	/// </summary>
	public class LiveUninitializedException : LiveException
	{
		public LiveUninitializedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public LiveUninitializedException(string message)
			: base(message)
		{
		}
	}

	public class LiveAlreadyInitializedException : LiveException
	{
		public LiveAlreadyInitializedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public LiveAlreadyInitializedException(string message)
			: base(message)
		{
		}
	}

	public class LiveInvalidArgumentException : LiveException
	{
		public LiveInvalidArgumentException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public LiveInvalidArgumentException(string message)
			: base(message)
		{
		}
	}

	public class LiveInvalidNodeNameException : LiveException
	{
		public LiveInvalidNodeNameException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public LiveInvalidNodeNameException(string message)
			: base(message)
		{
		}
	}

	public class LiveDuplicateNodeNameException : LiveException
	{
		public LiveDuplicateNodeNameException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public LiveDuplicateNodeNameException(string message)
			: base(message)
		{
		}
	}

	public class LiveNodeDeletedException : LiveException
	{
		public LiveNodeDeletedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public LiveNodeDeletedException(string message)
			: base(message)
		{
		}
	}

	public class LiveInsufficientCapacityException : LiveException
	{
		public LiveInsufficientCapacityException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public LiveInsufficientCapacityException(string message)
			: base(message)
		{
		}
	}

	public class LiveCouldNotConnectException : LiveException
	{
		public LiveCouldNotConnectException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public LiveCouldNotConnectException(string message)
			: base(message)
		{
		}
	}

	public class LiveNotConnectedException : LiveException
	{
		public LiveNotConnectedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public LiveNotConnectedException(string message)
			: base(message)
		{
		}
	}

	public class LiveOutOfMemoryException : LiveException
	{
		public LiveOutOfMemoryException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public LiveOutOfMemoryException(string message)
			: base(message)
		{
		}
	}

	/// <summary>
	/// Matches the highest known code, int.MinValue + 11, which is -2147483637.
	/// </summary>
	public class LiveInternalErrorException : LiveException
	{
		public LiveInternalErrorException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public LiveInternalErrorException(string message)
			: base(message)
		{
		}
	}
}
