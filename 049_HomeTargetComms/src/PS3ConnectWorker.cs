using System;
using System.Linq;
using static PS3TMAPI;
using System.Windows.Forms;
using System.Threading.Tasks;

namespace Home.TargetComms
{
	/// <summary>
	/// Simple container class to support parameter passing with asynchronous connect operation
	/// </summary>
	internal class PS3ConnectWorkerData
	{
		/// <summary>
		/// Target and callback are fixed for the life of the connect; only Result is written later,
		/// by the background task.
		/// </summary>
		public PS3ConnectWorkerData(PS3Target target, PS3TargetManager.ConnectCompleteHandler userConnectCallback)
		{
			m_target = target;
			m_userConnectCallback = userConnectCallback;
		}

		public PS3Target Target
		{
			get { return m_target; }
		}
		public PS3TargetManager.ConnectCompleteHandler UserConnectCallback
		{
			get { return m_userConnectCallback; }
		}

		// This object is updated by the asynchronous connect to hold the success/failure result from the connect
		public SNRESULT Result
		{
			get { return m_result; }
			set { m_result = value; }
		}

		// Private members
		private readonly PS3Target m_target;
		private readonly PS3TargetManager.ConnectCompleteHandler m_userConnectCallback;
		private SNRESULT m_result;
	}

	/// <summary>
	/// Class to handle asynchronous connect operations
	/// </summary>
	internal class PS3AsyncConnectWorker
	{
		/// <summary>
		/// Constructor for the connect worker, takes the target and a delegate as its parameters:
		/// </summary>
		/// <param name="target">The target to connect to</param>
		/// <param name="userConnectCallback">A connect completion callback provided by the user</param>
		public PS3AsyncConnectWorker(PS3Target target, PS3TargetManager.ConnectCompleteHandler userConnectCallback)
		{
			// Create the connect data object
			m_connectData = new PS3ConnectWorkerData(target, userConnectCallback);
		}

		/// <summary>
		/// Async connect initiation method
		/// </summary>
		public void PerformAsyncConnect()
		{
			// Create an asynchronous task, passing the connect data object
			Task<PS3ConnectWorkerData> connectTask = new Task<PS3ConnectWorkerData>(connectData => Connect((PS3ConnectWorkerData)connectData), m_connectData);

			// Start the connection off
			connectTask.Start();

			// Continue with the result of the connect when done - we schedule the completion to occur
			// when the control is back in the form message loop, this is why the CallbackMethod can 
			// access user interface features etc.
			connectTask.ContinueWith(task =>
			{
				if (task.IsFaulted)
					PS3TargetManager.AsyncConnectException(((PS3ConnectWorkerData)task.AsyncState).Target, task.Exception.InnerException ?? task.Exception);
				else
					CallbackMethod(task.Result);
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}

		/// <summary>
		/// Asynchronously called method that performs the connect operation on the PS3
		/// </summary>
		/// <param name="connectData">The connect data object</param>
		/// <returns>The connect data object (containing the success/failure of the connection)</returns>
		private static PS3ConnectWorkerData Connect(PS3ConnectWorkerData connectData)
		{
			// Initialise target comms
			PS3TMAPI.InitTargetComms();

			// Actually do the connect
			connectData.Result = PS3TMAPI.Connect(connectData.Target.hId, PS3TargetUtils.AppName);

			// And pass back the data (with result status included)
			return connectData;
		}

		/// <summary>
		/// Method that is used as the callback after the asynchronous connect has completed (called 
		/// when the control is back in the forms message loop).
		/// </summary>
		/// <param name="connectData">The asynchronous connect data/result object</param>
		private static void CallbackMethod(PS3ConnectWorkerData connectData)
		{
			// Runs on the UI thread, so an exception here would otherwise escape into the message
			// loop; it is routed to OnConnectException instead.
			try
			{
				// Call our internal handler to complete the target update
				connectData.Target.OnAsyncConnectCompleted(connectData.Result, connectData.UserConnectCallback);
			}
			catch (Exception e)
			{
				// Fire the exception callback event
				PS3TargetManager.AsyncConnectException(connectData.Target, e);
			}
		}

		/// <summary>
		/// One data object per worker, so each PerformAsyncConnect call reuses the same Result
		/// slot.
		/// </summary>
		private PS3ConnectWorkerData m_connectData;
	}
}
