/*
 * Asks whether a game spawner should be an arcade or a mini game spawner, with arcade checked by
 * default. The caller reads ArcadeGameSpawner after ShowDialog returns.
 */
namespace Home.ObjectEditor
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class AddComponentOptionsForm : Form
    {
        private IContainer components;
        private Label label1;
        private RadioButton radioButtonArcade;
        private RadioButton radioButtonMini;
        private Button buttonOK;

        /// <summary>
        /// Both radio buttons sit directly on the form and so form one group, which means false
        /// here means the mini game option was chosen.
        /// </summary>
        public bool ArcadeGameSpawner
        {
            get
            {
                return this.radioButtonArcade.Checked;
            }
        }

        public AddComponentOptionsForm()
        {
            this.InitializeComponent();

            this.buttonOK.Text = ApplicationLocalisation.Instance.GetPhrase("OK");
            this.label1.Text = ApplicationLocalisation.Instance.GetPhrase("AddArcadeOrMiniGame");
        }

        /// <summary>
        /// The button has no DialogResult of its own, so OK is set here before closing.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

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
            this.label1 = new Label();
            this.radioButtonArcade = new RadioButton();
            this.radioButtonMini = new RadioButton();
            this.buttonOK = new Button();
            this.SuspendLayout();

            // label1
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(343, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Do you want to add an arcade game spawner or a mini game spawner?";

            // radioButtonArcade
            this.radioButtonArcade.AutoSize = true;
            this.radioButtonArcade.Checked = true;
            this.radioButtonArcade.Location = new System.Drawing.Point(15, 34);
            this.radioButtonArcade.Name = "radioButtonArcade";
            this.radioButtonArcade.Size = new System.Drawing.Size(90, 17);
            this.radioButtonArcade.TabIndex = 1;
            this.radioButtonArcade.TabStop = true;
            this.radioButtonArcade.Text = "Arcade Game";
            this.radioButtonArcade.UseVisualStyleBackColor = true;

            // radioButtonMini
            this.radioButtonMini.AutoSize = true;
            this.radioButtonMini.Location = new System.Drawing.Point(15, 55);
            this.radioButtonMini.Name = "radioButtonMini";
            this.radioButtonMini.Size = new System.Drawing.Size(75, 17);
            this.radioButtonMini.TabIndex = 2;
            this.radioButtonMini.Text = "Mini Game";
            this.radioButtonMini.UseVisualStyleBackColor = true;

            // buttonOK
            this.buttonOK.Location = new System.Drawing.Point(280, 82);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);

            // AddComponentOptionsForm
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(380, 113);
            this.ControlBox = false;
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.radioButtonMini);
            this.Controls.Add(this.radioButtonArcade);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "AddComponentOptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Component Options";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
