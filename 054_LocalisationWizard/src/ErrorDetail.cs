/*
 * Shows one LocalisationDocumentError as a small control: the uuid in bold on a top line, blank
 * when the uuid is null, and the message in dark red below.
 */
using System.Drawing;
using System.Windows.Forms;

namespace LocalisationWizard
{
    /// <summary>
    /// One entry of the Fail list: the uuid of the object and what went wrong with it.
    /// </summary>
    public class ErrorDetail : UserControl
    {
        private Label UuidLabel;
        private Label MessageLabel;

        public ErrorDetail(LocalisationDocumentError error)
        {
            InitializeComponent();

            UuidLabel.Text = error.Uuid != null ? error.Uuid.ToString() : "";
            MessageLabel.Text = error.Message;
        }

        private void InitializeComponent()
        {
            this.UuidLabel = new System.Windows.Forms.Label();
            this.MessageLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // UuidLabel
            // 
            this.UuidLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.UuidLabel.Font = new System.Drawing.Font("Verdana", 8F, System.Drawing.FontStyle.Bold);
            this.UuidLabel.Name = "UuidLabel";
            this.UuidLabel.Size = new System.Drawing.Size(270, 16);
            // 
            // MessageLabel
            // 
            this.MessageLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MessageLabel.ForeColor = System.Drawing.Color.DarkRed;
            this.MessageLabel.Name = "MessageLabel";
            // 
            // ErrorDetail
            // 
            this.Controls.Add(this.MessageLabel);
            this.Controls.Add(this.UuidLabel);
            this.Name = "ErrorDetail";
            this.Size = new System.Drawing.Size(270, 36);
            this.ResumeLayout(false);
        }
    }
}
