/*
 * Defines the Emotes sub-circuit type, which cannot be copied, deleted or renamed and whose inner
 * circuit is rooted at an EmoteList module. Validate counts every GlobalEmotes and RegionalEmotes
 * node among the inner modules, connected or not. It rejects mixing the two kinds and rejects more
 * than one GlobalEmotes node. The two getters instead follow connections leaving the root's OutPin
 * and return only the nodes wired there, so a disconnected node is counted by Validate but never
 * returned.
 */
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using System.Collections.Generic;

namespace Home.Editors.RepertoireEditor.Repertoire.SubCircuits
{
    public class EmoteListSubCircuit : SubCircuitModuleType, IValidatable
    {
        public static class Metadata
        {
            public static DomNodeType s_type;
            public static ElementType.Pin s_inPin;
        }

        public EmoteListSubCircuit()
            : base("EmoteListSubCircuitType", "Emotes", "Emotes")
        { }

        public static ElementType.Pin InPin
        {
            get { return Metadata.s_inPin; }
            set { Metadata.s_inPin = value; }
        }

        /// <summary>
        /// Registers one EmotePin input at index 0, the EmoteList root and the image, and locks
        /// copy, delete and rename before the base registration stores the node type in
        /// Metadata.s_type.
        /// </summary>
        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            // Create the pin for the type
            Metadata.s_inPin = RegisterInputPin(string.Empty, new EmotePin(), 0, false, true);

            RegisterRoot(EmoteListModule.Metadata.s_type, "Emotes");

            RegisterImage(Resources.EmoteList);
            AllowCopy = false;
            AllowDelete = false;
            AllowRename = false;

            // Register type
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);

            return Metadata.s_type;
        }

        PluginResult IValidatable.Validate()
        {
            PluginResult pluginResult = new PluginResult();

            int globalEmotesCount = 0;
            int regionalEmotesCount = 0;
            SubCircuit subCircuitFacade = GetSubCircuit();
            if (subCircuitFacade != null)
            {
                // With no inner circuit both counts stay zero, so neither rule below adds a
                // message.
                foreach (Module childModule in subCircuitFacade.Modules)
                {
                    if (childModule.Is<RegionalEmotesSubCircuit>())
                    {
                        regionalEmotesCount = regionalEmotesCount + 1;
                    }
                    if (childModule.Is<GlobalEmotesSubCircuit>())
                    {
                        globalEmotesCount = globalEmotesCount + 1;
                    }
                }
            }

            // Worked cases: one global and two regional gives only the mixing fatal; two global
            // and no regional gives only the single-global fatal; two global and one regional
            // gives both. Any number of regional nodes on their own is allowed.
            if (regionalEmotesCount > 0 && globalEmotesCount > 0)
            {
                PluginMessage message = new PluginMessage("Using both GlobalEmotes and RegionalEmotes nodes is not allowed",
                    PluginResult.PluginLevel.Fatal);
                message.SetTag(subCircuitFacade.As<SubCircuit>());
                pluginResult.Fatals.Add(message);
            }

            if (globalEmotesCount > 1)
            {
                PluginMessage message = new PluginMessage("You may only have one GlobalEmotes node", PluginResult.PluginLevel.Fatal);
                message.SetTag(subCircuitFacade.As<SubCircuit>());
                pluginResult.Fatals.Add(message);
            }

            // The explicit implementation can't be reached by simple name, so this calls the
            // inherited Validate, and any non-null result is merged.
            PluginResult result = Validate();
            if (result != null)
            {
                pluginResult.AddResult(result);
            }

            return pluginResult;
        }

        /// <summary>
        /// Returns the GlobalEmotes nodes wired from the EmoteList root's OutPin, in the order the
        /// helper returns the connections. The list is empty when there is no inner circuit or its
        /// root is not an EmoteListModule.
        /// </summary>
        public List<GlobalEmotesSubCircuit> GetEmoteContextListSubCircuits()
        {
            List<GlobalEmotesSubCircuit> foundContexts = new List<GlobalEmotesSubCircuit>();
            SubCircuit subCircuitFacade = GetSubCircuit();

            if (subCircuitFacade != null)
            {
                if (subCircuitFacade.Root.Is<EmoteListModule>())
                {
                    EmoteListModule emoteListModule = subCircuitFacade.Root.As<EmoteListModule>();
                    IList<Connection> connections = ConnectionListHelper.GetOutBoundConnectionsFor(emoteListModule, EmoteListModule.OutPin, subCircuitFacade.Connections);
                    foreach (Connection connection in connections)
                    {
                        // Connections that lead to any other module type are skipped.
                        if (connection.InputModule.Is<GlobalEmotesSubCircuit>())
                        {
                            GlobalEmotesSubCircuit globalEmotesSubCircuit = connection.InputModule.As<GlobalEmotesSubCircuit>();
                            foundContexts.Add(globalEmotesSubCircuit);
                        }
                    }
                }
            }

            return foundContexts;
        }

        /// <summary>
        /// Same walk as the method above, but keeping RegionalEmotes nodes; Validate allows several
        /// of these, so the list may hold more than one.
        /// </summary>
        public List<RegionalEmotesSubCircuit> GetEmoteRegions()
        {
            List<RegionalEmotesSubCircuit> foundRegions = new List<RegionalEmotesSubCircuit>();
            SubCircuit subCircuitFacade = GetSubCircuit();

            if (subCircuitFacade != null)
            {
                if (subCircuitFacade.Root.Is<EmoteListModule>())
                {
                    EmoteListModule emoteListModule = subCircuitFacade.Root.As<EmoteListModule>();
                    IList<Connection> connections = ConnectionListHelper.GetOutBoundConnectionsFor(emoteListModule, EmoteListModule.OutPin, subCircuitFacade.Connections);
                    foreach (Connection connection in connections)
                    {
                        if (connection.InputModule.Is<RegionalEmotesSubCircuit>())
                        {
                            RegionalEmotesSubCircuit regionalEmotesSubCircuit = connection.InputModule.As<RegionalEmotesSubCircuit>();
                            foundRegions.Add(regionalEmotesSubCircuit);
                        }
                    }
                }
            }

            return foundRegions;
        }
    }
}
