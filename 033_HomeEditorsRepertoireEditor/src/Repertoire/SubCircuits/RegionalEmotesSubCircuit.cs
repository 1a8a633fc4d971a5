/*
 * Defines the RegionalEmotes sub-circuit type. Its default graph matches the global variant: a
 * list root wired to standIdle, sitIdle and sitOnFloor context sub-circuits. It adds a string
 * Region attribute, edited through RegionTypeEditor. RegisterType defines that attribute after the
 * base registration and caches its AttributeInfo in Metadata, which the Region property uses to
 * read and write the DomNode. Validation reports a fatal error when Region is empty, or when it is
 * missing from ObjectManager.SupportedLanguages under the Pack profile, and then merges in the
 * base sub-circuit check.
 */
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using System.ComponentModel;
using Home.Editors.RepertoireEditor.Helpers;
using System.Drawing;
using System.Collections.Generic;
using Home.Editors.RepertoireEditor.Validation;
using Home.Object;
using Home.Core;
using Home.Plugin;
using Home.Editors.RepertoireEditor.Controls.events;

namespace Home.Editors.RepertoireEditor.Repertoire.SubCircuits
{
    public class RegionalEmotesSubCircuit : SubCircuitModuleType, IValidatable
    {
        public RegionalEmotesSubCircuit()
            : base("EmoteRegionSubCircuit", "RegionalEmotes", "RegionalEmotes", PaletteCategory.Emote)
        {

        }

        /// <summary>
        /// Builds the default graph from a 2000 by 2000 CircuitPartition: the root list module
        /// takes partition.Request(1) and each context takes partition.Request(2). It reads the
        /// static Metadata of the list and context types, so both must be registered first.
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
                // The root's Id is uniquified from EmoteRegion while its Name stays EmoteRegion,
                // and the sub-circuit name below gets its own unique value.
                EmoteContextListModule.Id = UniqueNameHelper.Namer.Name("EmoteRegion");
                EmoteContextListModule.Name = "EmoteRegion";
                EmoteContextListModule.Position = partition.Request(1);

                subCircuit.Name = UniqueNameHelper.Namer.Name("EmoteRegionSubCircuit");
                subCircuit.Modules.Add(EmoteContextListModule);
                // Root is what GetEmoteContextListModule reads back, so it must point at the list
                // module.
                subCircuit.Root = EmoteContextListModule;

                // Create the 3 emote context modules
                if ((subCircuit.Modules != null) && (subCircuit.Modules.Count == 1))
                {
                    // The count is 1 right after the root is added, so all three contexts are
                    // created on every fresh build.
                    var standIdleEmoteContextModule = new DomNode(EmoteContextSubCircuit.Metadata.s_type).As<EmoteContextSubCircuit>();
                    // The plain Name is the key GetModuleType matches later; only the Id is
                    // uniquified.
                    standIdleEmoteContextModule.Name = s_standIdle;
                    standIdleEmoteContextModule.Id = UniqueNameHelper.Namer.Name(s_standIdle);
                    standIdleEmoteContextModule.Position = partition.Request(2);
                    standIdleEmoteContextModule.Synchronize();

                    subCircuit.Modules.Add(standIdleEmoteContextModule);
                    // Connects the list module's shared OutPin to this context's InPin, the link
                    // GetModuleType follows.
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

            // Null when the cast fails, in which case no modules were added.
            return subCircuit;
        }

        public static ElementType.Pin InPin
        {
            get { return Metadata.s_inPin; }
            set { Metadata.s_inPin = value; }
        }

        /// <summary>
        /// Reads and writes the Region attribute on this DomNode through
        /// Metadata.s_regionAttribute, which is assigned only inside RegisterType, so registration
        /// must run first.
        /// </summary>
        public string Region
        {
            get
            {
                // A direct cast, so the stored value must be a string or null.
                return (string)(this.DomNode.GetAttribute(Metadata.s_regionAttribute));
            }

            set
            {   
                this.DomNode.SetAttribute(Metadata.s_regionAttribute, value);
            }
        }

