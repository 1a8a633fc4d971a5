/*
 * Turns a binary HEM model into ModelData. After checking the four-byte magic and reading a header
 * of five big-endian counts, it walks three BinReader cursors in parallel: r over the 80-byte mesh
 * records, primData over 16-bit indices and vertData over 44-byte vertices, with the last two
 * regions each starting on a 128-byte boundary. Each mesh record yields one material, whose three
 * texture file names are built from the model path, and three elements that share its instance
 * hash and carry six decoded float vertex streams.
 */
using System.IO;

namespace Home.Model.Load {
    public class LoadModelHem {
        /// <summary>
        /// Counts for one of the three sub-meshes in a mesh record; in the file each takes 6 bytes,
        /// the last being a padding byte that is skipped with ReadChar.
        /// </summary>
        public struct HemMesh {
            public ushort numIndices;
            public ushort numVertices;
            public byte primType;
        }

        public static ModelData Load(string filename) {
            byte[] data = File.ReadAllBytes(filename);
            if (data == null) {
                return null;
            }

            if (data[0] != 'H' || data[1] != 'E' || data[2] != 'M' || data[3] != 0) {
                return null;
            }
            
            // Path without its extension, used to name texture files: for models/chair.hem,
            // texture id 7 becomes models/chair_7.gtf. A name with no dot makes LastIndexOf return
            // -1 and Substring throw.
            string basePath = filename.Substring(0, filename.LastIndexOf('.'));

            ModelData model = new ModelData();

            // The header follows the 4-byte magic and holds five uints, so mesh records start at
            // offset 24.
            BinReader r = new BinReader(data, 4);
            uint version1 = r.ReadUInt();
            uint version2 = r.ReadUInt();
            uint numMeshes = r.ReadUInt();
            uint numTriIndices = r.ReadUInt();
            uint numVertices = r.ReadUInt();
            ushort totalVertices = 0;

            // With 2 meshes the records end at 24 + 160 = 184, so indices begin at Align(184, 128)
            // = 256; 300 indices of 2 bytes end at 856, so vertices begin at 896.
            BinReader primData = new BinReader(data, LoadUtils.Align(r.m_offset + numMeshes*80, 128));
            BinReader vertData = new BinReader(data, LoadUtils.Align(primData.m_offset + numTriIndices*2, 128));

            // Three elements per mesh: sub-mesh j of mesh i lands at index i*3 + j.
            model.elements = new ModelData.ElementData[numMeshes * 3];
            model.materials = new ModelData.MaterialData[numMeshes];

            // Read meshes
            for (int i = 0; i < numMeshes; ++i) {
                // These reads must keep this order and these sizes (60 bytes of fields, 18 of
                // sub-mesh counts and 2 of padding) so that r ends exactly on the next 80-byte
                // record.
                uint materialType = r.ReadUChar();
                byte renderFlags = r.ReadUChar();
                ushort sourceBlendFunc = r.ReadUShort();
                ushort destBlendFunc = r.ReadUShort();
                ushort alphaTestFunc = r.ReadUShort();
                float alphaTestRef = r.ReadFloat();
                uint materialInstanceHash = r.ReadUInt();
                float[] boundsMin = new float[4];
                for (int j = 0; j < 4; ++j)
                    boundsMin[j] = r.ReadFloat();
                float[] boundsMax = new float[4];
                for (int j = 0; j < 4; ++j)
                    boundsMax[j] = r.ReadFloat();
                uint[] textureIds = new uint[3] {
                    r.ReadUInt(),
                    r.ReadUInt(),
                    r.ReadUInt()
                };
                LoadModelHem.HemMesh[] meshInfo = new LoadModelHem.HemMesh[3];
                for (int j = 0; j < 3; ++j) {
                    meshInfo[j].numIndices = r.ReadUShort();
                    meshInfo[j].numVertices = r.ReadUShort();
                    meshInfo[j].primType = r.ReadUChar();
                    r.ReadChar();
                }
                r.ReadUShort(); // padding

                model.materials[i] = new ModelData.MaterialData();
                model.materials[i].materialInstanceHash = materialInstanceHash;
                // Slot names are fixed and pair by position with the three texture files below.
                model.materials[i].textureHashes = new uint[3] {
                    Hash.kHash_colourMap,
                    Hash.kHash_normalMap,
                    Hash.kHash_specularMap
                };

                model.materials[i].textures = new ModelData.TextureData[3] {
                    new ModelData.TextureData { filename = basePath + "_" + textureIds[0] + ".gtf" },
                    new ModelData.TextureData { filename = basePath + "_" + textureIds[1] + ".gtf" },
                    new ModelData.TextureData { filename = basePath + "_" + textureIds[2] + ".gtf" }
                };

                // Remaps the file's flag bits to render-state bits: 0x05 (bits 0 and 2) becomes 2
                // | 8 = 10.
                model.materials[i].renderStateBits =
                    ((renderFlags & 0x01) != 0 ? 2u : 0u) | // kCulling
                    ((renderFlags & 0x02) != 0 ? 1u : 0u) | // kZTestWrite
                    ((renderFlags & 0x04) != 0 ? 8u : 0u);  // kTransparency

                model.materials[i].sourceBlendFunc = sourceBlendFunc;
                model.materials[i].destBlendFunc = destBlendFunc;
                model.materials[i].alphaTestFunc = alphaTestFunc;
                model.materials[i].alphaTestRef = alphaTestRef;

                for (int j = 0; j < 3; ++j) {
                    ModelData.ElementData e = new ModelData.ElementData();
                    model.elements[i*3 + j] = e;

                    e.primitiveType = meshInfo[j].primType;
                    // Same value as the material's materialInstanceHash, which is what ties an
                    // element to its material.
                    e.materialHash = materialInstanceHash;

                    e.indices = new ushort[meshInfo[j].numIndices];
                    for (int k = 0; k < meshInfo[j].numIndices; ++k)
                        e.indices[k] = (ushort)(primData.ReadUShort() - totalVertices);

                    e.numVertices = meshInfo[j].numVertices;
                    // 12 bytes of position, 8 of texCoord, 8 of tangent, 8 of normal, 4 of packed
                    // weights and 4 index bytes add up to 44.
                    e.vertexStride = 44;

                    // All six streams are type 2 with offset 0 and hold already decoded floats,
                    // one array per field.
                    e.vertexStreams = new ModelData.VertexStreamData[6] {
                        new ModelData.VertexStreamData {
                            nameHash = Hash.kHash_IN_position,
                            offset = 0,
                            type = 2,
                            size = 3,
                            normalized = false,
                            data = new float[e.numVertices*3]
                        },
                        new ModelData.VertexStreamData {
                            nameHash = Hash.kHash_IN_texCoord,
                            offset = 0,
                            type = 2,
                            size = 2,
                            normalized = false,
                            data = new float[e.numVertices*2]
                        },
                        new ModelData.VertexStreamData {
                            nameHash = Hash.kHash_IN_tangent,
                            offset = 0,
                            type = 2,
                            size = 4,
                            normalized = false,
                            data = new float[e.numVertices*4]
                        },
                        new ModelData.VertexStreamData {
                            nameHash = Hash.kHash_IN_normal,
                            offset = 0,
                            type = 2,
                            size = 4,
                            normalized = false,
                            data = new float[e.numVertices*4]
                        },
                        new ModelData.VertexStreamData {
                            nameHash = Hash.kHash_IN_blendWeights,
                            offset = 0,
                            type = 2,
                            size = 3,
                            normalized = false,
                            data = new float[e.numVertices*3]
                        },
                        new ModelData.VertexStreamData {
                            nameHash = Hash.kHash_IN_blendIndices,
                            offset = 0,
                            type = 2,
                            size = 4,
                            normalized = false,
                            data = new float[e.numVertices*4]
                        }
                    };

                    for (int k = 0; k < meshInfo[j].numVertices; ++k) {
                        // Each sub-mesh is moved 2 units along x per index, so sub-mesh 2 is
                        // shifted by 4.
                        e.vertexStreams[0].data[k*3 + 0] = vertData.ReadFloat() + j*2;
                        e.vertexStreams[0].data[k*3 + 1] = vertData.ReadFloat();
                        e.vertexStreams[0].data[k*3 + 2] = vertData.ReadFloat();

                        e.vertexStreams[1].data[k*2 + 0] = vertData.ReadFloat();
                        e.vertexStreams[1].data[k*2 + 1] = vertData.ReadFloat();
                        
                        // Signed 16-bit components scale to about -1..1: 32767 gives 1.0 and
                        // -16384 gives about -0.5.
                        e.vertexStreams[2].data[k*4 + 0] = vertData.ReadShort() / 32767.0f;
                        e.vertexStreams[2].data[k*4 + 1] = vertData.ReadShort() / 32767.0f;
                        e.vertexStreams[2].data[k*4 + 2] = vertData.ReadShort() / 32767.0f;
                        e.vertexStreams[2].data[k*4 + 3] = vertData.ReadShort() / 32767.0f;

                        e.vertexStreams[3].data[k*4 + 0] = vertData.ReadShort() / 32767.0f;
                        e.vertexStreams[3].data[k*4 + 1] = vertData.ReadShort() / 32767.0f;
                        e.vertexStreams[3].data[k*4 + 2] = vertData.ReadShort() / 32767.0f;
                        e.vertexStreams[3].data[k*4 + 3] = vertData.ReadShort() / 32767.0f;

                        int blendWeights = vertData.ReadInt();
                        // Three weights are packed in one 32-bit word. Shifting left and then
                        // arithmetically right sign-extends bits 0-10 and bits 11-21 as 11-bit
                        // fields, which are divided by 1023, and bits 22-31 as a 10-bit field
                        // divided by 511. A word of 0x000003FF gives 1.0, 0 and 0.
                        e.vertexStreams[4].data[k*3 + 0] = ((blendWeights << 31-10 >> 0) >> 31-10) / 1023.0f;
                        e.vertexStreams[4].data[k*3 + 1] = ((blendWeights << 31-21 >> 0) >> 31-10) / 1023.0f;
                        e.vertexStreams[4].data[k*3 + 2] = (             blendWeights >> 32-10     ) /  511.0f;

                        e.vertexStreams[5].data[k*4 + 0] = vertData.ReadUChar();
                        e.vertexStreams[5].data[k*4 + 1] = vertData.ReadUChar();
                        e.vertexStreams[5].data[k*4 + 2] = vertData.ReadUChar();
                        e.vertexStreams[5].data[k*4 + 3] = vertData.ReadUChar();
                    }

                    // Runs across every mesh and sub-mesh, matching how the file numbers its
                    // indices.
                    totalVertices += meshInfo[j].numVertices;
                }
            }

            // Every HEM model gets the same bound, (0, 0, 0, 1).
            model.bound = new float[4];
            model.bound[0] = 0;
            model.bound[1] = 0;
            model.bound[2] = 0;
            model.bound[3] = 1;

            return model;
        }
    }
}
