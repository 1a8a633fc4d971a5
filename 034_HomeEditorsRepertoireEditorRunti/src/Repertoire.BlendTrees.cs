/*
 * Holds the repertoire's blend trees and the object definition it belongs to. Writes and reads the
 * trees as one blend_trees element under the repertoire root.
 */
using System.Collections.Generic;
using System.Xml;
using Home.Object;

namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// The repertoire of an object: its blend trees, and the object it belongs to.
    /// </summary>
    public partial class Repertoire
    {
        private List<BlendTree> m_blendTrees = new List<BlendTree>();
        private IObjectDef m_objectDef;

        /// <summary>
        /// A repertoire of an object (null for none), read against the editor config.
        /// </summary>
        public Repertoire(IObjectDef objectDef)
            : this(RepertoireConfig.GetInstance())
        {
            // Set after the chained config constructor has run, so that constructor still sees
            // m_objectDef as null.
            m_objectDef = objectDef;
        }

        public List<BlendTree> BlendTrees
        {
            get { return m_blendTrees; }
        }

        public IObjectDef ObjectDef
        {
            get { return m_objectDef; }
        }

        /// <summary>
        /// Writes a repertoire for objectDef with no blend trees, through the same
        /// Export(filepath).
        /// </summary>
        public static void ExportEmpty(string filepath, IObjectDef objectDef)
        {
            Repertoire repertoire = new Repertoire(objectDef);
            repertoire.Export(filepath);
        }

        private void ExportBlendTrees(XmlDocument document, XmlNode rootNode)
        {
            XmlElement blendTrees = document.CreateElement("blend_trees");
            foreach (BlendTree blendTree in m_blendTrees)
            {
                blendTree.Export(document, blendTrees);
            }
            // Appended after it is filled, and appended even when there are no trees, giving an
            // empty blend_trees element.
            rootNode.AppendChild(blendTrees);
        }

        /// <summary>
        /// Fills the repertoire passed in, which need not be this one. Any element not named
        /// blend_trees is ignored, and trees are added to the ones the list already holds.
        /// </summary>
        void ImportBlendTrees(Repertoire repertoire, XmlNode node)
        {
            if (node.Name == "blend_trees")
            {
                foreach (XmlNode treeNode in Helpers.XmlHelper.GetChildNodes(node, "blend_tree"))
                {
                    repertoire.BlendTrees.Add(BlendTree.Import(treeNode));
                }
            }
        }
    }
}
