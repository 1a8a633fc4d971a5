/*
 * Parses a binary model file into a ModelData tree. Load checks the four-byte header and the
 * version, then walks a top-level BinReader through the header fields. At each stored offset it
 * starts a sub-reader for the element, material, bound and LOD tables. Element and material
 * records are read in sequence from one shared sub-reader each, so every record loader must
 * consume its whole record for the next one to line up. Header or version problems return null
 * with errorString set, while counts that exceed the remaining bytes throw InvalidDataException
 * out of Load.
 */
using System;
using System.IO;

namespace Home.Model.Load
{
	public class LoadModelMdl
	{
		/// <summary>
		/// On success this returns the parsed model with an empty errorString; on a bad header or
		/// version it returns null with a message. Range errors inside the tables are not caught
		/// here, so callers must also handle InvalidDataException.
		/// </summary>
		public static ModelData Load(string filename, out string errorString)
		{
			byte[] data = File.ReadAllBytes(filename);
			if (data == null)
			{
				errorString = "unable to read file " + filename;
				return null;
			}

			// At least four bytes are needed because both the tag and the version come from
			// data[0] through data[3].
			if (data.Length < 4)
			{
				errorString = "invalid file header";
				return null;
			}

			uint tag = ModelDataUtils.MakeTag(data[0], data[1], data[2], data[3]);

			int version;
			// An MR04 header maps to MakeVersion(-2, 0) = -512, which the range check below
			// rejects with the unsupported-version message rather than the invalid-header one.
			if (data[0] == 'M' && data[1] == 'R' && data[2] == '0' && data[3] == '4')
			{
               version = ModelDataUtils.MakeVersion(-2, 0);
			}
			else if (data[0] == 'H' && data[1] == 'M')
			{
				// Bytes 2 and 3 are raw major and minor numbers, not digit characters: bytes 1 and
				// 4 give (1 << 8) | 4 = 260.
				version = ModelDataUtils.MakeVersion(data[2], data[3]);
			}
			else
			{
				errorString = "invalid file header (found " + ModelDataUtils.MakeTagString(tag) + ")";
				return null;
			}

			// The accepted range is 257 (1.1) through 260 (1.4) inclusive.
			if (version < ModelDataUtils.MakeVersion(1, 1) || version > ModelDataUtils.MakeVersion(1, 4))
			{
				errorString = "model version is unsupported (found " + ModelDataUtils.MakeTagString(tag) + ")";
				return null;
			}

            ModelData modelData = new ModelData();

			// The header is read in a fixed order: tag, skeleton key, joint count, then a
			// count-and-offset pair per table, so reordering these reads shifts every later field.
			BinReader bigReader = new BinReader(data, 0);
			modelData.tag = bigReader.ReadUInt();
			modelData.skeletonKey = bigReader.ReadUInt();
			modelData.jointCount = bigReader.ReadUInt();

            uint numElements = bigReader.ReadUInt();
            BinReader elementsReader = new BinReader(data, bigReader.ReadOffset());
            // Requiring at least one remaining byte per element before allocating keeps a corrupt
            // count from allocating an array larger than the file could describe.
            CheckCount(elementsReader, numElements, 1);
            modelData.elements = new ModelData.ElementData[numElements];
            for (int i = 0; i < modelData.elements.Length; ++i)
            {
                modelData.elements[i] = new ModelData.ElementData();
                // Each LoadElement call leaves elementsReader at the start of the next element
                // record.
                LoadElement(elementsReader, modelData.elements[i]);
            }

            uint numMaterials = bigReader.ReadUInt();
            BinReader materialsReader = new BinReader(data, bigReader.ReadOffset());
            CheckCount(materialsReader, numMaterials, 1);
            modelData.materials = new ModelData.MaterialData[numMaterials];
            for (int i = 0; i < modelData.materials.Length; ++i)
            {
                modelData.materials[i] = new ModelData.MaterialData();
                LoadMaterial(materialsReader, modelData.materials[i]);
            }

            // The bound table has no count; it is always four floats at the stored offset.
            BinReader boundReader = new BinReader(data, bigReader.ReadOffset());
            modelData.bound = new float[4];
            for(int i = 0; i < modelData.bound.Length; ++i)
            {
                modelData.bound[i] = boundReader.ReadFloat();
            }

            // Files from version 1.2 on carry an extra LOD count and offset after the bound
            // offset; older files stop before them.
            if (version >= ModelDataUtils.MakeVersion(1, 2))
            {
                uint numLodNodes = bigReader.ReadUInt();
                BinReader lodNodesReader = new BinReader(data, bigReader.ReadOffset());
                CheckCount(lodNodesReader, numLodNodes, 1);
                modelData.lodNodes = new ModelData.LodNodeData[numLodNodes];
            }

			errorString = "";
			return modelData;
		}

