/*
 * Lets the user choose between a basic and an advanced companion and keeps the choice in
 * m_selectedType, which stays None until a radio button is first checked. Each CheckedChanged
 * handler acts only for the button that became checked. It shows that option's description labels,
 * hides the rest and raises OptionSelected so an owning step can update its validity. SelectedType
 * gives read-only access to the choice.
 */
using System;
using System.Windows.Forms;

namespace Home.ObjectEditor.Wizard
{
    /// <summary>
    /// Companion Type selection body for the template wizard framework
    /// </summary>
    public class CompanionTypeBody : Home.Editors.Wizard.WizardBody
    {
        /// <summary>
        /// None comes first, so it is the default value of m_selectedType and marks a body where
        /// nothing has been picked yet.
        /// </summary>
        public enum CompanionType
        {
            None,
            Basic,
            Advanced,
        }

        public CompanionTypeBody()
        {
            InitializeComponent();

            // No option is checked when the control is built, so all descriptions start hidden;
            // this must follow InitializeComponent, which creates the labels.
            labelDescBasic.Hide();
            labelDescAdv.Hide();
            labelDescAdvOpt.Hide();
        }

        private void radioButtonBasic_CheckedChanged(object sender, EventArgs e)
        {
            // Checking one radio button unchecks the other in the same container, and both raise
            // CheckedChanged; this test lets only the newly checked button act, so OptionSelected
            // fires once per change.
            if (radioButtonBasic.Checked)
            {
                m_selectedType = CompanionType.Basic;
                labelDescBasic.Show();
                // labelDescBasic and labelDescAdv sit at the same location, so the other
                // description must be hidden to keep them from overlapping.
                labelDescAdv.Hide();
                labelDescAdvOpt.Hide();

                // OptionSelected is a public delegate field and is null while nothing is
                // subscribed.
                if (OptionSelected != null)
                {
                    OptionSelected(this, EventArgs.Empty);
                }
            }
        }

        private void radioButtonAdvanced_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonAdvanced.Checked)
            {
                m_selectedType = CompanionType.Advanced;
                labelDescAdv.Show();
                // The optional-features label sits below the advanced description and is shown
                // only for Advanced.
                labelDescAdvOpt.Show();
                labelDescBasic.Hide();

                if (OptionSelected != null)
                {
                    OptionSelected(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the CompanionType selected
        /// </summary>
        public CompanionType SelectedType
        {
            get { return m_selectedType; }
        }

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
            this.radioButtonBasic = new System.Windows.Forms.RadioButton();
            this.radioButtonAdvanced = new System.Windows.Forms.RadioButton();
            this.labelDescBasic = new System.Windows.Forms.Label();
            this.labelDescAdv = new System.Windows.Forms.Label();
            this.labelDescAdvOpt = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(18, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(338, 27);
            this.label1.TabIndex = 0;
            this.label1.Text = "Select the type of Companion Follower to create:";
            // 
            // radioButtonBasic
            // 
            this.radioButtonBasic.AutoSize = true;
            this.radioButtonBasic.Location = new System.Drawing.Point(41, 49);
            this.radioButtonBasic.Name = "radioButtonBasic";
            this.radioButtonBasic.Size = new System.Drawing.Size(51, 17);
            this.radioButtonBasic.TabIndex = 1;
            this.radioButtonBasic.Text = "Basic";
            this.radioButtonBasic.UseVisualStyleBackColor = true;
            this.radioButtonBasic.CheckedChanged += new System.EventHandler(this.radioButtonBasic_CheckedChanged);
            // 
            // radioButtonAdvanced
            // 
            this.radioButtonAdvanced.AutoSize = true;
            this.radioButtonAdvanced.Location = new System.Drawing.Point(41, 72);
            this.radioButtonAdvanced.Name = "radioButtonAdvanced";
            this.radioButtonAdvanced.Size = new System.Drawing.Size(74, 17);
            this.radioButtonAdvanced.TabIndex = 2;
            this.radioButtonAdvanced.Text = "Advanced";
            this.radioButtonAdvanced.UseVisualStyleBackColor = true;
            this.radioButtonAdvanced.CheckedChanged += new System.EventHandler(this.radioButtonAdvanced_CheckedChanged);
            // 
            // labelDescBasic
            // 
            this.labelDescBasic.Location = new System.Drawing.Point(163, 51);
            this.labelDescBasic.Name = "labelDescBasic";
            this.labelDescBasic.Size = new System.Drawing.Size(161, 58);
            this.labelDescBasic.TabIndex = 3;
            this.labelDescBasic.Text = "Core Features:\r\n\r\n- Follows player (ground)\r\n- Supports idle animations\r\n";
            // 
            // labelDescAdv
            // 
            this.labelDescAdv.Location = new System.Drawing.Point(163, 51);
            this.labelDescAdv.Name = "labelDescAdv";
            this.labelDescAdv.Size = new System.Drawing.Size(213, 72);
            this.labelDescAdv.TabIndex = 4;
            this.labelDescAdv.Text = "Core Features:\r\n\r\n- Follows player (ground, flying or both)\r\n- Supports idle anim" +
    "ations\r\n";
            // 
            // labelDescAdvOpt
            // 
            this.labelDescAdvOpt.Location = new System.Drawing.Point(163, 123);
            this.labelDescAdvOpt.Name = "labelDescAdvOpt";
            this.labelDescAdvOpt.Size = new System.Drawing.Size(150, 80);
            this.labelDescAdvOpt.TabIndex = 5;
            this.labelDescAdvOpt.Text = "Optional Features:\r\n\r\n- Supports sound\r\n- Supports particle effects\r\n";
            // 
            // CompanionTypeBody
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelDescAdvOpt);
            this.Controls.Add(this.labelDescAdv);
            this.Controls.Add(this.labelDescBasic);
            this.Controls.Add(this.radioButtonAdvanced);
            this.Controls.Add(this.radioButtonBasic);
            this.Controls.Add(this.label1);
            this.Name = "CompanionTypeBody";
            this.Size = new System.Drawing.Size(428, 228);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion // Component Designer generated code

        #region Events

        /// <summary>
        /// Event fired from this body when one of the companion options is selected
        /// </summary>
        public EventHandler OptionSelected;

        #endregion // Events

        #region Member variables

        private CompanionType m_selectedType;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton radioButtonBasic;
        private System.Windows.Forms.RadioButton radioButtonAdvanced;
        private System.Windows.Forms.Label labelDescBasic;
        private System.Windows.Forms.Label labelDescAdv;
        private System.Windows.Forms.Label labelDescAdvOpt;

        #endregion // Member variables
    }
}
