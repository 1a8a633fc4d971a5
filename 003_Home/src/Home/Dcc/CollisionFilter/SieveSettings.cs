/*
 * Holds the criteria for accepting or rejecting a mesh by its layer id and its bitfield. Init
 * sizes the layer and bitfield toggle arrays; callers then set the toggles and the two filter
 * switches before calling Accept for each mesh. Turning either switch off skips that test
 * entirely.
 */
namespace Home.Dcc.CollisionFilter
{
    public class SieveSettings
    {
        bool m_doFilterBitfield = false;
        public bool DoFilterBitfield
        {
            get { return m_doFilterBitfield; }
            set { m_doFilterBitfield = value; }
        }

        bool m_doFilterLayer = false;
        public bool DoFilterLayer
        {
            get { return m_doFilterLayer; }
            set { m_doFilterLayer = value; }
        }

        bool[] m_layerToggles = null;
        public bool[] LayerToggles
        {
            get { return m_layerToggles; }
            set { m_layerToggles = value; }
        }

        bool[] m_bitfieldToggles = null;
        public bool[] BitfieldToggles
        {
            get { return m_bitfieldToggles; }
            set { m_bitfieldToggles = value; }
        }

        BitFilter m_bitfieldFilterType = BitFilter.MustBlock;
        public BitFilter BitfieldFilterType
        {
            get { return m_bitfieldFilterType; }
            set { m_bitfieldFilterType = value; }
        }

        /// <summary>
        /// Replaces both toggle arrays with all-false ones. With a filter switched on, an all-false
        /// layer array rejects every mesh, while an all-false bitfield array tests no bits and so
        /// passes every mesh.
        /// </summary>
        public void Init(int layersLength, int bitfieldLength)
        {
            m_layerToggles = new bool[layersLength];
            m_bitfieldToggles = new bool[bitfieldLength];
        }

        public bool IsInited()
        {
            if (m_layerToggles == null)
                return false;

            if (m_bitfieldToggles == null)
                return false;

            return true;
        }

        /// <summary>
        /// Whenever the matching switch is on, the toggle array must already be set through Init or
        /// the setter, because it is indexed directly.
        /// </summary>
        internal bool Accept(MeshInfo meshInfo)
        {
            if (m_doFilterLayer == true)
            {
                int layerId = meshInfo.GetLayer();
                // Layer ids past the end of the toggle array are rejected rather than treated as
                // allowed.
                if (layerId >= m_layerToggles.Length)
                    return false;
                if (m_layerToggles[layerId] == false)
                    return false;
            }

            if (m_doFilterBitfield == true)
            {
                for (int i = 0; i < m_bitfieldToggles.Length; i++)
                {
                    if (m_bitfieldToggles[i] == true)
                    {
                        bool meshBit = meshInfo.GetBitField(i);
                        // Example: with MustBlock and toggle 3 on, a mesh whose bit 3 is false is
                        // rejected, while with MustAllow the same mesh passes. Untoggled bits are
                        // never checked.
                        bool meshBitExpected = (m_bitfieldFilterType == BitFilter.MustBlock);
                        if (meshBit != meshBitExpected)
                            return false;
                    }
                }
            }

            return true;
        }
    }
}
