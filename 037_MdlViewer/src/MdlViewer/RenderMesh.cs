/*
 * Turns one loaded model element into drawable GL data. Create reads the positions, normals,
 * texture coordinates and blend streams into arrays. ApplySkinning rewrites the drawn positions
 * and normals from the bind pose and marks them dirty. Draw sets shader states through
 * Settings.glView, uploads the interleaved vertices when they are dirty and issues the draw. Draw
 * and Dispose need the GL context current.
 */
using System;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Home.Model.Load;

namespace MdlViewer
{
    /// <summary>
    /// One model element ready to draw: positions, normals and the first UV set taken from its
    /// vertex streams, and its material. GL buffers are made on the first Draw, since that needs a
    /// current GL context; nothing before Draw touches GL.
    /// </summary>
    public class RenderMesh : IDisposable
    {
        private ModelData.ElementData m_element;
        private Material m_material;

        /// <summary>
        /// The bind arrays keep the pose read from the streams; the unprefixed arrays hold what is
        /// drawn, and ApplySkinning overwrites them from the bind ones.
        /// </summary>
        private Vector3[] m_bindPositions;
        private Vector3[] m_bindNormals;
        private Vector3[] m_positions;
        private Vector3[] m_normals;
        private Vector2[] m_texCoords;
        private float[] m_blendIndices;
        private float[] m_blendWeights;
        /// <summary>
        /// Number of floats per vertex in the blend streams, which is the number of joints that can
        /// influence each vertex.
        /// </summary>
        private int m_blendCount;

        private int m_vertexBuffer;
        private int m_indexBuffer;
        /// <summary>
        /// Starts true so that the first Draw uploads the vertex data.
        /// </summary>
        private bool m_vertexDirty = true;

        public static RenderMesh Create(ModelData.ElementData element, ModelData.MaterialData material)
        {
            RenderMesh rm = new RenderMesh();
            rm.m_element = element;
            rm.m_material = new Material(material);

            int numVertices = (int)element.numVertices;
            rm.m_bindPositions = new Vector3[numVertices];
            rm.m_bindNormals = new Vector3[numVertices];
            rm.m_texCoords = new Vector2[numVertices];

            foreach (ModelData.VertexStreamData stream in element.vertexStreams)
            {
                string name = ModelData.hashMap[stream.nameHash];
                // Floats per vertex, taken from the stream length: 300 floats over 100 vertices
                // gives 3. Max avoids dividing by zero for an empty element.
                int comps = stream.data.Length / Math.Max(numVertices, 1);
                if (name == "IN.position")
                {
                    ReadVectors(stream.data, comps, rm.m_bindPositions);
                }
                else if (name == "IN.normal")
                {
                    ReadVectors(stream.data, comps, rm.m_bindNormals);
                }
                else if (name == "IN.texCoord")
                {
                    // the UV set chosen in Settings, when the stream holds more than one
                    int offset = (comps >= 2 * (Settings.uvSet + 1)) ? 2 * Settings.uvSet : 0;
                    // With uvSet 1 and 4 floats per vertex, the offset is 2, so the second pair is
                    // read; with only 2 floats the offset falls back to 0. Streams with fewer than
                    // 2 floats per vertex leave the UVs at zero.
                    for (int v = 0; v < numVertices && comps >= 2; v++)
                    {
                        rm.m_texCoords[v] = new Vector2(stream.data[v * comps + offset], stream.data[v * comps + offset + 1]);
                    }
                }
                else if (name == "IN.blendIndices")
                {
                    // Blend streams are kept flat and read later at index v * m_blendCount + k;
                    // the weights stream is read with the same stride.
                    rm.m_blendIndices = stream.data;
                    rm.m_blendCount = comps;
                }
                else if (name == "IN.blendWeights")
                {
                    rm.m_blendWeights = stream.data;
                }
            }

            // Copies, so that skinning writes the drawn arrays while the bind arrays stay
            // untouched and each ApplySkinning starts again from the bind pose.
            rm.m_positions = (Vector3[])rm.m_bindPositions.Clone();
            rm.m_normals = (Vector3[])rm.m_bindNormals.Clone();
            return rm;
        }

        private static void ReadVectors(float[] data, int comps, Vector3[] result)
        {
            // Components past the third are skipped and missing ones become zero: with comps 2, z
            // is 0.
            for (int v = 0; v < result.Length; v++)
            {
                result[v] = new Vector3(data[v * comps],
                                        comps > 1 ? data[v * comps + 1] : 0.0f,
                                        comps > 2 ? data[v * comps + 2] : 0.0f);
            }
        }

        public bool IsSemitrans()
        {
            return m_material.IsSemitrans();
        }

        /// <summary>
        /// Extends the bound passed in with the current, possibly skinned, positions; it never
        /// resets the bound.
        /// </summary>
        public void CalcLocalBound(ref BoxBound bound)
        {
            foreach (Vector3 p in m_positions)
            {
                bound.Extend(p.X, p.Y, p.Z);
            }
        }

