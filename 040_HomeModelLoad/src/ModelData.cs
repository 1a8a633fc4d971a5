/*
 * Holds the parsed form of a model file along with helpers that work on it. The loader fills
 * ModelData as nested records of elements, vertex streams, materials, textures and attributes.
 * ModelDataUtils packs version numbers and header tags and turns material reflection attributes
 * into a memory estimate. CalcRTReflectMapMem walks every material and builds one reflection
 * setting for each material that carries any plane attribute. It then merges near-identical
 * settings and sums a mip chain for each one that remains.
 */
using System;
using System.Collections.Generic;

namespace Home.Model.Load
{
	public class ModelData
	{
		public uint tag;
		public uint skeletonKey;
        public uint jointCount;

        public ElementData[] elements;

        public MaterialData[] materials;

        /// <summary>
        /// Holds four floats read from the bound table in file order.
        /// </summary>
        public float[] bound;

        public LodNodeData[] lodNodes;

		public static HashMap hashMap;

        public class BlendTargetData
        {
            public uint nameHash;
            public uint index;
        }

        public class BlendElement
        {
            public ushort index;
            public float[] delta;
        }

        public class BlendStreamData
        {
            public float scale;
            public BlendElement[] elements;
        }

        public class BlendShapeData
        {
            public BlendStreamData[] streams;
            public uint positionHash;
        }

        public class ClothData
        {
            public float clothMass;
            public float clothRelax;
            public float windAmount;
            public float windFreq;
            public float windVariation;
            public float windAngle;
        }

        /// <summary>
        /// These values match the type byte in vertex stream descriptors. kX11Y11Z10Normalized
        /// packs three components into one 32-bit word.
        /// </summary>
        public enum StreamTypes : uint
        {
            kSignedShortNormalized = 1,
            kFloat = 2,
            kHalfFloat = 3,
            kUnsignedByteNormalized = 4,
            kSignedShort = 5,
            kX11Y11Z10Normalized = 6,
            kUnsignedByte = 7
        }

        public class ElementData
        {
            public uint nameHash;
            public uint primitiveType;
            /// <summary>
            /// Indices are 16-bit, so they can only reach vertices 0 through 65535.
            /// </summary>
            public ushort[] indices;
            public uint numVertices;
            /// <summary>
            /// This is the size in bytes of one interleaved vertex, and each stream's offset is
            /// measured from the vertex's start.
            /// </summary>
            public uint vertexStride;
            public VertexStreamData[] vertexStreams;
            public uint materialHash;
            public BlendTargetData[] blendTargets;
            public BlendShapeData blendShape;
            public uint flags;
            public float[] bound;
            /// <summary>
            /// This is read as a signed 16-bit value from the element record.
            /// </summary>
            public short endLodNodeIndex;
            public ClothData clothData;
        }

        public class LodNodeData
        {
            public float[] bound; // 0-2 center, 3 radius
            public float threshold;
            public ushort flags;
            public ushort numChildren;
            public ushort childArrayOffset;
        }

        public class MaterialAttribute
        {
            public uint name;
            public uint data;
        }

        public class TextureData
        {
            public string filename;
            public uint wrapBits;
            public uint borderColour;
            public float lodMin;
            public float lodMax;
            public float lodBias;
        }

        public class MaterialData
        {
            public string filename;
            public uint materialHash;
            public uint materialInstanceHash;

            public uint[] constantHashes;
            public float[] constantData; // 16-byte aligned vector x numConstants

            public uint[] textureHashes;
            public TextureData[] textures;

            public uint renderStateBits;
            public UInt16 sourceBlendFunc;
            public UInt16 destBlendFunc;
            public uint alphaTestFunc;
            public float alphaTestRef;

            public MaterialAttribute[] materialAttributes;

            /// <summary>
            /// Each test reads one bit of renderStateBits. Example: 0xC enables z-write and culling
            /// but neither alpha blend nor alpha test.
            /// </summary>
            public bool IsAlphaBlendEnabled()   { return (renderStateBits & 0x1) != 0; }
            public bool IsAlphaTestEnabled()    { return (renderStateBits & 0x2) != 0; }
            public bool IsZWriteEnabled()       { return (renderStateBits & 0x4) != 0; }
            public bool IsCullEnabled()         { return (renderStateBits & 0x8) != 0; }
        }

        public class VertexStreamData
        {
            public uint nameHash;
            /// <summary>
            /// Byte offset of this stream inside each vertex.
            /// </summary>
            public uint offset;
            public uint type;
            /// <summary>
            /// Number of components per vertex; for kX11Y11Z10Normalized each component expands to
            /// three floats in data.
            /// </summary>
            public uint size;
            /// <summary>
            /// LoadVertexData chooses normalization from type alone, not from this flag.
            /// </summary>
            public bool normalized;
            /// <summary>
            /// Decoded floats are laid out vertex by vertex.
            /// </summary>
            public float[] data;
        }
	}

