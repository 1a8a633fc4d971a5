// Stand-in for the outside Belravel.Atf framework: Rendering.OpenGL (the 3D canvas control, texture names,
// Util3D's primitive drawing). Plain stand-in: no OpenGL context is made; drawing calls do nothing and the
// control only holds its camera. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Belravel.Atf.VectorMath;

namespace Belravel.Atf.Rendering.OpenGL
{
    public class CanvasControl3D : Control
    {
        private readonly Camera m_camera = new Camera();

        public CanvasControl3D()
        {
            m_camera.CameraChanged += (s, e) => Invalidate();
        }

        public Camera Camera
        {
            get { return m_camera; }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (Height > 0)
            {
                m_camera.Aspect = Width / (float)Height;
            }
        }
    }

    /// <summary>Hands out a texture name per image file; the same file keeps its name.</summary>
    public class TextureManager
    {
        private readonly Dictionary<string, int> m_names = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        public int GetTextureName(string fileName)
        {
            int name;
            if (!m_names.TryGetValue(fileName, out name))
            {
                name = m_names.Count + 1;
                m_names[fileName] = name;
            }
            return name;
        }

        public void ReleaseTexture(string fileName)
        {
            m_names.Remove(fileName);
        }
    }

    public static class Util3D
    {
        public enum RenderStyle
        {
            Solid,
            Wireframe,
            WireFrame = Wireframe
        }

        public static void DrawCube(double size, RenderStyle style)
        {
        }

        public static void DrawSphere(double radius, int slices, int stacks, RenderStyle style)
        {
        }

        public static void DrawCylinder(double baseRadius, double topRadius, int slices, int stacks, RenderStyle style)
        {
        }

        public static void DrawCone(double baseRadius, double height, int slices, int stacks, RenderStyle style)
        {
        }

        public static void DrawLine(Vec3F from, Vec3F to)
        {
        }

        public static void DrawLine(Vec3F from, Vec3F to, Color color)
        {
        }

        /// <summary>The rotation that turns -Z toward direction (a unit vector), with Y kept as up where it can be.</summary>
        public static Matrix4F LookAtMatrix(Vec3F direction)
        {
            Vec3F z = Vec3F.Normalize(-direction);
            Vec3F up = Math.Abs(Vec3F.Dot(z, Vec3F.YAxis)) > 0.999f ? Vec3F.XAxis : Vec3F.YAxis;
            Vec3F x = Vec3F.Normalize(Vec3F.Cross(up, z));
            Vec3F y = Vec3F.Cross(z, x);
            Matrix4F m = new Matrix4F();
            m.M11 = x.X; m.M12 = x.Y; m.M13 = x.Z;
            m.M21 = y.X; m.M22 = y.Y; m.M23 = y.Z;
            m.M31 = z.X; m.M32 = z.Y; m.M33 = z.Z;
            return m;
        }

        public static void glMultMatrixf(Matrix4F matrix)
        {
        }
    }
}
