// Stand-in for the outside OpenGL binding: the state of one rendering context of the plain software renderer behind
// Tao.OpenGl.Gl and Tao.Platform.Windows.Wgl. It keeps state and counts primitives; it draws nothing.
using System.Collections.Generic;

namespace Tao.OpenGl
{
    internal class GlContext
    {
        internal const string Vendor = "Home tools stand-in";
        internal const string Renderer = "Plain software renderer (draws nothing)";
        /// <summary>
        /// The OpenGL version whose fixed-function calls this binding offers.
        /// </summary>
        internal const string Version = "2.0";

        internal HashSet<int> Enabled = new HashSet<int>();
        internal Stack<HashSet<int>> AttribStack = new Stack<HashSet<int>>();
        internal float[] Matrix = Identity();
        internal Stack<float[]> MatrixStack = new Stack<float[]>();
        internal float[] Colour = { 1, 1, 1, 1 };
        internal float[] TexCoord = { 0, 0 };
        internal float OffsetFactor, OffsetUnits;

        private int m_mode = -1;
        private int m_vertices;
        internal int PrimitivesDrawn;

        internal static float[] Identity()
        {
            return new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
        }

        /// <summary>
        /// Current = Current * m, both column-major.
        /// </summary>
        internal void Multiply(float[] m)
        {
            float[] r = new float[16];
            for (int col = 0; col < 4; col++)
            {
                for (int row = 0; row < 4; row++)
                {
                    float sum = 0;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += Matrix[k * 4 + row] * m[col * 4 + k];
                    }
                    r[col * 4 + row] = sum;
                }
            }
            Matrix = r;
        }

        internal void Begin(int mode)
        {
            m_mode = mode;
            m_vertices = 0;
        }

        internal void Vertex(float x, float y, float z)
        {
            if (m_mode >= 0)
            {
                m_vertices++;
            }
        }

        internal void End()
        {
            if (m_mode >= 0 && m_vertices > 0)
            {
                PrimitivesDrawn++;
            }
            m_mode = -1;
        }
    }
}
