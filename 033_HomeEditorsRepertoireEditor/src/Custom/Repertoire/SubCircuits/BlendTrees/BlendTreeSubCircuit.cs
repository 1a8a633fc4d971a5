/*
 * Checks that a blend tree sub-circuit does not chain blend nodes too deeply, and registers its
 * DOM type and input pin. RegisterType stores the registered type and pin in static Metadata, so
 * it must run before InPin or the type are read. IValidatable.Validate walks the connections
 * leading from the root BlendTreeModule's output pin and records a fatal message if the chain is
 * too deep. It then merges in the result of the class's own Validate call.
 */
using System.Collections.Generic;
using System.Linq;
using Home.Editors.RepertoireEditor.Validation;
using Belravel.Atf;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.Repertoire;
using Home.Plugin;
using Home.Editors;
using System.ComponentModel;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.BlendTrees;
using Home.Editors.RepertoireEditor.Helpers;
using Belravel.Atf.Applications;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Pins;

namespace Home.Editors.RepertoireEditor.Custom.Repertoire.SubCircuits.BlendTrees
{
    public class BlendTreeSubCircuit : SubCircuitModuleType, IValidatable
    {
        private static int s_maxBlendNodeDepth = 6;//depth starts at one at the element after the root
        

        /// <summary>
        /// Filled in by RegisterType, so both fields stay null until registration has run.
        /// </summary>
        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ElementType.Pin s_inPin;
        }
        
        public BlendTreeSubCircuit()
            : base("blendTreeFacadeType", "BlendTree", "BlendTree", PaletteCategory.BlendTrees)
        {
            
        }
        public static Home.Editors.RepertoireEditor.ElementType.Pin InPin
        {
            get { return Metadata.s_inPin; }
            set { Metadata.s_inPin = value; }
        }
        /// <summary>
        /// Registers an unnamed BlendPin input at index 0 and the BlendTreeModule root type before
        /// calling the base, then tags the type with an empty property descriptor collection.
        /// </summary>
        public override DomNodeType RegisterType(global::Belravel.Atf.Dom.XmlSchemaTypeLoader loader, Belravel.Atf.Applications.IPaletteService paletteService, Belravel.Atf.Applications.IPaletteClient client, global::Belravel.Atf.Dom.ExtensionInfo extensionType, bool internalBuild)
        {
            Metadata.s_inPin = RegisterInputPin(string.Empty, new BlendPin(), 0, false, true);
            RegisterRoot(BlendTreeModule.Metadata.s_type, "BlendTree");
            RegisterImage( Resources.TreeImage );
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            List<Belravel.Atf.Dom.PropertyDescriptor> propertyDescriptors = new List<Belravel.Atf.Dom.PropertyDescriptor>();
            Metadata.s_type.SetTag<PropertyDescriptorCollection>(new PropertyDescriptorCollection(propertyDescriptors.ToArray()));
            return Metadata.s_type;
        }

        public BlendTreeModule GetBlendTreeModule()
        {
            SubCircuit subCircuit = GetSubCircuit();
            // Returns null when there is no sub-circuit; otherwise it adapts the sub-circuit's
            // root node.
            return subCircuit != null ? subCircuit.Root.As<BlendTreeModule>() : null;
        }

        /// <summary>
        /// Depth-first walk from module along outbound blend-node connections; each reached node
        /// gets its parent's count plus one, and the largest count is returned. For a chain A→B→C,
        /// A=1, B=2, C=3, so the result is 3. If module has no outbound blend-node connections, the
        /// result stays int.MinValue.
        /// </summary>
        private int Count(BlendNodeModule module, IList<Connection> connections)
        {
            int max = int.MinValue;
            Dictionary<BlendNodeModule, int> moduleCounts = new Dictionary<BlendNodeModule, int>();

            Stack<BlendNodeModule> moduleStack = new Stack<BlendNodeModule>();
            moduleStack.Push(module);
            moduleCounts[module] = 1;
            while (moduleStack.Count > 0)
            {
                BlendNodeModule next = moduleStack.Pop();
                IList<Connection> outConnections = ConnectionListHelper.GetOutBoundConnectionsOfTypeFor<BlendNodeModule>(next, connections);
                foreach (Connection connection in outConnections)
                {
                    BlendNodeModule outNode = connection.InputModule.As<BlendNodeModule>();
                    moduleStack.Push(outNode);
                    int tempcount = moduleCounts[next] + 1;
                    // A node reached by more than one path keeps the count from whichever path
                    // reached it last.
                    moduleCounts[outNode] = tempcount;
                    if (tempcount > max)
                    {
                        max = tempcount;
                    }
                }
            }
            return max;
        }

        #region IValidatable Members

        PluginResult IValidatable.Validate()
        {
            PluginResult result = new PluginResult();
            SubCircuit sc = GetSubCircuit();
            BlendTreeModule blendTreeModule = GetBlendTreeModule();
            // Finds the single connection leaving the root's OutputPin; with no sub-circuit there
            // is nothing to walk.
            Connection lrmOutCon = sc != null ? ConnectionListHelper.GetOutBoundConnectionFor(blendTreeModule, BlendTreeModule.OutputPin, sc.Connections) : null;
            if (lrmOutCon != null && lrmOutCon.InputModule.Is<BlendNodeModule>())
            {
                BlendNodeModule node = lrmOutCon.InputModule.As<BlendNodeModule>();
                // Depth starts at 1 for this first node after the root, so a chain of 7 nodes
                // gives 7, which exceeds the limit of 6.
                int count = Count( node, sc.Connections );
                if (count > s_maxBlendNodeDepth)
                {
                    //fatal
                    PluginMessage message = new PluginMessage(string.Format("The maximum depth of {0} blend nodes has been reached", s_maxBlendNodeDepth), PluginResult.PluginLevel.Fatal);
                    // The message points at the first blend node after the root, not at the node
                    // where the limit was crossed.
                    message.SetTag<Module>(node);
                    message.SetTag<SubCircuit>(sc.As<SubCircuit>());
                    result.Fatals.Add(message);
                }
            }
            
            // The explicit interface method cannot be called by this name, so this call resolves
            // to the class's other Validate member.
            PluginResult kidsresult = Validate();
            if (kidsresult != null)
            {
                if (result == null)
                {
                    result = kidsresult;
                }
                else
                {
                    result.AddResult(kidsresult);
                }
            }
            return result;
        }

        #endregion
    }
}
