/*
 * Maps integer result codes to exceptions: Check returns on success and otherwise throws the
 * subclass that matches a recognised failure code, using the calling thread's s_errorMsg as the
 * message. The five subclasses only forward their constructors, so callers can catch one specific
 * failure or the shared LiveTypedException base.
 */
namespace Belravel.Live.Client.Typed
{
    using System;
    using System.Diagnostics;

    public class LiveTypedException : LiveException
    {
        /// <summary>
        /// ThreadStatic gives each thread its own copy, so Check reads only what was stored on the
        /// calling thread, and on a thread that never set it the message is null.
        /// </summary>
        [ThreadStatic]
        internal static String s_errorMsg;

        private const Int32 LIVE_TYPED_SUCCESS = 0;
        /// <summary>
        /// unchecked is needed because these hex literals exceed Int32.MaxValue. The cast keeps the
        /// bit pattern and gives a negative Int32.
        /// </summary>
        private const Int32 LIVE_TYPED_UNINITIALIZED = unchecked((Int32)0x80010001);
        private const Int32 LIVE_TYPED_ALREADY_INITIALIZED = unchecked((Int32)0x80010002);
        private const Int32 LIVE_TYPED_INVALID_ARGUMENT = unchecked((Int32)0x80010003);
        private const Int32 LIVE_TYPED_ITEM_NOT_TYPED = unchecked((Int32)0x80010004);
        private const Int32 LIVE_TYPED_INTERNAL_ERROR = unchecked((Int32)0x80010005);

        public LiveTypedException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public LiveTypedException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// A nonzero code that matches none of the five constants only trips Debug.Assert. That
        /// call is compiled out of builds without DEBUG, so in those builds Check returns without
        /// throwing.
        /// </summary>
        internal static void Check(Int32 result)
        {
            if (result != LiveTypedException.LIVE_TYPED_SUCCESS)
            {
                switch (result)
                {
                    case LIVE_TYPED_UNINITIALIZED:
                        throw new LiveTypedUninitializedException(s_errorMsg);

                    case LIVE_TYPED_ALREADY_INITIALIZED:
                        throw new LiveTypedAlreadyInitializedException(s_errorMsg);

                    case LIVE_TYPED_INVALID_ARGUMENT:
                        throw new LiveTypedInvalidArgumentException(s_errorMsg);

                    case LIVE_TYPED_ITEM_NOT_TYPED:
                        throw new LiveTypedItemNotTypedException(s_errorMsg);

                    case LIVE_TYPED_INTERNAL_ERROR:
                        throw new LiveTypedInternalErrorException(s_errorMsg);

                    default:
                        Debug.Assert(false);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// These subclasses add no members, so the exception type alone tells a catch block which
    /// result code Check received.
    /// </summary>
    public class LiveTypedUninitializedException : LiveTypedException
    {
        public LiveTypedUninitializedException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public LiveTypedUninitializedException(String message)
            : base(message)
        {
        }
    }

    public class LiveTypedAlreadyInitializedException : LiveTypedException
    {
        public LiveTypedAlreadyInitializedException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public LiveTypedAlreadyInitializedException(String message)
            : base(message)
        {
        }
    }

    public class LiveTypedInvalidArgumentException : LiveTypedException
    {
        public LiveTypedInvalidArgumentException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public LiveTypedInvalidArgumentException(String message)
            : base(message)
        {
        }
    }

    public class LiveTypedItemNotTypedException : LiveTypedException
    {
        public LiveTypedItemNotTypedException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public LiveTypedItemNotTypedException(String message)
            : base(message)
        {
        }
    }

    public class LiveTypedInternalErrorException : LiveTypedException
    {
        public LiveTypedInternalErrorException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public LiveTypedInternalErrorException(String message)
            : base(message)
        {
        }
    }
}
