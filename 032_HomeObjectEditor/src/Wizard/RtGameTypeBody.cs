using System.Windows.Forms;

namespace Home.ObjectEditor.Wizard
{
    /// <summary>
    /// The body for the Real Time Game type
    /// </summary>
    public partial class RTGameTypeBody : Home.Editors.Wizard.WizardBody
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RTGameTypeBody()
        {
            InitializeComponent();
            // Active is preselected so the step opens with a valid choice. Both buttons share one
            // parent, so checking one clears the other.
            radioButtonActive.Checked = true;
        }
        /// <summary>
        /// Get the selected type of Real Time Game
        /// </summary>
        public RealTimeGameType SelectedRealTimeGameType
        {
            get
            {
                if (radioButtonActive.Checked)
                {
                    return RealTimeGameType.kActive;
                }
                else if (radioButtonEmbedded.Checked)
                {
                    return RealTimeGameType.kEmbedded;
                }
                // Reached only when neither button is checked. The customisation then leaves the
                // object def unchanged.
                return RealTimeGameType.kUndefined;
            }
        }
    }
}
