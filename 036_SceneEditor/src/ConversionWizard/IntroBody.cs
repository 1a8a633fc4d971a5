/*
 * Wizard page whose label shows the path set through the write-only SceneToConvert.
 */
using Home.Editors.Wizard;

namespace SceneEditor.ConversionWizard
{
    public partial class IntroBody : WizardBody
    {
        public IntroBody()
        {
            InitializeComponent();
        }

        public string SceneToConvert
        {
            set { labelSceneProject.Text = value; }
        }
    }
}
