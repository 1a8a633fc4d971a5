namespace SceneEditor.ConversionWizard
{
    partial class IntroBody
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
            this.introLabel = new System.Windows.Forms.Label();
            this.labelSceneProject = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // introLabel
            // 
            this.introLabel.Location = new System.Drawing.Point(19, 20);
            this.introLabel.Name = "introLabel";
            this.introLabel.Size = new System.Drawing.Size(322, 43);
            this.introLabel.TabIndex = 0;
            this.introLabel.Text = "This wizard will guide you through converting your existing scene file (.scene) t" +
                "o a scene project file (.scproj)";
            // 
            // labelSceneProject
            // 
            this.labelSceneProject.Location = new System.Drawing.Point(32, 90);
            this.labelSceneProject.Name = "labelSceneProject";
            this.labelSceneProject.Size = new System.Drawing.Size(286, 121);
            this.labelSceneProject.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(19, 63);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(227, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "The following scene project file will be created:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(19, 90);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(10, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "-";
            // 
            // IntroBody
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = false;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelSceneProject);
            this.Controls.Add(this.introLabel);
            this.Name = "IntroBody";
            this.Size = new System.Drawing.Size(366, 283);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label introLabel;
        private System.Windows.Forms.Label labelSceneProject;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
    }
}
