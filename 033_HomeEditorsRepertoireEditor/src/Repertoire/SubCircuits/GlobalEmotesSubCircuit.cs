/*
 * Defines the GlobalEmotes sub-circuit type, whose default contents are an emote-context-list root
 * wired to three emote-context sub-circuits named standIdle, sitIdle and sitOnFloor. RegisterType
 * registers an EmoteRegionPin input, the list module type as root and an image. It then hands off
 * to SubCircuitModuleType.RegisterType, which calls the overridden DefineSubcircuit to build that
 * default graph and tags it on the type. The helper methods follow the root list module's
 * output-pin connections and pick each context by name, so they depend on the names given during
 * construction.
 */
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Helpers;
using System.Drawing;
using System.Collections.Generic;

namespace Home.Editors.RepertoireEditor.Repertoire.SubCircuits
{
    public class GlobalEmotesSubCircuit : SubCircuitModuleType
    {
        public GlobalEmotesSubCircuit()
            : base("EmoteContextListSubCircuitType", "GlobalEmotes", "GlobalEmotes", PaletteCategory.Emote)
        {

        }

        /// <summary>
        /// Builds the default graph with layout positions taken from a 2000 by 2000
        /// CircuitPartition: the root list module uses partition.Request(1) and each context uses
        /// partition.Request(2). It reads the static Metadata of EmoteContextListModule and
        /// EmoteContextSubCircuit, so both must be registered first.
        /// </summary>
        public override SubCircuit DefineSubcircuit()
        {
            var subCircuit = new DomNode(Schema.subCircuitType.Type).As<SubCircuit>();
            if (subCircuit != null)
            {
                // default partition
                var partition = new CircuitPartition(new Size(2000, 2000), 10, 20);

                // For emote context list subcircuit, inital module is an emote context list module
                var EmoteContextListModule = new DomNode(Modules.EmoteContextListModule.Metadata.s_type).As<ModuleType>();
                EmoteContextListModule.Name = "GlobalEmotes";
                // Name is the fixed label, while Id is made unique by the namer from the same
                // text.
                EmoteContextListModule.Id = UniqueNameHelper.Namer.Name("GlobalEmotes");
                EmoteContextListModule.Position = partition.Request(1);
                EmoteContextListModule.Synchronize();

                subCircuit.Name = UniqueNameHelper.Namer.Name("GlobalEmotes");
                subCircuit.Modules.Add(EmoteContextListModule);
                // The list module is both added to Modules and set as Root;
                // GetEmoteContextListModule later reads it back through Root.
                subCircuit.Root = EmoteContextListModule;

                // Create the 3 emote context modules
                if ((subCircuit.Modules != null) && (subCircuit.Modules.Count == 1))
                {
                    // Just after the root is added the count is 1, so this block runs on every
                    // fresh build; each context repeats the same steps: create, name, place,
                    // synchronize, add and connect.
                    var standIdleEmoteContextModule = new DomNode(EmoteContextSubCircuit.Metadata.s_type).As<EmoteContextSubCircuit>();
                    standIdleEmoteContextModule.Name = s_standIdle;
                    // The plain Name is the key GetModuleType matches later; only the Id is
                    // uniquified.
                    standIdleEmoteContextModule.Id = UniqueNameHelper.Namer.Name(s_standIdle);
                    standIdleEmoteContextModule.Position = partition.Request(2);
                    standIdleEmoteContextModule.Synchronize();

                    subCircuit.Modules.Add(standIdleEmoteContextModule);
                    // Each context is fed from the list module's shared OutPin into the context's
                    // InPin, and these connections are what the lookup helpers follow.
                    subCircuit.Connections.Add(EmoteContextListModule.Connect(Modules.EmoteContextListModule.OutPin, standIdleEmoteContextModule, EmoteContextSubCircuit.InPin));

                    var sitIdleEmoteContextModule = new DomNode(EmoteContextSubCircuit.Metadata.s_type).As<EmoteContextSubCircuit>();
                    sitIdleEmoteContextModule.Name = s_sitIdle;
                    sitIdleEmoteContextModule.Id = UniqueNameHelper.Namer.Name(s_sitIdle);
                    sitIdleEmoteContextModule.Position = partition.Request(2);
                    sitIdleEmoteContextModule.Synchronize();

                    subCircuit.Modules.Add(sitIdleEmoteContextModule);
                    subCircuit.Connections.Add(EmoteContextListModule.Connect(Modules.EmoteContextListModule.OutPin, sitIdleEmoteContextModule, EmoteContextSubCircuit.InPin));

                    var sitOnFloorEmoteContextModule = new DomNode(EmoteContextSubCircuit.Metadata.s_type).As<EmoteContextSubCircuit>();
                    sitOnFloorEmoteContextModule.Name = s_sitOnFloor;
                    sitOnFloorEmoteContextModule.Id = UniqueNameHelper.Namer.Name(s_sitOnFloor);
                    sitOnFloorEmoteContextModule.Position = partition.Request(2);
                    sitOnFloorEmoteContextModule.Synchronize();

                    subCircuit.Modules.Add(sitOnFloorEmoteContextModule);
                    subCircuit.Connections.Add(EmoteContextListModule.Connect(Modules.EmoteContextListModule.OutPin, sitOnFloorEmoteContextModule, EmoteContextSubCircuit.InPin));
                }
            }

            // If the As<SubCircuit> cast yields null, null is returned and no modules are built.
            return subCircuit;
        }

