/*
 * Holds one conversion job produced by the response-file parser: the lightmap type plus the source
 * filenames it needs, with unused filenames left as empty strings. Program copies these four
 * values into the shared HubTexStartInfo before each HubTex run.
 */
using Home.Core;
using Home.Core.Args;

namespace ConvertLightmaps
{
    internal class ConvertMeshTask
    {
        private LightmapType m_lightmapType = LightmapType.Regular;
        private string m_bakeMap = "";
        private string m_occlusionMap = "";
        private string m_rnmMap = "";

        public LightmapType LightmapType
        {
            get { return m_lightmapType; }
            set { m_lightmapType = value; }
        }

        public string BakeMap
        {
            get { return m_bakeMap; }
            set { m_bakeMap = value; }
        }

        public string OcclusionMap
        {
            get { return m_occlusionMap; }
            set { m_occlusionMap = value; }
        }

        public string RnmMap
        {
            get { return m_rnmMap; }
            set { m_rnmMap = value; }
        }

        /// <summary>
        /// The parser fills bakeMap for Regular and LOM tasks, and occlusionMap as well for LOM; it
        /// fills only rnmMap for RNM tasks.
        /// </summary>
        public ConvertMeshTask(LightmapType lightmapType, string bakeMap, string occlusionMap, string rnmMap)
        {
            m_lightmapType = lightmapType;
            m_bakeMap = bakeMap;
            m_occlusionMap = occlusionMap;
            m_rnmMap = rnmMap;
        }
    }
}
