/*
 * Shows a repertoire document's circuits as a tree of modules, and lets the user search, select
 * and navigate that tree. Bind builds a TreeModel of TreeViewOutlinerNode objects by walking each
 * circuit's connections recursively, and records in dictionaries which node stands for each
 * circuit and module. Those dictionaries work in both directions: Select and EnsureVisible turn
 * modules or circuits into view nodes, and tree selection changes are turned back into modules and
 * raised as events. A regex search caches its matches so that F3 can step through them. Bind must
 * run first, because until then the dictionaries are empty and the lookup methods find nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Belravel.Atf;

using System.Drawing.Imaging;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Navigation.TreeView;

namespace Home.Editors.RepertoireEditor.Navigation.TreeView
{
    /// <summary>
    /// Hosts a TreeViewAdv in a tool strip container, with a search box above it and a status label
    /// below it.
    /// </summary>
    public class TreeViewOutlinerControl : System.Windows.Forms.UserControl
    {
        #region Events

        /// <summary>
        /// Raised with a node's Circuit when that node is double-clicked.
        /// </summary>
        public event CircuitSelectedHandler m_onCircuitSelected;

        public event ModuleSelectedHandler m_onModuleSelected;

        /// <summary>
        /// Raised with the modules behind the current tree selection, and only when at least one
        /// selected node maps to a module.
        /// </summary>
        public event ModulesSelectedHandler m_onModulesSelected;

        #endregion


        #region Declarations

        private Aga.Controls.Tree.TreeColumn m_treeColumn1;
        private Aga.Controls.Tree.TreeViewAdv m_treeView;
        private Aga.Controls.Tree.NodeControls.NodeTextBox m_nodeName;
        private Aga.Controls.Tree.NodeControls.NodeIcon m_nodeIcon;
        private System.Windows.Forms.ToolStripContainer m_toolStripContainer;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripTextBox m_searchField;
        private System.Windows.Forms.ToolStripButton m_searchButton;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel m_statusLabel;
        /// <summary>
        /// Source of the active context; its ActiveContextChanged event keeps m_validationContext
        /// up to date.
        /// </summary>
        private Belravel.Atf.Applications.IContextRegistry m_contextRegistry;

        /// <summary>
        /// Last active EditingContext, seen as a validation context; it stays as it was when a
        /// different kind of context becomes active.
        /// </summary>
        private Home.Editors.RepertoireEditor.Validation.Interface.IValidationContextExtended m_validationContext;

        /// <summary>
        /// Replaced on each Bind; it is null until the first Bind, which Clear and SearchAndSelect
        /// check for.
        /// </summary>
        private Aga.Controls.Tree.TreeModel m_model;

        /// <summary>
        /// Matches of the last search that found anything; a search with no matches leaves it
        /// alone, so F3 keeps cycling the older results.
        /// </summary>
        private List<Aga.Controls.Tree.TreeNodeAdv> m_searchCache;
        /// <summary>
        /// Cursor into m_searchCache, shared by SearchAndSelect, which restarts it, and
        /// CycleSelection, which advances it.
        /// </summary>
        private IEnumerator<Aga.Controls.Tree.TreeNodeAdv> m_searchCacheEnumerator;
        /// <summary>
        /// Maps a circuit to the node that stands for it: the root for the document, a
        /// sub-circuit's module node, or a condition node.
        /// </summary>
        private Dictionary<Circuit, Aga.Controls.Tree.Node> m_circuitNodeDictionary = new Dictionary<Circuit, Aga.Controls.Tree.Node>();
        /// <summary>
        /// Maps a module to its node; when a module is the input of several connections, the last
        /// node created wins.
        /// </summary>
        private Dictionary<Module, Aga.Controls.Tree.Node> m_moduleNodeDictionary = new Dictionary<Module, Aga.Controls.Tree.Node>();
        /// <summary>
        /// Reverse of the module map, rebuilt at the end of Initialize and used to turn selected
        /// tree nodes into modules.
        /// </summary>
        private Dictionary<Aga.Controls.Tree.Node, Module> m_nodeModuleDictionary = new Dictionary<Aga.Controls.Tree.Node, Module>();
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem collapseAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem expandAllToolStripMenuItem;

        #endregion

        #region Initialization

        /// <summary>
        /// The registry subscription is made before the controls exist, which works because the
        /// handler only reads the registry. The empty cache gets an enumerator at once, so an F3
        /// press before any search finds a non-null cursor and selects nothing.
        /// </summary>
        public TreeViewOutlinerControl(Belravel.Atf.Applications.IContextRegistry contextRegistry)
        {
            m_contextRegistry = contextRegistry;
            m_contextRegistry.ActiveContextChanged += ActiveContextChanged;

            m_searchCache = new List<Aga.Controls.Tree.TreeNodeAdv>();
            m_searchCacheEnumerator = m_searchCache.GetEnumerator();

            InitializeComponent();
        }

        private void ActiveContextChanged(object sender, System.EventArgs e)
        {
            if (m_contextRegistry.ActiveContext is EditingContext)
            {
                // The as cast yields null if the editing context does not implement the extended
                // validation interface.
                m_validationContext = m_contextRegistry.ActiveContext as Home.Editors.RepertoireEditor.Validation.Interface.IValidationContextExtended;
            }
        }

        /// <summary>
        /// Rebuilds the whole tree for the document; a null document leaves the current tree and
        /// maps untouched.
        /// </summary>
        public void Bind(Document document)
        {
            Initialize(document);
        }

        public void Clear()
        {
            // Before the first Bind there is no model and nothing to clear.
            if (m_model != null)
            {
                m_model.Nodes.Clear();

                m_circuitNodeDictionary.Clear();
                m_moduleNodeDictionary.Clear();
            }
        }

        /// <summary>
        /// Treats text as a case-insensitive regular expression; see SearchAndSelect.
        /// </summary>
        public void Select(string text)
        {
            SearchAndSelect(text);
        }

        public void Select(Module module)
        {
            // Modules that were never placed in the tree are ignored without error.
            if (m_moduleNodeDictionary.ContainsKey(module))
            {
                // The model node is translated into the view's TreeNodeAdv through its path,
                // because selection and scrolling work on view nodes.
                Aga.Controls.Tree.TreeNodeAdv node = GetNode(m_moduleNodeDictionary[module]);

                // This adds to the selection rather than replacing it, which lets Select(List)
                // build a multi-selection.
                node.IsSelected = true;
                m_treeView.EnsureVisible(node);
            }
        }

        public void Select(List<Module> modules)
        {
            // An empty list leaves the current selection unchanged instead of clearing it.
            if (modules.Count > 0)
            {
                m_treeView.ClearSelection();

                foreach (var module in modules)
                {
                    Select(module);
                }
            }
        }

        /// <summary>
        /// Expands, selects and scrolls to the circuit's node; circuits not in the map are ignored.
        /// </summary>
        public void EnsureVisible(Circuit circuit)
        {
            if (m_circuitNodeDictionary.ContainsKey(circuit))
            {
                Aga.Controls.Tree.TreeNodeAdv node = GetNode(m_circuitNodeDictionary[circuit]);

                node.IsExpanded = true;
                node.IsSelected = true;
                m_treeView.EnsureVisible(node);
            }
        }

        /// <summary>
        /// Looks up the view node by the model path of node, so node has to belong to the current
        /// m_model.
        /// </summary>
        public Aga.Controls.Tree.TreeNodeAdv GetNode(Aga.Controls.Tree.Node node)
        {
            Aga.Controls.Tree.TreePath path = m_model.GetPath(node);
            Aga.Controls.Tree.TreeNodeAdv adv = m_treeView.FindNode(path);

            return adv;
        }

        public void RemoveModule(Module module)
        {
            if (m_moduleNodeDictionary.ContainsKey(module))
            {
                Aga.Controls.Tree.Node node = m_moduleNodeDictionary[module];

                // Clearing Parent detaches the node, together with its subtree, from the model;
                // dropping the map entry then makes later Select calls ignore the module.
                if (node.Parent != null)
                {
                    node.Parent = null;
                }

                m_moduleNodeDictionary.Remove(module);
            }
        }

        /// <summary>
        /// Works like RemoveModule, but for the circuit map only.
        /// </summary>
        public void RemoveCircuit(Circuit circuit)
        {
            if (m_circuitNodeDictionary.ContainsKey(circuit))
            {
                Aga.Controls.Tree.Node node = m_circuitNodeDictionary[circuit];

                if (node.Parent != null)
                {
                    node.Parent = null;
                }

                m_circuitNodeDictionary.Remove(circuit);
            }
        }

        private void Initialize(Document document)
        {
            if (document == null)
                return;

            // A fresh model is built and all three maps are emptied, so nothing from a previously
            // bound document survives.
            m_model = new Aga.Controls.Tree.TreeModel();
            m_circuitNodeDictionary.Clear();
            m_moduleNodeDictionary.Clear();
            m_nodeModuleDictionary.Clear();

            ElementType type = Repertoire.Modules.RepertoireModule.Metadata.s_type.GetTag<ElementType>();
            // For a document named show.rep, the root node is named "show".
            string name = System.IO.Path.GetFileNameWithoutExtension(document.Uri.LocalPath);
            // The root's type string is empty, and its icon is the thumbnail of the
            // RepertoireModule element type.
            TreeViewOutlinerNode root = new TreeViewOutlinerNode(name, string.Empty, type.Thumbnail);
            {
                root.Circuit = document.As<Circuit>();

                m_model.Nodes.Add(root);

                Repertoire.Modules.RepertoireModule module =
                    Helpers.CircuitHelper.GetFirstModuleOfType<Repertoire.Modules.RepertoireModule>(root.Circuit);

                // The root maps to the circuit's first RepertoireModule, if there is one, so
                // selecting the root reports that module.
                if (module != null)
                {
                    m_nodeModuleDictionary[root] = module;
                }

                m_treeView.Model = m_model;

                RecurseCircuits(root, document.As<Circuit>());

                // Copies every module-to-node pair into the reverse map after the walk, because
                // RecurseCircuits fills only the forward map.
                foreach (System.Collections.Generic.KeyValuePair<Module, Aga.Controls.Tree.Node> data in m_moduleNodeDictionary)
                {
                    m_nodeModuleDictionary[data.Value] = data.Key;
                }
            }
        }

        private void HighlightNode(TreeViewOutlinerNode node, Module module)
        {
            if (m_validationContext != null)
            {
                if (module.Is<Home.Editors.RepertoireEditor.Validation.IValidatable>())
                {
                    Home.Editors.RepertoireEditor.Validation.IValidatable v = module.As<Home.Editors.RepertoireEditor.Validation.IValidatable>();

                    if (v.LastResult != null)
                    {
                        m_treeView.ShowNodeToolTips = true;

                        if (m_validationContext.DisplayFatals &&
                            v.LastResult.Fatals.Count > 0)
                        {
                            node.BackColor = System.Drawing.Color.DarkRed;
                            node.ToolTip = v.LastResult.Fatals[0].Message;
                        }
                        else if (m_validationContext.DisplayErrors &&
                            v.LastResult.Errors.Count > 0)
                        {
                            node.BackColor = System.Drawing.Color.Red;
                            node.ToolTip = v.LastResult.Errors[0].Message;
                        }
                        else if (m_validationContext.DisplayWarnings &&
                            v.LastResult.Warnings.Count > 0)
                        {
                            node.BackColor = System.Drawing.Color.Yellow;
                            node.ToolTip = v.LastResult.Warnings[0].Message;
                        }
                        else if (m_validationContext.DisplayInformation &&
                            v.LastResult.Messages.Count > 0)
                        {
                            node.BackColor = System.Drawing.Color.Blue;
                            node.ToolTip = v.LastResult.Messages[0].Message;
                        }
                    }
                }
            }
        }

        private TreeViewOutlinerNode CreateNode(ModuleType module)
        {
            ElementType type = module.DomNode.Type.GetTag<ElementType>();
            TreeViewOutlinerNode node = new TreeViewOutlinerNode(module.Name, module.DisplayName, type.Thumbnail);

            return node;
        }

        /// <summary>
        /// Maps circuit to parent, then adds one child node per qualifying connection, built from
        /// the connection's input module. Connections whose input is a condition sub-circuit, or
        /// whose ends are not ModuleType, are skipped, so conditions enter the tree only through
        /// the connections that leave them.
        /// </summary>
        private void RecurseCircuits(TreeViewOutlinerNode parent, Circuit circuit)
        {
            m_circuitNodeDictionary[circuit] = parent;

            foreach (var connection in circuit.Connections)
            {
                {
                    if (!(connection.InputModule is Repertoire.SubCircuits.ConditionSubCircuit) &&
                        connection.InputModule is ModuleType &&
                        connection.OutputModule is ModuleType)
                    {
                        ModuleType output = connection.OutputModule as ModuleType;
                        ModuleType input = connection.InputModule as ModuleType;

                        // If sub-circuit then get the input root node
                        if (input.Is<SubCircuitModuleType>())
                        {
                            SubCircuitModuleType scm =
                                input.As<SubCircuitModuleType>();

                            SubCircuit subCircuit = scm.GetSubCircuit();

                            if (subCircuit != null)
                            {
                                input = subCircuit.Root.As<ModuleType>();
                            }
                        }

                        TreeViewOutlinerNode node = CreateNode(input);
                        node.Circuit = circuit;

                        // Keyed by the input after substitution, so for sub-circuits the map entry
                        // is the root module.
                        m_moduleNodeDictionary[input] = node;

                        // If our preceeding node is condition then insert condition before
                        // input no matter where it is in tree
                        if (output is Repertoire.SubCircuits.ConditionSubCircuit)
                        {
                            SubCircuit condCircuit = output.As<Repertoire.SubCircuits.ConditionSubCircuit>().GetSubCircuit();

                            if (condCircuit != null)
                            {
                                TreeViewOutlinerNode condNode = CreateNode(output);
                                condNode.Circuit = condCircuit;
                                condNode.Nodes.Add(node);
                                parent.Nodes.Add(condNode);

                                m_moduleNodeDictionary[output] = condNode;
                                m_circuitNodeDictionary[condCircuit] = condNode;
                            }
                        }
                        else
                        {
                            parent.Nodes.Add(node);
                        }

                        // Checks the connection's own input, not the substituted one, to decide
                        // whether to descend; the node's Circuit then becomes the sub-circuit, and
                        // its children come from that sub-circuit's connections.
                        if (connection.InputModule is SubCircuitModuleType)
                        {
                            SubCircuit subCircuit = (connection.InputModule as SubCircuitModuleType).GetSubCircuit();

                            if (subCircuit != null)
                            {
                                node.Circuit = subCircuit;
                                RecurseCircuits(node, subCircuit);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A double-click reports the node's Circuit: the document circuit for the root, the
        /// sub-circuit for sub-circuit and condition nodes, and the containing circuit for other
        /// modules.
        /// </summary>
        private void NodeDoubleClicked(object sender, Aga.Controls.Tree.TreeNodeAdvMouseEventArgs e)
        {
            if (e.Node.Tag is TreeViewOutlinerNode)
            {
                var node = e.Node.Tag as TreeViewOutlinerNode;
                Circuit circuit = node.Circuit;

                InvokeCircuitSelected(circuit);
            }
        }

        private List<Aga.Controls.Tree.Node> FindNode(Aga.Controls.Tree.Node node, string search)
        {
            List<Aga.Controls.Tree.Node> matches = new List<Aga.Controls.Tree.Node>();

            foreach (var child in node.Nodes)
            {
                matches.AddRange(FindNode(child, search));
            }

            return matches;
        }

        /// <summary>
        /// Matches search as a case-insensitive regular expression against every view node's text,
        /// which is the name passed to the base Node constructor. Empty text, or no bound model,
        /// does nothing.
        /// </summary>
        private void SearchAndSelect(string search)
        {
            if (!string.IsNullOrEmpty(search) &&
                m_model != null)
            {
                List<Aga.Controls.Tree.TreeNodeAdv> matches = new List<Aga.Controls.Tree.TreeNodeAdv>();

                foreach (var node in m_treeView.AllNodes)
                {
                    System.Text.RegularExpressions.Match match;
                    try
                    {
                        match = System.Text.RegularExpressions.Regex.Match((node.Tag as Aga.Controls.Tree.Node).Text, search, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    }
                    catch (System.ArgumentException)
                    {
                        // An invalid pattern abandons the search, leaving the selection, cache and
                        // status label as they were.
                        return;
                    }
                    if (match.Success)
                    {
                        matches.Add(node);
                    }
                }

                // Only a search with matches replaces the cache, and its first match becomes the
                // selection.
                if (matches.Count > 0)
                {
                    m_treeView.ClearSelection();
                    m_searchCache = matches;
                    m_searchCacheEnumerator = m_searchCache.GetEnumerator();
                    m_searchCacheEnumerator.MoveNext();

                    m_treeView.SelectedNode = m_searchCacheEnumerator.Current;
                }

                // Uses the plural for any count except one: 0 results, 1 result, 3 results.
                m_statusLabel.Text = string.Format("Search for \"{0}\" yields {1} result{2}", search, matches.Count, (matches.Count < 1 || matches.Count > 1) ? "s" : string.Empty);
            }
        }

        #endregion

        #region Event Handlers
        private void SearchButtonClicked(object sender, System.EventArgs e)
        {
            SearchAndSelect(m_searchField.Text);
        }

        private void SearchFieldKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Enter runs the search; F3 steps to the next match without searching again.
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                SearchAndSelect(m_searchField.Text);
            }

            if (e.KeyCode == System.Windows.Forms.Keys.F3)
            {
                CycleSelection();
            }
        }

        /// <summary>
        /// Example with cached matches a, b, c and a selected: F3 selects b, then c; the next
        /// MoveNext fails and Current becomes null, so the cursor is reset and a is selected again.
        /// </summary>
        private void CycleSelection()
        {
            m_searchCacheEnumerator.MoveNext();

            if (m_searchCacheEnumerator.Current == null)
            {
                m_searchCacheEnumerator.Reset();
                m_searchCacheEnumerator.MoveNext();
            }

            m_treeView.SelectedNode = m_searchCacheEnumerator.Current;
            // Focus returns to the search box so that repeated F3 presses keep reaching
            // SearchFieldKeyDown.
            m_searchField.Focus();
        }

        /// <summary>
        /// F3 pressed on the tree or on the control itself also cycles through the matches.
        /// </summary>
        private void ControlKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.F3)
            {
                CycleSelection();
            }
        }

        private void m_treeView_MouseClick(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Turns each selected view node into a module through its model node Tag and the reverse
        /// map. Nodes without a module are skipped, and nothing is raised if none remain.
        /// </summary>
        private void NodeSelectionChanged(object sender, System.EventArgs e)
        {
            List<Module> selectedModules = new List<Module>();

            foreach (var node in m_treeView.SelectedNodes)
            {
                if (m_nodeModuleDictionary.ContainsKey(node.Tag as Aga.Controls.Tree.Node))
                {
                    selectedModules.Add(m_nodeModuleDictionary[node.Tag as Aga.Controls.Tree.Node]);
                }
            }

            if (selectedModules.Count > 0)
            {
                InvokeModulesSelected(selectedModules);
            }
        }

        private void InvokeCircuitSelected(Circuit circuit)
        {
            if (m_onCircuitSelected != null)
            {
                m_onCircuitSelected(circuit);
            }
        }

        private void InvokeModuleSelected(Module module)
        {
            if (m_onModuleSelected != null)
            {
                m_onModuleSelected(module);
            }
        }

        private void InvokeModulesSelected(List<Module> modules)
        {
            if (m_onModulesSelected != null)
            {
                m_onModulesSelected(modules);
            }
        }

        #endregion

        private void CollapseAllClick(object sender, System.EventArgs e)
        {
            m_treeView.CollapseAll();
        }

        private void ExpandAllClick(object sender, System.EventArgs e)
        {
            m_treeView.ExpandAll();
        }

        /// <summary>
        /// Disposes the designer container, which owns the context menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a tree view filling the content panel, the search box and button on the top
        /// strip, and the status label on the bottom strip. The icon column reads NodeIcon and the
        /// text column reads Name from each TreeViewOutlinerNode by property name, so renaming
        /// those properties breaks the display.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Aga.Controls.Tree.TreeColumn column = new Aga.Controls.Tree.TreeColumn();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TreeViewOutlinerControl));
            this.m_treeView = new Aga.Controls.Tree.TreeViewAdv();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.collapseAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.expandAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_nodeIcon = new Aga.Controls.Tree.NodeControls.NodeIcon();
            this.m_nodeName = new Aga.Controls.Tree.NodeControls.NodeTextBox();
            this.m_toolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.m_statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.m_searchField = new System.Windows.Forms.ToolStripTextBox();
            this.m_searchButton = new System.Windows.Forms.ToolStripButton();
            this.contextMenuStrip1.SuspendLayout();
            this.m_toolStripContainer.BottomToolStripPanel.SuspendLayout();
            this.m_toolStripContainer.ContentPanel.SuspendLayout();
            this.m_toolStripContainer.TopToolStripPanel.SuspendLayout();
            this.m_toolStripContainer.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_treeView
            // 
            this.m_treeView.BackColor = System.Drawing.SystemColors.Window;
            column.Header = "Name";
            column.Width = 250;
            this.m_treeView.Columns.Add(column);
            this.m_treeView.ContextMenuStrip = this.contextMenuStrip1;
            this.m_treeView.Cursor = System.Windows.Forms.Cursors.Default;
            this.m_treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_treeView.DragDropMarkColor = System.Drawing.Color.Black;
            this.m_treeView.LineColor = System.Drawing.SystemColors.ControlDark;
            this.m_treeView.Location = new System.Drawing.Point(0, 0);
            this.m_treeView.Model = null;
            this.m_treeView.Name = "m_treeView";
            this.m_treeView.NodeControls.Add(this.m_nodeIcon);
            this.m_treeView.NodeControls.Add(this.m_nodeName);
            this.m_treeView.SelectedNode = null;
            this.m_treeView.ShowNodeToolTips = true;
            this.m_treeView.Size = new System.Drawing.Size(334, 369);
            this.m_treeView.TabIndex = 0;
            this.m_treeView.Text = "m_treeView";
            this.m_treeView.UseColumns = true;
            this.m_treeView.VerticalScroll = 0;
            this.m_treeView.NodeMouseDoubleClick += new System.EventHandler<Aga.Controls.Tree.TreeNodeAdvMouseEventArgs>(this.NodeDoubleClicked);
            this.m_treeView.SelectionChanged += new System.EventHandler(this.NodeSelectionChanged);
            this.m_treeView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ControlKeyDown);
            this.m_treeView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.m_treeView_MouseClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.collapseAllToolStripMenuItem,
            this.expandAllToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(153, 70);
            // 
            // collapseAllToolStripMenuItem
            // 
            this.collapseAllToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("collapseAllToolStripMenuItem.Image")));
            this.collapseAllToolStripMenuItem.Name = "collapseAllToolStripMenuItem";
            this.collapseAllToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.collapseAllToolStripMenuItem.Text = "Collapse All";
            this.collapseAllToolStripMenuItem.Click += new System.EventHandler(this.CollapseAllClick);
            // 
            // expandAllToolStripMenuItem
            // 
            this.expandAllToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("expandAllToolStripMenuItem.Image")));
            this.expandAllToolStripMenuItem.Name = "expandAllToolStripMenuItem";
            this.expandAllToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.expandAllToolStripMenuItem.Text = "Expand All";
            this.expandAllToolStripMenuItem.Click += new System.EventHandler(this.ExpandAllClick);
            // 
            // m_nodeIcon
            // 
            this.m_nodeIcon.DataPropertyName = "NodeIcon";
            // 
            // m_nodeName
            // 
            this.m_nodeName.DataPropertyName = "Name";
            // 
            // m_toolStripContainer
            // 
            // 
            // m_toolStripContainer.BottomToolStripPanel
            // 
            this.m_toolStripContainer.BottomToolStripPanel.Controls.Add(this.statusStrip1);
            // 
            // m_toolStripContainer.ContentPanel
            // 
            this.m_toolStripContainer.ContentPanel.Controls.Add(this.m_treeView);
            this.m_toolStripContainer.ContentPanel.Size = new System.Drawing.Size(334, 369);
            this.m_toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_toolStripContainer.Location = new System.Drawing.Point(0, 0);
            this.m_toolStripContainer.Name = "m_toolStripContainer";
            this.m_toolStripContainer.Size = new System.Drawing.Size(334, 416);
            this.m_toolStripContainer.TabIndex = 1;
            this.m_toolStripContainer.Text = "toolStripContainer1";
            // 
            // m_toolStripContainer.TopToolStripPanel
            // 
            this.m_toolStripContainer.TopToolStripPanel.Controls.Add(this.toolStrip1);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_statusLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 0);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(334, 22);
            this.statusStrip1.TabIndex = 0;
            // 
            // m_statusLabel
            // 
            this.m_statusLabel.Image = ((System.Drawing.Image)(resources.GetObject("m_statusLabel.Image")));
            this.m_statusLabel.Name = "m_statusLabel";
            this.m_statusLabel.Size = new System.Drawing.Size(16, 17);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_searchField,
            this.m_searchButton});
            this.toolStrip1.Location = new System.Drawing.Point(3, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(237, 25);
            this.toolStrip1.TabIndex = 0;
            // 
            // m_searchField
            // 
            this.m_searchField.Name = "m_searchField";
            this.m_searchField.Size = new System.Drawing.Size(200, 25);
            this.m_searchField.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SearchFieldKeyDown);
            // 
            // m_searchButton
            // 
            this.m_searchButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_searchButton.Image = ((System.Drawing.Image)(resources.GetObject("m_searchButton.Image")));
            this.m_searchButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_searchButton.Name = "m_searchButton";
            this.m_searchButton.Size = new System.Drawing.Size(23, 22);
            this.m_searchButton.Click += new System.EventHandler(this.SearchButtonClicked);
            // 
            // TreeViewOutlinerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_toolStripContainer);
            this.Name = "TreeViewOutlinerControl";
            this.Size = new System.Drawing.Size(334, 416);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ControlKeyDown);
            this.contextMenuStrip1.ResumeLayout(false);
            this.m_toolStripContainer.BottomToolStripPanel.ResumeLayout(false);
            this.m_toolStripContainer.BottomToolStripPanel.PerformLayout();
            this.m_toolStripContainer.ContentPanel.ResumeLayout(false);
            this.m_toolStripContainer.TopToolStripPanel.ResumeLayout(false);
            this.m_toolStripContainer.TopToolStripPanel.PerformLayout();
            this.m_toolStripContainer.ResumeLayout(false);
            this.m_toolStripContainer.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
