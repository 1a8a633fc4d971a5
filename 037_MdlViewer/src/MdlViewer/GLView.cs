/*
 * Renders a loaded MDL model with OpenGL and lets the user orbit, pan and zoom around it.
 * DisplayData loads the model named by Settings.m_curPathname. RefreshContent then turns its
 * elements into RenderMesh objects, grows the scene bound and places the camera to frame it. Every
 * change goes through InvalidateView, and OnPaint redraws only when the view is dirty. A redraw
 * sets camera and light uniforms on both shaders, draws opaque meshes before semitransparent ones,
 * then draws particle, bone and debug-box overlays. The application idle event steps particles and
 * skeleton animation and slowly spins the camera while the mouse is not captured.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using TextureLoaders;

using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using Home.Model.Load;
using Home.Object;
using FreeImageAPI;
using System.Text.RegularExpressions;
using Home.Core;
using Home.Editors.Viewer.Views;

namespace MdlViewer
{
    public class GLView : OpenTK.GLControl, IDisplay
    {
        /// <summary>
        /// Set by InvalidateView and cleared at the end of a full redraw. While it is false,
        /// OnPaint only swaps buffers.
        /// </summary>
        private bool m_viewDirty = true;

        private float m_time = 0;

        /// <summary>
        /// Orbit angles in radians: azimuth around the Y axis and elevation above the XZ plane.
        /// OnMouseMove keeps elevation within ±0.49π.
        /// </summary>
        private float m_cameraAzim = 0.01f;
        private float m_cameraElev = 0.5f;
        /// <summary>
        /// Distance from m_cameraFocus to the camera. RefreshContent sets it to frame the model,
        /// and right-drag scales it within 0.01 to 1000.
        /// </summary>
        private float m_cameraDist = 1;
        private OpenTK.Vector3 m_cameraFocus = new OpenTK.Vector3(0,0,0);

        /// <summary>
        /// Pointer position from the previous mouse move, used to turn each move into a pixel
        /// delta.
        /// </summary>
        private int m_lastMouseX;
        private int m_lastMouseY;

        /// <summary>
        /// Combined bound of the meshes built by RefreshContent. It places the camera there and
        /// sets the near/far planes in SetShaderFrameStates.
        /// </summary>
        private BoxBound m_sceneBound;

        /// <summary>
        /// Meshes drawn every redraw. RefreshContent only appends to this list; ClearContent
        /// disposes and empties it.
        /// </summary>
        private List<RenderMesh> m_elements = new List<RenderMesh>();
        /// <summary>
        /// Boxes drawn as white line overlays. They change only through the debug-bound methods at
        /// the end of the class.
        /// </summary>
        private List<BoxBound> m_debugBounds = new List<BoxBound>();

        /// <summary>
        /// Default shader and the shader for Glass materials. Both receive frame states on every
        /// redraw, and OnPaint creates either one whenever it is not valid.
        /// </summary>
        private Shader m_shader;
        private Shader m_glassShader;

        /// <summary>
        /// Fallback textures that SetShaderModelStates binds when a material lacks a map or an
        /// override is on. They are assigned only in LoadShaders.
        /// </summary>
        private uint m_blueTexture;
        private uint m_whiteTexture;
        private uint m_grayTexture;
        private uint m_blackTexture;
        private uint m_envTexture;

        public GLView()
        {
            Material.Initialize();
            // Registers this instance as the shared view; Viewer.SetView clears it before creating
            // the next control.
            Settings.glView = this;

            Settings.TexFolderBase = ObjectManager.BuildFolder;
            ModelData.hashMap = new HashMap();

            // Fresh particle and texture managers for each view. HandleIdleTime and OnPaint test
            // m_particlePhysics for null before use.
            Settings.m_particlePhysics = new ParticlePhysics();
            Settings.m_textureManager = new TextureManager();

            // Shader objects are built from resource names here. OnPaint calls Create on each
            // whenever IsValid is false, as after ReloadShaders destroys them.
            m_shader = new Shader("Home.Editors.Viewer.Views._3DModel.shaders.vp.glsl", "Home.Editors.Viewer.Views._3DModel.shaders.fp.glsl");
            m_glassShader = new Shader("Home.Editors.Viewer.Views._3DModel.shaders.vp.glsl", "Home.Editors.Viewer.Views._3DModel.shaders.fp_glass.glsl");

            // Idle fires each time the message queue empties, so animation and auto-rotation keep
            // running without a timer.
            System.Windows.Forms.Application.Idle += HandleIdleTime;
        }

        /// <summary>
        /// Does nothing while m_particlePhysics is null. Otherwise it steps particles and animates
        /// the skeleton if one is loaded. If no drag holds Capture, it also turns the camera by
        /// 0.02 rad per tick and requests a redraw.
        /// </summary>
        private void HandleIdleTime(Object sender, EventArgs e)
        {
            if (Settings.m_particlePhysics != null)
            {
                Settings.m_particlePhysics.TimeStep();
                if (Settings.m_skeletonData != null)
                {
                    Settings.m_skeletonData.SimpleAnim();
                }
                if (!Capture)
                {
                    m_cameraAzim -= 0.02f;
                    InvalidateView();
                }
            }
        }

        public void DisplayData()
        {
            string tag;

            // The model is stored in shared Settings, where RefreshContent reads it to build
            // meshes and recentre the camera.
            Settings.m_modelData = LoadModelMdl.Load(Settings.m_curPathname, out tag);
            RefreshContent();
        }

        private void InitializeGLState()
        {
            GL.Enable(EnableCap.Texture2D);
            GL.Enable(EnableCap.DepthTest);
        }

        public void UpdateMeshes()
        {
            // Skins every mesh against the current skeleton only when a skeleton is loaded and
            // doSkinning is on; otherwise it does nothing.
            if (Settings.m_skeletonData != null && Settings.doSkinning)
            {
                foreach (RenderMesh m in m_elements)
                {
                    m.ApplySkinning(Settings.m_skeletonData);
                }
            }
        }

        public void ClearContent()
        {
            // Disposes each mesh and then empties the list. RefreshContent never calls this, so
            // old meshes stay until it runs.
            foreach (RenderMesh m in m_elements)
            {
                m.Dispose();
            }
            m_elements.Clear();
        }

        public void RefreshContent()
        {
            ModelData md = Settings.m_modelData;
            FileInfo fi = new FileInfo(Settings.m_curPathname);

            // With no model, only the file size is reported and the camera returns to the origin
            // at distance 1. Existing meshes and the scene bound are left untouched.
            if (md == null)
            {
                Settings.fileSize = (int) fi.Length;
                Settings.modelVersion = "";
                Settings.numMeshes = 0;
                Settings.numMaterials = 0;
                Settings.numTriangles = 0;
                Settings.numVertices = 0;
                m_cameraFocus.X = m_cameraFocus.Y = m_cameraFocus.Z = 0;
                m_cameraDist = 1;
            }
            else
            {
                Settings.fileSize = (int) fi.Length;
                Settings.modelVersion = ModelDataUtils.MakeTagString(md.tag);
                Settings.numMeshes = md.elements.Length;
                Settings.numMaterials = md.materials.Length;
                Settings.numTriangles = 0;
                Settings.numVertices = 0;

                // The bound is reset and rebuilt only from the meshes created in this loop, so
                // afterwards it covers just this model.
                m_sceneBound.Reset();
                for (int i = 0; i < md.elements.Length; i++)
                {
                    // Elements with no vertices create no mesh and add nothing to the counts.
                    if (md.elements[i].numVertices > 0)
                    {
                        // Picks the first material whose instance hash matches the element's
                        // material hash; an element that matches none is left out.
                        int matNum = 0;
                        for (; matNum < md.materials.Length; matNum++)
                        {
                            if (md.materials[matNum].materialInstanceHash == md.elements[i].materialHash)
                            {
                                break;
                            }
                        }
                        if (matNum == md.materials.Length)
                        {
                            continue;
                        }
                        RenderMesh rm = RenderMesh.Create(md.elements[i], md.materials[matNum]);
                        rm.CalcLocalBound(ref m_sceneBound);
                        m_elements.Add(rm);
                        // Adds the index count minus two for each element; for example, 10 indices
                        // count as 8 triangles.
                        Settings.numTriangles += md.elements[i].indices.Length - 2;
                        Settings.numVertices += (int)md.elements[i].numVertices;
                    }
                }

                // Update camera placement
                float bx, by, bz, br;
                m_sceneBound.CalcBoundSphere(out bx, out by, out bz, out br);
                // fov is half the configured angle in degrees. When the control is taller than
                // wide, it is narrowed by Width/Height so the model also fits horizontally.
                float fov = Settings.CameraFov * 0.5f;
                if (Height > Width)
                {
                    fov *= (float) Width / (float) Height;                    
                }
                m_cameraFocus.X = bx;
                m_cameraFocus.Y = by;
                m_cameraFocus.Z = bz;
                // The distance is radius / sin(fov), with 2π/360 converting degrees to radians.
                // Example: CameraFov 60 on a wide control gives fov 30 and sin 0.5, so a radius of
                // 2 puts the camera 4 from the sphere centre.
                m_cameraDist = br / (float) Math.Sin((2 * Math.PI / 360) * fov);
            }

            InvalidateView();
        }

        protected override void OnResize(EventArgs e)
        {
            // The viewport is changed only once the window handle, and with it the GL context,
            // exists.
            if (IsHandleCreated)
            {
                GL.Viewport(0, 0, Width, Height);
                InvalidateView();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Nothing is drawn or swapped in the designer.
            if (DesignMode)
                return;

            // Renders only when dirty; otherwise control goes straight to SwapBuffers at the end.
            if (IsHandleCreated && m_viewDirty)
            {
                // Shaders are (re)created here whenever IsValid is false, such as after
                // ReloadShaders destroyed them.
                if (!m_shader.IsValid())
                    m_shader.Create();
                if (!m_glassShader.IsValid())
                    m_glassShader.Create();

                m_time += 0.1f;

                InitializeGLState();

                // Update shader frame states
                m_shader.Activate();
                // Both shaders get the camera and light uniforms because SetShaderModelStates
                // picks between them per material during the draws below.
                SetShaderFrameStates(m_shader);
                m_glassShader.Activate();
                SetShaderFrameStates(m_glassShader);

                GL.Viewport(0, 0, Width, Height);

                // enable lighting if required
                if (Settings.lighting)
                {
                    GL.Enable(EnableCap.Lighting);
                }
                else
                {
                    GL.Disable(EnableCap.Lighting);
                    GL.Color4(1.0f, 1.0f, 1.0f, 1.0f);
                }

                // set polygon mode based on whether the wireframe mode is desired
                if (Settings.wireframe)
                {
                    GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Line);
                }
                else
                {
                    GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Fill);
                }

                // grab the background colour
                Color c = Settings.backgroundColour;

                // clear screen to background colour
                GL.ClearColor(Settings.backgroundColour);
                GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);

                // render solid parts
                for (int i = 0; i < m_elements.Count; i++)
                {
                    if (m_elements[i] != null && !m_elements[i].IsSemitrans())
                        m_elements[i].Draw();
                }

                // render transparent parts
                for (int i = 0; i < m_elements.Count; i++)
                {
                    // Semitransparent meshes are drawn in a second pass, after every opaque mesh.
                    // This way they are composited over the finished opaque scene.
                    if (m_elements[i] != null && m_elements[i].IsSemitrans())
                        m_elements[i].Draw();
                }

                // Resets the lighting, alpha test, blending, buffer and texture bindings left by
                // mesh drawing before the overlays are drawn.
                GL.Disable(EnableCap.Lighting);
                GL.Disable(EnableCap.AlphaTest);
                GL.Disable(EnableCap.Blend);

                GL.BindBuffer(BufferTarget.ArrayBuffer, 0);
                GL.BindBuffer(BufferTarget.ElementArrayBuffer, 0);
                GL.BindTexture(TextureTarget.Texture2D, 0);

                // Overlays are still depth-tested but do not write depth; the mask is restored at
                // the end of the redraw.
                GL.DepthMask(false);
                
                if (Settings.m_particlePhysics != null)
                {
                    Settings.m_particlePhysics.RenderSelf();
                }

                // draw bones
                if (Settings.m_skeletonData != null)
                {
                    Settings.m_skeletonData.RenderSelf();
                }

                GL.Color4(1.0f, 1.0f, 1.0f, 1.0f);

                // Each box is sent as twelve edges in 24 vertices taken in pairs: four edges along
                // X, four along Y and four along Z.
                GL.Begin(BeginMode.Lines);
                foreach (BoxBound b in m_debugBounds)
                {
                    GL.Vertex3(b.MinX, b.MinY, b.MinZ);
                    GL.Vertex3(b.MaxX, b.MinY, b.MinZ);

                    GL.Vertex3(b.MinX, b.MaxY, b.MinZ);
                    GL.Vertex3(b.MaxX, b.MaxY, b.MinZ);
                    
                    GL.Vertex3(b.MinX, b.MaxY, b.MaxZ);
                    GL.Vertex3(b.MaxX, b.MaxY, b.MaxZ);
                    
                    GL.Vertex3(b.MinX, b.MinY, b.MaxZ);
                    GL.Vertex3(b.MaxX, b.MinY, b.MaxZ);

                    GL.Vertex3(b.MinX, b.MinY, b.MinZ);
                    GL.Vertex3(b.MinX, b.MaxY, b.MinZ);

                    GL.Vertex3(b.MaxX, b.MinY, b.MinZ);
                    GL.Vertex3(b.MaxX, b.MaxY, b.MinZ);

                    GL.Vertex3(b.MaxX, b.MinY, b.MaxZ);
                    GL.Vertex3(b.MaxX, b.MaxY, b.MaxZ);

                    GL.Vertex3(b.MinX, b.MinY, b.MaxZ);
                    GL.Vertex3(b.MinX, b.MaxY, b.MaxZ);

                    GL.Vertex3(b.MinX, b.MinY, b.MinZ);
                    GL.Vertex3(b.MinX, b.MinY, b.MaxZ);

                    GL.Vertex3(b.MaxX, b.MinY, b.MinZ);
                    GL.Vertex3(b.MaxX, b.MinY, b.MaxZ);

                    GL.Vertex3(b.MaxX, b.MaxY, b.MinZ);
                    GL.Vertex3(b.MaxX, b.MaxY, b.MaxZ);

                    GL.Vertex3(b.MinX, b.MaxY, b.MinZ);
                    GL.Vertex3(b.MinX, b.MaxY, b.MaxZ);
                }
                GL.End();

                // Lighting is left enabled here; the next redraw sets it again from
                // Settings.lighting.
                GL.Enable(EnableCap.Lighting);

                GL.DepthMask(true);

                // Cleared only after a complete redraw; the next InvalidateView sets it again.
                m_viewDirty = false;
            }
            SwapBuffers();
        }

        public void ReloadShaders()
        {
            // Only destroys the shaders. The redraw triggered by InvalidateView finds them invalid
            // and recreates them.
            m_shader.Destroy();
            m_glassShader.Destroy();
            InvalidateView();
        }

        protected void LoadShaders()
        {
            m_shader.Create();
            m_glassShader.Create();

            TextureTarget retTarget;
            ImageDDS.LoadFromDisk("/textures/blue.dds", out m_blueTexture, out retTarget);
            ImageDDS.LoadFromDisk("/textures/white.dds", out m_whiteTexture, out retTarget);
            ImageDDS.LoadFromDisk("/textures/gray.dds", out m_grayTexture, out retTarget);
            ImageDDS.LoadFromDisk("/textures/black.dds", out m_blackTexture, out retTarget);
            ImageDDS.LoadFromDisk("/textures/env.dds", out m_envTexture, out retTarget);

            GL.TexParameter(TextureTarget.TextureCubeMap, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
            GL.TexParameter(TextureTarget.TextureCubeMap, TextureParameterName.TextureWrapT, (int)TextureWrapMode.ClampToEdge);

        }

        protected OpenTK.Vector3 VectorFromColor(Color c, float intensity)
        {
            // Maps 0–255 channels to 0–1 and scales them, ignoring alpha. For example, (255, 128,
            // 0) at intensity 0.5 gives about (0.5, 0.251, 0).
            return new OpenTK.Vector3(((float) c.R) / 255.0f, ((float) c.G) / 255.0f, ((float) c.B) / 255.0f) * intensity;
        }

        protected OpenTK.Vector3 VectorFromColor(Color c)
        {
            return VectorFromColor(c, 1.0f);
        }

        /// <summary>
        /// Writes camera matrices, lights and attenuation into the given shader, which the caller
        /// must have activated. A location of -1 means the shader lacks that uniform, and it is
        /// skipped.
        /// </summary>
        protected void SetShaderFrameStates(Shader shader)
        {
            // Calculate camera space
            float bx, by, bz, br;
            m_sceneBound.CalcBoundSphere(out bx, out by, out bz, out br);
            // Keeps the radius at least 0.01 for empty or point-sized bounds, so the front and
            // back planes stay at least 0.02 apart.
            if (br < 0.01f)
            {
                br = 0.01f;
            }

            // Unit vector from the focus to the camera, built from azimuth and elevation. For
            // azimuth 0 and elevation 0 it is (0, 0, 1), placing the camera on +Z.
            float dx = (float) (Math.Sin(m_cameraAzim) * Math.Cos(m_cameraElev));
            float dy = (float) Math.Sin(m_cameraElev);
            float dz = (float) (Math.Cos(m_cameraAzim) * Math.Cos(m_cameraElev));
            OpenTK.Vector3 pcam = m_cameraFocus + new OpenTK.Vector3(dx, dy, dz) * m_cameraDist;
            OpenTK.Vector3 pbound = new OpenTK.Vector3(bx, by, bz);

            // Calculate camera planes
            OpenTK.Vector3 cameraPlaneVec = new OpenTK.Vector3(-dx, -dy, -dz);
            // cameraPlaneVec points from the camera toward the focus. The sphere's nearest and
            // farthest points along it give the near and far planes.
            OpenTK.Vector3 pBoundFront = pbound + cameraPlaneVec * br;
            OpenTK.Vector3 pBoundBack  = pbound - cameraPlaneVec * br;
            
            // Example: focus and sphere centre at the origin, radius 1, distance 3 gives near 2
            // and far 4. With the camera inside the sphere, near would be negative and is clamped
            // to 0.001.
            float near = OpenTK.Vector3.Dot(pBoundFront - pcam, cameraPlaneVec);
            near = Math.Max(0.001f, near);

            float far = OpenTK.Vector3.Dot(pBoundBack - pcam, cameraPlaneVec); 
            // Keeps far no smaller than near/10000 and no smaller than 1e-5.
            far = Math.Max(far, near / 10000.0f);
            far = Math.Max(far, 1.0e-5f);

            // Calculate projection matrix
            OpenTK.Matrix4 projmat = new OpenTK.Matrix4();
            // Uses the full CameraFov in radians, with Width/Height as the aspect ratio.
            OpenTK.Matrix4.CreatePerspectiveFieldOfView(((2.0f * (float) Math.PI) / 360.0f) * Settings.CameraFov,
                                                        (float) Width / (float) Height, near, far, out projmat);

            // Calculate lookat matrix
            OpenTK.Matrix4 lookat = OpenTK.Matrix4.LookAt(pcam, m_cameraFocus, new OpenTK.Vector3(0.0f, 1.0f, 0.0f));
            // The inverse view is the camera's world transform; its fourth row holds the camera
            // position used for light 0.
            OpenTK.Matrix4 lookatInv = OpenTK.Matrix4.Invert(lookat);

            // Calculate world matrix
            OpenTK.Matrix4 worldmat = OpenTK.Matrix4.Identity;

            // Calculate view projection matrix
            OpenTK.Matrix4 viewprojmat = lookat * projmat;

            // Retrieve shader float4 uniform locations
            int attrWorld = shader.GetUniformLocation("_world");
            int attrView = shader.GetUniformLocation("_view");
            int attrNormView = shader.GetUniformLocation("_cameraMat");
            int attrModelViewProj = shader.GetUniformLocation("_viewProjection");

            // Retrieve shader float3 uniform locations
            int attrLight0Position = shader.GetUniformLocation("_light0Position");
            int attrLight1Position = shader.GetUniformLocation("_light1Position");
            int attrLight2Position = shader.GetUniformLocation("_light2Position");
            int attrLightAmbient = shader.GetUniformLocation("_lightAmbient");
            int attrLight0Colour = shader.GetUniformLocation("_light0Colour");
            int attrLight1Colour = shader.GetUniformLocation("_light1Colour");
            int attrLight2Colour = shader.GetUniformLocation("_light2Colour");

            // Retrieve shader float uniform locations
            int attrLightAttenNear = shader.GetUniformLocation("_lightAttenNear");
            int attrLightAttenFar = shader.GetUniformLocation("_lightAttenFar");

            // Set shader float4 uniforms
            if (attrWorld != -1)
            {
                // Each matrix is sent as four vec4 rows, to the returned location and the next
                // three. The shader uniform must therefore occupy four consecutive locations.
                GL.Uniform4(attrWorld, worldmat.Row0);
                GL.Uniform4(attrWorld + 1, worldmat.Row1);
                GL.Uniform4(attrWorld + 2, worldmat.Row2);
                GL.Uniform4(attrWorld + 3, worldmat.Row3);
            }

            if (attrView != -1)
            {
                GL.Uniform4(attrView, lookat.Row0);
                GL.Uniform4(attrView + 1, lookat.Row1);
                GL.Uniform4(attrView + 2, lookat.Row2);
                GL.Uniform4(attrView + 3, lookat.Row3);
            }

            if (attrNormView != -1)
            {
                GL.Uniform4(attrNormView, lookatInv.Row0);
                GL.Uniform4(attrNormView + 1, lookatInv.Row1);
                GL.Uniform4(attrNormView + 2, lookatInv.Row2);
                GL.Uniform4(attrNormView + 3, lookatInv.Row3);
            }

            if (attrModelViewProj != -1)
            {
                GL.Uniform4(attrModelViewProj, viewprojmat.Row0);
                GL.Uniform4(attrModelViewProj + 1, viewprojmat.Row1);
                GL.Uniform4(attrModelViewProj + 2, viewprojmat.Row2);
                GL.Uniform4(attrModelViewProj + 3, viewprojmat.Row3);
            }

            // Set shader float3 uniforms
            if (attrLight0Position != -1)
            {
                // Light 0 is placed at the camera, so the model is lit from the viewpoint. Lights
                // 1 and 2 get zero position and zero colour.
                GL.Uniform3(attrLight0Position, new Vector3(lookatInv.M41, lookatInv.M42, lookatInv.M43));
            }
            if (attrLight1Position != -1)
            {
                GL.Uniform3(attrLight1Position, new Vector3(0.0f, 0.0f, 0.0f));
            }
            if (attrLight2Position != -1)
            {
                GL.Uniform3(attrLight2Position, new Vector3(0.0f, 0.0f, 0.0f));
            }
            if (attrLightAmbient != -1)
            {
                GL.Uniform3(attrLightAmbient, VectorFromColor(Settings.ambientColour));
            }
            if (attrLight0Colour != -1)
            {
                GL.Uniform3(attrLight0Colour, VectorFromColor(Settings.lightColour));
            }
            if (attrLight1Colour != -1)
            {
                GL.Uniform3(attrLight1Colour, new Vector3(0.0f, 0.0f, 0.0f));
            }
            if (attrLight2Colour != -1)
            {
                GL.Uniform3(attrLight2Colour, new Vector3(0.0f, 0.0f, 0.0f));
            }
            
            // Set shader float uniforms
            if (attrLightAttenNear != -1)
            {
                // Attenuation values are fixed at 0 (near) and 50 (far).
                GL.Uniform1(attrLightAttenNear, 0.0f);
            }

            if (attrLightAttenFar != -1)
            {
                GL.Uniform1(attrLightAttenFar, 50.0f);
            }
        }

        public void SetShaderModelStates(Material material)
        {
            // Glass materials use the glass shader and all others the default one. The chosen
            // shader stays active for the draw that follows.
            Shader shader = (material.m_type == Material.Type.Glass) ? m_glassShader : m_shader;
            shader.Activate();

            // Retrieve shader float sampler uniform indices
            int attrColourMap1 = shader.GetUniformLocation("_colourMap1");
            int attrNormalMap1 = shader.GetUniformLocation("_normalMap1");
            int attrSpecularMap1 = shader.GetUniformLocation("_specularMap1");
            int attrEnvMap1 = shader.GetUniformLocation("_envMap1");
            int attrFresnelPower = shader.GetUniformLocation("_fresnelPower");
            int attrFresnelBias = shader.GetUniformLocation("_fresnelBias");
            int attrFresnelScale = shader.GetUniformLocation("_fresnelScale");
            
            // Set shader sampler uniforms
            if (attrColourMap1 != -1)
            {
                // Colour, normal, specular and environment maps go to units 0–3. Each falls back
                // to the gray, blue, black or env texture when its material slot is 0. The first
                // three also fall back when their override setting is on.
                GL.ActiveTexture(TextureUnit.Texture0);
                GL.BindTexture(TextureTarget.Texture2D, (material.m_textures[0] != 0 && !Settings.overrideColour) ? material.m_textures[0] : m_grayTexture);
                GL.Uniform1(attrColourMap1, 0);
            }
            if (attrNormalMap1 != -1)
            {
                GL.ActiveTexture(TextureUnit.Texture1);
                GL.BindTexture(TextureTarget.Texture2D, (material.m_textures[1] != 0 && !Settings.overrideNormal) ? material.m_textures[1] : m_blueTexture);
                GL.Uniform1(attrNormalMap1, 1);
            }
            if (attrSpecularMap1 != -1)
            {
                GL.ActiveTexture(TextureUnit.Texture2);
                GL.BindTexture(TextureTarget.Texture2D, (material.m_textures[2] != 0 && !Settings.overrideSpecular) ? material.m_textures[2] : m_blackTexture);
                GL.Uniform1(attrSpecularMap1, 2);
            }
            if (attrEnvMap1 != -1)
            {
                GL.ActiveTexture(TextureUnit.Texture3);
                // The environment map comes from material slot 7 and is bound as a cube map,
                // unlike the 2D maps above.
                GL.BindTexture(TextureTarget.TextureCubeMap, (material.m_textures[7] != 0) ? material.m_textures[7] : m_envTexture);
                GL.Uniform1(attrEnvMap1, 3);
            }

            // One buffer is reused for the three Fresnel constants, and only its first component
            // is uploaded each time. The last GetConstant argument differs per constant: 4, 0 and
            // 1.
            float[] rgbaVec = new float[4];
            if (attrFresnelPower != -1)
            {
                material.GetConstant(0xD45BEC3D, rgbaVec, 4.0f);
                GL.Uniform1(attrFresnelPower, rgbaVec[0]);
            }
            if (attrFresnelBias != -1)
            {
                material.GetConstant(0xF60D3C31, rgbaVec, 0.0f);
                GL.Uniform1(attrFresnelBias, rgbaVec[0]);
            }
            if (attrFresnelScale != -1)
            {
                material.GetConstant(0x9397C819, rgbaVec, 1.0f);
                GL.Uniform1(attrFresnelScale, rgbaVec[0]);
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GLView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "GLView";
            this.Size = new System.Drawing.Size(0, 0);
            this.ResumeLayout(false);
        }
        
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Only a left press takes capture. Capture then gates all dragging in OnMouseMove and
            // pauses auto-rotation in HandleIdleTime.
            if (!Capture)
            {
                if (e.Button == MouseButtons.Left)
                {
                    Capture = true;
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (Capture)
            {
                int deltaX = e.X - m_lastMouseX;
                int deltaY = e.Y - m_lastMouseY;

                // Elevation stops at ±0.49π, about ±88°. This keeps the view direction from
                // becoming parallel to the fixed (0, 1, 0) up vector given to LookAt.
                const float maxElevation = (float) (Math.PI * 0.49);

                if (e.Button == MouseButtons.Left)
                {
                    // Orbit camera
                    m_cameraAzim -= (float) deltaX * 0.01f;
                    // 0.01 rad per pixel on both axes, so a 100-pixel drag turns the camera by
                    // about 57°.
                    m_cameraElev += (float) deltaY * 0.01f;

                    if (m_cameraElev > maxElevation)
                    {
                        m_cameraElev = maxElevation;
                    }
                    else if (m_cameraElev < -maxElevation)
                    {
                        m_cameraElev = -maxElevation;
                    }

                    InvalidateView();
                }
                else if (e.Button == MouseButtons.Middle)
                {
                    // Pan camera

                    float dx = (float) (Math.Sin(m_cameraAzim) * Math.Cos(m_cameraElev));
                    float dy = (float) Math.Sin(m_cameraElev);
                    float dz = (float) (Math.Cos(m_cameraAzim) * Math.Cos(m_cameraElev));
                    OpenTK.Vector3 pcam = new OpenTK.Vector3(dx * m_cameraDist + m_cameraFocus.X, dy * m_cameraDist + m_cameraFocus.Y, dz * m_cameraDist + m_cameraFocus.Z);

                    OpenTK.Matrix4 lookat = OpenTK.Matrix4.LookAt(pcam, m_cameraFocus, new OpenTK.Vector3(0.0f, 1.0f, 0.0f));
                    OpenTK.Matrix4 lookatInv = OpenTK.Matrix4.Invert(lookat);

                    // Moves the focus along the camera's right axis (first row of the inverse
                    // view) and up axis (second row), scaled by distance. For example, distance 10
                    // and a 50-pixel drag shift it by 1 unit.
                    m_cameraFocus.X -= lookatInv.M11 * (float) deltaX * m_cameraDist * 0.002f;
                    m_cameraFocus.Y -= lookatInv.M12 * (float) deltaX * m_cameraDist * 0.002f;
                    m_cameraFocus.Z -= lookatInv.M13 * (float) deltaX * m_cameraDist * 0.002f;

                    m_cameraFocus.X += lookatInv.M21 * (float) deltaY * m_cameraDist * 0.002f;
                    m_cameraFocus.Y += lookatInv.M22 * (float) deltaY * m_cameraDist * 0.002f;
                    m_cameraFocus.Z += lookatInv.M23 * (float) deltaY * m_cameraDist * 0.002f;

                    InvalidateView();
                }
                else if (e.Button == MouseButtons.Right)
                {
                    // move camera
                    m_cameraDist *= (float) (1.0 + (float) deltaY * 0.02);
                    // Each pixel of vertical drag scales the distance by 2%: 10 pixels down
                    // multiplies it by 1.2, 10 up by 0.8. The result is then clamped to 0.01–1000.
                    if (m_cameraDist < 0.01f)
                    {
                        m_cameraDist = 0.01f;
                    }
                    else if (m_cameraDist > 1000.0f)
                    {
                        m_cameraDist = 1000.0f;
                    }

                    InvalidateView();
                }
            }

            // Recorded on every move, captured or not. The first delta of a drag is therefore
            // measured from the last position seen before the press.
            m_lastMouseX = e.X;
            m_lastMouseY = e.Y;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Releasing any button ends the capture.
            if (Capture)
            {
                Capture = false;
            }
        }

        public void InvalidateView()
        {
            // Marks the scene for a full redraw and queues a paint. Several calls before the paint
            // still produce a single redraw.
            m_viewDirty = true;
            Invalidate();
        }

        public void ResetDebugBounds()
        {
            // Does not request a redraw; the removed boxes vanish on the next dirty paint.
            // RemoveDebugBound below behaves the same.
            m_debugBounds.Clear();
        }

        public void AddDebugBound(BoxBound bound)
        {
            m_debugBounds.Add(bound);
            InvalidateView();
        }

        public void RemoveDebugBound(BoxBound bound)
        {
            m_debugBounds.Remove(bound);
        }
    }
}
