namespace Home.ObjectEditor.Wizard
{
    /// <summary>
    /// The body for the Real Time Game type
    /// </summary>
    public partial class RTGameTypeBody : Home.Editors.Wizard.WizardBody
    {
        /// <summary>
        /// Types of Real Time Game
        /// </summary>
        public enum RealTimeGameType
        {
            /// <summary> Real Time Game can be placed in world like furniture</summary>
            kActive = 0,
            /// <summary> Real Time Game is embedded within the space</summary>
            kEmbedded,
            /// <summary> Real Time Game type has not been set</summary>
            kUndefined,
        }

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
            this.label1 = new System.Windows.Forms.Label();
            this.radioButtonActive = new System.Windows.Forms.RadioButton();
            this.radioButtonEmbedded = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(22, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(220, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Select the type of Real Time Game to create:";
            // 
            // radioButtonActive
            // 
            this.radioButtonActive.AutoSize = true;
            this.radioButtonActive.Location = new System.Drawing.Point(41, 40);
            this.radioButtonActive.Name = "radioButtonActive";
            this.radioButtonActive.Size = new System.Drawing.Size(199, 17);
            this.radioButtonActive.TabIndex = 1;
            this.radioButtonActive.TabStop = true;
            this.radioButtonActive.Text = "Active - (Can be placed like furniture)";
            this.radioButtonActive.UseVisualStyleBackColor = true;
            // 
            // radioButtonEmbedded
            // 
            this.radioButtonEmbedded.AutoSize = true;
            this.radioButtonEmbedded.Location = new System.Drawing.Point(41, 63);
            this.radioButtonEmbedded.Name = "radioButtonEmbedded";
            this.radioButtonEmbedded.Size = new System.Drawing.Size(249, 17);
            this.radioButtonEmbedded.TabIndex = 2;
            this.radioButtonEmbedded.TabStop = true;
            this.radioButtonEmbedded.Text = "Embedded - (Can be embedded within a space)";
            this.radioButtonEmbedded.UseVisualStyleBackColor = true;
            // 
            // RTGameTypeBody
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioButtonEmbedded);
            this.Controls.Add(this.radioButtonActive);
            this.Controls.Add(this.label1);
            this.Name = "RTGameTypeBody";
            this.Size = new System.Drawing.Size(376, 161);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton radioButtonActive;
        private System.Windows.Forms.RadioButton radioButtonEmbedded;
    }
}
