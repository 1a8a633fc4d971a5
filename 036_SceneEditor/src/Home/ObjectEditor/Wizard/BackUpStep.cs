/*
 * Wizard step that finishes the default route. Entering it relabels the next button "Convert" and
 * marks the step valid. Leaving it fetches the scene file commands plugin and converts the
 * framework's scene using the body's BackUp choice. The resulting project path is stored on the
 * framework for the caller.
 */
using System;
using Home.Editors.Wizard;

namespace Home.ObjectEditor.Wizard
{
    public class BackUpStep : WizardStep
    {
        private global::SceneEditor.ConversionWizard.BackUpBody m_body;

        public BackUpStep()
        {
            m_body = new global::SceneEditor.ConversionWizard.BackUpBody();
        }

        public override void Enter(WizardStep previousStep, WizardFramework framework)
        {
            base.Enter(previousStep, framework);

            framework.NextButtonText = "Convert";
            Valid = true;
        }

        public override void Exit()
        {
            ConversionWizardFramework baseFramework = m_framework as ConversionWizardFramework;
            global::SceneEditor.SceneFileCommands file_commands = global::SceneEditor.LevelEditorApplication.Plugins.GetPlugin<global::SceneEditor.SceneFileCommands>();

            // Exit reads the inherited m_framework and casts it to ConversionWizardFramework to
            // get the scene path and store the result.
            baseFramework.CreatedSceneProject = file_commands.ConvertSceneToProject(baseFramework.SceneToConvert, m_body.BackUp);
        }

        public override WizardBody Body
        {
            get { return m_body; }
        }
    }
}
