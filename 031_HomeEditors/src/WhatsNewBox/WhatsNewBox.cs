/*
 * Shows a read-only rich-text What's New dialog whose content is loaded by Bind. It has a
 * show-on-startup checkbox, read through ShowOnStartup. English and Japanese buttons raise the
 * matching public handlers.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Home.Editors.Properties;

namespace Home.Editors.WhatsNewBox
{
    public partial class WhatsNewBox : Form
    {
        /// <summary>
        /// These are public delegate fields, not events. Each button click invokes the assigned
        /// handler, if any, with this form as sender.
        /// </summary>
        public EventHandler EnglishSelected;
        public EventHandler JapaneseSelected;

        private IContainer components;

        public WhatsNewBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The designer starts the checkbox checked, so this is true unless the user unchecks it.
        /// </summary>
        public bool ShowOnStartup
        {
            get
            {
                return m_showAgainCheckbox.CheckState == CheckState.Checked;
            }
        }

        /// <summary>
        /// The stream must hold RTF, and earlier content is cleared first.
        /// </summary>
        public void Bind(Stream stream)
        {
            m_contentBox.Clear();
            m_contentBox.LoadFile(stream, RichTextBoxStreamType.RichText);
        }

        void englishButton_Click(object sender, EventArgs e)
        {
            if (EnglishSelected != null)
            {
                EnglishSelected(this, EventArgs.Empty);
            }
        }

        void japaneseButton_Click(object sender, EventArgs e)
        {
            if (JapaneseSelected != null)
            {
                JapaneseSelected(this, EventArgs.Empty);
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WhatsNewBox));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_showAgainCheckbox = new System.Windows.Forms.CheckBox();
            this.m_dismissButton = new System.Windows.Forms.Button();
            this.buttonEnglish = new System.Windows.Forms.Button();
            this.buttonJapanese = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_contentBox = new LanvalioRichTextBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Location = new System.Drawing.Point(10, 617);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(672, 5);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // m_showAgainCheckbox
            // 
            this.m_showAgainCheckbox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_showAgainCheckbox.AutoSize = true;
            this.m_showAgainCheckbox.Checked = true;
            this.m_showAgainCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_showAgainCheckbox.Location = new System.Drawing.Point(0, 14);
            this.m_showAgainCheckbox.Name = "m_showAgainCheckbox";
            this.m_showAgainCheckbox.Size = new System.Drawing.Size(103, 17);
            this.m_showAgainCheckbox.TabIndex = 1;
            this.m_showAgainCheckbox.Text = "Show on startup";
            this.m_showAgainCheckbox.UseVisualStyleBackColor = true;
            // 
            // m_dismissButton
            // 
            this.m_dismissButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_dismissButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_dismissButton.Location = new System.Drawing.Point(604, 10);
            this.m_dismissButton.Name = "m_dismissButton";
            this.m_dismissButton.Size = new System.Drawing.Size(70, 30);
            this.m_dismissButton.TabIndex = 2;
            this.m_dismissButton.Text = "OK";
            this.m_dismissButton.UseVisualStyleBackColor = true;
            // 
            // buttonEnglish
            // 
            this.buttonEnglish.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonEnglish.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.buttonEnglish.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonEnglish.FlatAppearance.BorderSize = 0;
            this.buttonEnglish.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.buttonEnglish.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.buttonEnglish.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonEnglish.Image = global::Home.Editors.Properties.Resources.English;
            this.buttonEnglish.Location = new System.Drawing.Point(260, 9);
            this.buttonEnglish.Name = "buttonEnglish";
            this.buttonEnglish.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.buttonEnglish.Size = new System.Drawing.Size(72, 25);
            this.buttonEnglish.TabIndex = 0;
            this.buttonEnglish.TabStop = false;
            this.buttonEnglish.UseVisualStyleBackColor = true;
            this.buttonEnglish.Click += new System.EventHandler(this.englishButton_Click);
            // 
            // buttonJapanese
            // 
            this.buttonJapanese.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonJapanese.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonJapanese.FlatAppearance.BorderSize = 0;
            this.buttonJapanese.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.buttonJapanese.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.buttonJapanese.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonJapanese.Image = global::Home.Editors.Properties.Resources.Japanese;
            this.buttonJapanese.Location = new System.Drawing.Point(338, 9);
            this.buttonJapanese.Name = "buttonJapanese";
            this.buttonJapanese.Size = new System.Drawing.Size(72, 25);
            this.buttonJapanese.TabIndex = 0;
            this.buttonJapanese.TabStop = false;
            this.buttonJapanese.UseVisualStyleBackColor = true;
            this.buttonJapanese.Click += new System.EventHandler(this.japaneseButton_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonJapanese);
            this.panel1.Controls.Add(this.buttonEnglish);
            this.panel1.Controls.Add(this.m_dismissButton);
            this.panel1.Controls.Add(this.m_showAgainCheckbox);
            this.panel1.Location = new System.Drawing.Point(10, 626);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.panel1.Size = new System.Drawing.Size(674, 40);
            this.panel1.TabIndex = 3;
            // 
            // m_contentBox
            // 
            this.m_contentBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_contentBox.BackColor = System.Drawing.SystemColors.Control;
            this.m_contentBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_contentBox.ForeColor = System.Drawing.SystemColors.Control;
            this.m_contentBox.Location = new System.Drawing.Point(10, 10);
            this.m_contentBox.Name = "m_contentBox";
            this.m_contentBox.ReadOnly = true;
            this.m_contentBox.Size = new System.Drawing.Size(674, 603);
            this.m_contentBox.TabIndex = 0;
            this.m_contentBox.Text = "";
            // 
            // WhatsNewBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(694, 674);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_contentBox);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "WhatsNewBox";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "What\'s New";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
