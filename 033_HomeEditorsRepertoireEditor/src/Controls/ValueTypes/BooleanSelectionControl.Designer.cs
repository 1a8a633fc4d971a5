namespace Home.Editors.RepertoireEditor.Controls.ValueTypes
{
    partial class BooleanSelectionControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BooleanSelectionControl));
            this.m_valueGroup = new System.Windows.Forms.GroupBox();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.m_addButton = new System.Windows.Forms.ToolStripButton();
            this.m_deleteButton = new System.Windows.Forms.ToolStripButton();
            this.m_treeView = new Aga.Controls.Tree.TreeViewAdv();
            this.m_nodeComboBox = new Aga.Controls.Tree.NodeControls.NodeComboBox();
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
            this.m_valueGroup.Size = new System.Drawing.Size(200, 200);
            this.m_valueGroup.TabIndex = 0;
            this.m_valueGroup.TabStop = false;
            this.m_valueGroup.Text = "BooleanSelectionValue";
            // 
            // toolStripContainer1
            // 
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.m_treeView);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(194, 156);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(3, 16);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(194, 181);
            this.toolStripContainer1.TabIndex = 1;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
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
            this.m_addButton.ToolTipText = "Add boolean";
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
            this.m_deleteButton.ToolTipText = "Delete button";
            this.m_deleteButton.Click += new System.EventHandler(this.m_deleteButton_Click);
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
            this.m_treeView.NodeControls.Add(this.m_nodeComboBox);
            this.m_treeView.SelectedNode = null;
            this.m_treeView.SelectionMode = Aga.Controls.Tree.TreeSelectionMode.Multi;
            this.m_treeView.Size = new System.Drawing.Size(194, 156);
            this.m_treeView.TabIndex = 0;
            this.m_treeView.Text = "treeViewAdv1";
            this.m_treeView.UseColumns = true;
            this.m_treeView.VerticalScroll = 0;
            // 
            // m_nodeComboBox
            // 
            this.m_nodeComboBox.DataPropertyName = "Value";
            this.m_nodeComboBox.Column = 0;
            this.m_nodeComboBox.EditEnabled = true;
            // 
            // BooleanSelectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_valueGroup);
            this.Name = "BooleanSelectionControl";
            this.Size = new System.Drawing.Size(200, 200);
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

        private System.Windows.Forms.GroupBox m_valueGroup;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private Aga.Controls.Tree.TreeViewAdv m_treeView;
        private Aga.Controls.Tree.NodeControls.NodeComboBox m_nodeComboBox;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton m_addButton;
        private System.Windows.Forms.ToolStripButton m_deleteButton;
    }
}
