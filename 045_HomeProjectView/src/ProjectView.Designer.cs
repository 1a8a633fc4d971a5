namespace Home.Project.View {
    partial class ProjectView {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if ( disposing && (components != null) ) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.trvProject = new Aga.Controls.Tree.TreeViewAdv();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.goToFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadSceneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zipUpAllAssetsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.expandAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.collapseAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.syncToLatestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addToProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createNewObjectHereToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.diffPackageAgainstDiskToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.packageItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.revertToSavedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.diffToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.findMissingFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addAllNewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.browseAndAddExistingObjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectObjectsWithOutOfDataTemplates = new System.Windows.Forms.ToolStripMenuItem();
            this.updateObjectsWithOutOfDateTemplates = new System.Windows.Forms.ToolStripMenuItem();
            this.showResourcesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // trvProject
            // 
            this.trvProject.AllowDrop = true;
            this.trvProject.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.trvProject.Location = new System.Drawing.Point(6, 31);
            this.trvProject.Name = "trvProject";
            this.trvProject.Size = new System.Drawing.Size(307, 415);
            this.trvProject.TabIndex = 0;
            this.trvProject.ShowNodeToolTips = true;
            this.trvProject.DoubleClick += new System.EventHandler(this.trvProject_DoubleClick);
            this.trvProject.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trvProject_MouseUp);
            this.trvProject.KeyUp += new System.Windows.Forms.KeyEventHandler(this.trvProject_KeyUp);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.createNewObjectHereToolStripMenuItem,
            this.browseAndAddExistingObjectToolStripMenuItem,
            this.addGroupToolStripMenuItem,
            this.addToProjectToolStripMenuItem,
            this.addAllNewToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.renameToolStripMenuItem,
            this.revertToSavedToolStripMenuItem,
            this.collapseAllToolStripMenuItem,
            this.expandAllToolStripMenuItem,
            this.findMissingFilesToolStripMenuItem,
            this.goToFileToolStripMenuItem,
            this.showResourcesToolStripMenuItem,
            this.packageItemToolStripMenuItem,
            this.zipUpAllAssetsToolStripMenuItem,
            this.diffPackageAgainstDiskToolStripMenuItem,
            this.diffToolStripMenuItem,
            this.selectObjectsWithOutOfDataTemplates,
            this.updateObjectsWithOutOfDateTemplates,
            this.loadSceneToolStripMenuItem,
            this.syncToLatestToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(212, 378);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // addGroupToolStripMenuItem
            // 
            this.addGroupToolStripMenuItem.Name = "addGroupToolStripMenuItem";
            this.addGroupToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.addGroupToolStripMenuItem.Text = "Add Group";
            this.addGroupToolStripMenuItem.Enabled = false;
            this.addGroupToolStripMenuItem.Visible = false;
            this.addGroupToolStripMenuItem.Click += new System.EventHandler(this.addGroupToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.deleteToolStripMenuItem.Text = "Remove from Project";
            this.deleteToolStripMenuItem.Enabled = false;
            this.deleteToolStripMenuItem.Visible = false;
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            this.renameToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.renameToolStripMenuItem.Text = "Rename";
            this.renameToolStripMenuItem.Enabled = false;
            this.renameToolStripMenuItem.Visible = false;
            this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
            // 
            // goToFileToolStripMenuItem
            // 
            this.goToFileToolStripMenuItem.Name = "goToFileToolStripMenuItem";
            this.goToFileToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.goToFileToolStripMenuItem.Text = "Show in Explorer";
            this.goToFileToolStripMenuItem.Enabled = false;
            this.goToFileToolStripMenuItem.Visible = false;
            this.goToFileToolStripMenuItem.Click += new System.EventHandler(this.goToFileToolStripMenuItem_Click);
            // 
            // loadSceneToolStripMenuItem
            // 
            this.loadSceneToolStripMenuItem.Name = "loadSceneToolStripMenuItem";
            this.loadSceneToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.loadSceneToolStripMenuItem.Text = "Load Scene";
            this.loadSceneToolStripMenuItem.Enabled = false;
            this.loadSceneToolStripMenuItem.Visible = false;
            this.loadSceneToolStripMenuItem.Click += new System.EventHandler(this.loadSceneToolStripMenuItem_Click);
            // 
            // zipUpAllAssetsToolStripMenuItem
            // 
            this.zipUpAllAssetsToolStripMenuItem.Name = "zipUpAllAssetsToolStripMenuItem";
            this.zipUpAllAssetsToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.zipUpAllAssetsToolStripMenuItem.Text = "Zip up all assets";
            this.zipUpAllAssetsToolStripMenuItem.Enabled = false;
            this.zipUpAllAssetsToolStripMenuItem.Visible = false;
            this.zipUpAllAssetsToolStripMenuItem.Click += new System.EventHandler(this.zipUpAllAssetsToolStripMenuItem_Click);
            // 
            // expandAllToolStripMenuItem
            // 
            this.expandAllToolStripMenuItem.Name = "expandAllToolStripMenuItem";
            this.expandAllToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.expandAllToolStripMenuItem.Text = "Expand all";
            this.expandAllToolStripMenuItem.Enabled = false;
            this.expandAllToolStripMenuItem.Visible = false;
            this.expandAllToolStripMenuItem.Click += new System.EventHandler(this.expandAllToolStripMenuItem_Click);
            // 
            // collapseAllToolStripMenuItem
            // 
            this.collapseAllToolStripMenuItem.Name = "collapseAllToolStripMenuItem";
            this.collapseAllToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.collapseAllToolStripMenuItem.Text = "Collapse all";
            this.collapseAllToolStripMenuItem.Enabled = false;
            this.collapseAllToolStripMenuItem.Visible = false;
            this.collapseAllToolStripMenuItem.Click += new System.EventHandler(this.collapseAllToolStripMenuItem_Click);
            // 
            // syncToLatestToolStripMenuItem
            // 
            this.syncToLatestToolStripMenuItem.Name = "syncToLatestToolStripMenuItem";
            this.syncToLatestToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.syncToLatestToolStripMenuItem.Text = "Sync to latest";
            this.syncToLatestToolStripMenuItem.Enabled = false;
            this.syncToLatestToolStripMenuItem.Visible = false;
            // 
            // addToProjectToolStripMenuItem
            // 
            this.addToProjectToolStripMenuItem.Name = "addToProjectToolStripMenuItem";
            this.addToProjectToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.addToProjectToolStripMenuItem.Text = "Add to Project";
            this.addToProjectToolStripMenuItem.Enabled = false;
            this.addToProjectToolStripMenuItem.Visible = false;
            this.addToProjectToolStripMenuItem.Click += new System.EventHandler(this.addToProjectToolStripMenuItem_Click);
            // 
            // createNewObjectHereToolStripMenuItem
            // 
            this.createNewObjectHereToolStripMenuItem.Name = "createNewObjectHereToolStripMenuItem";
            this.createNewObjectHereToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.createNewObjectHereToolStripMenuItem.Text = "Create new object here";
            this.createNewObjectHereToolStripMenuItem.Enabled = false;
            this.createNewObjectHereToolStripMenuItem.Visible = false;
            this.createNewObjectHereToolStripMenuItem.Click += new System.EventHandler(this.createNewObjectHereToolStripMenuItem_Click);
            // 
            // diffPackageAgainstDiskToolStripMenuItem
            // 
            this.diffPackageAgainstDiskToolStripMenuItem.Name = "diffPackageAgainstDiskToolStripMenuItem";
            this.diffPackageAgainstDiskToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.diffPackageAgainstDiskToolStripMenuItem.Text = "Diff package against disk";
            this.diffPackageAgainstDiskToolStripMenuItem.Enabled = false;
            this.diffPackageAgainstDiskToolStripMenuItem.Visible = false;
            this.diffPackageAgainstDiskToolStripMenuItem.Click += new System.EventHandler(this.diffPackageAgainstDiskToolStripMenuItem_Click);
            // 
            // packageItemToolStripMenuItem
            // 
            this.packageItemToolStripMenuItem.Name = "packageItemToolStripMenuItem";
            this.packageItemToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.packageItemToolStripMenuItem.Text = kPackageAllItemsPlural;
            this.packageItemToolStripMenuItem.Enabled = false;
            this.packageItemToolStripMenuItem.Visible = false;
            this.packageItemToolStripMenuItem.Click += new System.EventHandler(this.packageItemToolStripMenuItem_Click);
            // 
            // revertToSavedToolStripMenuItem
            // 
            this.revertToSavedToolStripMenuItem.Name = "revertToSavedToolStripMenuItem";
            this.revertToSavedToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.revertToSavedToolStripMenuItem.Text = "Revert to saved";
            this.revertToSavedToolStripMenuItem.Enabled = false;
            this.revertToSavedToolStripMenuItem.Visible = false;
            this.revertToSavedToolStripMenuItem.Click += new System.EventHandler(this.revertToSavedToolStripMenuItem_Click);
            // 
            // diffToolStripMenuItem
            // 
            this.diffToolStripMenuItem.Name = "diffToolStripMenuItem";
            this.diffToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.diffToolStripMenuItem.Text = "Show differences";
            this.diffToolStripMenuItem.Enabled = false;
            this.diffToolStripMenuItem.Visible = false;
            this.diffToolStripMenuItem.Click += new System.EventHandler(this.diffToolStripMenuItem_Click);
            // 
            // findMissingFilesToolStripMenuItem
            // 
            this.findMissingFilesToolStripMenuItem.Name = "findMissingFilesToolStripMenuItem";
            this.findMissingFilesToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.findMissingFilesToolStripMenuItem.Text = "Refresh";
            this.findMissingFilesToolStripMenuItem.Enabled = false;
            this.findMissingFilesToolStripMenuItem.Visible = false;
            this.findMissingFilesToolStripMenuItem.Click += new System.EventHandler(this.findMissingFilesToolStripMenuItem_Click);
            // 
            // showResourcesToolStripMenuItem
            // 
            this.showResourcesToolStripMenuItem.Name = "showResourcesToolStripMenuItem";
            this.showResourcesToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.showResourcesToolStripMenuItem.Text = "Show Resources";
            this.showResourcesToolStripMenuItem.Enabled = false;
            this.showResourcesToolStripMenuItem.Visible = false;
            this.showResourcesToolStripMenuItem.Click += new System.EventHandler(this.showResourcesToolStripMenuItem_Click);
            // 
            // addAllNewToolStripMenuItem
            // 
            this.addAllNewToolStripMenuItem.Name = "findMissingFilesToolStripMenuItem";
            this.addAllNewToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.addAllNewToolStripMenuItem.Text = "Add all to project";
            this.addAllNewToolStripMenuItem.Enabled = false;
            this.addAllNewToolStripMenuItem.Visible = false;
            this.addAllNewToolStripMenuItem.Click += new System.EventHandler(this.addAllNewToolStripMenuItem_Click);
            // 
            // browseAndAddExistingObjectToolStripMenuItem
            // 
            this.browseAndAddExistingObjectToolStripMenuItem.Name = "browseAndAddExistingObjectToolStripMenuItem";
            this.browseAndAddExistingObjectToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            this.browseAndAddExistingObjectToolStripMenuItem.Text = "Browse And Add";
            this.browseAndAddExistingObjectToolStripMenuItem.Enabled = false;
            this.browseAndAddExistingObjectToolStripMenuItem.Visible = false;
            this.browseAndAddExistingObjectToolStripMenuItem.Click += new System.EventHandler(this.browseAndAddExistingObjectToolStripMenuItem_Click);
            // 
            // selectObjectsWithOutOfDataTemplates
            // 
            this.selectObjectsWithOutOfDataTemplates.Name = "selectObjectsWithOutOfDataTemplates";
            this.selectObjectsWithOutOfDataTemplates.Size = new System.Drawing.Size(211, 22);
            this.selectObjectsWithOutOfDataTemplates.Text = "Select all out of date templates";
            this.selectObjectsWithOutOfDataTemplates.Enabled = false;
            this.selectObjectsWithOutOfDataTemplates.Visible = false;
            this.selectObjectsWithOutOfDataTemplates.Click += new System.EventHandler(this.selectObjectsWithOutOfDataTemplates_Click);
            // 
            // updateObjectsWithOutOfDateTemplates
            // 
            this.updateObjectsWithOutOfDateTemplates.Name = "updateObjectsWithOutOfDateTemplates";
            this.updateObjectsWithOutOfDateTemplates.Size = new System.Drawing.Size(211, 22);
            this.updateObjectsWithOutOfDateTemplates.Text = "Update selected templates";
            this.updateObjectsWithOutOfDateTemplates.Enabled = false;
            this.updateObjectsWithOutOfDateTemplates.Visible = false;
            this.updateObjectsWithOutOfDateTemplates.Click += new System.EventHandler(this.updateObjectsWithOutOfDateTemplates_Click);
            // 
            // ProjectView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.trvProject);
            this.Name = "ProjectView";
            this.Size = new System.Drawing.Size(325, 458);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Aga.Controls.Tree.TreeViewAdv trvProject;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addGroupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem goToFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadSceneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zipUpAllAssetsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem expandAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem collapseAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem syncToLatestToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addToProjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createNewObjectHereToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem diffPackageAgainstDiskToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem packageItemToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem revertToSavedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem diffToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem findMissingFilesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addAllNewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem browseAndAddExistingObjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectObjectsWithOutOfDataTemplates;
        private System.Windows.Forms.ToolStripMenuItem updateObjectsWithOutOfDateTemplates;
        private System.Windows.Forms.ToolStripMenuItem showResourcesToolStripMenuItem;
    }
}