        /// <summary>
        /// Moves each vertex from its bind position by the weighted skinning matrices of the
        /// joints it is bound to. Meshes without blend streams are left as they are.
        /// </summary>
        public void ApplySkinning(SkeletonData skeleton)
        {
            if (m_blendIndices == null || m_blendWeights == null || m_blendCount == 0)
                return;

            for (int v = 0; v < m_positions.Length; v++)
            {
                Vector3 p = Vector3.Zero;
                Vector3 n = Vector3.Zero;
                for (int k = 0; k < m_blendCount; k++)
                {
                    float w = m_blendWeights[v * m_blendCount + k];
                    int joint = (int)m_blendIndices[v * m_blendCount + k];
                    // Zero weights and joints beyond the skeleton are skipped; the remaining
                    // weights are not rescaled.
                    if (w == 0.0f || joint >= skeleton.m_joints.Count)
                        continue;
                    Matrix4 m = skeleton.m_joints[joint].skinningMatrix;
                    // TransformPosition includes the matrix translation and TransformVector leaves
                    // it out, so normals get only the linear part and are not renormalised.
                    p += Vector3.TransformPosition(m_bindPositions[v], m) * w;
                    n += Vector3.TransformVector(m_bindNormals[v], m) * w;
                }
                m_positions[v] = p;
                m_normals[v] = n;
            }
            m_vertexDirty = true;
        }

        public void Draw()
        {
            m_material.LoadTextures();
            Settings.glView.SetShaderModelStates(m_material);

            // A zero index buffer means this mesh has not drawn yet, so both buffers are made
            // here. Indices upload once at 2 bytes each, to match UnsignedShort in DrawElements.
            if (m_indexBuffer == 0)
            {
                GL.GenBuffers(1, out m_indexBuffer);
                GL.BindBuffer(BufferTarget.ElementArrayBuffer, m_indexBuffer);
                GL.BufferData(BufferTarget.ElementArrayBuffer, (IntPtr)(m_element.indices.Length * 2), m_element.indices, BufferUsageHint.StaticDraw);
                GL.GenBuffers(1, out m_vertexBuffer);
            }

            // interleaved position, normal, texcoord: 8 floats per vertex
            GL.BindBuffer(BufferTarget.ArrayBuffer, m_vertexBuffer);
            if (m_vertexDirty)
            {
                // Positions, normals and UVs are interleaved as 8 floats per vertex. The 32-byte
                // stride in EnableAttribute and the offsets 0, 12 and 24 bytes below must stay in
                // step with this layout.
                float[] verts = new float[m_positions.Length * 8];
                for (int v = 0; v < m_positions.Length; v++)
                {
                    verts[v * 8 + 0] = m_positions[v].X;
                    verts[v * 8 + 1] = m_positions[v].Y;
                    verts[v * 8 + 2] = m_positions[v].Z;
                    verts[v * 8 + 3] = m_normals[v].X;
                    verts[v * 8 + 4] = m_normals[v].Y;
                    verts[v * 8 + 5] = m_normals[v].Z;
                    verts[v * 8 + 6] = m_texCoords[v].X;
                    verts[v * 8 + 7] = m_texCoords[v].Y;
                }
                GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(verts.Length * 4), verts, BufferUsageHint.DynamicDraw);
                m_vertexDirty = false;
            }

            int program;
            // Attribute locations come from whichever program SetShaderModelStates left bound. A
            // missing attribute gives -1, which EnableAttribute and the cleanup skip.
            GL.GetInteger(GetPName.CurrentProgram, out program);
            int attrPosition = GL.GetAttribLocation(program, "IN_position");
            int attrNormal = GL.GetAttribLocation(program, "IN_normal");
            int attrTexCoord = GL.GetAttribLocation(program, "IN_texCoord");
            EnableAttribute(attrPosition, 3, 0);
            EnableAttribute(attrNormal, 3, 12);
            EnableAttribute(attrTexCoord, 2, 24);

            ModelData.MaterialData md = m_material.Data;
            if (md.IsAlphaBlendEnabled())
            {
                GL.Enable(EnableCap.Blend);
                GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            }
            else
            {
                GL.Disable(EnableCap.Blend);
            }
            if (md.IsCullEnabled())
                GL.Enable(EnableCap.CullFace);
            else
                GL.Disable(EnableCap.CullFace);
            // Depth writes stay on for opaque materials; a blended material writes depth only when
            // its z-write flag is set.
            GL.DepthMask(md.IsZWriteEnabled() || !md.IsAlphaBlendEnabled());

            GL.BindBuffer(BufferTarget.ElementArrayBuffer, m_indexBuffer);
            GL.DrawElements(PrimitiveType.TriangleStrip, m_element.indices.Length, DrawElementsType.UnsignedShort, IntPtr.Zero);

            if (attrPosition != -1) GL.DisableVertexAttribArray(attrPosition);
            if (attrNormal != -1) GL.DisableVertexAttribArray(attrNormal);
            if (attrTexCoord != -1) GL.DisableVertexAttribArray(attrTexCoord);
            // Face culling is switched back off and the depth mask back on, so the next mesh
            // starts from a known state; blending is left as this mesh set it.
            GL.Disable(EnableCap.CullFace);
            GL.DepthMask(true);
        }

        private static void EnableAttribute(int location, int size, int offset)
        {
            if (location == -1)
                return;
            GL.EnableVertexAttribArray(location);
            GL.VertexAttribPointer(location, size, VertexAttribPointerType.Float, false, 8 * 4, offset);
        }

        /// <summary>
        /// Frees the GL buffers, if Draw ever made them.
        /// </summary>
        public void Dispose()
        {
            // Both buffers are made together, so a non-zero index buffer stands for both.
            if (m_indexBuffer != 0)
            {
                GL.DeleteBuffers(1, ref m_indexBuffer);
                GL.DeleteBuffers(1, ref m_vertexBuffer);
                m_indexBuffer = m_vertexBuffer = 0;
            }
        }
    }
}
