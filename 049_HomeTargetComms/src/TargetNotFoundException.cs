using System;

namespace Home.TargetComms
{
	// Exception to throw when a target is not found
	public class TargetNotFoundException : Exception
	{
		/// <summary>
		/// Holds only the requested name; the name may be null if a caller passed null.
		/// </summary>
		public TargetNotFoundException(string target)
		{
			m_target = target;
		}

		public string Target
		{
			get { return m_target; }
		}

		public override string Message
		{
			// Thrown by both connect and disconnect paths, though the text always says connect.
			get { return string.Format("Failed to connect, target '{0}' not found", this.Target); }
		}

		private string m_target;
	}
}
