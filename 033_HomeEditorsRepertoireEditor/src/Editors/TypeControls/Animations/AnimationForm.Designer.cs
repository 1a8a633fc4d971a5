using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Animations
{
    partial class AnimationForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            m_panel = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.m_treeView = new Aga.Controls.Tree.TreeViewAdv();
            this.m_nameTextBox = new AnimationTreeNodeControl();
            this.m_resourceTextBox = new AnimationTreeNodeControl();
            this.m_textBox = new System.Windows.Forms.TextBox();
            this.m_toolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.m_toolStrip = new System.Windows.Forms.ToolStrip();
            this.m_deleteButton = new System.Windows.Forms.ToolStripButton();
            this.m_searchBox = new System.Windows.Forms.ToolStripTextBox();
            this.m_searchButton = new System.Windows.Forms.ToolStripButton();
            m_panel.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.m_toolStripContainer.ContentPanel.SuspendLayout();
            this.m_toolStripContainer.TopToolStripPanel.SuspendLayout();
            this.m_toolStripContainer.SuspendLayout();
            this.m_toolStrip.SuspendLayout();
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.SuspendLayout();

            Aga.Controls.Tree.TreeColumn nameCol = new TreeColumn();
            Aga.Controls.Tree.TreeColumn resourceCol = new TreeColumn();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnimationForm));
            // 
            // m_panel
            // 
            m_panel.AllowDrop = true;
            m_panel.AutoScroll = true;
            m_panel.AutoScrollMargin = new System.Drawing.Size(10, 0);
            m_panel.AutoSize = true;
            m_panel.Controls.Add(this.splitContainer1);
            m_panel.Dock = System.Windows.Forms.DockStyle.Fill;
            m_panel.Location = new System.Drawing.Point(0, 0);
            m_panel.Name = "m_panel";
            m_panel.Size = new System.Drawing.Size(710, 407);
            m_panel.TabIndex = 0;
            m_panel.DragDrop += new System.Windows.Forms.DragEventHandler(OnDragDrop);
            m_panel.DragEnter += new System.Windows.Forms.DragEventHandler(OnDragEnter);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.m_treeView);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer1.Panel2.Controls.Add(this.m_textBox);
            this.splitContainer1.Size = new System.Drawing.Size(710, 407);
            this.splitContainer1.SplitterDistance = 367;
            this.splitContainer1.TabIndex = 1;
            // 
            // m_treeView
            // 
            this.m_treeView.AllowDrop = true;
            this.m_treeView.BackColor = System.Drawing.SystemColors.Window;
            this.m_treeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            nameCol.Header = "Name";
            nameCol.Width = 150;
            resourceCol.Header = "Resource";
            resourceCol.Width = 450;
            this.m_treeView.Columns.Add(nameCol);
            this.m_treeView.Columns.Add(resourceCol);
            this.m_treeView.Cursor = System.Windows.Forms.Cursors.Default;
            this.m_treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_treeView.DragDropMarkColor = System.Drawing.Color.Black;
            this.m_treeView.FullRowSelect = true;
            this.m_treeView.LineColor = System.Drawing.SystemColors.ControlDark;
            this.m_treeView.Location = new System.Drawing.Point(0, 0);
            this.m_treeView.Model = null;
            this.m_treeView.Name = "m_treeView";
            this.m_treeView.NodeControls.Add(m_nameTextBox);
            this.m_treeView.NodeControls.Add(m_resourceTextBox);
            this.m_treeView.RowHeight = 18;
            this.m_treeView.SelectedNode = null;
            this.m_treeView.Size = new System.Drawing.Size(710, 367);
            this.m_treeView.TabIndex = 0;
            this.m_treeView.Text = "treeViewAdv1";
            this.m_treeView.UseColumns = true;
            this.m_treeView.NodeMouseDoubleClick += new System.EventHandler<TreeNodeAdvMouseEventArgs>(this.NodeDoubleClick);
            this.m_treeView.DragDrop += new System.Windows.Forms.DragEventHandler(OnDragDrop);
            this.m_treeView.DragEnter += new System.Windows.Forms.DragEventHandler(OnDragEnter);
            // 
            // m_nameTextBox
            // 
            this.m_nameTextBox.DataPropertyName = "Name";
            this.m_nameTextBox.EditEnabled = true;
            // 
            // m_resourceTextBox
            // 
            this.m_resourceTextBox.Column = 1;
            this.m_resourceTextBox.DataPropertyName = "Filepath";
            this.m_resourceTextBox.EditEnabled = true;
            // 
            // m_textBox
            // 
            this.m_textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_textBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_textBox.Location = new System.Drawing.Point(118, 8);
            this.m_textBox.Multiline = true;
            this.m_textBox.Name = "m_textBox";
            this.m_textBox.ReadOnly = true;
            this.m_textBox.Size = new System.Drawing.Size(475, 20);
            this.m_textBox.TabIndex = 0;
            this.m_textBox.Text = "To add animation resources please drag your files into this dialog.";
            this.m_textBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // m_toolStripContainer
            // 
            this.m_toolStripContainer.ContentPanel.Controls.Add(m_panel);
            this.m_toolStripContainer.ContentPanel.Size = new System.Drawing.Size(710, 407);
            this.m_toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_toolStripContainer.Location = new System.Drawing.Point(0, 0);
            this.m_toolStripContainer.Name = "m_toolStripContainer";
            this.m_toolStripContainer.Size = new System.Drawing.Size(710, 432);
            this.m_toolStripContainer.TabIndex = 1;
            this.m_toolStripContainer.Text = "toolStripContainer1";
            // 
            // m_toolStripContainer.TopToolStripPanel
            // 
            this.m_toolStripContainer.TopToolStripPanel.Controls.Add(this.m_toolStrip);
            // 
            // m_toolStrip
            // 
            this.m_toolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.m_toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_deleteButton,
            this.m_searchBox,
            this.m_searchButton});
            this.m_toolStrip.Location = new System.Drawing.Point(3, 0);
            this.m_toolStrip.Name = "m_toolStrip";
            this.m_toolStrip.Size = new System.Drawing.Size(160, 25);
            this.m_toolStrip.TabIndex = 0;
            // 
            // m_deleteButton
            // 
            this.m_deleteButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_deleteButton.Image = ((System.Drawing.Image)(resources.GetObject("m_deleteButton.Image")));
            this.m_deleteButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_deleteButton.Name = "m_deleteButton";
            this.m_deleteButton.Size = new System.Drawing.Size(23, 22);
            this.m_deleteButton.Click += new System.EventHandler(this.DeleteButtonClicked);
            // 
            // m_searchBox
            // 
            this.m_searchBox.Name = "m_searchBox";
            this.m_searchBox.Size = new System.Drawing.Size(100, 25);
            this.m_searchBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SearchBoxKeyDown);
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
            // AnimationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(710, 432);
            this.Controls.Add(this.m_toolStripContainer);
            this.MinimumSize = new System.Drawing.Size(716, 457);
            this.Name = "AnimationForm";
            this.Text = "AnimationForm";
            m_panel.ResumeLayout(false);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(AnimationForm_FormClosed);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.m_toolStripContainer.ContentPanel.ResumeLayout(false);
            this.m_toolStripContainer.ContentPanel.PerformLayout();
            this.m_toolStripContainer.TopToolStripPanel.ResumeLayout(false);
            this.m_toolStripContainer.TopToolStripPanel.PerformLayout();
            this.m_toolStripContainer.ResumeLayout(false);
            this.m_toolStripContainer.PerformLayout();
            this.m_toolStrip.ResumeLayout(false);
            this.m_toolStrip.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolStripContainer m_toolStripContainer;
        private System.Windows.Forms.ToolStrip          m_toolStrip;
        private System.Windows.Forms.ToolStripTextBox   m_searchBox;
        private System.Windows.Forms.ToolStripButton    m_searchButton;
        private System.Windows.Forms.ToolStripButton    m_deleteButton;
        private TreeViewAdv                             m_treeView;
        private AnimationTreeNodeControl                m_nameTextBox;
        private AnimationTreeNodeControl                m_resourceTextBox;
        private System.Windows.Forms.Panel              m_panel;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TextBox m_textBox;
    }
}
