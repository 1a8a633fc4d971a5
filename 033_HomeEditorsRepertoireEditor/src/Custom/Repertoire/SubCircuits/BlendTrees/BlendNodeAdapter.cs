/*
 * Converts between runtime blend trees and editor modules. Import works top-down: it creates a
 * BlendNodeModule in a blend-tree subcircuit, then recursively imports each referenced child one
 * layout column deeper, or creates an animation module for each resource. AdaptBlendNode goes the
 * other way: it follows the module's eight output pins to the modules they feed and rebuilds
 * BlendNode objects into the tree. An input slot index i always corresponds to output pin i,
 * through GetPin.
 */
using System;
using System.Collections.Generic;

using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.IO.Adapters;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SubCircuits.BlendTrees;
using Home.Editors.RepertoireEditor.Repertoire.Modules.Animation;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;

namespace Home.Editors.RepertoireEditor.Custom.Repertoire.SubCircuits.BlendTrees
{
    public static class BlendNodeAdapter
    {
        /// <summary>
        /// Maps an input slot index 0..7 to the matching output pin. Any other index leaves the pin
        /// null.
        /// </summary>
        public static ElementType.Pin GetPin(int index)
        {
            ElementType.Pin pin = null;
            switch (index)
            {
                case 0: pin = BlendNodeModule.AnimationOutPin0; break;
                case 1: pin = BlendNodeModule.AnimationOutPin1; break;
                case 2: pin = BlendNodeModule.AnimationOutPin2; break;
                case 3: pin = BlendNodeModule.AnimationOutPin3; break;
                case 4: pin = BlendNodeModule.AnimationOutPin4; break;
                case 5: pin = BlendNodeModule.AnimationOutPin5; break;
                case 6: pin = BlendNodeModule.AnimationOutPin6; break;
                case 7: pin = BlendNodeModule.AnimationOutPin7; break;
            }
            return pin;
        }

        /// <summary>
        /// Returns the new module, or null when the subcircuit cannot be obtained. The depth
        /// argument selects the layout column: the root is requested at depth and each child one
        /// deeper. For example, a root at depth 0 with a referenced child places the child at depth
        /// 1 and that child's resources at depth 2.
        /// </summary>
        public static BlendNodeModule Import(Object.IObjectDef objectDef, Runtime.Repertoire repertoire, BlendTree blendTree, BlendNode blendNode, BlendTreeSubCircuit blendTreeSubCircuit, CircuitPartition partition, int depth)
        {
            SubCircuit subCircuit = blendTreeSubCircuit.GetSubCircuit();
            if (subCircuit != null)
            {
                BlendNodeModule node = new DomNode(BlendNodeModule.Metadata.s_type).As<BlendNodeModule>();
                node.Id = UniqueNameHelper.Namer.Name("BlendTreeNode");
                node.Name = "BlendTreeNode";
                node.Synchronize();
                node.Position = partition.Request(depth);
                node.Curve = blendNode.Curve;

                // control variable
                RegisterType reg = RegisterAdapter.Import(objectDef, blendNode.ControlVariable);
                // When no register comes back for the control variable, Register is simply left
                // unset.
                if (reg != null)
                {
                    node.Register = reg.As<DomNode>();
                }

                // import the custom sequence
                Home.Editors.RepertoireEditor.schemas.SchemaTypes.SequenceData sequenceData = RangeSequenceAdapter.Import(blendNode.BlendRanges);
                node.Sequence = sequenceData.DomNode;

                // The node is added before its inputs are processed, so recursively imported
                // children and their connections follow it in the subcircuit.
                subCircuit.Modules.Add(node);

                // now adapt inputs
                for (int i = 0; i < blendNode.Inputs.Length; i++)
                {
                    IBlendNodeInput input = blendNode.Inputs[i];
                    if (input != null)
                    {
                        ElementType.Pin pin = GetPin(i);
                        // The exact runtime type is compared, so a subclass of either input type
                        // matches neither branch and its slot stays unconnected.
                        if (input.GetType() == typeof(BlendNodeRefInput))
                        {
                            BlendNodeRefInput refInput = input as BlendNodeRefInput;
                            BlendNode refNode = blendTree.GetNodeById(refInput.Identifier);
                            // A reference whose id is not in the tree leaves that slot
                            // unconnected.
                            if (refNode != null)
                            {
                                BlendNodeModule refModule = Import(objectDef, repertoire, blendTree, refNode, blendTreeSubCircuit, partition, depth + 1);

                                // The connection runs from this node's slot pin to the child's
                                // single input pin, the same shape AdaptBlendNode reads back.
                                Connection conn = node.Connect(pin, refModule, BlendNodeModule.AnimationInPin);
                                subCircuit.Connections.Add(conn);
                            }
                        }

                        if (input.GetType() == typeof(ResourceInput))
                        {
                            ResourceInput resInput = input as ResourceInput;
                            SkeletalAnimationModule resourceModule = new DomNode(SkeletalAnimationModule.Metadata.s_type).As<SkeletalAnimationModule>();
                            resourceModule.Name = resInput.Identifier;
                            // Name and Resource keep the raw identifier, while the Id goes through
                            // the namer so that repeated resources get distinct ids.
                            resourceModule.Id = UniqueNameHelper.Namer.Name(resInput.Identifier);
                            resourceModule.Synchronize();
                            resourceModule.Resource = resInput.Identifier;
                            resourceModule.Position = partition.Request(depth + 1);

                            subCircuit.Modules.Add(resourceModule);

                            Connection conn = node.Connect(pin, resourceModule, BlendNodeModule.AnimationInPin);
                            subCircuit.Connections.Add(conn);
                        }
                    }
                }

                return node;
            }

            return null;
        }

