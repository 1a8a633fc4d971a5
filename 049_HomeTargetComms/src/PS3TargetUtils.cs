/*
 * Shared helpers: the application name passed to each PS3TMAPI.Connect call, and ThrowOnError,
 * which turns any failing SNRESULT into a PS3TargetException and lets success codes pass.
 */
using static PS3TMAPI;

namespace Home.TargetComms
{
	// Some helper methods and properties
	internal static class PS3TargetUtils
	{
		#region Private members
		private static readonly string m_App = "Home.TargetComms";
		#endregion

		#region Properties
		internal static string AppName
		{
			get { return m_App; }
		}
		#endregion

		#region Methods
		internal static void ThrowOnError(SNRESULT result)
		{
			if(PS3TMAPI.FAILED(result))
			{
				throw new PS3TargetException(result);
			}
		}
		#endregion
	}
}
