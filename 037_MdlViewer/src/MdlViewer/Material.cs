using System;
using System.Collections.Generic;
using Home.Model.Load;

namespace MdlViewer
{
    /// <summary>
    /// Render-side view of one model material: its shader type, its GL texture names by slot and
    /// its constants. Textures are loaded on first use, since that needs a current GL context.
    /// </summary>
    public class Material
    {
        public enum Type
        {
            Default,
            Glass
        }

        /// <summary>
        /// Texture slots in the order the view binds them: 0 colour, 1 normal, 2 specular, 7
        /// environment.
        /// </summary>
        private static readonly string[] s_slotNames = new string[] { "colourMap", "normalMap", "specularMap", "lighting0Map", "lighting1Map", "lighting2Map", "emissiveMap", "envMap", "alphaMap" };

        private static Dictionary<uint, int> s_slotByHash;
        private static uint s_glassHash;
        private static uint s_prelitGlassHash;

        public Type m_type = Type.Default;
        public uint[] m_textures = new uint[s_slotNames.Length];

        private ModelData.MaterialData m_data;
        private bool m_texturesLoaded;

        /// <summary>
        /// Builds the slot table from the texture parameter names.
        /// </summary>
        public static void Initialize()
        {
            HashMap names = new HashMap();
            s_slotByHash = new Dictionary<uint, int>();
            for (int i = 0; i < s_slotNames.Length; i++)
            {
                s_slotByHash[names[s_slotNames[i]]] = i;
            }
            s_glassHash = names["glass"];
            s_prelitGlassHash = names["prelit_glass"];
        }

        public Material(ModelData.MaterialData data)
        {
            if (s_slotByHash == null)
            {
                Initialize();
            }
            m_data = data;
            if (data.materialHash == s_glassHash || data.materialHash == s_prelitGlassHash)
            {
                m_type = Type.Glass;
            }
        }

        public ModelData.MaterialData Data
        {
            get { return m_data; }
        }

        public bool IsSemitrans()
        {
            return m_data.IsAlphaBlendEnabled();
        }

        /// <summary>
        /// Slot of a texture parameter hash, or -1 when the view has no slot for it.
        /// </summary>
        public static int GetSlot(uint textureHash)
        {
            int slot;
            return s_slotByHash.TryGetValue(textureHash, out slot) ? slot : -1;
        }

        /// <summary>
        /// Loads each texture through the shared texture manager into its slot; needs a current
        /// GL context.
        /// </summary>
        public void LoadTextures()
        {
            if (m_texturesLoaded || m_data.textureHashes == null)
            {
                return;
            }
            m_texturesLoaded = true;

            for (int i = 0; i < m_data.textureHashes.Length && i < m_data.textures.Length; i++)
            {
                int slot = GetSlot(m_data.textureHashes[i]);
                if (slot >= 0 && !String.IsNullOrEmpty(m_data.textures[i].filename))
                {
                    TextureManager tm = Settings.m_textureManager;
                    m_textures[slot] = tm.Load(tm.PathnameFromFilename(m_data.textures[i].filename));
                }
            }
        }

        /// <summary>
        /// Copies the four floats of the constant with this hash into rgba, or fills rgba with
        /// defaultValue when the material has no such constant.
        /// </summary>
        public void GetConstant(uint hash, float[] rgba, float defaultValue)
        {
            if (m_data.constantHashes != null)
            {
                for (int i = 0; i < m_data.constantHashes.Length; i++)
                {
                    if (m_data.constantHashes[i] == hash && m_data.constantData != null && m_data.constantData.Length >= (i + 1) * 4)
                    {
                        Array.Copy(m_data.constantData, i * 4, rgba, 0, 4);
                        return;
                    }
                }
            }
            for (int i = 0; i < rgba.Length; i++)
            {
                rgba[i] = defaultValue;
            }
        }
    }
}
