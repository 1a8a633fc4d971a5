/*
 * Flashes a form's caption and taskbar button through user32's FlashWindowEx. It fills a
 * FLASHWINFO struct whose sequential layout matches the native one.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace HomeReport
{
    public static class Win32InteropUtils
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct FLASHWINFO
        {
            public uint cbSize;
            public IntPtr hwnd;
            public uint dwFlags;
            public uint uCount;
            public uint dwTimeout;
        }

        private const uint FLASHW_ALL = 3;
        private const uint FLASHW_TIMERNOFG = 12;

        [DllImport("user32.dll", EntryPoint = "FlashWindowEx")]
        private static extern bool FlashWindowExNative(ref FLASHWINFO pwfi);

        /// <summary>
        /// Flashes the caption and taskbar button; with untilForeground set it goes on until the
        /// window comes to the front. Where there is no user32 nothing flashes.
        /// </summary>
        public static bool FlashWindowEx(Form form, bool untilForeground)
        {
            FLASHWINFO info = new FLASHWINFO();
            // The native call reads the struct's size from its first field, so the size must be
            // set before the call.
            info.cbSize = (uint)Marshal.SizeOf(typeof(FLASHWINFO));
            info.hwnd = form.Handle;
            // With untilForeground set the flags are 3|12 = 15; otherwise they are just 3.
            info.dwFlags = FLASHW_ALL | (untilForeground ? FLASHW_TIMERNOFG : 0);
            // With untilForeground the count is the largest uint, so flashing stops when the
            // window comes to the front rather than when the count runs out; otherwise it flashes
            // 3 times.
            info.uCount = untilForeground ? uint.MaxValue : 3;
            try
            {
                return FlashWindowExNative(ref info);
            }
            catch (DllNotFoundException)
            {
                // Reached when user32.dll cannot be loaded, so the call reports false instead of
                // throwing.
                return false;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
        }
    }
}
