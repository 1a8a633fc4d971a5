using System;

namespace Belravel.Live.Client
{
    /// <summary> All LiveEdit exceptions derive from <see cref="LiveException"/>.</summary>
    /// <remarks>
    /// When an error occurs in LiveEdit, an instance of <see cref="LiveException"/>
    /// is either created or passed through until it reaches user code.
    /// This is the base class for all LiveEdit-related exceptions.
    /// </remarks>
    public class LiveException : Exception
    {
        /// <summary> Error message, kept per thread. </summary>
        [ThreadStatic]
        public static string s_errorMsg;

        /// <summary> CTOR. </summary>
        public LiveException(string message)
            : base(message)
        {
        }
        /// <summary> CTOR. </summary>
        public LiveException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>An operation was attempted on an object before object is initialized.</summary>
    /// <remarks>
    /// Thrown when attempting to call a method or access a public
    /// member before calling <see cref="ILiveConnection.Connect(string, int)"/>.
    /// </remarks>
    public class LiveUninitializedException : LiveException
    {
        /// <summary> CTOR. </summary>
        public LiveUninitializedException(string message)
            : base(message)
        {
        }

        /// <summary> CTOR. </summary>
        public LiveUninitializedException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>Thrown when connecting to an already connected <see cref="ILiveConnection"/> instance.</summary>
    public class LiveAlreadyInitializedException : LiveException
    {
        /// <summary> CTOR. </summary>
        public LiveAlreadyInitializedException(string message)
            : base(message)
        {
        }
        /// <summary> CTOR. </summary>
        public LiveAlreadyInitializedException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>An parameter passed into a function is not valid.</summary>
    public class LiveInvalidArgumentException : LiveException
    {
        /// <summary> CTOR. </summary>
        public LiveInvalidArgumentException(string message)
            : base(message)
        {
        }
        /// <summary> CTOR. </summary>
        public LiveInvalidArgumentException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>A node name is not valid.</summary>
    public class LiveInvalidNodeNameException : LiveException
    {
        /// <summary> CTOR. </summary>
        public LiveInvalidNodeNameException(string message)
            : base(message)
        {
        }
        /// <summary> CTOR. </summary>
        public LiveInvalidNodeNameException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>An attempt was made to create a node on the host with a name of an already-
    /// existing node.</summary>
    public class LiveDuplicateNodeNameException : LiveException
    {
        /// <summary> CTOR. </summary>
        public LiveDuplicateNodeNameException(string message)
            : base(message)
        {
        }
        /// <summary> CTOR. </summary>
        public LiveDuplicateNodeNameException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>An attempt was made to use a node that was already deleted by the host.</summary>
    public class LiveNodeDeletedException : LiveException
    {
        /// <summary> CTOR. </summary>
        public LiveNodeDeletedException(string message)
            : base(message)
        {
        }
        /// <summary> CTOR. </summary>
        public LiveNodeDeletedException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>There was not enough available server or client capacity to serve a
    /// request.</summary>
    public class LiveInsufficientCapacityException : LiveException
    {
        /// <summary> CTOR. </summary>
        public LiveInsufficientCapacityException(string message)
            : base(message)
        {
        }
        /// <summary> CTOR. </summary>
        public LiveInsufficientCapacityException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>An error occurred when trying to connect a socket to host.</summary>
    /// <remarks>
    /// LiveEdit could not connect to the desired hostname/port combination. Most likely,
    /// the hostname is not reachable or you are using the wrong port.
    /// </remarks>
    public class LiveCouldNotConnectException : LiveException
    {
        /// <summary> CTOR. </summary>
        public LiveCouldNotConnectException(string message)
            : base(message)
        {
        }
        /// <summary> CTOR. </summary>
        public LiveCouldNotConnectException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>
    /// LiveEdit is not connected to its peer.
    /// </summary>
    public class LiveNotConnectedException : LiveException
    {
        /// <summary> CTOR. </summary>
        public LiveNotConnectedException(string message)
            : base(message)
        {
        }
        /// <summary> CTOR. </summary>
        public LiveNotConnectedException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Host was not able to allocate enough memory to serve a request.
    /// </summary>
    public class LiveOutOfMemoryException : LiveException
    {
        /// <summary> CTOR. </summary>
        public LiveOutOfMemoryException(string message)
            : base(message)
        {
        }
        /// <summary> CTOR. </summary>
        public LiveOutOfMemoryException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Something went wrong inside the LiveEdit host or client library.
    /// </summary>
    /// <remarks>
    /// You probably forgot to call <see cref="Belravel.Live.Client.ILiveConnection.Update()"/> to make the host
    /// process its messages.
    /// <para>
    /// This exception can also be thrown if you make an incorrect call
    /// to an internal static member of LiveEdit.
    /// </para>
    /// </remarks>
    public class LiveInternalErrorException : LiveException
    {
        /// <summary> CTOR. </summary>
        public LiveInternalErrorException(string message)
            : base(message)
        {
        }
        /// <summary> CTOR. </summary>
        public LiveInternalErrorException(string message, Exception inner)
            : base(message, inner)
        {
        }
    };
}
