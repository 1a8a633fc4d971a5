/*
 * Draws a sound portal in the scene viewer as a unit sphere plus a line to each zone it links.
 * CanAttach stores the SoundPortal interface in m_portal, which Traverse and Render both read, so
 * it must run before either. Traverse queues up to two traversal nodes per pass, a
 * half-transparent cyan shaded one and an opaque cyan wireframe one, each bounded by the portal's
 * box. Render skips drawing if the portal is hidden or the editor's current mode is not the one
 * the object reports, and otherwise draws the sphere with depth testing suspended.
 */
using System.Collections.Generic;
using Belravel.Atf;
using Pridaren.Dom;
using Belravel.Atf.Rendering;
using Belravel.Atf.VectorMath;

using Gl = Tao.OpenGl.Gl;
using Pridaren.Dom.Rendering;
using Pridaren.Games;
using Pridaren.Games.Viewers;
using RenderMode=Belravel.Atf.Rendering.RenderMode;
using RenderState=Belravel.Atf.Rendering.RenderState;
using SceneNode=Pridaren.Dom.Rendering.SceneNode;
using Belravel.Atf.Rendering.OpenGL;
using SceneEditor.Modes;
using Home.Scene.Interfaces;

namespace SceneEditor.Sound
{
    class RenderSoundPortal : RenderObject
    {
        protected override bool CanAttach(DomObject o)
        {
            var node = As<IRenderableNode>();
            // Sets the Rigid bit and clears the LockDesire bit of the node's transformation type,
            // keeping all other bits as they were.
            node.TransformationType |= TransformationTypes.Rigid;
            node.TransformationType &= ~TransformationTypes.LockDesire;
            m_portal = o.CreateInterface<SoundPortal>();
            return base.CanAttach(o);
        }

        public override TraverseState Traverse(
            Stack<SceneNode> graphPath,
            IRenderAction renderAction,
            Camera camera,
            ICollection<TraverseNode> traverseList)
        {
            RenderState renderState = renderAction.RenderState;
            // Shaded and Wireframe are separate bits, so when both are set two nodes are queued
            // for the same object.
            bool shaded = (renderState.RenderMode & RenderMode.Shaded) != 0;
            bool wireframe = (renderState.RenderMode & RenderMode.Wireframe) != 0;

            if (shaded)
            {
                RenderState childRenderState = new RenderState(renderState);
                if ((renderState.RenderMode & RenderMode.Textured) == 0)
                    childRenderState.RenderMode &= ~RenderMode.Textured;
                // The shaded node draws in a solid colour without wireframe, alpha or back-face
                // culling; colour (0, 1, 1, 0.5) is cyan at half alpha.
                childRenderState.RenderMode &= ~(RenderMode.Wireframe | RenderMode.Alpha | RenderMode.CullBackFace);
                childRenderState.SolidColor = new Vec4F(0.0f, 1.0f, 1.0f, 0.5f);
                childRenderState.RenderMode |= RenderMode.SolidColor | RenderMode.UserClip;

                var traverseNode = new TraverseNode(
                    renderAction.RenderObject,
                    renderAction.TopMatrix,
                    graphPath,
                    childRenderState);

                // Both nodes take their bounds from the portal's own IBoundable rather than from
                // the render action.
                traverseNode.WorldSpaceBoundingBox = m_portal.As<IBoundable>().BoundingBox;

                traverseList.Add(traverseNode);
            }
            if (wireframe)
            {
                RenderState childRenderState = new RenderState(renderState);
                childRenderState.RenderMode &= ~(RenderMode.Shaded | RenderMode.Alpha | RenderMode.Textured | RenderMode.Lit | RenderMode.SolidColor);
                // Wireframe lines use opaque cyan, with shading, texturing and lighting removed
                // from this node's mode.
                childRenderState.WireframeColor = new Vec4F(0.0f, 1.0f, 1.0f, 1.0f);
                childRenderState.RenderMode |= RenderMode.SolidColor | RenderMode.UserClip;

                var traverseNode = new TraverseNode(
                    renderAction.RenderObject,
                    renderAction.TopMatrix,
                    graphPath,
                    childRenderState);

                traverseNode.WorldSpaceBoundingBox = m_portal.As<IBoundable>().BoundingBox;

                traverseList.Add(traverseNode);
            }

            return (renderAction.TraverseState);
        }

        protected override void Render(
            SceneNode[] graphPath,
            RenderState renderState,
            IRenderAction renderAction,
            Camera camera)
        {
            if (!m_portal.Visible)
                return;

            IVisibleInMode vim = As<IVisibleInMode>();
            if (vim != null &&
                vim.VisibleInMode != LevelEditorApplication.Plugins.GetPlugin<SceneEditorModePlugin>().CurrentMode.Name)
                return;

            // Depth testing is switched off only if it was on, and switched back on after the
            // sphere, so the sphere draws over scene geometry and the GL state is left as found.
            var depthTest = Tao.OpenGl.Gl.glIsEnabled(Tao.OpenGl.Gl.GL_DEPTH_TEST);
            if (depthTest == Tao.OpenGl.Gl.GL_TRUE)
                Tao.OpenGl.Gl.glDisable(Tao.OpenGl.Gl.GL_DEPTH_TEST);

            // Draw sphere around portal

            Matrix4F matrix = renderAction.TopMatrix;

            Tao.OpenGl.Gl.glPushMatrix();
            // The top matrix places the radius-1, 10 by 10 sphere at the portal's world transform;
            // push and pop keep that matrix from reaching later draws.
            Tao.OpenGl.Gl.glMultMatrixf(matrix.ToArray());
            Util3D.DrawSphere(1.0f, 10, 10, Util3D.RenderStyle.Solid);
            Tao.OpenGl.Gl.glPopMatrix();

            if (depthTest == Tao.OpenGl.Gl.GL_TRUE)
                Tao.OpenGl.Gl.glEnable(Tao.OpenGl.Gl.GL_DEPTH_TEST);

            // Each zone child holds a reference; a line goes from the referenced object's
            // Translation to the portal's, and children whose reference is null or yields no
            // GameObject are skipped. These lines draw after depth testing is restored.
            IList<DomObject> zones = m_portal.InternalObject.GetChildren("zone");
            GameObject portal = InternalObject.CreateInterface<GameObject>();
            // Draw lines to linked zones
            foreach (DomObject zone in zones)
            {
                IDomObjectReference reference = zone.CreateInterface<IDomObjectReference>();
                if (reference.InternalReference != null)
                {
                    GameObject zoneObject = reference.InternalReference.CreateInterface<GameObject>();
                    if (zoneObject != null)
                    {
                        Tao.OpenGl.Gl.glPushMatrix();
                        Util3D.DrawLine(zoneObject.Translation, portal.Translation, System.Drawing.Color.Turquoise);
                        Tao.OpenGl.Gl.glPopMatrix();
                    }
                }
            }

            base.Render(graphPath, renderState, renderAction, camera);
        }

        private SoundPortal m_portal;
    }
}