        /// <summary>
        /// Static and shared by every instance; null until RegisterType assigns it.
        /// </summary>
        public static ElementType.Pin InPin
        {
            get { return Metadata.s_inPin; }
            set { Metadata.s_inPin = value; }
        }

        public override Belravel.Atf.Dom.DomNodeType RegisterType(Belravel.Atf.Dom.XmlSchemaTypeLoader loader, Belravel.Atf.Applications.IPaletteService paletteService, Belravel.Atf.Applications.IPaletteClient client, Belravel.Atf.Dom.ExtensionInfo extensionType, bool internalBuild)
        {
            InPin = RegisterInputPin(string.Empty, new EmoteRegionPin(), 0, false, true);

            // Stores the list module type as root; EmoteContextListModule must already be
            // registered, since its Metadata.s_type is read at this point.
            RegisterRoot(Repertoire.Modules.EmoteContextListModule.Metadata.s_type, "Context");
            RegisterImage(Resources.EmoteList);

            // The base call runs DefineSubcircuit, so every type and pin read there must be
            // registered before this line.
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            return Metadata.s_type;
        }

        #region Helpers

        /// <summary>
        /// Returns the first EmoteContextSubCircuit connected to the root list's OutPin whose Name
        /// equals moduleName, or null. For standIdle on a freshly built graph, the three outbound
        /// connections are checked in order and the first one, whose input module is standIdle, is
        /// returned.
        /// </summary>
        private EmoteContextSubCircuit GetModuleType(string moduleName)
        {
            // GetSubCircuit calls CopySubCircuit on the adapter each time, and
            // GetEmoteContextListModule below calls it again.
            SubCircuit subCircuit = GetSubCircuit();
            var emoteContextListModule = GetEmoteContextListModule();

            IList<Connection> connections = ConnectionListHelper.GetOutBoundConnectionsFor(emoteContextListModule, Modules.EmoteContextListModule.OutPin, subCircuit.Connections); 

            foreach (var connection in connections)
            {
                // Both the type check and the name must match, so a context renamed after creation
                // is no longer found.
                if (connection.InputModule.Is<EmoteContextSubCircuit>() && connection.InputModule.Name == moduleName)
                {
                    return connection.InputModule.As<EmoteContextSubCircuit>();                    
                }                
            }

            return null;
        }

        /// <summary>
        /// Each of these three getters passes one of the fixed names below to GetModuleType.
        /// </summary>
        public EmoteContextSubCircuit GetStandIdleModule()
        {
            return GetModuleType(s_standIdle);
        }

        public EmoteContextSubCircuit GetSitIdleModule()
        {
            return GetModuleType(s_sitIdle);
        }

        public EmoteContextSubCircuit GetSitOnFloorModule()
        {
            return GetModuleType(s_sitOnFloor);
        }

        /// <summary>
        /// Returns the sub-circuit's Root viewed as the list module, or null when there is no
        /// sub-circuit.
        /// </summary>
        public EmoteContextListModule GetEmoteContextListModule()
        {
            SubCircuit subCircuit = GetSubCircuit();
            if (subCircuit != null)
            {
                return subCircuit.Root.As<EmoteContextListModule>();
            }

            return null;
        }

        /// <summary>
        /// These names are given to the context modules in DefineSubcircuit and matched by
        /// GetModuleType, so changing one value changes both.
        /// </summary>
        static string s_standIdle = "standIdle";
        static string s_sitIdle = "sitIdle";
        static string s_sitOnFloor = "sitOnFloor";
        #endregion

        /// <summary>
        /// Holds the registered node type and input pin for static access by other types.
        /// </summary>
        public static class Metadata
        {
            public static DomNodeType s_type;
            
            // Store input/output connections
            public static ElementType.Pin s_inPin;        
        }
    }
}
