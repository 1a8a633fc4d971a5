/*
 * Builds the DOM-backed editor document: it exposes sub-circuit children as a list, marks itself
 * dirty on any attribute change or child insert or remove, and mirrors its file name and dirty
 * state into a ControlInfo. SignUpToEvents subscribes the nodes present at that moment. Later
 * inserted children are subscribed and removed ones unsubscribed by the handlers. Dirty or Uri
 * changes refresh the ControlInfo, so it must be assigned before either changes while a Uri is
 * set. It also runs the attached validator, binds one object definition, and looks up modules by
 * exact DOM type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belravel.Atf.Dom;
using Belravel.Atf.Applications;
using Home.Object;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.IO.DocumentProvider;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;


namespace Home.Editors.RepertoireEditor
{
    public class Document : Belravel.Atf.Dom.DomDocument
    {
        private DomNodeListAdapter<SubCircuit> m_subCircuits;
        private IObjectDef m_object;
        private DocumentProvider m_documentProvider = null;
        private ControlInfo m_controlInfo = null;
        private bool m_bound = false;

        protected override void OnNodeSet()
        {
            // Created before the base handler runs, so SubCircuits is usable once the node is set.
            m_subCircuits = new DomNodeListAdapter<SubCircuit>(DomNode, Home.Editors.RepertoireEditor.Schema.circuitDocumentType.subCircuitChild);
            base.OnNodeSet();
        }

        public void SignUpToEvents()
        {
            // Covers only the nodes in the subtree when this is called; it must be called again,
            // or rely on the insert handler, for later nodes.
            foreach (DomNode node in DomNode.Subtree)
            {
                node.AttributeChanged += Child_AttributeChanged;
                node.ChildInserted += DomNode_ChildInserted;
                node.ChildRemoved += DomNode_ChildRemoved;
            }
        }

        private void DomNode_ChildRemoved(object sender, ChildEventArgs e)
        {
            Dirty = true;
            // Unsubscribes just the removed node itself; its descendants keep their handlers.
            e.Child.ChildInserted -= DomNode_ChildInserted;
            e.Child.ChildRemoved -= DomNode_ChildRemoved;
            e.Child.AttributeChanged -= Child_AttributeChanged;
        }

        private void DomNode_ChildInserted(object sender, ChildEventArgs e)
        {
            Dirty = true;
            // Subscribes just the inserted node; descendants it brings along are not walked.
            e.Child.ChildInserted += DomNode_ChildInserted;
            e.Child.ChildRemoved += DomNode_ChildRemoved;
            e.Child.AttributeChanged += Child_AttributeChanged;
        }

        private void Child_AttributeChanged(object sender, AttributeEventArgs e)
        {
            Dirty = true;
        }

        public ControlInfo ControlInfo
        {
            get
            {
                return m_controlInfo;
            }
            set
            {
                m_controlInfo = value;
            }
        }

        public IList<SubCircuit> SubCircuits
        {
            get { return m_subCircuits; }
        }

        public override string Type
        {
            get { return Editor.EditorInfo.FileType; }
        }

        protected override void OnDirtyChanged(EventArgs e)
        {
            UpdateControlInfo();
            base.OnDirtyChanged(e);
        }

        protected override void OnUriChanged(UriChangedEventArgs e)
        {
            UpdateControlInfo();
            base.OnUriChanged(e);
        }

        public void Bind(IObjectDef objectToBind)
        {
            // Allows one bind; a second call throws. Binding null leaves m_object null, so Bound
            // becomes true yet a later bind is still allowed.
            if (m_object != null)
            {
                throw new InvalidOperationException("Attempting to re-bind objects to document are prohibited");
            }
            m_object = objectToBind;
            m_bound = true;
        }

        //
        // Validation
        //
        public PluginResultsSet Validate()
        {
            // Returns null when no RepertoireValidator adapter is attached or when one is already
            // validating, which stops nested validation runs.
            RepertoireValidator validator = (RepertoireValidator)GetAdapter(typeof(RepertoireValidator));
            PluginResultsSet resultsSet = null;
            if (validator != null)
            {
                if (!validator.IsValidating)
                {
                    resultsSet = validator.Validate();
                }
            }
            return resultsSet;
        }

        //
        // Helper methods
        //
        private void UpdateControlInfo()
        {
            // For a dirty file at ".../walk.rep", Name becomes "walk.rep*" and Description is the
            // full local path. Without a Uri, the ControlInfo is left unchanged.
            if (Uri != null)
            {
                string path = Uri.LocalPath;
                string name = Path.GetFileName(path);
                if (Dirty)
                {
                    name += "*";
                }

                m_controlInfo.Name = name;
                m_controlInfo.Description = path;
            }
        }

        public bool Bound
        {
            get { return m_bound; }
        }

        public DocumentProvider DocumentProvider
        {
            get { return m_documentProvider; }
            set { m_documentProvider = value; }
        }

        public string[] NodeNamesOfType(DomNodeType type)
        {
            // The dictionary is keyed by name so repeated names collapse into one entry; matching
            // is on the exact node type, not derived types.
            Dictionary<string, string> names = new Dictionary<string, string>();
            if (DomNode != null && DomNode.GetRoot() != null)
            {
                foreach (DomNode node in DomNode.Subtree)
                {
                    if (node.Type == type)
                    {
                        Module module = node.As<Module>();
                        names[module.Name] = module.Name;
                    }
                }
            }
            
            List<string> list = new List<string>(names.Values);
            // The order of the array follows the dictionary, not document order; it is empty when
            // the node has no root.
            return list.ToArray();
        }

        /// <summary>
        /// Returns every module in the subtree whose exact type and name both match, in subtree
        /// order; it is empty when none match or there is no root.
        /// </summary>
        public Module[] GetModulesOfNameAndType( string name, DomNodeType type )
        {
            List<Module> modules = new List<Module>();
            if (DomNode != null && DomNode.GetRoot() != null)
            {
                foreach (DomNode node in DomNode.Subtree)
                {
                    if (node.Type == type)
                    {
                        Module module = node.As<Module>();
                        if (module.Name == name)
                        {
                            modules.Add(module);
                        }
                    }
                }
            }
            return modules.ToArray();
        }
    }
}
