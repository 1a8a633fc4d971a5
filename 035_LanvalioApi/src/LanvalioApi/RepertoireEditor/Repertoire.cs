/*
 * Exposes one repertoire circuit to scripts. Each instance keeps a repertoire module, the circuit
 * holding it and a file commands object, and rebuilds every answer from the DOM on each call.
 * Content lookups start at one of the module's output pins (action, behaviour, transition, emote
 * or blend), follow one outbound connection to a list sub-circuit, and wrap what that list holds
 * in script-facing types. Document-level members climb to the DOM root and adapt it to a Document;
 * Save, Validate and Export throw when the file commands report that document as not open.
 * Object-bound data (the object, animation resources, events and registers) is only produced when
 * the document's provider is an object editor provider, and register creation checks the lock and
 * then the name before asking the provider for a default register.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Belravel.Atf;
using Belravel.Atf.Dom;
using Belravel.Atf.Applications;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.ObjectEditor.AnimationRegisters;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Scripting;
using Home.Scripting.Attributes;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.IO.DocumentProvider;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SubCircuits.BlendTrees;
using LanvalioApi.Data;
using LanvalioApi.Data.Object;
using LanvalioApi.RepertoireEditor.Emotes;
using LanvalioApi.RepertoireEditor.Animation;
using Home.Object;
using Home.Editors.RepertoireEditor.ObjectEditor;
using LanvalioApi.Core.Collections;
using LanvalioApi.RepertoireEditor;
using Home.Plugin;



namespace LanvalioApi.RepertoireEditor
{
    /// <summary>
    /// Holds only the three references given to its internal constructor plus a static message.
    /// Nothing is cached, so each property and method reflects the circuit's current DOM, including
    /// edits made through other objects.
    /// </summary>
    [LANVALIOLibrary("Repertoire")]
    [LanvalioVersion("1.65")]
    [LanvalioAccess(LanvalioAccessType.Private)]
    [LanvalioAuthor("developer@studio.example")]
    [LanvalioClassDoc("Repertoire", "Repertoire class used to create and access repertoire modules")]
    [LanvalioExample("Resources/Examples/repertoire_example.py")]
    public class Repertoire
    {
        /// <summary>
        /// Only code in this assembly can build an instance. The arguments are stored as given with
        /// no null checks, and almost every member dereferences m_circuit, so a null circuit shows
        /// up only at first use.
        /// </summary>
        internal Repertoire(RepertoireFileCommands fileCommands, Circuit circuit, RepertoireModule module)
        {
            m_fileCommands = fileCommands;
            m_circuit = circuit;
            m_module = module;
        }

        /// <summary>
        /// Gives internal callers the same circuit whose Connections every pin lookup in this class
        /// searches.
        /// </summary>
        internal Circuit Circuit
        {
            get{return m_circuit;}
        }

        internal IObjectDef GetObjectDef()
        {
            // The circuit's own node is not the Document; the root of its DOM tree is what adapts
            // to Document, which is why every document-level member starts with GetRoot.
            DomNode circuitRoot = m_circuit.As<DomNodeAdapter>().DomNode.GetRoot();
            Document document = circuitRoot.As<Document>();

            // The provider's type decides the result: a document opened through any other provider
            // gives null here, and GetObject, GetEvents, GetRegisters and GetAnimationResources
            // then return null or empty results.
            if (document != null && document.DocumentProvider != null && document.DocumentProvider is ObjectEditorDocumentProvider)
            {
                ObjectEditorDocumentProvider objectEditorDocumentProvider = (document.DocumentProvider as ObjectEditorDocumentProvider);
                return objectEditorDocumentProvider.ObjectDef;
            }

            return null;
        }
        
        /// <summary>
        /// Builds the whole Registers dictionary on each call and looks the name up as a key. When
        /// there is no object definition that dictionary is empty, so no name can be rejected here.
        /// </summary>
        private void CheckRegisterForUniqueName(string name)
        {
            if(Registers.ContainsKey(name))
            {
                throw new Exception("A register named \"" + name + "\" already exists");
            }
        }
        
        /// <summary>
        /// Reads the lock straight from the document's provider without testing the Document or the
        /// provider for null, so it relies on the circuit root adapting to a Document that has a
        /// provider.
        /// </summary>
        private bool AreRegistersLocked()
    	{
    		DomNode circuitRoot = m_circuit.As<DomNodeAdapter>().DomNode.GetRoot();
    		Document document = circuitRoot.As<Document>();
    		return document.DocumentProvider.UsesAnimationPack();
    	}
        
        /// <summary>
        /// Every Create*Register method calls this before the name check, so a locked repertoire
        /// reports the lock even when the requested name is also taken.
        /// </summary>
        private void CheckRegistersLocked()
    	{
    		if(AreRegistersLocked() == true)
    		{
    			throw new Exception("Repertoire registers are locked for 'Avatar Animation Pack' objects");
    		}
    	}
        
        [LanvalioMethodDoc("Save", "Save to repertoire circuit file")]
        [return: LanvalioReturnValueDoc("bool", "Returns true on success")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioAuthor("developer@studio.example")]
        [LanvalioVersion("1.65")]
        public bool Save()
        {
            DomNode circuitRoot = m_circuit.As<DomNodeAdapter>().DomNode.GetRoot();
            Document document = circuitRoot.As<Document>();

            // A missing Document gives false without throwing. A Document that the file commands
            // report as not open throws with the shared closed-repertoire message instead.
            if (document != null)
            {
                if (!m_fileCommands.IsDocumentOpen(document))
                {
                    throw new Exception(s_closedRepertoire);
                }

                // The file commands' save result is returned directly, so false here means the
                // save itself reported failure.
                return m_fileCommands.Save(document, true);
            }

            return false;
        }
        
        [LanvalioMethodDoc("Validate", "Validates the repertoire")]
        [return: LanvalioReturnValueDoc("LanvalioDictionary<string, List<string>>", "A dictionary of severity to results list")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioAuthor("developer@studio.example")]
        [LanvalioVersion("1.65")]
        public LanvalioDictionary<string, List<string>> Validate()
        {
            DomNode circuitRoot = m_circuit.As<DomNodeAdapter>().DomNode.GetRoot();
            Document document = circuitRoot.As<Document>();

            if(document != null)
            {
                // The open check runs before validation, so a closed document never reaches
                // document.Validate.
                if (!m_fileCommands.IsDocumentOpen(document))
                {
                    throw new Exception(s_closedRepertoire);
                }

                // Both a missing Document and null plugin results lead to a null return. A
                // non-null result set, even one with no entries, still produces a dictionary.
                PluginResultsSet pluginSet = document.Validate();
                
                if(pluginSet != null)
                {
                    // The file commands group the raw plugin results into severity keys, each with
                    // a list of formatted strings, and that dictionary is passed to the
                    // LanvalioDictionary constructor.
                    Dictionary<string, List<string>> resultsAsFormattedStringList = m_fileCommands.FormatPluginResultsAsDictionary(pluginSet.Results);
                    return new LanvalioDictionary<string, List<string>>(false, resultsAsFormattedStringList);
                }
            }
            
            return null;
        }
        
        [LanvalioMethodDoc("Export", "Export to repertoire and emote files.")]
        [return: LanvalioReturnValueDoc("bool", "Returns true on success")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioAuthor("developer@studio.example")]
        [LanvalioVersion("1.65")]
        public bool Export()
        {
            DomNode circuitRoot = m_circuit.As<DomNodeAdapter>().DomNode.GetRoot();
            Document document = circuitRoot.As<Document>();

            // Unlike Save, Export also requires a provider. A missing Document or provider gives
            // false without running the open check.
            if(document != null && document.DocumentProvider != null)
            {
                if (!m_fileCommands.IsDocumentOpen(document))
                {
                    throw new Exception(s_closedRepertoire);
                }

                // A failed export and the earlier null cases both end in false, so callers cannot
                // tell them apart from the return value alone.
                if (m_fileCommands.Export(document, false))
                {
                    return true;
                }
            }
            
            return false;
        }
        
        [LanvalioPropertyDoc("CircuitFilepath", "The path of the intermediate repertoire circuit file")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioVersion("1.65")]
        public string RepertoireCircuitFilepath
        {
            get
            {
                DomNode circuitRoot = m_circuit.As<DomNodeAdapter>().DomNode.GetRoot();
                Document document = circuitRoot.As<Document>();

                // Each path property returns string.Empty when there is no Document or provider;
                // otherwise the provider's value is returned unchanged.
                if(document != null && document.DocumentProvider != null)
                {
                    return document.DocumentProvider.RepertoireCircuitFilepath;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        
        [LanvalioRemark(RemarkSeverity.Medium, "The repertoire filepath is defined in the object resources")]
        [LanvalioPropertyDoc("RepertoireFilepath", "The path of the exported repertoire file")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioVersion("1.65")]
        public string RepertoireFilepath
        {
            get
            {
                DomNode circuitRoot = m_circuit.As<DomNodeAdapter>().DomNode.GetRoot();
                Document document = circuitRoot.As<Document>();

                // Same fallback as RepertoireCircuitFilepath; this one returns the provider's
                // exported repertoire path.
                if(document != null && document.DocumentProvider != null)
                {
                    return document.DocumentProvider.RepertoireFilepath;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        
        [LanvalioRemark(RemarkSeverity.Medium, "The emotes filepath is defined in the object resources")]
        [LanvalioPropertyDoc("EmotesFilepath", "The path of the exported emotes file")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioVersion("1.65")]
        public string EmotesFilepath
        {
            get
            {
                DomNode circuitRoot = m_circuit.As<DomNodeAdapter>().DomNode.GetRoot();
                Document document = circuitRoot.As<Document>();

                // Same fallback again; this one returns the provider's exported emotes path.
                if(document != null && document.DocumentProvider != null)
                {
                    return document.DocumentProvider.EmotesFilepath;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        
        [LanvalioMethodDoc("GetActions", "Get all of the actions that are connected within the repertoire")]
        [return: LanvalioReturnValueDoc("List<Action>", "A list of all connected actions")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioAuthor("developer@studio.example")]
        [LanvalioVersion("1.65")]
        public List<Action> GetActions()
        {
            // Always returns a list. It is empty when the action pin has no outbound connection,
            // when the connection has no input module, or when that module is neither of the two
            // accepted sub-circuit kinds.
            List<Action> actions = new List<Action>();
            
            // Only the one connection returned for the action pin is consulted; the same
            // single-connection lookup is used for every pin in this class.
            Connection c = ConnectionListHelper.GetOutBoundConnectionFor(m_module, RepertoireModule.OutActionPin, m_circuit.Connections);
            
            if(c != null && c.InputModule != null)
            {
                // Either an action list or a condition sub-circuit on the action pin is accepted
                // here. Both are then read through the ActionListSubCircuit adapter, which lists
                // no actions when that adapter is unavailable.
                if (c.InputModule.As<DomNodeAdapter>().Is<ActionListSubCircuit>() ||
                    c.InputModule.As<DomNodeAdapter>().Is<ConditionSubCircuit>())
                {
                    ActionListSubCircuit actionListSubCircuit = c.InputModule.As<DomNodeAdapter>().As<ActionListSubCircuit>();
                    List<ActionSubCircuit> actionSubCircuits = actionListSubCircuit != null ? actionListSubCircuit.GetActions() : new List<ActionSubCircuit>();
                    
                    foreach(var ssc in actionSubCircuits)
                    {
                        // Each action is paired with the list module from the same list adapter,
                        // fetched again on every pass of the loop.
                        actions.Add(new Action(actionListSubCircuit.GetActionListModule(), ssc));
                    }
                }
            }
            
            return actions;
        }
        
        [LanvalioPropertyDoc("Actions", "A dictionary of names to action")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioVersion("1.70")]
        public LanvalioDictionary<string, Action> Actions
        {
            get
            {
                // A new dictionary is built on each read, so adding or removing keys in it adds or
                // removes nothing in the circuit.
                LanvalioDictionary<string, Action> actions = new LanvalioDictionary<string, Action>();
                
                foreach(Action a in GetActions())
                {
                    // Keys follow list order with the last one winning. Actions A and B both named
                    // "Idle" leave a single key "Idle" mapped to B.
                    actions[a.Name] = a;
                }
                
                return actions;
            }
        }
        
        /// <summary>
        /// Only a genuine action list sub-circuit yields a module here. With a condition
        /// sub-circuit on the pin this returns null, so CreateAction returns None.
        /// </summary>
        internal ActionListModule GetActionListModule()
        {
            // Follows action pin, then list sub-circuit adapter, then its inner SubCircuit, then
            // that sub-circuit's root. The root must adapt to ActionListModule for a non-null
            // result.
            Connection c = ConnectionListHelper.GetOutBoundConnectionFor(m_module, RepertoireModule.OutActionPin, m_circuit.Connections);
            
            if(c != null && c.InputModule != null)
            {
                if (c.InputModule.As<DomNodeAdapter>().Is<ActionListSubCircuit>())
                {
                    ActionListSubCircuit actionListSubCircuit = c.InputModule.As<DomNodeAdapter>().As<ActionListSubCircuit>();
                    SubCircuit sub = actionListSubCircuit.GetSubCircuit();
                    return sub.Root.As<DomNodeAdapter>().As<ActionListModule>();
                }
            }
            
            return null;
        }

        [LanvalioMethodDoc("CreateAction", "Create a new action for this repertoire")]
        [return: LanvalioReturnValueDoc("Action", "A new action")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioAuthor("developer@studio.example")]
        [LanvalioVersion("1.65")]
        public Action CreateAction([LanvalioParameterDoc("name", "The name of the new action")] string name)
        {
            // When no list module is found, null is returned and nothing is created. Otherwise the
            // list module and its output pin are handed to Action.Create; no check for an existing
            // action with the same name is made here.
            ActionListModule sub = GetActionListModule();

            if (sub != null)
            {
                return Action.Create(sub, ActionListModule.OutPin, name);
            }

            return null;
        }
        
        /// <summary>
        /// Mirrors GetActionListModule on the behaviour pin and accepts only a
        /// BehaviourListSubCircuit. Any other shape gives null, which makes CreateBehaviour return
        /// null.
        /// </summary>
        internal BehaviourListModule GetBehaviourListModule()
        {
            Connection c = ConnectionListHelper.GetOutBoundConnectionFor(m_module, RepertoireModule.OutBehaviourPin, m_circuit.Connections);
            
            if(c != null && c.InputModule != null)
            {
                if (c.InputModule.As<DomNodeAdapter>().Is<BehaviourListSubCircuit>())
                {
                    BehaviourListSubCircuit behaviourListSubCircuit = c.InputModule.As<DomNodeAdapter>().As<BehaviourListSubCircuit>();
                    SubCircuit sub = behaviourListSubCircuit.GetSubCircuit();
                    return sub.Root.As<DomNodeAdapter>().As<BehaviourListModule>();
                }
            }
            
            return null;
        }
        
        [LanvalioMethodDoc("CreateBehaviour", "Create a new behaviour for this repertoire")]
        [return: LanvalioReturnValueDoc("Behaviour", "A new behaviour")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioAuthor("developer@studio.example")]
        [LanvalioVersion("1.65")]
        public Behaviour CreateBehaviour([LanvalioParameterDoc("name", "The name of the new behaviour")] string name)
        {
            BehaviourListModule sub = GetBehaviourListModule();

            // As with CreateAction, the new behaviour is created only when a list module exists,
            // and no duplicate-name check is made here.
            if (sub != null)    
            {
                return Behaviour.Create(sub, BehaviourListModule.OutPin, name);
            }

            return null;
        }
        
        [LanvalioMethodDoc("GetBehaviours", "Get all of the behaviours that are connected within the repertoire")]
        [return: LanvalioReturnValueDoc("List<Behaviour>", "A list of all connected behaviours")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioAuthor("developer@studio.example")]
        [LanvalioVersion("1.65")]
        public List<Behaviour> GetBehaviours()
        {
            List<Behaviour> behaviours = new List<Behaviour>();
            
            Connection c = ConnectionListHelper.GetOutBoundConnectionFor(m_module, RepertoireModule.OutBehaviourPin, m_circuit.Connections);
            
            // The conditions short-circuit, so the adapter type test is reached only after the
            // connection and its input module are known to exist.
            if(c != null && c.InputModule != null && c.InputModule.As<DomNodeAdapter>().Is<BehaviourListSubCircuit>())
            {
                BehaviourListSubCircuit behaviourListSubCircuit = c.InputModule.As<DomNodeAdapter>().As<BehaviourListSubCircuit>();
                var bssa = behaviourListSubCircuit.GetBehaviours();
                
                foreach(var bsa in bssa)
                {
                    // Each behaviour's list module comes from the sub-circuit that is that
                    // behaviour node's DOM parent, not from the list adapter used for the
                    // enumeration.
                    SubCircuit sub = bsa.DomNode.Parent.As<SubCircuit>();
                    BehaviourListModule bl = sub.Root.As<DomNodeAdapter>().As<BehaviourListModule>();
                    behaviours.Add(new Behaviour(bl, bsa));
                }
            }
            
            return behaviours;
        }
        
        [LanvalioPropertyDoc("Behaviours", "A dictionary of names to behaviour")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioVersion("1.70")]
        public LanvalioDictionary<string, Behaviour> Behaviours
        {
            get
            {
                LanvalioDictionary<string, Behaviour> behaviours = new LanvalioDictionary<string, Behaviour>();
                
                foreach(Behaviour b in GetBehaviours())
                {
                    // Same last-wins keying as Actions when behaviours share a name.
                    behaviours[b.Name] = b;
                }
                
                return behaviours;
            }
        }
        
        [LanvalioMethodDoc("GetTransitions", "Get all of the transitions that are connected within the repertoire")]
        [return: LanvalioReturnValueDoc("List<Transition>", "A list of all connected transitions")]
        [LanvalioRemark(RemarkSeverity.High, "Animation transitions can be achieved through other medthods and are therefore deprecated.")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioAuthor("developer@studio.example")]    
        [LanvalioVersion("1.65")]
        public List<Transition> GetTransitions()
        {
            List<Transition> transitions = new List<Transition>();
            
            Connection c = ConnectionListHelper.GetOutBoundConnectionFor(m_module, RepertoireModule.OutTransitionPin, m_circuit.Connections);

            if(c != null && c.InputModule != null)
            {
                // Only a TransitionListSubCircuit on the transition pin yields entries; every
                // other case returns the empty list.
                if (c.InputModule.As<DomNodeAdapter>().Is<TransitionListSubCircuit>())
                {
                    TransitionListSubCircuit transitionListSubCircuit = c.InputModule.As<DomNodeAdapter>().As<TransitionListSubCircuit>();
                    List<TransitionSubCircuit> transitionSubCircuits = transitionListSubCircuit.GetTransitions();
                    
                    foreach(var ssc in transitionSubCircuits)
                    {
                        // Transitions are wrapped from their own sub-circuits alone, with no list
                        // module, unlike actions and behaviours.
                        transitions.Add(new Transition(ssc));
                    }
                }
            }
            
            return transitions;
        }
        
        [LanvalioPropertyDoc("Transitions", "A dictionary of names to transition")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioVersion("1.70")]
        public LanvalioDictionary<string, Transition> Transitions
        {
            get
            {
                LanvalioDictionary<string, Transition> transitions = new LanvalioDictionary<string, Transition>();
                
                foreach(Transition b in GetTransitions())
                {
                    // Same last-wins keying by name as the other dictionary properties.
                    transitions[b.Name] = b;
                }
                
                return transitions;
            }
        }
        
        [LanvalioMethodDoc("CreateRegionalEmotes", "Create a new regional emotes for this repertoire")]
        [return: LanvalioReturnValueDoc("RegionalEmotes", "A new regional emotes")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioAuthor("developer@studio.example")]
        [LanvalioVersion("1.65")]
        public RegionalEmotes CreateRegionalEmotes([LanvalioParameterDoc("name", "The name of the new regional emotes")] string name)
        {
            Connection c = ConnectionListHelper.GetOutBoundConnectionFor(m_module, RepertoireModule.OutEmotePin, m_circuit.Connections);
            
            if(c != null && c.InputModule != null)
            {
                // The emote pin must lead to an EmoteListSubCircuit; in any other case null is
                // returned and nothing is created.
                if (c.InputModule.As<DomNodeAdapter>().Is<EmoteListSubCircuit>())
                {
                    EmoteListSubCircuit emoteSubCircuit = c.InputModule.As<DomNodeAdapter>().As<EmoteListSubCircuit>();
                    SubCircuit sub = emoteSubCircuit.GetSubCircuit();
                    // The emote list module is the root of the list's inner sub-circuit, and its
                    // output pin is where regional or global emotes blocks hang.
                    EmoteListModule em = sub.Root.As<DomNodeAdapter>().As<EmoteListModule>();

                    // All outbound connections from the emote list module's output pin are
                    // scanned, not just one, so any connected global emotes block prevents the
                    // creation.
                    IList<Connection> connectionSet = ConnectionListHelper.GetOutBoundConnectionsFor(em, EmoteListModule.OutPin, sub.Connections);
                    
                    foreach(Connection con in connectionSet)
                    {
                        if(con != null && con.InputModule != null)
                        {
                            if(con.InputModule.As<DomNodeAdapter>().Is<GlobalEmotesSubCircuit>())
                            {
                                throw new Exception("RegionalEmotes cannot be used alongside GlobalEmotes");
                            }
                        }
                    }

                    // Existing regional emotes do not block this, so several regional blocks can
                    // be added, but they can never be mixed with global emotes through this
                    // method.
                    return RegionalEmotes.Create(em, EmoteListModule.OutPin, name);
                }
            }
        
            return null;
        }
        
        [LanvalioMethodDoc("GetRegionalEmotes", "Get all of the regional emotes that are connected within the repertoire")]
        [return: LanvalioReturnValueDoc("List<RegionalEmotes>", "A list of all connected regional emotes")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioAuthor("developer@studio.example")]
        [LanvalioVersion("1.65")]
        public List<RegionalEmotes> GetRegionalEmotes()
        {
            
            List<RegionalEmotes> regionalEmotes = new List<RegionalEmotes>();
            
            Connection c = ConnectionListHelper.GetOutBoundConnectionFor(m_module, RepertoireModule.OutEmotePin, m_circuit.Connections);
            
            if(c != null && c.InputModule != null)
            {
                if (c.InputModule.As<DomNodeAdapter>().Is<EmoteListSubCircuit>())
                {
                    EmoteListSubCircuit emoteListSubCircuit = c.InputModule.As<DomNodeAdapter>().As<EmoteListSubCircuit>();
                    // Each regional emotes sub-circuit the list reports becomes one wrapper. Pin
                    // shapes other than an emote list sub-circuit give an empty list.
                    List<RegionalEmotesSubCircuit> emoteRegionsSubCircuit = emoteListSubCircuit.GetEmoteRegions();
            
                    foreach(RegionalEmotesSubCircuit esc in emoteRegionsSubCircuit)
                    {
                        regionalEmotes.Add(new RegionalEmotes(esc));
                    }
                }
            }
            
            return regionalEmotes;
        }
        
        [LanvalioMethodDoc("CreateGlobalEmotes", "Create global emotes for this repertoire")]
        [return: LanvalioReturnValueDoc("GlobalEmotes", "Global emotes for this repertoire")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioAuthor("developer@studio.example")]
        [LanvalioVersion("1.65")]
        public GlobalEmotes CreateGlobalEmotes([LanvalioParameterDoc("name", "The name of the new global emotes")] string name)
        {
            Connection c = ConnectionListHelper.GetOutBoundConnectionFor(m_module, RepertoireModule.OutEmotePin, m_circuit.Connections);
            
            if(c != null && c.InputModule != null)
            {
                if (c.InputModule.As<DomNodeAdapter>().Is<EmoteListSubCircuit>())
                {
                    EmoteListSubCircuit emoteSubCircuit = c.InputModule.As<DomNodeAdapter>().As<EmoteListSubCircuit>();
                    SubCircuit sub = emoteSubCircuit.GetSubCircuit();
                    EmoteListModule em = sub.Root.As<DomNodeAdapter>().As<EmoteListModule>();

                    // Each connection is tested for global emotes first and regional emotes
                    // second. The first matching connection in list order decides which message is
                    // thrown.
                    IList<Connection> connectionSet = ConnectionListHelper.GetOutBoundConnectionsFor(em, EmoteListModule.OutPin, sub.Connections);
                    
                    foreach(Connection con in connectionSet)
                    {
                        if(con != null && con.InputModule != null)
                        {
                            if(con.InputModule.As<DomNodeAdapter>().Is<GlobalEmotesSubCircuit>())
                            {
                                throw new Exception("GlobalEmotes already exist for this repertoire, please use GetGlobalEmotes()");
                            }
                            
                            if(con.InputModule.As<DomNodeAdapter>().Is<RegionalEmotesSubCircuit>())
                            {
                                throw new Exception("GlobalEmotes cannot be used alongside RegionalEmotes");
                            }
                        }
                    }
                    
                    // Reached only when the list holds neither kind, so through this method at
                    // most one global emotes block is ever created per emote list.
                    return GlobalEmotes.Create(em, EmoteListModule.OutPin, name);
                }
            }
            
            return null;
        }
        
        [LanvalioMethodDoc("GetGlobalEmotes", "Get the global emotes specified for this repertoire")]
        [return: LanvalioReturnValueDoc("GlobalEmotes", "The global emotes if created, otherwise None")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioAuthor("developer@studio.example")]
        [LanvalioVersion("1.65")]
        public GlobalEmotes GetGlobalEmotes()
        {
            // Stays null, and is returned as such, when the pin is unconnected, leads elsewhere,
            // or the list holds no global emotes.
            GlobalEmotes context = null;
        
            Connection c = ConnectionListHelper.GetOutBoundConnectionFor(m_module, RepertoireModule.OutEmotePin, m_circuit.Connections);
                
            if(c != null && c.InputModule != null)
            {
                if (c.InputModule.As<DomNodeAdapter>().Is<EmoteListSubCircuit>())
                {
                    EmoteListSubCircuit emoteListSubCircuit = c.InputModule.As<DomNodeAdapter>().As<EmoteListSubCircuit>();
                    List<GlobalEmotesSubCircuit> emoteContextListSubCircuits = emoteListSubCircuit.GetEmoteContextListSubCircuits();
                
                    foreach(GlobalEmotesSubCircuit gec in emoteContextListSubCircuits)
                    {
                        // Each pass replaces context, so if the list holds more than one global
                        // emotes sub-circuit, the last one is returned.
                        context = new GlobalEmotes(gec);
                    }
                }
            }
                
            return context;
        }

        [LanvalioMethodDoc("CreateBlendTree", "Create a new blend tree for this repertoire")]
        [return: LanvalioReturnValueDoc("BlendTree", "A new blend tree")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioAuthor("developer@studio.example")]
        [LanvalioVersion("1.70")]
        public LanvalioApi.RepertoireEditor.Animation.BlendTree CreateBlendTree([LanvalioParameterDoc("name", "The name of the new blend tree")] string name)
        {
            // The blend pin must lead to a BlendTreesListSubCircuit; otherwise null is returned
            // and nothing is added.
            Connection c = ConnectionListHelper.GetOutBoundConnectionFor(m_module, RepertoireModule.OutBlendPin, m_circuit.Connections);
    
            if(c != null && c.InputModule != null)
            {
                if(c.InputModule.As<DomNodeAdapter>().Is<BlendTreesListSubCircuit>())
                {
                    BlendTreesListSubCircuit blendTreesListSubCircuit = c.InputModule.As<DomNodeAdapter>().As<BlendTreesListSubCircuit>();
                    SubCircuit sub = blendTreesListSubCircuit.GetSubCircuit();
                
                    // The list module is the root of the inner sub-circuit and becomes the output
                    // end of the new connection.
                    Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.BlendTrees.BlendTreeListModule bl = sub.Root.As<DomNodeAdapter>()
                        .As<Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.BlendTrees.BlendTreeListModule>();
                
                    // A fresh DOM node of the blend tree sub-circuit type is created and adapted.
                    // It belongs to no circuit until it is added to sub.Modules.
                    var bssc = new DomNode(BlendTreeSubCircuit.Metadata.s_type).As<BlendTreeSubCircuit>();
                    bssc.Name = name;
                    // Name keeps the requested text, while Id comes from the unique namer rather
                    // than from the name directly.
                    bssc.Id = UniqueNameHelper.Namer.Name(name);

                    sub.Modules.Add(bssc);
                
                    // The variable c is reused for the new wire; the pin connection it held is no
                    // longer needed past this point.
                    c = new DomNode(Schema.connectionType.Type).As<Connection>();
                    // The wire runs from the list module's OutPin to the new sub-circuit's InPin,
                    // inside the same inner sub-circuit that received the module.
                    c.OutputModule = bl;
                    c.OutputPin = Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.BlendTrees.BlendTreeListModule.OutPin;
                    c.InputModule = bssc;
                    c.InputPin = BlendTreeSubCircuit.InPin;
                    sub.Connections.Add(c);

                    return new LanvalioApi.RepertoireEditor.Animation.BlendTree(bssc);
                }
            }
            
            return null;
        }
        
        [LanvalioMethodDoc("GetBlendTrees", "Get all of the blend trees that are connected within the repertoire")]
        [return: LanvalioReturnValueDoc("List<BlendTree>", "A list of all connected blend trees")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioAuthor("developer@studio.example")]
        [LanvalioVersion("1.70")]
        public List<LanvalioApi.RepertoireEditor.Animation.BlendTree> GetBlendTrees()
        {
            // Empty when the blend pin is unconnected or leads to anything other than a blend
            // trees list sub-circuit.
            List<LanvalioApi.RepertoireEditor.Animation.BlendTree> blendTrees = new List<LanvalioApi.RepertoireEditor.Animation.BlendTree>();
            
            Connection c = ConnectionListHelper.GetOutBoundConnectionFor(m_module, RepertoireModule.OutBlendPin, m_circuit.Connections);
            
            if(c != null && c.InputModule != null)
            {
                if(c.InputModule.As<DomNodeAdapter>().Is<BlendTreesListSubCircuit>())
                {
                    BlendTreesListSubCircuit blendTreesListSubCircuit = c.InputModule.As<DomNodeAdapter>().As<BlendTreesListSubCircuit>();
                    var blendTreeSubCircuits = blendTreesListSubCircuit.GetBlendTrees();
                
                    foreach(var blendTreeSubCircuit in blendTreeSubCircuits)
                    {
                        blendTrees.Add(new LanvalioApi.RepertoireEditor.Animation.BlendTree(blendTreeSubCircuit));
                    }
                }
            }
            
            return blendTrees;
        }
        
        [LanvalioPropertyDoc("BlendTrees", "A dictionary of names to blend tree")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioVersion("1.70")]
        public LanvalioDictionary<string, LanvalioApi.RepertoireEditor.Animation.BlendTree> BlendTrees
        {
            get
            {
                LanvalioDictionary<string, LanvalioApi.RepertoireEditor.Animation.BlendTree> blendTrees = new LanvalioDictionary<string, LanvalioApi.RepertoireEditor.Animation.BlendTree>();
                
                foreach(var b in GetBlendTrees())
                {
                    // Same last-wins keying by name as the other dictionary properties.
                    blendTrees[b.Name] = b;
                }
                
                return blendTrees;
            }
        }
        
        [LanvalioMethodDoc("GetObject", "Get this repertoires associated object")]
        [return: LanvalioReturnValueDoc("HomeObject", "The objectdef of this repertoires associated object")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioAuthor("developer@studio.example")]
        [LanvalioVersion("1.65")]
        public HomeObject GetObject()
        {
            // A new HomeObject wrapper is made on each call. The result is null when the document
            // is missing or is not from an object editor provider.
            IObjectDef objectDef = GetObjectDef();
            
            if(objectDef != null)
            {
                return new HomeObject(objectDef);
            }
            else
            {
                return null;
            }
        }
        
        [LanvalioMethodDoc("GetAnimationResources", "Get the animation resources of this repertoires associated object")]
        [return: LanvalioReturnValueDoc("List<ObjectResource>", "The animation resources of this repertoires associated object")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioAuthor("developer@studio.example")]
        [LanvalioVersion("1.65")]
        public List<LanvalioApi.Data.Object.ObjectResource> GetAnimationResources()
        {
            // Returns an empty list, never null, when the document is missing or its provider is
            // not an object editor provider.
            List<LanvalioApi.Data.Object.ObjectResource> r = new List<LanvalioApi.Data.Object.ObjectResource>();
            
            DomNode circuitRoot = m_circuit.As<DomNodeAdapter>().DomNode.GetRoot();
            Document document = circuitRoot.As<Document>();

            if (document != null && document.DocumentProvider != null && document.DocumentProvider is ObjectEditorDocumentProvider)
            {
                ObjectEditorDocumentProvider objectEditorDocumentProvider = (document.DocumentProvider as ObjectEditorDocumentProvider);
                List<Home.Object.ObjectResource> resources = objectEditorDocumentProvider.GetAnimationResources();
                
                foreach(var res in resources)
                {
                    // Each resource is cast with as to ObjectLocalResource and then wrapped in the
                    // script-facing ObjectResource.
                    Home.Object.ObjectLocalResource ldr = res as Home.Object.ObjectLocalResource;
                    r.Add(new LanvalioApi.Data.Object.ObjectResource(ldr));
                }
            }
            
            return r;
        }
        
        [LanvalioPropertyDoc("Events", "The events registered with this repertoire")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioVersion("1.70")]
        public LanvalioDictionary<string, RepertoireEvent> Events
        {
            get
            {
                // Rebuilt on each read through GetEvents; nothing is cached.
                return GetEvents();
            }
        }
        
        /// <summary>
        /// The object definition only decides whether any events are listed. The events come from
        /// the RepertoireConfig instance with no argument tied to this repertoire, so beyond that
        /// check the set does not depend on this repertoire.
        /// </summary>
        private LanvalioDictionary<string, RepertoireEvent> GetEvents()
        {
            Dictionary<string, RepertoireEvent> dic = new Dictionary<string, RepertoireEvent>();
            
            IObjectDef objectDef = GetObjectDef();
            
            if(objectDef != null)
            {
                RepertoireConfig config = RepertoireConfig.GetInstance();
                Dictionary<string, Home.Editors.RepertoireEditor.Runtime.RepertoireEvent> registeredEvents = config.GetEvents();
                
                foreach(var rregevent in registeredEvents)
                {
                    // Keys are taken from the configuration dictionary, which already has unique
                    // keys, so no entry is overwritten here.
                    dic[rregevent.Key] = new RepertoireEvent(rregevent.Value);
                }   
            }
            
            return new LanvalioDictionary<string, RepertoireEvent>(false, dic);
        }
        
        [LanvalioPropertyDoc("Registers", "The registers registered with this repertoire")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioVersion("1.70")]
        public LanvalioDictionary<string, RepertoireRegister> Registers
        {
            get
            {
                return GetRegisters();
            }
        }
        
        private LanvalioDictionary<string, RepertoireRegister> GetRegisters()
        {
            Dictionary<string, RepertoireRegister> dic = new Dictionary<string, RepertoireRegister>();
            
            // With no object definition the loop is skipped and an empty dictionary is returned,
            // which also leaves CheckRegisterForUniqueName with nothing to match.
            IObjectDef objectDef = GetObjectDef();
            
            if(objectDef != null)
            {
                RepertoireConfig config = RepertoireConfig.GetInstance();
                // GetObject repeats the object-definition lookup just made; the registers are then
                // read from that object.
                HomeObject hobject = GetObject();
                
                Dictionary<string, IRegister> registers = RegisterHelper.GetAllRegisters(hobject.Object);
                
                foreach(var reg in registers)
                {
                    // The wrapper follows exact equality on BaseType. StringValue, IntegerValue,
                    // NumberValue and BooleanValue each get their typed wrapper; any other type,
                    // including one derived from these four, gets the plain RepertoireRegister.
                    if(reg.Value.BaseType == typeof(Home.Editors.RepertoireEditor.Runtime.StringValue))
                    {
                        dic[reg.Key] = new StringRegister(hobject.Object, reg.Value);
                    }
                    else if(reg.Value.BaseType == typeof(Home.Editors.RepertoireEditor.Runtime.IntegerValue))
                    {
                        dic[reg.Key] = new IntegerRegister(hobject.Object, reg.Value);
                    }
                    else if(reg.Value.BaseType == typeof(Home.Editors.RepertoireEditor.Runtime.NumberValue))
                    {
                        dic[reg.Key] = new NumberRegister(hobject.Object, reg.Value);
                    }
                    else if(reg.Value.BaseType  == typeof(Home.Editors.RepertoireEditor.Runtime.BooleanValue))
                    {
                        dic[reg.Key] = new BooleanRegister(hobject.Object, reg.Value);
                    }
                    else
                    {
                        dic[reg.Key] = new RepertoireRegister(hobject.Object, reg.Value);
                    }
                }
            }
            
            return new LanvalioDictionary<string, RepertoireRegister>(false, dic);
        }
        
        [LanvalioMethodDoc("CreateStringRegister", "Create a new string register")]
        [return: LanvalioReturnValueDoc("RepertoireRegister", "A new repertoire register")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioAuthor("developer@studio.example")]
        [LanvalioVersion("1.70")]
        public RepertoireRegister CreateStringRegister(string name)
        {
            // Both checks throw before the provider is asked for anything, so a rejected call
            // leaves the document unchanged.
            CheckRegistersLocked();
            CheckRegisterForUniqueName(name);
            
            DomNode circuitRoot = m_circuit.As<DomNodeAdapter>().DomNode.GetRoot();
            Document document = circuitRoot.As<Document>();
            
            if(document != null && document.DocumentProvider != null)
            {
                // The provider creates the register with its default settings. It is wrapped with
                // GetObjectDef(), which is null for documents from providers other than the object
                // editor one.
                IRegister r = document.DocumentProvider.CreateDefaultStringRegister(name);
                return new StringRegister(GetObjectDef(), r);
            }
            
            return null;
        }
        
        [LanvalioMethodDoc("CreateBooleanRegister", "Create a new boolean register")]
        [return: LanvalioReturnValueDoc("RepertoireRegister", "A new repertoire register")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioAuthor("developer@studio.example")]
        [LanvalioVersion("1.70")]
        public RepertoireRegister CreateBooleanRegister(string name)
        {
            // Same sequence as CreateStringRegister, differing only in the provider call and the
            // Boolean wrapper.
            CheckRegistersLocked();
            CheckRegisterForUniqueName(name);
            
            DomNode circuitRoot = m_circuit.As<DomNodeAdapter>().DomNode.GetRoot();
            Document document = circuitRoot.As<Document>();
            
            if(document != null && document.DocumentProvider != null)
            {
                IRegister r = document.DocumentProvider.CreateDefaultBooleanRegister(name);
                return new BooleanRegister(GetObjectDef(), r);
            }
            
            return null;
        }
        
        [LanvalioMethodDoc("CreateNumberRegister", "Create a new number register")]
        [return: LanvalioReturnValueDoc("RepertoireRegister", "A new repertoire register")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioAuthor("developer@studio.example")]
        [LanvalioVersion("1.70")]
        public RepertoireRegister CreateNumberRegister(string name)
        {
            // Same sequence as CreateStringRegister, differing only in the provider call and the
            // Number wrapper.
            CheckRegistersLocked();
            CheckRegisterForUniqueName(name);
            
            DomNode circuitRoot = m_circuit.As<DomNodeAdapter>().DomNode.GetRoot();
            Document document = circuitRoot.As<Document>();
            
            if(document != null && document.DocumentProvider != null)
            {
                IRegister r = document.DocumentProvider.CreateDefaultNumberRegister(name);
                return new NumberRegister(GetObjectDef(), r);
            }
            
            return null;
        }
        
        [LanvalioMethodDoc("CreateIntegerRegister", "Create a new integer register")]
        [return: LanvalioReturnValueDoc("RepertoireRegister", "A new repertoire register")]
        [LanvalioAccess(LanvalioAccessType.Private)]
        [LanvalioAuthor("developer@studio.example")]
        [LanvalioVersion("1.70")]
        public RepertoireRegister CreateIntegerRegister(string name)
        {
            // Same sequence as CreateStringRegister, differing only in the provider call and the
            // Integer wrapper.
            CheckRegistersLocked();
            CheckRegisterForUniqueName(name);
            
            DomNode circuitRoot = m_circuit.As<DomNodeAdapter>().DomNode.GetRoot();
            Document document = circuitRoot.As<Document>();
            
            if(document != null && document.DocumentProvider != null)
            {
                IRegister r = document.DocumentProvider.CreateDefaultIntegerRegister(name);
                return new IntegerRegister(GetObjectDef(), r);
            }
            
            return null;
        }

        /// <summary>
        /// The repertoire module whose output pins start every action, behaviour, transition, emote
        /// and blend tree lookup.
        /// </summary>
        private RepertoireModule m_module;
        /// <summary>
        /// Circuit holding m_module. Its Connections are searched for pin links, and its DOM root
        /// leads to the Document.
        /// </summary>
        private Circuit m_circuit;
        /// <summary>
        /// Tests whether the document is open, and performs the save, the export and the formatting
        /// of validation results.
        /// </summary>
        private RepertoireFileCommands m_fileCommands;
        
    	/// <summary>
    	/// Message shared by Save, Validate and Export when the file commands report the document
    	/// as not open.
    	/// </summary>
    	private static string s_closedRepertoire = "Attempt to perform an operation on an inaccessible repertoire";
    }
}
