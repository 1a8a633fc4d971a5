namespace SceneEditor.Dialogs
{
    partial class SceneTypeDialog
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SceneTypeDialog));
            this.labelFlash = new System.Windows.Forms.Label();
            this.labelBrowser = new System.Windows.Forms.Label();
            this.labelVideo = new System.Windows.Forms.Label();
            this.labelFurniture = new System.Windows.Forms.Label();
            this.labelInventory = new System.Windows.Forms.Label();
            this.labelFlashHeader = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.labelMainLimit = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.labelMaxPlayers = new System.Windows.Forms.Label();
            this.labelVRamLimit = new System.Windows.Forms.Label();
            this.labelPlayersHeader = new System.Windows.Forms.Label();
            this.labelHostLimit = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.OnlineOptionsTextBox = new System.Windows.Forms.TextBox();
            this.SceneTypeComboBox = new System.Windows.Forms.ComboBox();
            this.AbortButton = new System.Windows.Forms.Button();
            this.OKButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.errorProviderSceneDetails = new System.Windows.Forms.ErrorProvider(this.components);
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSceneDetails)).BeginInit();
            this.SuspendLayout();
            // 
            // labelFlash
            // 
            this.labelFlash.AutoSize = true;
            this.labelFlash.Location = new System.Drawing.Point(196, 142);
            this.labelFlash.Name = "labelFlash";
            this.labelFlash.Size = new System.Drawing.Size(29, 13);
            this.labelFlash.TabIndex = 48;
            this.labelFlash.Text = "flash";
            this.labelFlash.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelBrowser
            // 
            this.labelBrowser.AutoSize = true;
            this.labelBrowser.Location = new System.Drawing.Point(196, 126);
            this.labelBrowser.Name = "labelBrowser";
            this.labelBrowser.Size = new System.Drawing.Size(44, 13);
            this.labelBrowser.TabIndex = 47;
            this.labelBrowser.Text = "browser";
            this.labelBrowser.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelVideo
            // 
            this.labelVideo.AutoSize = true;
            this.labelVideo.Location = new System.Drawing.Point(196, 108);
            this.labelVideo.Name = "labelVideo";
            this.labelVideo.Size = new System.Drawing.Size(33, 13);
            this.labelVideo.TabIndex = 46;
            this.labelVideo.Text = "video";
            this.labelVideo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelFurniture
            // 
            this.labelFurniture.AutoSize = true;
            this.labelFurniture.Location = new System.Drawing.Point(196, 92);
            this.labelFurniture.Name = "labelFurniture";
            this.labelFurniture.Size = new System.Drawing.Size(45, 13);
            this.labelFurniture.TabIndex = 45;
            this.labelFurniture.Text = "furniture";
            this.labelFurniture.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelInventory
            // 
            this.labelInventory.AutoSize = true;
            this.labelInventory.Location = new System.Drawing.Point(196, 76);
            this.labelInventory.Name = "labelInventory";
            this.labelInventory.Size = new System.Drawing.Size(50, 13);
            this.labelInventory.TabIndex = 44;
            this.labelInventory.Text = "inventory";
            this.labelInventory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelFlashHeader
            // 
            this.labelFlashHeader.Location = new System.Drawing.Point(0, 143);
            this.labelFlashHeader.Name = "labelFlashHeader";
            this.labelFlashHeader.Size = new System.Drawing.Size(175, 16);
            this.labelFlashHeader.TabIndex = 43;
            this.labelFlashHeader.Text = "Adobe® Flash® Player Support:";
            this.labelFlashHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(0, 126);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(161, 13);
            this.label7.TabIndex = 42;
            this.label7.Text = "Web Browser Support:";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(0, 109);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(161, 16);
            this.label8.TabIndex = 41;
            this.label8.Text = "Video/MP3 Audio Playback:";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(0, 92);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(161, 17);
            this.label9.TabIndex = 40;
            this.label9.Text = "Furniture Support:";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(0, 159);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(161, 16);
            this.label4.TabIndex = 31;
            this.label4.Text = "Main Memory:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelMainLimit
            // 
            this.labelMainLimit.AutoSize = true;
            this.labelMainLimit.Location = new System.Drawing.Point(196, 159);
            this.labelMainLimit.Name = "labelMainLimit";
            this.labelMainLimit.Size = new System.Drawing.Size(52, 13);
            this.labelMainLimit.TabIndex = 34;
            this.labelMainLimit.Text = "main_limit";
            this.labelMainLimit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(0, 76);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(161, 16);
            this.label10.TabIndex = 39;
            this.label10.Text = "Inventory Item Support:";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(0, 175);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(161, 13);
            this.label5.TabIndex = 32;
            this.label5.Text = "Host Memory:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelMaxPlayers
            // 
            this.labelMaxPlayers.AutoSize = true;
            this.labelMaxPlayers.Location = new System.Drawing.Point(196, 60);
            this.labelMaxPlayers.Name = "labelMaxPlayers";
            this.labelMaxPlayers.Size = new System.Drawing.Size(65, 13);
            this.labelMaxPlayers.TabIndex = 38;
            this.labelMaxPlayers.Text = "max_players";
            this.labelMaxPlayers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelVRamLimit
            // 
            this.labelVRamLimit.AutoSize = true;
            this.labelVRamLimit.Location = new System.Drawing.Point(196, 192);
            this.labelVRamLimit.Name = "labelVRamLimit";
            this.labelVRamLimit.Size = new System.Drawing.Size(53, 13);
            this.labelVRamLimit.TabIndex = 36;
            this.labelVRamLimit.Text = "vram_limit";
            this.labelVRamLimit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelPlayersHeader
            // 
            this.labelPlayersHeader.Location = new System.Drawing.Point(0, 60);
            this.labelPlayersHeader.Name = "labelPlayersHeader";
            this.labelPlayersHeader.Size = new System.Drawing.Size(161, 13);
            this.labelPlayersHeader.TabIndex = 37;
            this.labelPlayersHeader.Text = "Maximum Players:";
            this.labelPlayersHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelHostLimit
            // 
            this.labelHostLimit.AutoSize = true;
            this.labelHostLimit.Location = new System.Drawing.Point(196, 175);
            this.labelHostLimit.Name = "labelHostLimit";
            this.labelHostLimit.Size = new System.Drawing.Size(50, 13);
            this.labelHostLimit.TabIndex = 35;
            this.labelHostLimit.Text = "host_limit";
            this.labelHostLimit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(0, 192);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(161, 13);
            this.label6.TabIndex = 33;
            this.label6.Text = "VRAM:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // OnlineOptionsTextBox
            // 
            this.OnlineOptionsTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.OnlineOptionsTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.OnlineOptionsTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.OnlineOptionsTextBox.Location = new System.Drawing.Point(0, 0);
            this.OnlineOptionsTextBox.Multiline = true;
            this.OnlineOptionsTextBox.Name = "OnlineOptionsTextBox";
            this.OnlineOptionsTextBox.Size = new System.Drawing.Size(277, 57);
            this.OnlineOptionsTextBox.TabIndex = 30;
            this.OnlineOptionsTextBox.Text = "Unlocalised";
            // 
            // SceneTypeComboBox
            // 
            this.SceneTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SceneTypeComboBox.FormattingEnabled = true;
            this.SceneTypeComboBox.Location = new System.Drawing.Point(96, 13);
            this.SceneTypeComboBox.Name = "SceneTypeComboBox";
            this.SceneTypeComboBox.Size = new System.Drawing.Size(197, 21);
            this.SceneTypeComboBox.TabIndex = 29;
            this.SceneTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.SceneTypeComboBox_SelectedIndexChanged);
            // 
            // AbortButton
            // 
            this.AbortButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.AbortButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.AbortButton.Location = new System.Drawing.Point(140, 289);
            this.AbortButton.Name = "AbortButton";
            this.AbortButton.Size = new System.Drawing.Size(75, 23);
            this.AbortButton.TabIndex = 50;
            this.AbortButton.Text = "Cancel";
            this.AbortButton.UseVisualStyleBackColor = true;
            // 
            // OKButton
            // 
            this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.Location = new System.Drawing.Point(221, 289);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 49;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(13, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 17);
            this.label1.TabIndex = 51;
            this.label1.Text = "Scene Type:";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.OnlineOptionsTextBox);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.labelHostLimit);
            this.panel1.Controls.Add(this.labelFlash);
            this.panel1.Controls.Add(this.labelPlayersHeader);
            this.panel1.Controls.Add(this.labelBrowser);
            this.panel1.Controls.Add(this.labelVRamLimit);
            this.panel1.Controls.Add(this.labelVideo);
            this.panel1.Controls.Add(this.labelMaxPlayers);
            this.panel1.Controls.Add(this.labelFurniture);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.labelInventory);
            this.panel1.Controls.Add(this.label10);
            this.panel1.Controls.Add(this.labelFlashHeader);
            this.panel1.Controls.Add(this.labelMainLimit);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.label9);
            this.panel1.Location = new System.Drawing.Point(16, 50);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(280, 216);
            this.panel1.TabIndex = 52;
            // 
            // errorProviderSceneDetails
            // 
            this.errorProviderSceneDetails.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProviderSceneDetails.ContainerControl = this;
            this.errorProviderSceneDetails.Icon = ((System.Drawing.Icon)(resources.GetObject("errorProviderSceneDetails.Icon")));
            // 
            // SceneTypeDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(308, 324);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.AbortButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.SceneTypeComboBox);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SceneTypeDialog";
            this.Text = "Select Scene Type";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSceneDetails)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label labelFlash;
        private System.Windows.Forms.Label labelBrowser;
        private System.Windows.Forms.Label labelVideo;
        private System.Windows.Forms.Label labelFurniture;
        private System.Windows.Forms.Label labelInventory;
        private System.Windows.Forms.Label labelFlashHeader;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label labelMainLimit;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label labelMaxPlayers;
        private System.Windows.Forms.Label labelVRamLimit;
        private System.Windows.Forms.Label labelPlayersHeader;
        private System.Windows.Forms.Label labelHostLimit;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox OnlineOptionsTextBox;
        private System.Windows.Forms.ComboBox SceneTypeComboBox;
        private System.Windows.Forms.Button AbortButton;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ErrorProvider errorProviderSceneDetails;
    }
}
