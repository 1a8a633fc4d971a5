using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Home.Editors.WhatsNewBox
{
    public class LanvalioRichTextBox : RichTextBox
    {
        protected override CreateParams CreateParams
        {
            get
            {
                var createParams = base.CreateParams;
                // Uses the newer RICHEDIT50W window class when msftedit.dll loads, and otherwise
                // keeps the base rich edit class.
                if (LoadLibrary("msftedit.dll") != IntPtr.Zero)
                    createParams.ClassName = "RICHEDIT50W";
                return createParams;
            }
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr LoadLibrary(string lpFileName);
    }
}