        /// <summary>
        /// Throws when count items of elementSize bytes would run past the end of the data from the
        /// reader's current offset, or when a signed count is negative. Example: with 100 bytes and
        /// offset 90, count 6 of size 2 needs 12 bytes, more than the 10 left, so it throws.
        /// </summary>
        private static void CheckCount(BinReader reader, long count, long elementSize)
        {
            long available = (long)reader.m_data.Length - (long)reader.m_offset;
            if (count < 0 || count * elementSize > available)
            {
                throw new InvalidDataException("model data out of range");
            }
        }

        private static void LoadElement(BinReader reader, ModelData.ElementData element)
        {
            // The field order here is the element record layout, and the same reader is reused for
            // the next element, so every field must be read even if it is discarded.
            element.nameHash = reader.ReadUInt();
            element.primitiveType = reader.ReadUInt();

            int numIndices = reader.ReadInt();
            BinReader indicesReader = new BinReader(reader.m_data, reader.ReadOffset());
            // Indices are 16-bit, two bytes each.
            CheckCount(indicesReader, numIndices, 2);
            element.indices = new ushort[numIndices];
            for (int i = 0; i < element.indices.Length; ++i)
            {
                element.indices[i] = indicesReader.ReadUShort();
            }

            element.numVertices = reader.ReadUInt();
            element.vertexStride = reader.ReadUInt();
            BinReader vertexDataReader = new BinReader(reader.m_data, reader.ReadOffset());
            // Checks that numVertices vertices of vertexStride bytes fit. A zero stride is counted
            // as one byte so that the check still bounds numVertices.
            CheckCount(vertexDataReader, element.numVertices, Math.Max(element.vertexStride, 1u));

            int numVertexStreams = reader.ReadInt();
            BinReader vertexStreamReader = new BinReader(reader.m_data, reader.ReadOffset());
            // Each stream descriptor is eight bytes, a four-byte name hash plus four single-byte
            // fields, matching what LoadVertexStream reads.
            CheckCount(vertexStreamReader, numVertexStreams, 8);
            element.vertexStreams = new ModelData.VertexStreamData[numVertexStreams];
            // Indexed by stream type, this gives the floats produced per component. Type 6 gives 3
            // because one packed int decodes to three values, and type 0 gives none.
            uint[] sizeToNumElements = new uint[] { 0, 1, 1, 1, 1, 1, 3, 1 };
            for (int i = 0; i < element.vertexStreams.Length; ++i)
            {
                element.vertexStreams[i] = new ModelData.VertexStreamData();
                LoadVertexStream(vertexStreamReader, element.vertexStreams[i]);
                // The type is checked before it indexes sizeToNumElements, so values 8 and above
                // throw InvalidDataException instead of an index error. With 100 vertices, size 3
                // and kFloat, the data array below holds 300 floats.
                if (element.vertexStreams[i].type >= sizeToNumElements.Length)
                {
                    throw new InvalidDataException("model data out of range");
                }
                // allocate storage for vertex stream data (one float per element)
                element.vertexStreams[i].data = new float[(ulong)element.numVertices * element.vertexStreams[i].size * sizeToNumElements[element.vertexStreams[i].type]];
                // A fresh reader at the start of the vertex data is passed because LoadVertexData
                // moves m_offset for each vertex. This leaves vertexDataReader itself at the base
                // for the next stream.
                LoadVertexData(new BinReader(vertexDataReader.m_data, vertexDataReader.m_offset), element.vertexStreams[i], element.numVertices, element.vertexStride);
            }

            // Follows an offset to a small record and skips its first two fields to reach the
            // material hash that links this element to a material entry.
            BinReader materialMapDataReader = new BinReader(reader.m_data, reader.ReadOffset());
            materialMapDataReader.ReadOffset();
            materialMapDataReader.ReadUInt();
            element.materialHash = materialMapDataReader.ReadUInt();
            // These remaining fields are read to advance the shared reader to the end of this
            // element record.
            int unknown3 = reader.ReadInt();
            BinReader unknownOffset1 = new BinReader(reader.m_data, reader.ReadOffset());
            BinReader unknownOffset2 = new BinReader(reader.m_data, reader.ReadOffset());
            element.flags = reader.ReadUInt();

            BinReader blendTargetReader = new BinReader(reader.m_data, reader.ReadOffset());

            // This is a signed 16-bit index into the LOD node table.
            element.endLodNodeIndex = reader.ReadShort();

            ushort unknown5 = reader.ReadUShort();
            BinReader unknownOffset3 = new BinReader(reader.m_data, reader.ReadOffset());

            uint unknown6 = reader.ReadUInt();
            BinReader unknownOffset4 = new BinReader(reader.m_data, reader.ReadOffset());
        }