        public override Belravel.Atf.Dom.DomNodeType RegisterType(Belravel.Atf.Dom.XmlSchemaTypeLoader loader, Belravel.Atf.Applications.IPaletteService paletteService, Belravel.Atf.Applications.IPaletteClient client, Belravel.Atf.Dom.ExtensionInfo extensionType, bool internalBuild)
        {
            // The input pin is registered before the base call, which builds the type from the
            // pins gathered so far.
            InPin = RegisterInputPin(string.Empty, new EmoteRegionPin(), 0, false, true);
            RegisterImage(Resources.RegionImage);
            RegisterRoot(Repertoire.Modules.EmoteContextListModule.Metadata.s_type, "Context");

            // Base registration builds the type and runs DefineSubcircuit; the Region attribute is
            // defined on the returned type afterward.
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            Metadata.s_type.Define(CreateAttribute<string>("Region", "Region"));

            // The AttributeInfo is fetched back from the type by name and cached, so the Region
            // property and the descriptor below use the same attribute.
            Metadata.s_regionAttribute = Metadata.s_type.GetAttributeInfo("Region");

            List<Belravel.Atf.Dom.PropertyDescriptor> properties = new List<Belravel.Atf.Dom.PropertyDescriptor>();
            // Region is shown under Details and edited through RegionTypeEditor.
            properties.Add(CreateAttributePropertyDescriptor("Region", Metadata.s_regionAttribute, "Details", "Select a specific region to use the emotes", false, new RegionTypeEditor()));

            // Region is the only property exposed through this tag.
            Metadata.s_type.SetTag<PropertyDescriptorCollection>(new PropertyDescriptorCollection(properties.ToArray()));

            return Metadata.s_type;
        }

        //IValidatable implementation
        PluginResult IValidatable.Validate()
        {
            // Stays null, meaning no problems, unless a region check fails or the base check
            // reports something.
            PluginResult result = null;

            // A null or empty Region is fatal under any profile; the membership check below runs
            // only when Region is set and the Pack profile is active.
            if (string.IsNullOrEmpty(Region))
            {
                PluginMessage m = new PluginMessage("Region attribute not set", PluginResult.PluginLevel.Fatal);
                // The message is tagged with the parent viewed as a SubCircuit, pointing the
                // report at the containing circuit.
                m.SetTag(this.DomNode.Parent.As<SubCircuit>());
                result = new PluginResult();
                result.Fatals.Add(m);
            }
            else if (Config.Instance.Profile == Config.ProfileType.Pack)
            {
                bool validRegion = false;
                // Linear search for an exact match; if Region is set to a value absent from
                // SupportedLanguages, validRegion stays false and a fatal message is added.
                foreach (var region in ObjectManager.SupportedLanguages)
                {
                    if (region == Region)
                    {
                        validRegion = true;
                        break;
                    }
                }

                if (validRegion == false)
                {
                    PluginMessage m = new PluginMessage("Region attribute is not a valid selection", PluginResult.PluginLevel.Fatal);
                    m.SetTag(this.DomNode.Parent.As<SubCircuit>());
                    result = new PluginResult();
                    result.Fatals.Add(m);
                }
            }

            // The base Validate flags inner modules whose last result holds errors or fatals, and
            // it runs in every case, including after a region fatal.
            var subCircuitResult = Validate();
            if (subCircuitResult != null)
            {
                // With no region fatal, the base result is returned as it is; otherwise it is
                // merged into the region result through AddResult.
                if (result == null)
                {
                    result = subCircuitResult;
                }
                else
                {
                    result.AddResult(subCircuitResult);
                }
            }

            return result;
        }

        #region Helpers

        /// <summary>
        /// Returns the first EmoteContextSubCircuit on the root list's OutPin connections whose
        /// Name equals moduleName, or null when none matches.
        /// </summary>
        private EmoteContextSubCircuit GetModuleType(string moduleName)
        {
            SubCircuit subCircuit = GetSubCircuit();
            var emoteContextListModule = GetEmoteContextListModule();

            IList<Connection> connections = ConnectionListHelper.GetOutBoundConnectionsFor(emoteContextListModule, Modules.EmoteContextListModule.OutPin, subCircuit.Connections); 

            foreach (var connection in connections)
            {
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
        /// Returns the Root of the sub-circuit from GetSubCircuit, viewed as the list module; null
        /// when there is no sub-circuit.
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
        /// Shared by DefineSubcircuit, which names the contexts, and GetModuleType, which matches
        /// them.
        /// </summary>
        static string s_standIdle = "standIdle";
        static string s_sitIdle = "sitIdle";
        static string s_sitOnFloor = "sitOnFloor";
        #endregion
        
        /// <summary>
        /// Static registration results read by other types; s_regionAttribute stays null until
        /// RegisterType runs, and the Region property needs it set.
        /// </summary>
        public static class Metadata
        {
            public static DomNodeType s_type;
            
            // Store input/output connections
            public static ElementType.Pin s_inPin;

            // Store attributes that we've defined
            public static AttributeInfo s_regionAttribute;
        }
    }
}
