/*
 * Wizard page that only lays out its designer-built warning labels.
 */
using Home.Editors.Wizard;

namespace SceneEditor.ConversionWizard
{
    public partial class VersionWarnBody : WizardBody
    {
        public VersionWarnBody()
        {
            InitializeComponent();
        }
    }
}
