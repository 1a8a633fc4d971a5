namespace Home.ObjectEditor
{
    partial class LaunchOptionsForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButtonDev = new System.Windows.Forms.RadioButton();
            this.radioButtonTest = new System.Windows.Forms.RadioButton();
            this.checkBoxLua = new System.Windows.Forms.CheckBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButtonDev);
            this.groupBox1.Controls.Add(this.radioButtonTest);
            this.groupBox1.Controls.Add(this.checkBoxLua);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(181, 100);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Debugging";
            // 
            // radioButtonDev
            // 
            this.radioButtonDev.AutoSize = true;
            this.radioButtonDev.Enabled = false;
            this.radioButtonDev.Location = new System.Drawing.Point(6, 76);
            this.radioButtonDev.Name = "radioButtonDev";
            this.radioButtonDev.Size = new System.Drawing.Size(57, 17);
            this.radioButtonDev.TabIndex = 5;
            this.radioButtonDev.Text = "DevKit";
            this.radioButtonDev.UseVisualStyleBackColor = true;
            // 
            // radioButtonTest
            // 
            this.radioButtonTest.AutoSize = true;
            this.radioButtonTest.Checked = true;
            this.radioButtonTest.Enabled = false;
            this.radioButtonTest.Location = new System.Drawing.Point(6, 53);
            this.radioButtonTest.Name = "radioButtonTest";
            this.radioButtonTest.Size = new System.Drawing.Size(58, 17);
            this.radioButtonTest.TabIndex = 4;
            this.radioButtonTest.TabStop = true;
            this.radioButtonTest.Text = "TestKit";
            this.radioButtonTest.UseVisualStyleBackColor = true;
            // 
            // checkBoxLua
            // 
            this.checkBoxLua.AutoSize = true;
            this.checkBoxLua.Location = new System.Drawing.Point(6, 30);
            this.checkBoxLua.Name = "checkBoxLua";
            this.checkBoxLua.Size = new System.Drawing.Size(135, 17);
            this.checkBoxLua.TabIndex = 3;
            this.checkBoxLua.Text = "Enable Lua Debugging";
            this.checkBoxLua.UseVisualStyleBackColor = true;
            this.checkBoxLua.CheckedChanged += new System.EventHandler(this.checkBoxLua_CheckedChanged);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(18, 151);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(109, 151);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // LaunchOptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(203, 191);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupBox1);
            this.Name = "LaunchOptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Launch Options";
            this.Activated += new System.EventHandler(this.LaunchOptionsForm_Activated);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioButtonDev;
        private System.Windows.Forms.RadioButton radioButtonTest;
        private System.Windows.Forms.CheckBox checkBoxLua;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
