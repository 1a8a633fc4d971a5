/*
 * Converts, in both directions, between the runtime emote description and a nested circuit of DOM
 * modules. The runtime description holds regions or a global set, each with contexts, groups and
 * emotes. Import walks the runtime tree top-down: it creates one subcircuit module per region or
 * one global module, then one group subcircuit per group and one module per recognised emote, and
 * wires each new module from its parent's output pin. Contexts are not created; they are matched
 * by name against context subcircuits already present in the region or global subcircuit. Export
 * follows the connections out of each parent's root module and rebuilds the runtime objects,
 * carrying ScriptType through its enum name string.
 */
using Belravel.Atf;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Repertoire;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.Helpers;
using Belravel.Atf.Adaptation;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Object;
using Region = Home.Editors.RepertoireEditor.Runtime.Region;
using System.Drawing;
using Belravel.Atf.VectorMath;

namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    static class EmoteAdapter
    {
        #region Import
        /// <summary>
        /// Regions take priority: with at least one region, only regions are imported and
        /// emotes.Contexts is not read. With none, a single global subcircuit receives the
        /// top-level contexts. Each created module is added to circuit and connected from
        /// EmoteListModule.OutPin, which is how Export finds it again.
        /// </summary>
        public static void Import(IObjectDef objectDef, Emotes emotes, EmoteListModule emoteListModule, Circuit circuit, CircuitPartition partition)
        {
            if (emotes.Regions.Count > 0)
            {
                foreach (Region region in emotes.Regions)
                {
                    ImportEmoteRegion(objectDef, region, emoteListModule, circuit, partition);
                }
            }
            else
            {
                // Every created module goes through the same steps: create a DomNode of the schema
                // type and adapt it, then set Name, an Id from UniqueNameHelper based on the name,
                // and a position requested from the partition. Synchronize is then called before
                // the remaining properties and the wiring.
                GlobalEmotesSubCircuit globalEmotesSubCircuit = new DomNode(GlobalEmotesSubCircuit.Metadata.s_type).As<GlobalEmotesSubCircuit>();
                globalEmotesSubCircuit.Name = "GlobalEmotes";
                globalEmotesSubCircuit.Id = UniqueNameHelper.Namer.Name("GlobalEmotes");
                globalEmotesSubCircuit.Position = partition.Request(2);
                globalEmotesSubCircuit.Synchronize();
                circuit.Modules.Add(globalEmotesSubCircuit);
                circuit.Connections.Add(emoteListModule.Connect(EmoteListModule.OutPin, globalEmotesSubCircuit, GlobalEmotesSubCircuit.InPin));

                // When GetSubCircuit returns null, the global module stays in the circuit but no
                // contexts are imported into it.
                SubCircuit subcircuit = globalEmotesSubCircuit.GetSubCircuit();
                if (subcircuit != null)
                {
                    foreach (Context context in emotes.Contexts)
                    {
                        ImportEmoteContext(objectDef, context, subcircuit, partition);
                    }
                }
            }
        }

        /// <summary>
        /// Name and Id come from region.ToString(), while the Region property stores
        /// "Language-Country". For example, language "en" and country "US" give "en-US", which
        /// HandleRegionExport splits back on the hyphen.
        /// </summary>
        private static void ImportEmoteRegion(IObjectDef objectDef, Region region, EmoteListModule emoteListModule, Circuit circuit, CircuitPartition partition)
        {
            RegionalEmotesSubCircuit regionalEmotesSubCircuit = new DomNode(RegionalEmotesSubCircuit.Metadata.s_type).As<RegionalEmotesSubCircuit>();
            regionalEmotesSubCircuit.Name = region.ToString();
            regionalEmotesSubCircuit.Id = UniqueNameHelper.Namer.Name(region.ToString());
            regionalEmotesSubCircuit.Position = partition.Request(2);
            regionalEmotesSubCircuit.Synchronize();
            regionalEmotesSubCircuit.Region = string.Format("{0}-{1}", region.Language, region.Country);
            circuit.Modules.Add(regionalEmotesSubCircuit);
            circuit.Connections.Add(emoteListModule.Connect(EmoteListModule.OutPin,regionalEmotesSubCircuit,RegionalEmotesSubCircuit.InPin));

            SubCircuit subcircuit = regionalEmotesSubCircuit.GetSubCircuit();
            if (subcircuit != null)
            {
                partition = new CircuitPartition(new Size(2000, 2000), 10, 20);
                ModuleType root = subcircuit.Root.As<ModuleType>();

                foreach (Context context in region.Contexts)
                {
                    ImportEmoteContext(objectDef, context, subcircuit, partition);
                }
            }
        }

        /// <summary>
        /// Only fills contexts that already exist. The loop scans every module of circuit for an
        /// EmoteContextSubCircuit whose Name equals context.Name ignoring case, so "Idle" matches
        /// "IDLE". If several match, the last one in module order is used. If none match, the
        /// context and all its groups are skipped without error.
        /// </summary>
        private static void ImportEmoteContext(IObjectDef objectDef, Context context, Circuit circuit,CircuitPartition partition)
        {
            EmoteContextSubCircuit foundEmoteContextSubCircuit = null;
            foreach (Module module in circuit.Modules)
            {
                if (module.DomNode.Type == EmoteContextSubCircuit.Metadata.s_type && string.Compare(module.Name, context.Name, ignoreCase: true) == 0)
                {
                    foundEmoteContextSubCircuit = module.As<EmoteContextSubCircuit>();
                }
            }

            if (foundEmoteContextSubCircuit != null)
            {
                SubCircuit subcircuit = foundEmoteContextSubCircuit.GetSubCircuit();
                // Groups inside the context are placed from a fresh partition, so their positions
                // do not depend on the outer circuit's layout.
                partition = new CircuitPartition(new Size(2000, 2000), 10, 20);
                // Group connections start at this root's OutPin, and HandleContextExport reads
                // groups back from the same root.
                EmoteContextModule emoteContextModule = subcircuit.Root.As<EmoteContextModule>();

                foreach (Home.Editors.RepertoireEditor.Runtime.Group group in context.Groups)
                {
                    ImportEmoteGroup(objectDef, group, emoteContextModule, subcircuit, partition);
                }
            }
        }

        /// <summary>
        /// Each runtime group becomes a new EmoteGroupSubCircuit in the context subcircuit,
        /// connected from EmoteContextModule.OutPin. Its emotes go into the group's own subcircuit.
        /// </summary>
        private static void ImportEmoteGroup(IObjectDef objectDef, Home.Editors.RepertoireEditor.Runtime.Group group, EmoteContextModule contextModule, Circuit circuit, CircuitPartition partition)
        {
            EmoteGroupSubCircuit groupSubCircuit = new DomNode(EmoteGroupSubCircuit.Metadata.s_type).As<EmoteGroupSubCircuit>();
            groupSubCircuit.Name = group.Name;
            groupSubCircuit.Id = UniqueNameHelper.Namer.Name(group.Name);
            groupSubCircuit.Position = partition.Request(2);
            groupSubCircuit.Synchronize();
            circuit.Modules.Add(groupSubCircuit);
            circuit.Connections.Add(contextModule.Connect(EmoteContextModule.OutPin, groupSubCircuit, EmoteGroupSubCircuit.InPin));

            SubCircuit subcircuit = groupSubCircuit.GetSubCircuit();
            if (subcircuit != null)
            {
                EmoteGroupModule emoteGroupModule = subcircuit.Root.As<EmoteGroupModule>();
                // Each group gets its own partition, so emote positions in one group do not depend
                // on how many emotes earlier groups had.
                CircuitPartition subPartition = new CircuitPartition(new Size(2000, 2000), 10, 20);
                foreach (Emote emote in group.Emotes) {
                    ImportEmote(objectDef, emote, emoteGroupModule, subcircuit, subPartition);
                }
            }
        }

        /// <summary>
        /// Dispatch compares exact runtime types, so a subclass of BehaviourEmote, ActionEmote or
        /// MoodEmote matches no branch and is not imported, like any other emote type. Because the
        /// three types differ, at most one branch runs.
        /// </summary>
        private static void ImportEmote(IObjectDef objectDef, Home.Editors.RepertoireEditor.Runtime.Emote emote, EmoteGroupModule emoteGroupModule, Circuit circuit, CircuitPartition partition)
        {
            if (emote.GetType() == typeof(BehaviourEmote))
            {
                ImportBehaviourEmote(objectDef, emote as BehaviourEmote, emoteGroupModule, circuit, partition);
            }
            if (emote.GetType() == typeof(ActionEmote))
            {
                ImportActionEmote(objectDef, emote as ActionEmote, emoteGroupModule, circuit, partition);
            }
            if (emote.GetType() == typeof(MoodEmote))
            {
                ImportMoodEmote(objectDef, emote as MoodEmote, emoteGroupModule, circuit, partition);
            }
        }

        /// <summary>
        /// The three emote importers differ only in module type and input pin. Each copies Resource
        /// and ObjectID and stores ScriptType as its enum member name, which export parses back
        /// with Enum.Parse. A value with no named member makes Enum.GetName return null; a null or
        /// empty ScriptType exports as NONE.
        /// </summary>
        private static void ImportBehaviourEmote(IObjectDef objectDef, BehaviourEmote emote, EmoteGroupModule emoteGroupModule, Circuit circuit, CircuitPartition partition)
        {
            BehaviourEmoteModule emoteBehaviourModule = new DomNode(BehaviourEmoteModule.Metadata.s_type).As<BehaviourEmoteModule>();
            emoteBehaviourModule.Name = emote.Name;
            emoteBehaviourModule.Id = UniqueNameHelper.Namer.Name(emote.Name);
            emoteBehaviourModule.Position = partition.Request(2);
            emoteBehaviourModule.Synchronize();

            emoteBehaviourModule.Resource = emote.Resource;
            emoteBehaviourModule.ObjectID = emote.ObjectID;
            emoteBehaviourModule.ScriptType = Enum.GetName(typeof(FocusAppScriptType), emote.ScriptType);

            circuit.Modules.Add(emoteBehaviourModule);
            circuit.Connections.Add(emoteGroupModule.Connect(EmoteGroupModule.OutPin, emoteBehaviourModule, BehaviourEmoteModule.InPin));
        }

        /// <summary>
        /// Same steps as ImportBehaviourEmote, but with ActionEmoteModule and its InPin.
        /// </summary>
        private static void ImportActionEmote(IObjectDef objectDef, ActionEmote emote, EmoteGroupModule emoteGroupModule, Circuit circuit, CircuitPartition partition)
        {
            ActionEmoteModule emoteActionModule = new DomNode(ActionEmoteModule.Metadata.s_type).As<ActionEmoteModule>();
            emoteActionModule.Name = emote.Name;
            emoteActionModule.Id = UniqueNameHelper.Namer.Name(emote.Name);
            emoteActionModule.Position = partition.Request(2);
            emoteActionModule.Synchronize();

            emoteActionModule.Resource = emote.Resource;
            emoteActionModule.ObjectID = emote.ObjectID;
            emoteActionModule.ScriptType = Enum.GetName(typeof(FocusAppScriptType), emote.ScriptType);

            circuit.Modules.Add(emoteActionModule);
            circuit.Connections.Add(emoteGroupModule.Connect(EmoteGroupModule.OutPin, emoteActionModule, ActionEmoteModule.InPin));
        }

        /// <summary>
        /// Same steps as ImportBehaviourEmote, but with MoodEmoteModule and its InPin.
        /// </summary>
        private static void ImportMoodEmote(IObjectDef objectDef, MoodEmote emote, EmoteGroupModule emoteGroupModule, Circuit circuit, CircuitPartition partition)
        {
            MoodEmoteModule emoteMoodModule = new DomNode(MoodEmoteModule.Metadata.s_type).As<MoodEmoteModule>();
            emoteMoodModule.Name = emote.Name;
            emoteMoodModule.Id = UniqueNameHelper.Namer.Name(emote.Name);
            emoteMoodModule.Position = partition.Request(2);
            emoteMoodModule.Synchronize();

            emoteMoodModule.Resource = emote.Resource;
            emoteMoodModule.ObjectID = emote.ObjectID;
            emoteMoodModule.ScriptType = Enum.GetName(typeof(FocusAppScriptType), emote.ScriptType);

            circuit.Modules.Add(emoteMoodModule);
            circuit.Connections.Add(emoteGroupModule.Connect(EmoteGroupModule.OutPin, emoteMoodModule, MoodEmoteModule.InPin));
        }
        #endregion

        #region Export
        /// <summary>
        /// Uses every module of the list subcircuit that adapts to EmoteListModule. For each, a
        /// connection from it into a regional subcircuit adds one Region, and a connection into a
        /// global subcircuit sets Contexts. A null subcircuit yields an empty Emotes.
        /// </summary>
        public static Emotes Export(EmoteListSubCircuit emotesListSubCircuit)
        {
            SubCircuit subcircuit = emotesListSubCircuit.GetSubCircuit();
            Emotes emotes = new Emotes();
            if (subcircuit != null)
            {
                foreach (Module module in subcircuit.Modules)
                {
                    EmoteListModule emoteListModule = module.As<EmoteListModule>();
                    if (emoteListModule != null)
                    {
                        // Export all regions and the global contexts
                        foreach (Connection connection in subcircuit.Connections)
                        {
                            if (connection.OutputModule == emoteListModule && connection.InputModule.DomNode.Type == RegionalEmotesSubCircuit.Metadata.s_type)
                            {
                                RegionalEmotesSubCircuit regionalEmote = connection.InputModule.As<RegionalEmotesSubCircuit>();
                                emotes.Regions.Add(HandleRegionExport(regionalEmote));
                            }
                            if (connection.OutputModule == emoteListModule && connection.InputModule.DomNode.Type == GlobalEmotesSubCircuit.Metadata.s_type)
                            {
                                GlobalEmotesSubCircuit globalsubCircuit = connection.InputModule.As<GlobalEmotesSubCircuit>();
                                // Contexts is assigned, not appended, so if more than one global
                                // subcircuit is connected, the last one in connection order wins.
                                emotes.Contexts = HandleContextListExport(globalsubCircuit);
                            }
                        }
                    }
                }
            }
            return emotes;
        }

        /// <summary>
        /// The stored string is first taken whole. If it contains a hyphen, it must split into
        /// exactly two parts: "en-US" gives language "en" and country "US", "en-" gives "en" and an
        /// empty country, and "en-US-x" throws. A string with no hyphen keeps the single-argument
        /// Region.
        /// </summary>
        private static Region HandleRegionExport(RegionalEmotesSubCircuit emotesRegionSubCircuit)
        {
            Region region = new Region(emotesRegionSubCircuit.Region);
            if (emotesRegionSubCircuit.Region.Contains("-"))
            {
                string[] splitCountry = emotesRegionSubCircuit.Region.Split('-');

                if (splitCountry.Length != 2)
                {
                    throw new Exception("Unable to export, emote region is malformed");
                }

                region = new Region(splitCountry[0], splitCountry[1]);
            }

            SubCircuit circuit = emotesRegionSubCircuit.GetSubCircuit();
            if (circuit != null)
            {
                EmoteContextListModule emoteContextListModule = circuit.Root.As<EmoteContextListModule>();
                if (emoteContextListModule != null)
                {
                    // Contexts are added in raw circuit.Connections order, whereas groups and
                    // emotes are sorted first. Only connections from the root
                    // EmoteContextListModule into an EmoteContextSubCircuit count.
                    foreach (Connection connection in circuit.Connections)
                    {
                        if (connection.OutputModule == emoteContextListModule && connection.InputModule.DomNode.Type == EmoteContextSubCircuit.Metadata.s_type)
                        {
                            EmoteContextSubCircuit context = connection.InputModule.As<EmoteContextSubCircuit>();
                            Context runtimeContext = HandleContextExport(context);
                            region.Contexts.Add(runtimeContext);
                        }
                    }
                }
            }
            return region;
        }

        /// <summary>
        /// Same context loop as HandleRegionExport, applied to the global subcircuit. It returns an
        /// empty list when there is no subcircuit or its root is not an EmoteContextListModule.
        /// </summary>
        private static List<Context> HandleContextListExport(GlobalEmotesSubCircuit globalEmotesSubCircuit)
        {
            List<Context> contexts = new List<Context>();
            SubCircuit circuit = globalEmotesSubCircuit.GetSubCircuit();
            if (circuit != null)
            {
                EmoteContextListModule emoteContextListModule = circuit.Root.As<EmoteContextListModule>();
                if (emoteContextListModule != null)
                {
                    foreach (Connection connection in circuit.Connections)
                    {
                        if (connection.OutputModule == emoteContextListModule && connection.InputModule.DomNode.Type == EmoteContextSubCircuit.Metadata.s_type)
                        {
                            EmoteContextSubCircuit context = connection.InputModule.As<EmoteContextSubCircuit>();
                            Context runtimeContext = HandleContextExport(context);
                            contexts.Add(runtimeContext);
                        }
                    }
                }
            }

            return contexts;
        }

        private static Context HandleContextExport(EmoteContextSubCircuit emoteContextSubCircuit)
        {
            // The name is the module's Name, which import matched ignoring case, so the exported
            // casing is the module's.
            Context context = new Context(emoteContextSubCircuit.Name);
            SubCircuit circuit = emoteContextSubCircuit.GetSubCircuit();
            if (circuit != null)
            {
                EmoteContextModule emoteContextModule = circuit.Root.As<EmoteContextModule>();
                if (emoteContextModule != null)
                {
                    // Groups are added in the order returned by
                    // ConnectionListHelper.SortByInBoundModuleVerticalPosition, not in raw
                    // connection order.
                    IList<Connection> sortedByVerticalPositionConnections = ConnectionListHelper.SortByInBoundModuleVerticalPosition(circuit.Connections);

                    foreach (Connection connection in sortedByVerticalPositionConnections)
                    {
                        if (connection.OutputModule == emoteContextModule && connection.InputModule.DomNode.Type == EmoteGroupSubCircuit.Metadata.s_type)
                        {
                            EmoteGroupSubCircuit emoteGroupSubCircuit = connection.InputModule.As<EmoteGroupSubCircuit>();
                            context.Groups.Add(HandleGroupExport(emoteGroupSubCircuit));
                        }
                    }
                }
            }
            return context;
        }

        private static Home.Editors.RepertoireEditor.Runtime.Group HandleGroupExport(EmoteGroupSubCircuit emoteContextSubCircuit)
        {
            Home.Editors.RepertoireEditor.Runtime.Group group = new Home.Editors.RepertoireEditor.Runtime.Group(emoteContextSubCircuit.Name);
            SubCircuit circuit = emoteContextSubCircuit.GetSubCircuit();
            if (circuit != null)
            {
                EmoteGroupModule emoteGroupModule = circuit.Root.As<EmoteGroupModule>();
                if (emoteGroupModule != null)
                {
                    IList<Connection> sortedByVerticalPositionConnections = ConnectionListHelper.SortByInBoundModuleVerticalPosition(circuit.Connections);

                    foreach (Connection connection in sortedByVerticalPositionConnections)
                    {
                        // The target's type is not checked here: every connection from the group
                        // root is exported. A target outside the three emote module types makes
                        // HandleEmoteExport return null, and that null is added to the list.
                        if (connection.OutputModule == emoteGroupModule)
                        {
                            group.Emotes.Add(HandleEmoteExport(connection.InputModule));
                        }
                    }
                }
            }
            return group;
        }

        /// <summary>
        /// The converter is chosen by the node's exact schema type. The three types are distinct,
        /// so at most one branch assigns; any other type returns null.
        /// </summary>
        private static Home.Editors.RepertoireEditor.Runtime.Emote HandleEmoteExport(Module module)
        {
            Home.Editors.RepertoireEditor.Runtime.Emote emote = null;
            if (module.DomNode.Type == ActionEmoteModule.Metadata.s_type)
            {
                ActionEmoteModule generalEmoteModule = module.As<ActionEmoteModule>();
                emote = HandleActionEmoteExport(generalEmoteModule);
            }
            if (module.DomNode.Type == BehaviourEmoteModule.Metadata.s_type)
            {
                BehaviourEmoteModule behaviourEmoteModule = module.As<BehaviourEmoteModule>();
                emote = HandleBehaviourEmoteExport(behaviourEmoteModule);
            }
            if (module.DomNode.Type == MoodEmoteModule.Metadata.s_type)
            {
                MoodEmoteModule generalEmoteModule = module.As<MoodEmoteModule>();
                emote = HandleMoodEmoteExport(generalEmoteModule);
            }

            return emote;
        }

        /// <summary>
        /// A null or empty ScriptType gives NONE. Otherwise Enum.Parse needs an exact member name
        /// or a numeric string and throws ArgumentException when nothing matches, which aborts the
        /// export.
        /// </summary>
        private static ActionEmote HandleActionEmoteExport(ActionEmoteModule module)
        {
            FocusAppScriptType scriptType = FocusAppScriptType.NONE;
            if (!String.IsNullOrEmpty(module.ScriptType))
            {
                scriptType = (FocusAppScriptType)Enum.Parse(typeof(FocusAppScriptType), module.ScriptType);
            }
            return new ActionEmote(module.Name, module.Resource, module.ObjectID, scriptType);
        }

        private static BehaviourEmote HandleBehaviourEmoteExport(BehaviourEmoteModule module)
        {
            FocusAppScriptType scriptType = FocusAppScriptType.NONE;
            if (!String.IsNullOrEmpty(module.ScriptType))
            {
                scriptType = (FocusAppScriptType)Enum.Parse(typeof(FocusAppScriptType), module.ScriptType);
            }
            return new BehaviourEmote(module.Name, module.Resource, module.ObjectID, scriptType);
        }

        private static MoodEmote HandleMoodEmoteExport(MoodEmoteModule module)
        {
            FocusAppScriptType scriptType = FocusAppScriptType.NONE;
            if (!String.IsNullOrEmpty(module.ScriptType))
            {
                scriptType = (FocusAppScriptType) Enum.Parse(typeof(FocusAppScriptType), module.ScriptType);
            }
            return new MoodEmote(module.Name, module.Resource, module.ObjectID, scriptType);
        }
        #endregion
    }
}
