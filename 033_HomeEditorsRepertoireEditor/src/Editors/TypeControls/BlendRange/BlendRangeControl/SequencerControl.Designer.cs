namespace Home.Editors.RepertoireEditor.Editors.TypeControls.BlendRange.BlendRangeControl
{
    partial class SequencerControl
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
            this.SuspendLayout();
            // 
            // SequencerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SequencerControl";
            this.Size = new System.Drawing.Size(820, 410);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SequencerPaint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SequencerControl_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SequencerControl_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.SequencerControl_MouseUp);
            this.SizeChanged += new System.EventHandler(this.SequencerResized);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
