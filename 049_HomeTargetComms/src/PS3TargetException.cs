/*
 * Exception carrying a failing SNRESULT; its Message is just the code's enum name.
 */
using System;
using static PS3TMAPI;

namespace Home.TargetComms
{
	public class PS3TargetException : Exception
	{
		public PS3TargetException(SNRESULT errorCode)
		{
			m_errorCode = errorCode;
		}

		public SNRESULT ErrorCode
		{
			get { return m_errorCode; }
		}

		public override string Message
		{
     		 get { return this.ErrorCode.ToString(); }
		}

		private SNRESULT m_errorCode;
	}
}
