/*
 * Edits a list of integers as rows of a flat tree view. Initialize loads a DOM selection value's
 * integers into the tree model. The toolbar adds zero-valued rows or removes the selected ones,
 * and values are changed through an in-place numeric editor. GetValue reads the top-level rows
 * back, in order, into a newly created selection value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;

using Home.Editors.RepertoireEditor.Controls.ValueTypes.Selection.NodeControls;
using Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Base;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;

namespace Home.Editors.RepertoireEditor.Controls.ValueTypes
{
    public class IntegerSelectionControl : UserControl, IValueControl
    {
        public IntegerSelectionControl(object value)
        {
            InitializeComponent();
            // InitializeTree must follow InitializeComponent, which creates m_treeView, and must
            // precede Initialize, which adds nodes to m_model; with m_model still null, Initialize
            // would throw.
            InitializeTree();
            Initialize(value);
        }

        public void InitializeTree()
        {
            m_model = new TreeModel();
            m_treeView.Model = m_model;
            // The editor limits rows to whole numbers from 0 to 10000, and the int type makes it
            // convert the edited decimal back to int so IntTreeNode.Value accepts it; column 0 is
            // the single column the designer adds.
            m_nodeControl = new NumericNodeControl(typeof(int), 0, 10000, 0);
            m_nodeControl.Column = 0;
            m_nodeControl.DataPropertyName = "Value";
            m_nodeControl.EditEnabled = true;
            m_treeView.NodeControls.Add(m_nodeControl);
        }

        public void Initialize(object value)
        {
            if (value != null)
            {
                DomNode node = value.As<DomNode>();
                IntSelectionValueType valueSelection = node.As<IntSelectionValueType>();
                // Rows are appended to whatever the model already holds, so a second Initialize
                // call adds the values again; a null value leaves the list empty.
                foreach (int val in valueSelection.Value)
                {
                    IntTreeNode treeNode = new IntTreeNode(val);
                    m_model.Nodes.Add(treeNode);
                }
            }
        }

        private void m_deleteButton_Click(object sender, EventArgs e)
        {
            // The selection is copied to an array first, since detaching nodes while enumerating
            // SelectedNodes could change that collection mid-loop.
            TreeNodeAdv[] nodeList = new TreeNodeAdv[m_treeView.SelectedNodes.Count];
            m_treeView.SelectedNodes.CopyTo(nodeList, 0);
            foreach (TreeNodeAdv node in nodeList)
            {
                if (node != null)
                {
                    (node.Tag as Node).Parent = null;
                }
            }
        }

        private void m_addButton_Click(object sender, EventArgs e)
        {
            // New rows start at 0, the editor's minimum, and are then changed in place.
            IntTreeNode newNode = new IntTreeNode(0);
            m_model.Nodes.Add(newNode);
        }

        public RepertoireValueType GetValue()
        {
            IntSelectionValueType vs = new DomNode(Schema.intSelectionValueType.Type).As<IntSelectionValueType>();
            List<int> values = new List<int>();
            IntTreeNode intNode;
            foreach (Node node in m_model.Nodes)
            {
                // The type must match exactly, so only top-level IntTreeNode rows are read; an
                // empty model yields an empty array.
                if (node.GetType() == typeof(IntTreeNode))
                {
                    intNode = (IntTreeNode)node;
                    values.Add(intNode.Value);
                }
            }
            vs.Value = values.ToArray();
            return vs;
        }

        public RepertoireValueType Value
        {
            get
            {
                return GetValue();
            }
        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IntegerSelectionControl));
            this.m_valueGroup = new System.Windows.Forms.GroupBox();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.m_treeView = new Aga.Controls.Tree.TreeViewAdv();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.m_addButton = new System.Windows.Forms.ToolStripButton();
            this.m_deleteButton = new System.Windows.Forms.ToolStripButton();
            this.m_valueGroup.SuspendLayout();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_valueGroup
            // 
            this.m_valueGroup.Controls.Add(this.toolStripContainer1);
            this.m_valueGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_valueGroup.Location = new System.Drawing.Point(0, 0);
            this.m_valueGroup.Name = "m_valueGroup";
            this.m_valueGroup.Size = new System.Drawing.Size(200, 150);
            this.m_valueGroup.TabIndex = 1;
            this.m_valueGroup.TabStop = false;
            this.m_valueGroup.Text = "IntegerSelectionValue";
            // 
            // toolStripContainer1
            // 
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.m_treeView);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(194, 106);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(3, 16);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(194, 131);
            this.toolStripContainer1.TabIndex = 1;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
            // 
            // m_treeView
            // 
            this.m_treeView.BackColor = System.Drawing.SystemColors.Window;
            this.m_treeView.Columns.Add(new Aga.Controls.Tree.TreeColumn("", 100));
            this.m_treeView.Cursor = System.Windows.Forms.Cursors.Default;
            this.m_treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_treeView.DragDropMarkColor = System.Drawing.Color.Black;
            this.m_treeView.LineColor = System.Drawing.SystemColors.ControlDark;
            this.m_treeView.Location = new System.Drawing.Point(0, 0);
            this.m_treeView.Model = null;
            this.m_treeView.Name = "m_treeView";
            this.m_treeView.SelectedNode = null;
            this.m_treeView.SelectionMode = Aga.Controls.Tree.TreeSelectionMode.Multi;
            this.m_treeView.Size = new System.Drawing.Size(194, 106);
            this.m_treeView.TabIndex = 0;
            this.m_treeView.Text = "treeViewAdv1";
            this.m_treeView.UseColumns = true;
            this.m_treeView.VerticalScroll = 0;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_addButton,
            this.m_deleteButton});
            this.toolStrip1.Location = new System.Drawing.Point(3, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(89, 25);
            this.toolStrip1.TabIndex = 0;
            // 
            // m_addButton
            // 
            this.m_addButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_addButton.Image = ((System.Drawing.Image)(resources.GetObject("m_addButton.Image")));
            this.m_addButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_addButton.Name = "m_addButton";
            this.m_addButton.Size = new System.Drawing.Size(23, 22);
            this.m_addButton.Text = "m_addButton";
            this.m_addButton.ToolTipText = "Add Integer";
            this.m_addButton.Click += new System.EventHandler(this.m_addButton_Click);
            // 
            // m_deleteButton
            // 
            this.m_deleteButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_deleteButton.Image = ((System.Drawing.Image)(resources.GetObject("m_deleteButton.Image")));
            this.m_deleteButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_deleteButton.Name = "m_deleteButton";
            this.m_deleteButton.Size = new System.Drawing.Size(23, 22);
            this.m_deleteButton.Text = "m_deleteButton";
            this.m_deleteButton.ToolTipText = "Delete integer";
            this.m_deleteButton.Click += new System.EventHandler(this.m_deleteButton_Click);
            // 
            // IntegerSelectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_valueGroup);
            this.Name = "IntegerSelectionControl";
            this.Size = new System.Drawing.Size(200, 150);
            this.Tag = "Add integer";
            this.m_valueGroup.ResumeLayout(false);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private TreeModel m_model;
        private NumericNodeControl m_nodeControl;
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.GroupBox m_valueGroup;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private Aga.Controls.Tree.TreeViewAdv m_treeView;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton m_addButton;
        private System.Windows.Forms.ToolStripButton m_deleteButton;

    }
}
