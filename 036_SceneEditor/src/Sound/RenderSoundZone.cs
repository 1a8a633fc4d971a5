/*
 * Draws a sub sound zone in the scene viewer as a unit cube under the node's transform. CanAttach
 * stores the SubSoundZone interface in m_zone, which Visible, Traverse and Render all read.
 * Traverse queues a half-transparent red shaded node and an opaque red wireframe node, depending
 * on which mode bits are set, each bounded by the zone's box. Render draws only when the zone is
 * visible and the editor's current mode matches the object's VisibleInMode, with depth testing
 * suspended for the cube.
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

namespace SceneEditor.Sound
{
    class RenderSoundZone : RenderObject
    {
        protected override bool CanAttach(DomObject o)
        {
            var node = As<IRenderableNode>();
            m_zone = o.CreateInterface<SubSoundZone>();
            return base.CanAttach(o);
        }

        /// <summary>
        /// Reads and writes straight through to the SubSoundZone's own Visible, so hiding here
        /// hides the DOM object.
        /// </summary>
        public bool Visible
        {
            get { return m_zone.Visible; }
            set { m_zone.Visible = value; }
        }

        public override TraverseState Traverse(
            Stack<SceneNode> graphPath,
            IRenderAction renderAction,
            Camera camera,
            ICollection<TraverseNode> traverseList)
        {
            RenderState renderState = renderAction.RenderState;
            bool shaded = (renderState.RenderMode & RenderMode.Shaded) != 0;
            bool wireframe = (renderState.RenderMode & RenderMode.Wireframe) != 0;

            // The shaded pass uses colour (1, 0, 0, 0.5), red at half alpha, with wireframe, alpha
            // and back-face culling removed.
            if (shaded)
            {
                RenderState childRenderState = new RenderState(renderState);
                if ((renderState.RenderMode & RenderMode.Textured) == 0)
                    childRenderState.RenderMode &= ~RenderMode.Textured;
                childRenderState.RenderMode &= ~(RenderMode.Wireframe | RenderMode.Alpha | RenderMode.CullBackFace);
                childRenderState.SolidColor = new Vec4F(1.0f, 0.0f, 0.0f, 0.5f);
                childRenderState.RenderMode |= RenderMode.SolidColor | RenderMode.UserClip;

                var traverseNode = new TraverseNode(
                    renderAction.RenderObject,
                    renderAction.TopMatrix,
                    graphPath,
                    childRenderState);

                traverseNode.WorldSpaceBoundingBox = m_zone.As<IBoundable>().BoundingBox;

                traverseList.Add(traverseNode);
            }
            if (wireframe)
            {
                RenderState childRenderState = new RenderState(renderState);
                childRenderState.RenderMode &= ~(RenderMode.Shaded | RenderMode.Alpha | RenderMode.Textured | RenderMode.Lit | RenderMode.SolidColor);
                // The wireframe pass draws opaque red with shading, texturing and lighting
                // stripped.
                childRenderState.WireframeColor = new Vec4F(1.0f, 0.0f, 0.0f, 1.0f);
                childRenderState.RenderMode |= RenderMode.SolidColor | RenderMode.UserClip;

                var traverseNode = new TraverseNode(
                    renderAction.RenderObject,
                    renderAction.TopMatrix,
                    graphPath,
                    childRenderState);

                traverseNode.WorldSpaceBoundingBox = m_zone.As<IBoundable>().BoundingBox;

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
            if (!Visible)
                return;

            string currentMode = LevelEditorApplication.Plugins.GetPlugin<SceneEditorModePlugin>().CurrentMode.Name;

            IVisibleInMode vim = As<IVisibleInMode>();
            // When the object has no IVisibleInMode the mode check is skipped and the cube is
            // drawn in every mode.
            if (vim != null &&
                vim.VisibleInMode != currentMode)
                return;

            Matrix4F matrix = renderAction.TopMatrix;

            // Depth testing is turned off only if it was on and restored after the cube, so the
            // cube shows through geometry and the GL state is left as found.
            int depthTest = Gl.glIsEnabled(Gl.GL_DEPTH_TEST);
            if (depthTest == Gl.GL_TRUE)
                Gl.glDisable(Gl.GL_DEPTH_TEST);

            Gl.glPushMatrix();
            // The cube has size 1 and takes its placement from the top matrix; push and pop
            // confine that matrix to this draw.
            Gl.glMultMatrixf(matrix.ToArray());
            Util3D.DrawCube(1.0f, Util3D.RenderStyle.Solid);
            Gl.glPopMatrix();

            if (depthTest == Gl.GL_TRUE)
                Gl.glEnable(Gl.GL_DEPTH_TEST);

            base.Render(graphPath, renderState, renderAction, camera);
        }

        private SubSoundZone m_zone;
    }
}
