namespace Home.ObjectEditor
{
    partial class PropertyContainer
    {
        private System.ComponentModel.IContainer components = null;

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
            this.MainPropertyGrid = new ObjectPropertyGrid();
            this.localisationSettings1 = new LocalisationSettings();
            this.SuspendLayout();
            // 
            // MainPropertyGrid
            // 
            this.MainPropertyGrid.BackColor = System.Drawing.SystemColors.Control;
            this.MainPropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPropertyGrid.HelpVisible = true;
            this.MainPropertyGrid.Location = new System.Drawing.Point(0, 0);
            this.MainPropertyGrid.Name = "MainPropertyGrid";
            this.MainPropertyGrid.Size = new System.Drawing.Size(534, 468);
            this.MainPropertyGrid.TabIndex = 0;
            this.MainPropertyGrid.ToolbarVisible = false;
            // 
            // localisationSettings1
            // 
            this.localisationSettings1.BackColor = System.Drawing.SystemColors.Window;
            this.localisationSettings1.Location = new System.Drawing.Point(0, 0);
            this.localisationSettings1.Name = "localisationSettings1";
            this.localisationSettings1.Size = new System.Drawing.Size(248, 39);
            this.localisationSettings1.TabIndex = 1;
            this.localisationSettings1.Visible = false;
            // 
            // PropertyContainer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.localisationSettings1);
            this.Controls.Add(this.MainPropertyGrid);
            this.Name = "Properties";
            this.Size = new System.Drawing.Size(534, 468);
            this.Resize += new System.EventHandler(this.PropertyContainer_Resize);
            this.ResumeLayout(false);
        }

        private ObjectPropertyGrid MainPropertyGrid;
        private LocalisationSettings localisationSettings1;
    }
}