    public class ModelDataUtils
    {
        public static int MakeVersion(int major, int minor)
        {
            // Major goes above bit 8 and minor into the low byte, so versions order by major then
            // minor as long as minor stays below 256. For example, MakeVersion(1, 2) is 258.
            return (major << 8) | minor;
        }

        public static UInt32 MakeTag(byte c0, byte c1, byte c2, byte c3)
        {
            // Packs c0 into the top byte and c3 into the lowest, so the first file byte carries
            // the most weight.
            return ((UInt32)c0 << 24) | ((UInt32)c1 << 16) | ((UInt32)c2 << 8) | ((UInt32)c3);
        }

        public static string MakeTagString(UInt32 tag)
        {
            // When the upper two bytes differ from this constant, the last two bytes are printed
            // as decimal numbers, as for a version pair; otherwise all four are printed as
            // characters. A tag from 'H', 'M', 1, 4 prints as H,M,1,4.
            if ((tag & 0xFFFF0000) != 0x4D430000)
                return ((char)((tag >> 24) & 0xFF)) + "," + ((char)((tag >> 16) & 0xFF)) + "," + ((tag >> 8) & 0xFF) + "," + (tag & 0xFF);
            else
                return ((char)((tag >> 24) & 0xFF)) + "," + ((char)((tag >> 16) & 0xFF)) + "," + ((char)((tag >> 8) & 0xFF)) + "," + ((char)(tag & 0xFF));
        }

        /// <summary>
        /// One reflection setting gathered from a material's attributes. Two settings count as the
        /// same when their plane components differ by less than 0.01 and all other fields match.
        /// </summary>
        private struct ReflectInfo
        {
            public float planeX;
            public float planeY;
            public float planeZ;
            public float planeW;
            public int reflectSize;
            public bool reflectCharacters;
            public bool reflectParticles;
            public bool reflectDeferred;

            public void Reset()
            {
                planeX = planeY = planeZ = planeW = 0;
                reflectSize = 0;
                reflectCharacters = false;
                reflectParticles = false;
                reflectDeferred = false;
            }
        }