        /// <summary>
        /// Builds a BlendNode from the module and appends it to tree.BlendNodes. Child blend nodes
        /// found through the output connections are adapted first, so each parent is appended after
        /// all of its children. A pin without an outbound connection yields a null input in that
        /// slot.
        /// </summary>
        public static void AdaptBlendNode(BlendNodeModule module, Circuit circuit, BlendTree tree, bool root)
        {
            Connection con0 = module.GetOutBoundConnectionFor(BlendNodeModule.AnimationOutPin0, circuit.Connections);
            Connection con1 = module.GetOutBoundConnectionFor(BlendNodeModule.AnimationOutPin1, circuit.Connections);
            Connection con2 = module.GetOutBoundConnectionFor(BlendNodeModule.AnimationOutPin2, circuit.Connections);
            Connection con3 = module.GetOutBoundConnectionFor(BlendNodeModule.AnimationOutPin3, circuit.Connections);
            Connection con4 = module.GetOutBoundConnectionFor(BlendNodeModule.AnimationOutPin4, circuit.Connections);
            Connection con5 = module.GetOutBoundConnectionFor(BlendNodeModule.AnimationOutPin5, circuit.Connections);
            Connection con6 = module.GetOutBoundConnectionFor(BlendNodeModule.AnimationOutPin6, circuit.Connections);
            Connection con7 = module.GetOutBoundConnectionFor(BlendNodeModule.AnimationOutPin7, circuit.Connections);

            BlendNode node = new BlendNode();
            // The Name of module.Register, when set, becomes the control variable.
            RegisterType reg = module.Register != null ? module.Register.As<RegisterType>() : null;
            node.ControlVariable = reg != null ? reg.Name : null;
            node.Curve = module.Curve;
            node.Id = module.Id;

            // only for the parent node
            if (root)
            {
                node.Output = true;
            }

            node.Inputs[0] = con0 != null ? AdaptBlendNodeInput(con0.InputModule, circuit, tree) : null;
            node.Inputs[1] = con1 != null ? AdaptBlendNodeInput(con1.InputModule, circuit, tree) : null;
            node.Inputs[2] = con2 != null ? AdaptBlendNodeInput(con2.InputModule, circuit, tree) : null;
            node.Inputs[3] = con3 != null ? AdaptBlendNodeInput(con3.InputModule, circuit, tree) : null;
            node.Inputs[4] = con4 != null ? AdaptBlendNodeInput(con4.InputModule, circuit, tree) : null;
            node.Inputs[5] = con5 != null ? AdaptBlendNodeInput(con5.InputModule, circuit, tree) : null;
            node.Inputs[6] = con6 != null ? AdaptBlendNodeInput(con6.InputModule, circuit, tree) : null;
            node.Inputs[7] = con7 != null ? AdaptBlendNodeInput(con7.InputModule, circuit, tree) : null;

            // Without a sequence, no ranges are added.
            if (module.Sequence != null)
            {
                List<BlendRange> ranges = RangeSequenceAdapter.Export(module.Sequence.As<Home.Editors.RepertoireEditor.schemas.SchemaTypes.SequenceData>());
                node.BlendRanges.AddRange(ranges);
            }

            // Added last, after the recursive calls made while filling Inputs. For a root with one
            // child, BlendNodes ends up ordered child, root.
            tree.BlendNodes.Add(node);
        }

        /// <summary>
        /// A skeletal animation module becomes a resource input. A blend node module becomes a
        /// reference by its Id and is itself adapted into blendTree as a side effect. Any other
        /// module yields null, which leaves that slot empty.
        /// </summary>
        public static IBlendNodeInput AdaptBlendNodeInput(Module module, Circuit circuit, BlendTree blendTree)
        {

            if (module.Is<SkeletalAnimationModule>())
            {
                SkeletalAnimationModule inputModule = module.As<SkeletalAnimationModule>();
                return new ResourceInput(inputModule.Resource);
            }

            if (module.Is<BlendNodeModule>())
            {
                BlendNodeModule blendNode = module.As<BlendNodeModule>();
                BlendNodeRefInput input = new BlendNodeRefInput(blendNode.Id);
                AdaptBlendNode(blendNode, circuit, blendTree, false);
                return input;
            }

            return null;
        }
    }
}
