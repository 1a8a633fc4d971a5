/*
 * Lets the user choose a basic or advanced locomotion item and stores the choice in
 * m_selectedType, which stays None until a radio button is first checked. Each CheckedChanged
 * handler acts only for the button that became checked. It shows that option's description, hides
 * the other and raises OptionSelected so the owning step can recompute validity.
 */
using System;
using System.Windows.Forms;

namespace Home.ObjectEditor.Wizard
{
    /// <summary>
    /// Locomotion Type selection body for the template wizard framework
    /// </summary>
    public class LocomotionTypeBody : Home.Editors.Wizard.WizardBody
    {
        /// <summary>
        /// None is the first member and so the default of m_selectedType, meaning no choice has
        /// been made yet.
        /// </summary>
        public enum LocomotionType
        {
            None,
            Basic,
            Advanced,
        }

        public LocomotionTypeBody()
        {
            InitializeComponent();

            // Both descriptions start hidden because no button is checked; InitializeComponent
            // must run first to create the labels.
            labelDescBasic.Hide();
            labelDescAdv.Hide();
        }

        private void radioButtonBasic_CheckedChanged(object sender, EventArgs e)
        {
            // The button losing its check also raises CheckedChanged; this test keeps that call
            // from changing the selection or firing the event again.
            if (radioButtonBasic.Checked)
            {
                m_selectedType = LocomotionType.Basic;
                labelDescBasic.Show();
                // The two descriptions share a location, so only one may be visible at a time.
                labelDescAdv.Hide();

                // OptionSelected is a plain public delegate field and is null when nothing is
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
                m_selectedType = LocomotionType.Advanced;
                labelDescAdv.Show();
                labelDescBasic.Hide();

                if (OptionSelected != null)
                {
                    OptionSelected(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the locomotion type selected
        /// </summary>
        public LocomotionType SelectedType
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
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(18, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(338, 27);
            this.label1.TabIndex = 0;
            this.label1.Text = "Select the type of Locomotion Item to create:";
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
            this.labelDescBasic.Size = new System.Drawing.Size(172, 89);
            this.labelDescBasic.TabIndex = 3;
            this.labelDescBasic.Text = "Features:\r\n\r\n- Custom avatar animations\r\n\r\n- Adjustable movement speed";
            // 
            // labelDescAdv
            // 
            this.labelDescAdv.Location = new System.Drawing.Point(163, 51);
            this.labelDescAdv.Name = "labelDescAdv";
            this.labelDescAdv.Size = new System.Drawing.Size(179, 135);
            this.labelDescAdv.TabIndex = 4;
            this.labelDescAdv.Text = "Features:\r\n\r\n- Custom avatar animations\r\n\r\n- Adjustable movement speed\r\n\r\n-" +
    " Custom model attached to avatar\r\n\r\n- Particle and sound effects\r\n";
            // 
            // LocomotionTypeBody
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelDescAdv);
            this.Controls.Add(this.labelDescBasic);
            this.Controls.Add(this.radioButtonAdvanced);
            this.Controls.Add(this.radioButtonBasic);
            this.Controls.Add(this.label1);
            this.Name = "LocomotionTypeBody";
            this.Size = new System.Drawing.Size(428, 228);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion // Component Designer generated code

        #region Events

        /// <summary>
        /// Event fired from this body when one of the locomotion options is selected
        /// </summary>
        public EventHandler OptionSelected;

        #endregion // Events

        #region Member variables

        /// <summary>
        /// Once set, the selection never returns to None, since neither handler sets it back.
        /// </summary>
        private LocomotionType m_selectedType;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton radioButtonBasic;
        private System.Windows.Forms.RadioButton radioButtonAdvanced;
        private System.Windows.Forms.Label labelDescBasic;
        private System.Windows.Forms.Label labelDescAdv;

        #endregion // Member variables
    }
}
