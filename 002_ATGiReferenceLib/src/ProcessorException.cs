/*
 * Exception carrying the message of a failed pipeline step; Message returns that string, which is
 * empty only with the protected parameterless constructor.
 */
using System;

namespace ATGiReferenceLib
{
    public class ProcessorException : Exception
    {
        private string m_Message;

        protected ProcessorException() 
        {
            m_Message = string.Empty;
        }

        public ProcessorException(string msg) : this()
        {
            m_Message = msg;
        }

        public override string Message
        {
            get
            {
                return m_Message;
            }
        }
    }
}
