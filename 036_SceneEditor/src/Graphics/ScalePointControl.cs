/*
 * Draws the handles for scale-point translators. Each axis gets a wireframe cube, red for X, green
 * for Y and blue for Z, placed at the axis tip and sized by a tenth of the axis length. For
 * example, an axis length of 2 puts a cube of size 0.2 at (2,0,0).
 */
using Belravel.Atf.Rendering.OpenGL;
using Belravel.Atf.VectorMath;
using Belravel.Atf.Rendering;
using Tao.OpenGl;

using Belravel.Atf;

using Pridaren.Dom.Rendering;


namespace SceneEditor.Graphics
{
    public class ScalePointControl : TranslatorControl
    {
        public ScalePointControl(int name) : base(name)
        {
        }
        
        protected override void RenderXShape(float axisLength)
        {
            Gl.glColor3f(1, 0, 0);
            // The push/pop pair keeps the tip translation local to this shape, so each axis draws
            // from the same origin.
            Gl.glPushMatrix();

            Gl.glTranslatef(axisLength, 0, 0);
            Util3D.DrawCube(axisLength/10.0f, Util3D.RenderStyle.WireFrame);

            Gl.glPopMatrix();
        }

        protected override void RenderYShape(float axisLength)
        {
            Gl.glColor3f(0, 1, 0);
            Gl.glPushMatrix();
                Gl.glTranslatef(0, axisLength, 0);
                Util3D.DrawCube(axisLength / 10.0f, Util3D.RenderStyle.WireFrame);
            Gl.glPopMatrix();
        }

        protected override void RenderZShape(float axisLength)
        {
            Gl.glColor3f(0, 0, 1);
            Gl.glPushMatrix();

            Gl.glTranslatef(0, 0, axisLength);
            Util3D.DrawCube(axisLength / 10.0f, Util3D.RenderStyle.WireFrame);

            Gl.glPopMatrix();
        }
    }
}
