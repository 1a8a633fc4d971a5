namespace Home.Object.Search.Controllers
{
    partial class SearchController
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
            this.btnSearch = new System.Windows.Forms.Button();
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.lblResultsFound = new System.Windows.Forms.Label();
            this.lblObjectsFolder = new System.Windows.Forms.Label();
            this.picInitalize = new System.Windows.Forms.PictureBox();
            this.picSearching = new System.Windows.Forms.PictureBox();
            this.btnShowAll = new System.Windows.Forms.Button();
            this.chkObject = new System.Windows.Forms.CheckBox();
            this.chkResources = new System.Windows.Forms.CheckBox();
            this.chkMetaData = new System.Windows.Forms.CheckBox();
            this.chkLocalization = new System.Windows.Forms.CheckBox();
            this.chkComponents = new System.Windows.Forms.CheckBox();
            this.chkUUID = new System.Windows.Forms.CheckBox();
            this.lblTickCriteria = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picInitalize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSearching)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSearch.Location = new System.Drawing.Point(192, 1);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(84, 23);
            this.btnSearch.TabIndex = 0;
            this.btnSearch.Text = "Search";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // txtSearch
            // 
            this.txtSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtSearch.Location = new System.Drawing.Point(3, 3);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(183, 20);
            this.txtSearch.TabIndex = 1;
            this.txtSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSearch_KeyDown);
            // 
            // lblResultsFound
            // 
            this.lblResultsFound.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblResultsFound.AutoSize = true;
            this.lblResultsFound.Location = new System.Drawing.Point(0, 32);
            this.lblResultsFound.Name = "lblResultsFound";
            this.lblResultsFound.Size = new System.Drawing.Size(87, 13);
            this.lblResultsFound.TabIndex = 2;
            this.lblResultsFound.Text = "Results Found: 0";
            // 
            // lblObjectsFolder
            // 
            this.lblObjectsFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblObjectsFolder.AutoSize = true;
            this.lblObjectsFolder.Location = new System.Drawing.Point(0, 55);
            this.lblObjectsFolder.Name = "lblObjectsFolder";
            this.lblObjectsFolder.Size = new System.Drawing.Size(78, 13);
            this.lblObjectsFolder.TabIndex = 7;
            this.lblObjectsFolder.Text = "Objects Folder:";
            // 
            // picInitalize
            // 
            this.picInitalize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.picInitalize.Image = global::Home.Object.Properties.Resources.Searching_Initalize;
            this.picInitalize.InitialImage = global::Home.Object.Properties.Resources.Searching_Initalize;
            this.picInitalize.Location = new System.Drawing.Point(140, 27);
            this.picInitalize.Name = "picInitalize";
            this.picInitalize.Size = new System.Drawing.Size(28, 21);
            this.picInitalize.TabIndex = 8;
            this.picInitalize.TabStop = false;
            // 
            // picSearching
            // 
            this.picSearching.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.picSearching.Image = global::Home.Object.Properties.Resources.Searching_Search;
            this.picSearching.InitialImage = global::Home.Object.Properties.Resources.Searching_Search;
            this.picSearching.Location = new System.Drawing.Point(164, 27);
            this.picSearching.Name = "picSearching";
            this.picSearching.Size = new System.Drawing.Size(22, 21);
            this.picSearching.TabIndex = 9;
            this.picSearching.TabStop = false;
            this.picSearching.Visible = false;
            // 
            // btnShowAll
            // 
            this.btnShowAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnShowAll.Location = new System.Drawing.Point(192, 27);
            this.btnShowAll.Name = "btnShowAll";
            this.btnShowAll.Size = new System.Drawing.Size(84, 23);
            this.btnShowAll.TabIndex = 10;
            this.btnShowAll.Text = "Show all";
            this.btnShowAll.UseVisualStyleBackColor = true;
            this.btnShowAll.Click += new System.EventHandler(this.btnShowAll_Click);
            // 
            // chkObject
            // 
            this.chkObject.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkObject.AutoSize = true;
            this.chkObject.Checked = true;
            this.chkObject.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkObject.Location = new System.Drawing.Point(84, 96);
            this.chkObject.Name = "chkObject";
            this.chkObject.Size = new System.Drawing.Size(88, 17);
            this.chkObject.TabIndex = 11;
            this.chkObject.Text = "Object Name";
            this.chkObject.UseVisualStyleBackColor = true;
            // 
            // chkResources
            // 
            this.chkResources.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkResources.AutoSize = true;
            this.chkResources.Checked = true;
            this.chkResources.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkResources.Location = new System.Drawing.Point(178, 96);
            this.chkResources.Name = "chkResources";
            this.chkResources.Size = new System.Drawing.Size(77, 17);
            this.chkResources.TabIndex = 12;
            this.chkResources.Text = "Resources";
            this.chkResources.UseVisualStyleBackColor = true;
            // 
            // chkMetaData
            // 
            this.chkMetaData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkMetaData.AutoSize = true;
            this.chkMetaData.Checked = true;
            this.chkMetaData.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkMetaData.Location = new System.Drawing.Point(7, 119);
            this.chkMetaData.Name = "chkMetaData";
            this.chkMetaData.Size = new System.Drawing.Size(71, 17);
            this.chkMetaData.TabIndex = 13;
            this.chkMetaData.Text = "Metadata";
            this.chkMetaData.UseVisualStyleBackColor = true;
            // 
            // chkLocalization
            // 
            this.chkLocalization.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkLocalization.AutoSize = true;
            this.chkLocalization.Checked = true;
            this.chkLocalization.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkLocalization.Location = new System.Drawing.Point(178, 119);
            this.chkLocalization.Name = "chkLocalization";
            this.chkLocalization.Size = new System.Drawing.Size(82, 17);
            this.chkLocalization.TabIndex = 14;
            this.chkLocalization.Text = "Localization";
            this.chkLocalization.UseVisualStyleBackColor = true;
            // 
            // chkComponents
            // 
            this.chkComponents.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkComponents.AutoSize = true;
            this.chkComponents.Checked = true;
            this.chkComponents.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkComponents.Location = new System.Drawing.Point(84, 119);
            this.chkComponents.Name = "chkComponents";
            this.chkComponents.Size = new System.Drawing.Size(85, 17);
            this.chkComponents.TabIndex = 15;
            this.chkComponents.Text = "Components";
            this.chkComponents.UseVisualStyleBackColor = true;
            // 
            // chkUUID
            // 
            this.chkUUID.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkUUID.AutoSize = true;
            this.chkUUID.Checked = true;
            this.chkUUID.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkUUID.Location = new System.Drawing.Point(7, 96);
            this.chkUUID.Name = "chkUUID";
            this.chkUUID.Size = new System.Drawing.Size(71, 17);
            this.chkUUID.TabIndex = 16;
            this.chkUUID.Text = "Object ID";
            this.chkUUID.UseVisualStyleBackColor = true;
            // 
            // lblTickCriteria
            // 
            this.lblTickCriteria.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTickCriteria.AutoSize = true;
            this.lblTickCriteria.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTickCriteria.Location = new System.Drawing.Point(0, 77);
            this.lblTickCriteria.Name = "lblTickCriteria";
            this.lblTickCriteria.Size = new System.Drawing.Size(91, 13);
            this.lblTickCriteria.TabIndex = 17;
            this.lblTickCriteria.Text = "Search Criteria";
            // 
            // SearchController
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblTickCriteria);
            this.Controls.Add(this.chkUUID);
            this.Controls.Add(this.chkComponents);
            this.Controls.Add(this.chkLocalization);
            this.Controls.Add(this.chkMetaData);
            this.Controls.Add(this.chkResources);
            this.Controls.Add(this.chkObject);
            this.Controls.Add(this.btnShowAll);
            this.Controls.Add(this.picSearching);
            this.Controls.Add(this.picInitalize);
            this.Controls.Add(this.lblResultsFound);
            this.Controls.Add(this.txtSearch);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.lblObjectsFolder);
            this.Name = "SearchController";
            this.Size = new System.Drawing.Size(279, 145);
            ((System.ComponentModel.ISupportInitialize)(this.picInitalize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSearching)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.TextBox txtSearch;
        private System.Windows.Forms.Label lblResultsFound;
        private System.Windows.Forms.Label lblObjectsFolder;
        private System.Windows.Forms.PictureBox picInitalize;
        private System.Windows.Forms.PictureBox picSearching;
        private System.Windows.Forms.Button btnShowAll;
        private System.Windows.Forms.CheckBox chkObject;
        private System.Windows.Forms.CheckBox chkResources;
        private System.Windows.Forms.CheckBox chkMetaData;
        private System.Windows.Forms.CheckBox chkLocalization;
        private System.Windows.Forms.CheckBox chkComponents;
        private System.Windows.Forms.CheckBox chkUUID;
        private System.Windows.Forms.Label lblTickCriteria;
    }
}
