/*
 * Client-side helper that connects to the host named by a DCC id. It adds event sinks, makes calls
 * that fail quietly, parents a form to the host window, and tells the application from the id.
 */
using System;
using System.Runtime.Remoting;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace DccComms
{
	public enum DccApp
	{
		Maya,
		Max,
		Unknown
	}

	public class DccCommsWrapper
	{
		public DccCommsWrapper(string dccId)
		{
			m_dccComms = DccComms.Get(dccId);
			m_dccId = dccId;
		}

		[DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
		private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

		[DllImport("user32.dll", EntryPoint = "SetForegroundWindow", SetLastError = true)]
		private static extern bool SetForegroundWindow(IntPtr hWnd);

		public void AddEventSink(DccCommsEventSink sink)
		{
			if (m_dccComms != null)
			{
				try
				{
					m_dccComms.AddEventSink(sink);
				}
				catch (RemotingException)
				{
					MessageBox.Show("Could not connect to DCC application", "Error",
						MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		public object TryCall(string func, params object[] args)
		{
			// Null is also returned when there is no connection or the remote call fails, so
			// callers cannot tell these cases from a null result.
			if (m_dccComms == null)
				return null;
			try
			{
				return m_dccComms.Call(func, args);
			}
			catch (RemotingException)
			{
			}
			return null;
		}

		public void StayAboveDccApp(Form form)
		{
			try
			{
				// The host must answer HomeGetHostWindow with a boxed int. Any error, including a
				// missing connection, is swallowed and the form is left unchanged.
				int dccAppHandle = (int)m_dccComms.Call(@"HomeGetHostWindow");
				IntPtr hostWindowHandle = (IntPtr)dccAppHandle;
				SetWindowLong(form.Handle, (-8), hostWindowHandle.ToInt32());
			}
			catch
			{
			}
		}

		public DccApp GetDccApp()
		{
			if (m_dccComms == null||m_dccId == null)
				return DccApp.Unknown;

			// Checked by prefix, so for example Maya2 gives Maya and MaxTools gives Max.
			if (m_dccId.StartsWith("Max"))
				return DccApp.Max;
			if (m_dccId.StartsWith("Maya"))
				return DccApp.Maya;
			return DccApp.Unknown;
		}

		private DccComms m_dccComms;
		private string m_dccId;
	}
}