        /// <summary>
        /// Returns the summed reflection map memory over all distinct settings. It requires
        /// materials to be non-null, which Load always sets. Materials without any plane attribute
        /// add nothing.
        /// </summary>
        public static uint CalcRTReflectMapMem(ModelData modelData)
        {
            List<ReflectInfo> reflectInfos = new List<ReflectInfo>();

            // scan materials for reflections
            for (int mi = 0; mi < modelData.materials.Length; ++mi)
            {
                ModelData.MaterialData material = modelData.materials[mi];

                // look for highest priority (ie planar) reflection first
                ModelData.MaterialAttribute planeXAttribute = FindAttribute(material, 0x557ae677);	// RHMT_REFLECTIVE_PLANE_X
                ModelData.MaterialAttribute planeYAttribute = FindAttribute(material, 0x227dd6e1);	// RHMT_REFLECTIVE_PLANE_Y
                ModelData.MaterialAttribute planeZAttribute = FindAttribute(material, 0xbb74875b);	// RHMT_REFLECTIVE_PLANE_Z
                ModelData.MaterialAttribute planeWAttribute = FindAttribute(material, 0xc5c5fbe6);	// RHMT_REFLECTIVE_PLANE_W

                // Any one plane attribute is enough, and missing plane components stay zero from
                // Reset.
                if (planeXAttribute != null || planeYAttribute != null || planeZAttribute != null || planeWAttribute != null)
                {
                    ModelData.MaterialAttribute reflectSizeAttribute = FindAttribute(material, 0x9f4420c3);         // RHMT_REFLECTIVITY_SIZE
                    ModelData.MaterialAttribute reflectCharactersAttribute = FindAttribute(material, 0x6487bdbf);   // RHMT_REFLECT_CHARACTERS
                    ModelData.MaterialAttribute reflectParticlesAttribute = FindAttribute(material, 0xb33af624);    // RHMT_REFLECT_PARTICLES
                    ModelData.MaterialAttribute reflectDeferredAttribute = FindAttribute(material, 0xa9cc7df0);     // RHMT_REFLECT_DEFERRED

                    ReflectInfo reflectInfo = new ReflectInfo();
                    reflectInfo.Reset();

                    if (planeXAttribute != null)
                        reflectInfo.planeX = LoadUtils.UIntToFloat(planeXAttribute.data);
                    if (planeYAttribute != null)
                        reflectInfo.planeY = LoadUtils.UIntToFloat(planeYAttribute.data);
                    if (planeZAttribute != null)
                        reflectInfo.planeZ = LoadUtils.UIntToFloat(planeZAttribute.data);
                    if (planeWAttribute != null)
                        reflectInfo.planeW = LoadUtils.UIntToFloat(planeWAttribute.data);

                    // The size attribute is converted with LoadUtils.UIntToFloat like the plane
                    // values, then truncated toward zero.
                    if (reflectSizeAttribute != null)
                        reflectInfo.reflectSize = (int)LoadUtils.UIntToFloat(reflectSizeAttribute.data);
                    if (reflectCharactersAttribute != null)
                        reflectInfo.reflectCharacters = (reflectCharactersAttribute.data != 0);
                    if (reflectParticlesAttribute != null)
                        reflectInfo.reflectParticles = (reflectParticlesAttribute.data != 0);
                    if (reflectDeferredAttribute != null)
                        reflectInfo.reflectDeferred = (reflectDeferredAttribute.data != 0);

                    // Sizes outside 1 to 1024, or that are not a power of two, fall back to 512;
                    // for example 600 becomes 512, while 1024 stays.
                    if (reflectInfo.reflectSize <= 0 || reflectInfo.reflectSize > 1024 || !LoadUtils.IsAPow2(reflectInfo.reflectSize))
                    {
                        reflectInfo.reflectSize = 512;
                    }

                    // make sure this reflection isn't a duplicate
                    int ri;
                    // This is a linear scan, and ri ends equal to Count only when no existing
                    // entry matched.
                    for (ri = 0; ri < reflectInfos.Count; ++ri)
                    {
                        if (Math.Abs(reflectInfos[ri].planeX - reflectInfo.planeX) < 0.01f
                         && Math.Abs(reflectInfos[ri].planeY - reflectInfo.planeY) < 0.01f
                         && Math.Abs(reflectInfos[ri].planeZ - reflectInfo.planeZ) < 0.01f
                         && Math.Abs(reflectInfos[ri].planeW - reflectInfo.planeW) < 0.01f
                         && reflectInfos[ri].reflectSize == reflectInfo.reflectSize
                         && reflectInfos[ri].reflectCharacters == reflectInfo.reflectCharacters
                         && reflectInfos[ri].reflectParticles == reflectInfo.reflectParticles
                         && reflectInfos[ri].reflectDeferred == reflectInfo.reflectDeferred)
                        {
                            break;
                        }
                    }

                    // if not a duplicate, add to list of textures to create
                    if (ri == reflectInfos.Count)
                        reflectInfos.Add(reflectInfo);
                }
            }

            uint rtReflectMapMem = 0;

            for (int ri = 0; ri < reflectInfos.Count; ++ri)
            {
                // calculate number of mip levels
                int mipLevels = 1;
                // Counts the halvings down to 1, plus one: 512 gives 10 levels, which becomes 6
                // after subtracting 4. Sizes of 16 or less end at a single level.
                for (int value = reflectInfos[ri].reflectSize; value > 1; value /= 2)
                    ++mipLevels;
                // texture generator clamps mipmaps to skip a minimum of 4 levels
                mipLevels = Math.Max(1, mipLevels - 4);

                // now total up memory required
                uint allocSize = (uint)reflectInfos[ri].reflectSize * 4;	// 64-bit textures
                // Each level adds allocSize times allocDim, with allocSize fixed and allocDim
                // halving but never below 1. For size 512, allocSize is 2048 and the dims 256,
                // 128, 64, 32, 16 and 8 sum to 504, giving 1,032,192.
                uint allocDim = (uint)reflectInfos[ri].reflectSize / 2;
                for (int i = 0; i < mipLevels; ++i)
                {
                    rtReflectMapMem += allocSize * allocDim;
                    allocDim = Math.Max(1, allocDim / 2);
                }
            }

            return rtReflectMapMem;
        }
        
        /// <summary>
        /// Returns the first attribute whose name hash equals name. It returns null when there is
        /// none or when the material has no attribute list.
        /// </summary>
        public static ModelData.MaterialAttribute FindAttribute(ModelData.MaterialData material, uint name)
        {
            if (material.materialAttributes == null)
            {
                return null;
            }

            for (int ai = 0; ai < material.materialAttributes.Length; ++ai)
            {
                if (material.materialAttributes[ai].name == name)
                {
                    return material.materialAttributes[ai];
                }
            }

            return null;
        }
    }
}
