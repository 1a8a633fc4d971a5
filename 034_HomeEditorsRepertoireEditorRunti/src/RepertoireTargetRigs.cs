/*
 * Holds the target rigs from the config in two dictionaries, one keyed by id and one by name. Both
 * point at the same objects, so a rig can be found either way.
 */
using System.Collections.Generic;
using System.Xml;

namespace Home.Editors.RepertoireEditor.Runtime
{
    public class RepertoireTargetRigs
    {
        private Dictionary<string, RepertoireTargetRig> m_rigUuidToTargetMap;
        private Dictionary<string, RepertoireTargetRig> m_rigAliasToTargetMap;

        /// <summary>
        /// Class to store user-defined target rigs
        /// </summary>
        public RepertoireTargetRigs()
        {
            m_rigUuidToTargetMap = new Dictionary<string, RepertoireTargetRig>();
            m_rigAliasToTargetMap = new Dictionary<string, RepertoireTargetRig>();
        }

        public Dictionary<string, RepertoireTargetRig> UuidToTargetMap
        {
            get { return m_rigUuidToTargetMap; }
        }

        public Dictionary<string, RepertoireTargetRig> AliasToTargetMap
        {
            get { return m_rigAliasToTargetMap; }
        }

        /// <summary>
        /// Import user-defined target rigs from a config file
        /// </summary>
        public void Import(XmlNode node)
        {
            // Without a target_rigs element, both maps stay as they were.
            XmlNode targetRigsNode = Helpers.XmlHelper.GetChildNode(node, "target_rigs");
            if (targetRigsNode != null)
            {
                List<XmlNode> targetNodes = Helpers.XmlHelper.GetChildNodes(targetRigsNode, "target");
                foreach(XmlNode targetNode in targetNodes)
                {
                    // A target missing either its name or its id throws and stops the import;
                    // targets read before it stay in the maps.
                    XmlAttribute nameAttribute = targetNode.Attributes["name"];
                    if (nameAttribute == null)
                    {
                        throw new System.Exception("Failed to import target rig, expected name attribute");
                    }

                    XmlAttribute idAttribute = targetNode.Attributes["id"];
                    if (idAttribute == null)
                    {
                        throw new System.Exception("Failed to import target rig, expected id attribute");
                    }

                    RepertoireTargetRig targetRig = new RepertoireTargetRig(nameAttribute.Value, idAttribute.Value);
                    // Duplicates overwrite within each map. Two targets with the same name but
                    // different ids both stay in the id map, while the name map keeps only the
                    // later one.
                    m_rigUuidToTargetMap[idAttribute.Value] = targetRig;
                    m_rigAliasToTargetMap[nameAttribute.Value] = targetRig;
                }
            }
        }
    }
}
