/*
 * Converts a runtime blend tree to and from its editor form, a blend tree sub circuit whose root
 * module stands for the tree. Import copies the tree's name and type onto the root module, hands
 * the tree's output node to BlendNodeAdapter to build the node modules, and then wires the root's
 * output pin to the returned node module. AdaptBlendTree goes the other way. It reads the root
 * module and follows its outbound connection into BlendNodeAdapter.AdaptBlendNode to rebuild the
 * nodes under a new tree.
 */
using System;
using Home.Object;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SubCircuits.BlendTrees;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.BlendTrees;
using Home.Editors.RepertoireEditor.Custom.Repertoire;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire;

namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    public static class BlendTreeAdapter
    {
        public static void Import(IObjectDef objectDef, Runtime.Repertoire repertoire, BlendTree blendTree, BlendTreeSubCircuit blendTreeSubCircuit)
        {
            CircuitPartition circuitPartition = new CircuitPartition(new System.Drawing.Size(2000, 2000), 10, 20);

            // get sub circuit 
            SubCircuit subCircuit = blendTreeSubCircuit.GetSubCircuit();
            // Without a sub circuit, nothing is imported and the call returns silently.
            if (subCircuit != null)
            {
                // set up module inputs
                BlendTreeModule blendTreeModule = subCircuit.Root.As<BlendTreeModule>();
                blendTreeModule.Name = blendTree.Name;
                // The type is stored as the enum member's name, and AdaptBlendTree turns it back
                // with Enum.Parse, so the two must stay in step. For a value with no named member,
                // Enum.GetName yields null.
                blendTreeModule.BlendTreeType = Enum.GetName(typeof(BlendTreeType), blendTree.BlendTreeType);

                // import the blend tree output node
                BlendNode blendNode = blendTree.GetOutputNode();
                if (blendNode != null)
                {
                    BlendNodeModule blendNodeModule = BlendNodeAdapter.Import(objectDef, repertoire, blendTree, blendNode, blendTreeSubCircuit, circuitPartition, 2);
                    Connection connection = blendTreeModule.Connect(BlendTreeModule.OutputPin, blendNodeModule, BlendNodeModule.AnimationInPin);
                    // The connection from the root's output pin to the node's animation input is
                    // added to the sub circuit's connection list.
                    subCircuit.Connections.Add(connection);
                }
            }
        }

        public static BlendTree AdaptBlendTree(BlendTreeSubCircuit blendTreeSubCircuit)
        {
            SubCircuit subCircuit = blendTreeSubCircuit.GetSubCircuit();
            BlendTreeModule blendTreeModule = subCircuit.Root.As<BlendTreeModule>();

            BlendTree blendTree = new BlendTree();
            blendTree.Name = blendTreeModule.Name;
            // Enum.Parse throws when the stored text does not name a BlendTreeType member, for
            // example after a member of the enum is renamed.
            blendTree.BlendTreeType = (BlendTreeType)Enum.Parse(typeof(BlendTreeType), blendTreeModule.BlendTreeType);

            Connection connection = ConnectionListHelper.GetOutBoundConnectionFor(blendTreeModule, BlendTreeModule.OutputPin, subCircuit.Connections);
            // With no outbound connection, or one that leads to another kind of module, the tree
            // is returned with only its name and type set.
            if (connection != null && connection.InputModule.Is<BlendNodeModule>())
            {
                BlendNodeModule blendNodeModule = connection.InputModule.As<BlendNodeModule>();
                BlendNodeAdapter.AdaptBlendNode(blendNodeModule, subCircuit, blendTree, true);
            }
            return blendTree;
        }
    }
}
