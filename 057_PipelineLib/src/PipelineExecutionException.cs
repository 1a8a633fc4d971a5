using System;
using System.Runtime.Serialization;

namespace PipelineLib
{
    /// <summary>
    /// Thrown when a pipeline step cannot start, fails, is cancelled or names a pipeline that is
    /// not there. Serializable so it can cross the remoting boundary.
    /// </summary>
    [Serializable]
    public class PipelineExecutionException : Exception
    {
        public PipelineExecutionException(string message)
            : base(message)
        {
        }
        protected PipelineExecutionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
