using System;

namespace Home.Object
{
    /// <summary>
    /// Class describing a warning message to display to the user if a parameter is modified to a value
    /// other than the default whilst an object is published.
    /// </summary>
    public class PropertyWarningMessage
    {
        #region Fields

        /// <summary>
        /// Both values are fixed at construction. The type exposes no setters.
        /// </summary>
        private string m_triggerValue;
        private string m_message;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor. Sets the variables that store the trigger value and message to the passed values.
        /// </summary>
        /// <param name="triggerValue">Trigger value.</param>
        /// <param name="message">Message to display.</param>
        public PropertyWarningMessage(string triggerValue, string message)
        {
            m_triggerValue = triggerValue;
            m_message = message;
        }

        #endregion

        #region Functions and Properties

        /// <summary>
        /// Read-only accessor for m_triggerValue.
        /// </summary>
        public string TriggerValue
        {
            get
            {
                return m_triggerValue;
            }
        }

        /// <summary>
        /// Read-only accessor for m_message.
        /// </summary>
        public string Message
        {
            get
            {
                return m_message;
            }
        }

        #endregion
    }
}
