using System;
using System.Windows.Forms;
using Home.Core;

namespace Home.Editors.Reporting {

    /// <summary>
    /// Display an error message in a message box
    /// </summary>
	public static class Error
    {
        /// <param name="msg">
        /// The message to be displayed.
        /// </param>
        public static DialogResult Show( string msg )
        {
            // The shorter overloads only fill in defaults. All text goes through the
            // three-argument overload, so the version banner is added in one place.
            return Show( msg, "Error" );
        }

        /// <param name="msg">
        /// The message to be displayed.
        /// </param>
        /// <param name="caption">
        /// The caption of the message box.
        /// </param>
        public static DialogResult Show( string msg, string caption )
        {
            return Show( msg, caption, MessageBoxButtons.OK );
        }

        /// <param name="msg">
        /// The message to be displayed.
        /// </param>
        /// <param name="caption">
        /// The caption of the message box.
        /// </param>
        /// <param name="buttons">
        /// Which buttons (if any)
        /// </param>
        public static DialogResult Show( string msg, string caption, MessageBoxButtons buttons )
        {
            // Read on every call. The box shows "LANVALIO Version: " plus the version, a blank line,
            // then msg.
            string version = Config.Instance.LanvalioVersion;
            return MessageBox.Show( "LANVALIO Version: " + version + "\n\n" + msg, caption, buttons, MessageBoxIcon.Error );
        }

    }

    /// <summary>
    /// Display a warning message in a message box
    /// </summary>
    public static class Warning
    {
        /// <param name="msg">
        /// The message to be displayed.
        /// </param>
        public static DialogResult Show( string msg )
        {
            // Defaults mirror Error, with a "Warning" caption.
            return Show( msg, "Warning" );
        }

        /// <param name="msg">
        /// The message to be displayed.
        /// </param>
        /// <param name="caption">
        /// The caption of the message box.
        /// </param>
        public static DialogResult Show( string msg, string caption )
        {
            return Show( msg, caption, MessageBoxButtons.OK );
        }


        /// <param name="msg">
        /// The message to be displayed.
        /// </param>
        /// <param name="caption">
        /// The caption of the message box.
        /// </param>
        /// <param name="buttons">
        /// Which buttons (if any)
        /// </param>
        public static DialogResult Show( string msg, string caption, MessageBoxButtons buttons )
        {
            // Same banner layout as Error.Show, differing only in the warning icon.
            string version = Config.Instance.LanvalioVersion;
            return MessageBox.Show( "LANVALIO Version: " + version + "\n\n" + msg, caption, buttons, MessageBoxIcon.Warning );
        }
    }

    /// <summary>
    /// Display an information message in a message box
    /// </summary>
    public static class Message
    {
        /// <param name="msg">
        /// The message to be displayed.
        /// </param>
        public static DialogResult Show( string msg )
        {
            // Defaults mirror Error, with an "Information" caption.
            return Show( msg, "Information" );
        }

        /// <param name="msg">
        /// The message to be displayed.
        /// </param>
        /// <param name="caption">
        /// The caption of the message box.
        /// </param>
        public static DialogResult Show( string msg, string caption )
        {
            return Show( msg, caption, MessageBoxButtons.OK );
        }


        /// <param name="msg">
        /// The message to be displayed.
        /// </param>
        /// <param name="caption">
        /// The caption of the message box.
        /// </param>
        public static DialogResult Show( string msg, string caption, MessageBoxButtons buttons )
        {
            // Same banner layout as Error.Show, differing only in the information icon.
            string version = Config.Instance.LanvalioVersion;
            return MessageBox.Show( "LANVALIO Version: " + version + "\n\n" + msg, caption, buttons, MessageBoxIcon.Information );
        }

    }
}
