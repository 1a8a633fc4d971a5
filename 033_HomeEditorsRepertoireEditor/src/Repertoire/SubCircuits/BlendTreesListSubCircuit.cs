/*
 * Defines the facade module for the list of blend trees. RegisterType stores the DOM type and
 * input pin in the static Metadata class, which other code reads through Metadata.s_type and
 * InPin. GetBlendTrees walks the list's inner circuit to find the blend trees connected to it.
 */
using System.Collections.Generic;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SubCircuits.BlendTrees;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.BlendTrees;

namespace Home.Editors.RepertoireEditor.Repertoire.SubCircuits
{
    public class BlendTreesListSubCircuit : SubCircuitModuleType
    {
        public BlendTreesListSubCircuit()
            : base("blendtreesListFacadeType", "BlendTrees", "BlendTrees")
        {
        }


        /// <summary>
        /// Creates a single unnamed blend input pin, sets BlendTreeListModule as the inner root and
        /// makes the list impossible to copy, delete or rename. The base registration then runs,
        /// and its result becomes Metadata.s_type. Until this has run, s_type and s_inPin are
        /// unset.
        /// </summary>
        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            Metadata.s_inPin = RegisterInputPin(string.Empty, new BlendPin(), 0, false, true);

            RegisterRoot(BlendTreeListModule.Metadata.s_type, "BlendTrees");
            RegisterImage(Resources.TreeList);

            AllowCopy = false;
            AllowDelete = false;
            AllowRename = false;
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            return Metadata.s_type;
        }

        public static ElementType.Pin InPin { get { return Metadata.s_inPin; } set { Metadata.s_inPin = value; } }

        #region Metadata

        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ElementType.Pin s_inPin;
        }
        #endregion


        /// <summary>
        /// Returns an empty list when there is no inner circuit or its root is not a
        /// BlendTreeListModule. Only connections leaving the root's OutPin whose target is a
        /// BlendTreeSubCircuit are collected, in the order of the connection list.
        /// </summary>
        public List<BlendTreeSubCircuit> GetBlendTrees()
        {
            List<BlendTreeSubCircuit> blendTrees = new List<BlendTreeSubCircuit>();

            SubCircuit subCircuit = GetSubCircuit();
            if (subCircuit != null && subCircuit.Root.Is<BlendTreeListModule>())
            {
                BlendTreeListModule treeList = subCircuit.Root.As<BlendTreeListModule>();
                IList<Connection> conns = treeList.GetOutBoundConnectionsFor(BlendTreeListModule.OutPin, subCircuit.Connections);
                foreach (Connection conn in conns)
                {
                    if (conn.InputModule.Is<BlendTreeSubCircuit>())
                    {
                        BlendTreeSubCircuit tree = conn.InputModule.As<BlendTreeSubCircuit>(); ;
                        blendTrees.Add(tree);
                    }
                }
            }

            return blendTrees;
        }
    }
}
