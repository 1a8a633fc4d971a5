namespace Home.Editors.WhatsNewBox
{
    partial class WhatsNewBox
    {
        private LanvalioRichTextBox m_contentBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox m_showAgainCheckbox;
        private System.Windows.Forms.Button m_dismissButton;
        private System.Windows.Forms.Button buttonEnglish;
        private System.Windows.Forms.Button buttonJapanese;
        private System.Windows.Forms.Panel panel1;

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
    }
}
