namespace Home.Editors
{
    partial class SwitchScriptsForm
    {        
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

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.OKButton = new System.Windows.Forms.Button();
            this.AbortButton = new System.Windows.Forms.Button();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.HelpToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.radioButtonCompiled = new System.Windows.Forms.RadioButton();
            this.radioButtonSource = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();

            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // OKButton
            // 
            this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OKButton.Location = new System.Drawing.Point(230, 116);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(72, 23);
            this.OKButton.TabIndex = 6;
            this.OKButton.Text = "Switch";
            this.OKButton.UseVisualStyleBackColor = true;
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			
			// 
			// AbortButton
			// 
			this.AbortButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.AbortButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.AbortButton.Location = new System.Drawing.Point(152, 116);
			this.AbortButton.Name = "AbortButton";
			this.AbortButton.Size = new System.Drawing.Size(72, 23);
			this.AbortButton.TabIndex = 7;
			this.AbortButton.Text = "Cancel";
			this.AbortButton.UseVisualStyleBackColor = true;

            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;

            // 
            // radioButtonCompiled
            // 
            this.radioButtonCompiled.AutoSize = true;
            this.radioButtonCompiled.Location = new System.Drawing.Point(28, 61);
            this.radioButtonCompiled.Name = "radioButtonCompiled";
            this.radioButtonCompiled.Size = new System.Drawing.Size(104, 17);
            this.radioButtonCompiled.TabIndex = 8;
            this.radioButtonCompiled.TabStop = true;
            this.radioButtonCompiled.Text = "Compiled (*.luac)";
            this.radioButtonCompiled.UseVisualStyleBackColor = true;
            this.radioButtonCompiled.CheckedChanged += new System.EventHandler(this.radioButtonCompiled_CheckedChanged);

            // 
            // radioButtonSource
            // 
            this.radioButtonSource.AutoSize = true;
            this.radioButtonSource.Checked = true;
            this.radioButtonSource.Location = new System.Drawing.Point(28, 38);
            this.radioButtonSource.Name = "radioButtonSource";
            this.radioButtonSource.Size = new System.Drawing.Size(89, 17);
            this.radioButtonSource.TabIndex = 9;
            this.radioButtonSource.TabStop = true;
            this.radioButtonSource.Text = "Source (*.lua)";
            this.radioButtonSource.UseVisualStyleBackColor = true;
            this.radioButtonSource.CheckedChanged += new System.EventHandler(this.radioButtonSource_CheckedChanged);

            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(9, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(379, 22);
            this.label1.TabIndex = 10;
            this.label1.Text = "Lua files to use:";

            // 
            // SwitchScriptsForm
            // 
            this.AcceptButton = this.OKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.AbortButton;
            this.ClientSize = new System.Drawing.Size(314, 151);
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.radioButtonSource);
            this.Controls.Add(this.radioButtonCompiled);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.AbortButton);
            this.MinimumSize = new System.Drawing.Size(322, 185);
            this.Name = "SwitchScriptsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Switch Lua File Format";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #region Form Data

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button OKButton;

        private System.Windows.Forms.Button AbortButton;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.ToolTip HelpToolTip;
        private System.Windows.Forms.Label label1;

        private System.Windows.Forms.RadioButton radioButtonSource;
        private System.Windows.Forms.RadioButton radioButtonCompiled;
        
        #endregion
    }
}