        /// <summary>
        /// Reads one material record from the shared materials reader, following offsets for the
        /// filename, the constant tables, the texture tables and the optional attribute list.
        /// </summary>
        private static void LoadMaterial(BinReader reader, ModelData.MaterialData material)
        {
            BinReader filenameReader = new BinReader(reader.m_data, reader.ReadOffset());
            material.filename = filenameReader.ReadString();
            material.materialHash = reader.ReadUInt();
            material.materialInstanceHash = reader.ReadUInt();
            int numConstants = reader.ReadInt();
            BinReader constantHashesReader = new BinReader(reader.m_data, reader.ReadOffset());
            BinReader constantDataReader = new BinReader(reader.m_data, reader.ReadOffset());
            // Constant hashes take four bytes each and constant values sixteen, which is four
            // floats per constant.
            CheckCount(constantHashesReader, numConstants, 4);
            CheckCount(constantDataReader, numConstants, 16);
            material.constantHashes = new uint[numConstants];
            // Values are stored flat: 2 constants give 8 floats, with constant i in slots 4i to
            // 4i+3.
            material.constantData = new float[numConstants * 4];
            for (int i = 0; i < numConstants; ++i)
            {
                material.constantHashes[i] = constantHashesReader.ReadUInt();
            }
            for (int i = 0; i < numConstants * 4; ++i)
            {
                material.constantData[i] = constantDataReader.ReadFloat();
            }

            int numTextureSamplers = reader.ReadInt();
            BinReader textureHashesReader = new BinReader(reader.m_data, reader.ReadOffset());
            BinReader texturesReader = new BinReader(reader.m_data, reader.ReadOffset());
            CheckCount(textureHashesReader, numTextureSamplers, 4);
            // Texture records get only a one-byte-per-entry check here; each LoadTexture call then
            // reads its full record from the shared texturesReader.
            CheckCount(texturesReader, numTextureSamplers, 1);
            material.textureHashes = new uint[numTextureSamplers];
            material.textures = new ModelData.TextureData[numTextureSamplers];
            for (int i = 0; i < numTextureSamplers; ++i)
            {
                material.textureHashes[i] = textureHashesReader.ReadUInt();
            }
            for (int i = 0; i < numTextureSamplers; ++i)
            {
                material.textures[i] = new ModelData.TextureData();
                LoadTexture(texturesReader, material.textures[i]);
            }

            material.renderStateBits = reader.ReadUInt();
            material.sourceBlendFunc = reader.ReadUShort();
            material.destBlendFunc = reader.ReadUShort();
            material.alphaTestFunc = reader.ReadUInt();
            material.alphaTestRef = reader.ReadFloat();

            BinReader materialAttributesReader = new BinReader(reader.m_data, reader.ReadOffset());
            // An offset of zero means the material has no attribute list, which leaves
            // materialAttributes null; FindAttribute treats that as no match.
            if (materialAttributesReader.m_offset != 0)
            {
                uint numAttributes = materialAttributesReader.ReadUInt();
                // Each attribute is a pair of four-byte words, name then data.
                CheckCount(materialAttributesReader, numAttributes, 8);
                material.materialAttributes = new ModelData.MaterialAttribute[numAttributes];
                for (int i = 0; i < numAttributes; ++i)
                {
                    material.materialAttributes[i] = new ModelData.MaterialAttribute();
                    material.materialAttributes[i].name = materialAttributesReader.ReadUInt();
                    material.materialAttributes[i].data = materialAttributesReader.ReadUInt();
                }
            }

            // These fields are read to move the shared reader past the end of this material
            // record.
            uint unknown4 = reader.ReadUInt();
            uint unknownOffset = reader.ReadUInt();
            uint unknown5 = reader.ReadUInt();
            uint unknownOffset2 = reader.ReadUInt();
        }

