// Stand-in for the outside OpenGL binding's Tao.Platform.Windows (User, Gdi, Wgl): device contexts, pixel formats
// and rendering contexts of the plain software renderer behind Tao.OpenGl.Gl, kept in tables by handle. Written from
// this project's callers (023's OpenGL check).
using System;
using System.Collections.Generic;
using Tao.OpenGl;

namespace Tao.Platform.Windows
{
    public static class User
    {
        internal static readonly Dictionary<IntPtr, IntPtr> ms_dcWindows = new Dictionary<IntPtr, IntPtr>();
        internal static readonly Dictionary<IntPtr, int> ms_dcFormats = new Dictionary<IntPtr, int>();
        private static int ms_nextDc = 0x1000;

        /// <summary>
        /// A new device context for the window; zero for no window.
        /// </summary>
        public static IntPtr GetDC(IntPtr hWnd)
        {
            // Windows gives the device context of the whole screen for a null window handle, but
            // this stub returns zero instead.
            if (hWnd == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }

            lock (ms_dcWindows)
            {
                IntPtr dc = new IntPtr(ms_nextDc++);
                ms_dcWindows[dc] = hWnd;
                return dc;
            }
        }

        public static bool ReleaseDC(IntPtr hWnd, IntPtr hDC)
        {
            lock (ms_dcWindows)
            {
                IntPtr owner;
                if (!ms_dcWindows.TryGetValue(hDC, out owner) || owner != hWnd)
                {
                    return false;
                }
                ms_dcWindows.Remove(hDC);
                ms_dcFormats.Remove(hDC);
                return true;
            }
        }
    }

    public static class Gdi
    {
        public const int PFD_DOUBLEBUFFER = 0x00000001;
        public const int PFD_DRAW_TO_WINDOW = 0x00000004;
        public const int PFD_SUPPORT_OPENGL = 0x00000020;
        public const int PFD_TYPE_RGBA = 0;
        public const int PFD_MAIN_PLANE = 0;

        /// <summary>
        /// The one pixel format the software renderer offers.
        /// </summary>
        private const int ms_rgbaFormat = 1;

        public struct PIXELFORMATDESCRIPTOR
        {
            public short nSize;
            public short nVersion;
            public int dwFlags;
            public byte iPixelType;
            public byte cColorBits;
            public byte cRedBits;
            public byte cRedShift;
            public byte cGreenBits;
            public byte cGreenShift;
            public byte cBlueBits;
            public byte cBlueShift;
            public byte cAlphaBits;
            public byte cAlphaShift;
            public byte cAccumBits;
            public byte cAccumRedBits;
            public byte cAccumGreenBits;
            public byte cAccumBlueBits;
            public byte cAccumAlphaBits;
            public byte cDepthBits;
            public byte cStencilBits;
            public byte cAuxBuffers;
            public byte iLayerType;
            public byte bReserved;
            public int dwLayerMask;
            public int dwVisibleMask;
            public int dwDamageMask;
        }

        /// <summary>
        /// The RGBA window format for an OpenGL request on a known device context, otherwise 0.
        /// </summary>
        public static int ChoosePixelFormat(IntPtr deviceContext, ref PIXELFORMATDESCRIPTOR pixelFormatDescriptor)
        {
            lock (User.ms_dcWindows)
            {
                // This stub offers format 1 for every OpenGL RGBA request, whatever depth, colour
                // or buffer sizes it asks for, and 0 for any other request; Windows instead picks
                // the closest of the formats the device supports.
                if (!User.ms_dcWindows.ContainsKey(deviceContext)
                    || (pixelFormatDescriptor.dwFlags & PFD_SUPPORT_OPENGL) == 0
                    || pixelFormatDescriptor.iPixelType != PFD_TYPE_RGBA)
                {
                    return 0;
                }
                return ms_rgbaFormat;
            }
        }

        public static bool SetPixelFormat(IntPtr deviceContext, int pixelFormat, ref PIXELFORMATDESCRIPTOR pixelFormatDescriptor)
        {
            lock (User.ms_dcWindows)
            {
                if (!User.ms_dcWindows.ContainsKey(deviceContext) || pixelFormat != ms_rgbaFormat)
                {
                    return false;
                }
                // Windows keeps the pixel format on the window, so every later device context of
                // that window has it; this stub keeps it per device context, and ReleaseDC drops
                // it.
                User.ms_dcFormats[deviceContext] = pixelFormat;
                return true;
            }
        }
    }

    public static class Wgl
    {
        private static readonly Dictionary<IntPtr, GlContext> ms_contexts = new Dictionary<IntPtr, GlContext>();
        private static int ms_nextContext = 0x2000;

        /// <summary>
        /// A new rendering context for a device context that has a pixel format, otherwise zero.
        /// </summary>
        public static IntPtr wglCreateContext(IntPtr deviceContext)
        {
            lock (User.ms_dcWindows)
            {
                if (!User.ms_dcFormats.ContainsKey(deviceContext))
                {
                    return IntPtr.Zero;
                }
                IntPtr handle = new IntPtr(ms_nextContext++);
                ms_contexts[handle] = new GlContext();
                return handle;
            }
        }

        /// <summary>
        /// Makes the context current on this thread; two zero handles make none current.
        /// </summary>
        public static bool wglMakeCurrent(IntPtr deviceContext, IntPtr renderingContext)
        {
            lock (User.ms_dcWindows)
            {
                if (renderingContext == IntPtr.Zero)
                {
                    Gl.ms_current = null;
                    return true;
                }

                GlContext context;
                if (!User.ms_dcFormats.ContainsKey(deviceContext) || !ms_contexts.TryGetValue(renderingContext, out context))
                {
                    return false;
                }
                Gl.ms_current = context;
                return true;
            }
        }

        public static bool wglDeleteContext(IntPtr renderingContext)
        {
            lock (User.ms_dcWindows)
            {
                GlContext context;
                if (!ms_contexts.TryGetValue(renderingContext, out context))
                {
                    return false;
                }
                if (Gl.ms_current == context)
                {
                    Gl.ms_current = null;
                }
                return ms_contexts.Remove(renderingContext);
            }
        }
    }
}
