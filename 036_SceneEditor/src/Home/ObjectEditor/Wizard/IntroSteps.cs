/*
 * Two conversion wizard steps. IntroStep shows the project path that will be created and moves on
 * with "Next" without converting. VersionWarnStep relabels the next button "Convert". On Exit it
 * fetches the scene file commands plugin and converts the framework's scene without a backup, then
 * stores the created project path on the framework.
 */
using System;
using System.IO;

using Home.Core;
using Home.Editors.Wizard;

namespace Home.ObjectEditor.Wizard
{
    public class IntroStep : WizardStep
    {
        private global::SceneEditor.ConversionWizard.IntroBody m_body;

        public IntroStep()
        {
            m_body = new global::SceneEditor.ConversionWizard.IntroBody();
        }

        public override void Enter(WizardStep previousStep, WizardFramework framework)
        {
            base.Enter(previousStep, framework);

            ConversionWizardFramework baseFramework = framework as ConversionWizardFramework;

            // Keeps the scene's path and swaps only its extension for SceneProjectExtension.
            // Example: a scene file named "level" plus its extension becomes "level" plus the
            // project extension.
            string sceneProject = Path.ChangeExtension(baseFramework.SceneToConvert, global::Home.Scene.SceneConverter.SceneProjectExtension);

            m_body.SceneToConvert = sceneProject;
            
            framework.NextButtonText = "Next";
            Valid = true;
        }

        public override void Exit()
        {
        }

        public override WizardBody Body
        {
            get { return m_body; }
        }
    }
    public class VersionWarnStep : WizardStep
    {
        private global::SceneEditor.ConversionWizard.VersionWarnBody m_body;

        public VersionWarnStep()
        {
            m_body = new global::SceneEditor.ConversionWizard.VersionWarnBody();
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

            // The backup flag is always false here, unlike BackUpStep, which takes it from its
            // body.
            baseFramework.CreatedSceneProject = file_commands.ConvertSceneToProject(baseFramework.SceneToConvert, false);
        }

        public override WizardBody Body
        {
            get { return m_body; }
        }
    }
}
