namespace Home.Editors
{    
    /// <summary>
    /// Structure containing options for running in the switch scripts options
    /// </summary>
    public class SwitchScriptsOptions
    {
        #region Data

        /// <summary>
        /// Enumeration of the script formats that can be switched to
        /// </summary>
        public enum ScriptFormat
        {
            /// <summary>
            /// Source is the default value, so a new options object matches the form's initially
            /// checked Source button.
            /// </summary>
            Source,
            Compiled
        }
        #endregion

        #region Fields

        private ScriptFormat m_scriptFormat;

        /// <summary>
        /// Get or set the script format to convert to source or compiled
        /// </summary>
        public ScriptFormat ScriptFormatToSwitchTo
        {
            get { return m_scriptFormat; }
            set { m_scriptFormat = value; }
        }

        #endregion

    }
}
