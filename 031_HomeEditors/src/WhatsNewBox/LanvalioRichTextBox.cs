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
                // keeps the base rich edit class (also where there is no kernel32 to load it with).
                try
                {
                    if (LoadLibrary("msftedit.dll") != IntPtr.Zero)
                        createParams.ClassName = "RICHEDIT50W";
                }
                catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
                {
                }
                return createParams;
            }
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr LoadLibrary(string lpFileName);
    }
}
