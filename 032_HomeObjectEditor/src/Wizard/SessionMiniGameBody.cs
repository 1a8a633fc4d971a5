namespace Home.ObjectEditor.Wizard
{
    /// <summary>
    /// The body for the Session MiniGame type
    /// </summary>
    public partial class SessionMiniGameBody : Home.Editors.Wizard.WizardBody
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SessionMiniGameBody()
        {
            InitializeComponent();
            // Adding session support is the default choice.
            radioButtonAdd.Checked = true;
        }

        /// <summary>
        /// Return if the Mini Game supports network session
        /// </summary>
        public bool SupportNetworkSession
        {
            get
            {
                // Any state other than Add being checked, including neither button checked, counts
                // as no session support.
                if (radioButtonAdd.Checked)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
