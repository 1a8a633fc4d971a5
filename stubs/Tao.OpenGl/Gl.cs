// Stand-in for the outside OpenGL binding's Tao.OpenGl.Gl: a plain software context that keeps the fixed-function
// state the project's callers set (capabilities, attribute and matrix stacks, current colour, primitives) and draws
// nothing. Written from this project's callers (023, 036, 046).
using System;
using System.Collections.Generic;

namespace Tao.OpenGl
{
    public static class Gl
    {
        public const int GL_FALSE = 0;
        public const int GL_TRUE = 1;

        public const int GL_LINES = 0x0001;
        public const int GL_LINE_LOOP = 0x0002;
        public const int GL_LINE_STRIP = 0x0003;
        public const int GL_QUADS = 0x0007;

        public const int GL_ENABLE_BIT = 0x00002000;

        public const int GL_CULL_FACE = 0x0B44;
        public const int GL_LIGHTING = 0x0B50;
        public const int GL_DEPTH_TEST = 0x0B71;
        public const int GL_BLEND = 0x0BE2;
        public const int GL_POLYGON_OFFSET_LINE = 0x2A02;
        public const int GL_POLYGON_OFFSET_FILL = 0x8037;

        public const int GL_VENDOR = 0x1F00;
        public const int GL_RENDERER = 0x1F01;
        public const int GL_VERSION = 0x1F02;

        /// <summary>
        /// The context made current on this thread by Wgl.wglMakeCurrent; calls made without one are
        /// ignored, as a driver ignores them.
        /// </summary>
        [ThreadStatic]
        internal static GlContext ms_current;

        public static string glGetString(int name)
        {
            if (ms_current == null)
            {
                return null;
            }

            switch (name)
            {
                case GL_VENDOR: return GlContext.Vendor;
                case GL_RENDERER: return GlContext.Renderer;
                case GL_VERSION: return GlContext.Version;
                default: return null;
            }
        }

        public static void glEnable(int cap)
        {
            if (ms_current != null) ms_current.Enabled.Add(cap);
        }

        public static void glDisable(int cap)
        {
            if (ms_current != null) ms_current.Enabled.Remove(cap);
        }

        public static int glIsEnabled(int cap)
        {
            return (ms_current != null && ms_current.Enabled.Contains(cap)) ? GL_TRUE : GL_FALSE;
        }

        /// <summary>
        /// The mask is ignored here. Only the set of enabled capabilities is saved, whatever bits
        /// are passed, whereas OpenGL saves each state group the mask names.
        /// </summary>
        public static void glPushAttrib(int mask)
        {
            if (ms_current != null) ms_current.AttribStack.Push(new HashSet<int>(ms_current.Enabled));
        }

        /// <summary>
        /// An empty stack is silently ignored here, where OpenGL records a stack underflow error.
        /// </summary>
        public static void glPopAttrib()
        {
            if (ms_current != null && ms_current.AttribStack.Count > 0) ms_current.Enabled = ms_current.AttribStack.Pop();
        }

        public static void glPushMatrix()
        {
            if (ms_current != null) ms_current.MatrixStack.Push((float[])ms_current.Matrix.Clone());
        }

        public static void glPopMatrix()
        {
            if (ms_current != null && ms_current.MatrixStack.Count > 0) ms_current.Matrix = ms_current.MatrixStack.Pop();
        }

        public static void glMultMatrixf(float[] m)
        {
            if (ms_current != null) ms_current.Multiply(m);
        }

        public static void glTranslatef(float x, float y, float z)
        {
            glMultMatrixf(new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, x, y, z, 1 });
        }

        public static void glRotatef(float angle, float x, float y, float z)
        {
            double len = Math.Sqrt(x * x + y * y + z * z);
            if (len == 0)
            {
                return;
            }
            float ux = (float)(x / len), uy = (float)(y / len), uz = (float)(z / len);
            float c = (float)Math.Cos(angle * Math.PI / 180.0), s = (float)Math.Sin(angle * Math.PI / 180.0), t = 1 - c;
            // Column-major, as glMultMatrixf takes it.
            glMultMatrixf(new float[] {
                t * ux * ux + c,      t * ux * uy + s * uz, t * ux * uz - s * uy, 0,
                t * ux * uy - s * uz, t * uy * uy + c,      t * uy * uz + s * ux, 0,
                t * ux * uz + s * uy, t * uy * uz - s * ux, t * uz * uz + c,      0,
                0, 0, 0, 1 });
        }

        public static void glPolygonOffset(float factor, float units)
        {
            if (ms_current != null) { ms_current.OffsetFactor = factor; ms_current.OffsetUnits = units; }
        }

        public static void glColor3f(float r, float g, float b) { glColor4d(r, g, b, 1); }
        public static void glColor3d(double r, double g, double b) { glColor4d(r, g, b, 1); }
        public static void glColor4f(float r, float g, float b, float a) { glColor4d(r, g, b, a); }

        public static void glColor4d(double r, double g, double b, double a)
        {
            if (ms_current != null) ms_current.Colour = new float[] { (float)r, (float)g, (float)b, (float)a };
        }

        public static void glTexCoord2f(float s, float t)
        {
            if (ms_current != null) ms_current.TexCoord = new float[] { s, t };
        }

        /// <summary>
        /// The primitive is only handed to the context and nothing is drawn, unlike OpenGL, which
        /// rasterises the vertices given between glBegin and glEnd.
        /// </summary>
        public static void glBegin(int mode)
        {
            if (ms_current != null) ms_current.Begin(mode);
        }

        public static void glVertex3f(float x, float y, float z)
        {
            if (ms_current != null) ms_current.Vertex(x, y, z);
        }

        public static void glEnd()
        {
            if (ms_current != null) ms_current.End();
        }
    }
}
