/*
 * Draws an action trigger's shape as a unit-size wireframe under the action's top matrix, then
 * renders child nodes. The trigger interface is captured in CanAttach and read on every Render, so
 * CanAttach must run first.
 */
using System.Linq;

using Pridaren.Dom;
using Pridaren.Dom.Rendering;
using Belravel.Atf.Rendering;

namespace SceneEditor.Elements
{
    class RenderActionTrigger : RenderObject
    {
        ActionTrigger m_actionTrigger;

        protected override bool CanAttach(DomObject domObject)
        {
            m_actionTrigger = domObject.CreateInterface<ActionTrigger>();

            return base.CanAttach(domObject);
        }

        protected override void Render(SceneNode[] graphPath, RenderState renderState, IRenderAction renderAction, Belravel.Atf.Rendering.Camera camera)
        {
            var matrix = renderAction.TopMatrix;

            // Render out the shape
            Tao.OpenGl.Gl.glPushMatrix();

            // The push, multiply and pop scope the trigger's matrix to the shape drawing, so it
            // stays off the GL stack when the children render.
            Tao.OpenGl.Gl.glMultMatrixf(matrix.ToArray());


            // A shape other than box, sphere or cylinder draws no outline, but its children still
            // render.
            if (m_actionTrigger.Shape == "box")
            {
                Belravel.Atf.Rendering.OpenGL.Util3D.DrawCube(1, Belravel.Atf.Rendering.OpenGL.Util3D.RenderStyle.WireFrame);
            }
            else if (m_actionTrigger.Shape == "sphere")
            {
                Belravel.Atf.Rendering.OpenGL.Util3D.DrawSphere(1.0, 20, 20, Belravel.Atf.Rendering.OpenGL.Util3D.RenderStyle.WireFrame);
            }
            else if (m_actionTrigger.Shape == "cylinder")
            {
                Belravel.Atf.Rendering.OpenGL.Util3D.DrawCylinder(1.0, 1.0, 20, 20, Belravel.Atf.Rendering.OpenGL.Util3D.RenderStyle.WireFrame);
            }

            Tao.OpenGl.Gl.glPopMatrix();

            // Render child nodes
            base.Render(graphPath, renderState, renderAction, camera);
        }

    }
}
