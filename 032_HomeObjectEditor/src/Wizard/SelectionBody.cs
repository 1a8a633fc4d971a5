using System.Collections.Generic;
using System.Windows.Forms;
using Home.Editors.Wizard;

namespace Home.ObjectEditor.Wizard
{
    /// <summary>
    /// The body for a new template wizard is utilised from multiple steps/routes,
    /// and is therefore abstracted as a separate user interface. The content of
    /// the body is customised through a constructor parameter
    /// </summary>
    public partial class SelectionBody : WizardBody
    {
        /// <summary>
        /// Constructs a new template selection wizard body
        /// </summary>
        /// <param name="options">The options which can be selected by the user</param>
        public SelectionBody(SelectionOption[] options)
        {
            InitializeComponent();
            // One radio button per option, in the order given. An empty array gives an empty panel
            // with nothing to select.
            m_options = new List<RadioButton>(options.Length);

            // Buttons stack with m_optionOffset (5) between them. For button height h they sit at
            // y = 5, 10 + h, 15 + 2h, and so on.
            int yOffset = m_optionOffset;
            foreach (SelectionOption option in options)
            {
                // create the radio button
                RadioButton theButton = new RadioButton();
                // Nothing starts checked, so GetSelectedItem returns null until the user picks an
                // option.
                theButton.Checked = false;
                theButton.Name = option.Name;
                theButton.Text = option.DisplayName;
                theButton.AutoSize = true;
                int buttonY = yOffset;
                theButton.Location = new System.Drawing.Point(20, buttonY);
                yOffset = theButton.Bottom + m_optionOffset;
                // add it to the panel
                optionsPanel.Controls.Add(theButton);
                // wire up handler for checked change event
                theButton.CheckedChanged += new System.EventHandler(radioButton_CheckedChanged);
                // store it in our internal list
                m_options.Add(theButton);
            } // end foreach
        }

        /// <summary>
        /// Gets the name of the selected option
        /// </summary>
        /// <returns>The name of the selected option, null if no option selected</returns>
        public string GetSelectedItem()
        {
            // All buttons share one panel, so at most one is checked and the first match is the
            // only one.
            foreach (RadioButton theButton in m_options)
            {
                if (theButton.Checked)
                {
                    return theButton.Name;
                }
            }
            return null;
        }

        /// <summary>
        /// Called when checked status of a button is changed
        /// </summary>
        /// <param name="sender">The radio button that was changed</param>
        /// <param name="e">Event arguments</param>
        private void radioButton_CheckedChanged( object sender, System.EventArgs e )
        {
            // The field is null when nobody has subscribed.
            if ( OptionSelected != null )
            {
                // notify that a user chose an option
                OptionSelected( this, System.EventArgs.Empty );
            }
        }

        /// <summary>
        /// Event for when an option is selected
        /// </summary>
        public System.EventHandler OptionSelected;
        /// <summary>The displayed options</summary>
        private List<RadioButton> m_options;
    }
}