        /// <summary>
        /// Texture records are read back to back, so this must consume the whole record. The
        /// filename is reached through its own offset.
        /// </summary>
        private static void LoadTexture(BinReader reader, ModelData.TextureData texture)
        {
            BinReader filenameReader = new BinReader(reader.m_data, reader.ReadOffset());
            texture.filename = filenameReader.ReadString();
            texture.wrapBits = reader.ReadUInt();
            texture.borderColour = reader.ReadUInt();
            texture.lodMin = reader.ReadFloat();
            texture.lodMax = reader.ReadFloat();
            texture.lodBias = reader.ReadFloat();
        }

        /// <summary>
        /// Reads an eight-byte stream descriptor, where offset is the byte position of this stream
        /// inside each vertex.
        /// </summary>
        private static void LoadVertexStream(BinReader reader, ModelData.VertexStreamData vertexStreamData)
        {
            vertexStreamData.nameHash = reader.ReadUInt();
            vertexStreamData.offset = reader.ReadUChar();
            vertexStreamData.type = reader.ReadUChar();
            vertexStreamData.size = reader.ReadUChar();
            vertexStreamData.normalized = (reader.ReadUChar() != 0);
        }
        
        /// <summary>
        /// Decodes one stream from interleaved vertex data into floats, written vertex after vertex
        /// with no gaps. This matches the allocation of size times sizeToNumElements floats per
        /// vertex.
        /// </summary>
        private static void LoadVertexData(BinReader reader, ModelData.VertexStreamData vertexStreamData, uint numVertices, uint vertexStride)
        {
            uint offsetBase = reader.m_offset;

            uint dataIndex = 0;
            for (uint vi = 0; vi < numVertices; ++vi)
            {
                // Each vertex is located from the base, not from where the last read ended: a
                // stride of 32 and a stream offset of 12 put vertex 2 at base + 76.
                reader.m_offset = offsetBase + vi * vertexStride + vertexStreamData.offset;
                for (uint ei = 0; ei < vertexStreamData.size; ++ei)
                {
                    switch(vertexStreamData.type)
                    {
                        case (uint)ModelData.StreamTypes.kSignedShortNormalized:
                            // 32767 maps to 1.0, and -32768 maps slightly below -1.0.
                            vertexStreamData.data[dataIndex++] = ((float)reader.ReadShort()) / 32767.0f;
                            break;

                        case (uint)ModelData.StreamTypes.kFloat:
                            vertexStreamData.data[dataIndex++] = reader.ReadFloat();
                            break;

                        case (uint)ModelData.StreamTypes.kUnsignedByteNormalized:
                            vertexStreamData.data[dataIndex++] = ((float)reader.ReadUChar()) / 255.0f;
                            break;

                        case (uint)ModelData.StreamTypes.kSignedShort:
                            vertexStreamData.data[dataIndex++] = (float)reader.ReadShort();
                            break;

                        case (uint)ModelData.StreamTypes.kX11Y11Z10Normalized:
                            int pack = reader.ReadInt();
                            // Shifting left and then arithmetically right sign-extends a bit
                            // field: x is bits 0 to 10, y is bits 11 to 21, and z is the top 10
                            // bits. Low bits 0x3FF give x = 1023, which becomes 1.0, while 0x400
                            // gives -1024.
                            float x = (float)((pack << (32 - 11)) >> (32 - 11));
                            float y = (float)((pack << (32 - 11 - 11)) >> (32 - 11));
                            float z = (float)((pack) >> (32 - 10));
                            vertexStreamData.data[dataIndex++] = x / 1023.0f;
                            vertexStreamData.data[dataIndex++] = y / 1023.0f;
                            vertexStreamData.data[dataIndex++] = z / 511.0f;
                            break;

                        case (uint)ModelData.StreamTypes.kUnsignedByte:
                            vertexStreamData.data[dataIndex++] = (float)reader.ReadUChar();
                            break;
                    }
                }
            }
        }
	}
}
