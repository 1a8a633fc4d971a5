using System;

using Home.Editors.Wizard;

namespace Home.ObjectEditor.Wizard
{
    /// <summary>
    /// Object details step used when creating a new object from a template in the template wizard framework
    /// User can specify the objects name and description
    /// </summary>
    public class ObjectDetailsStep : WizardStep
    {
        public ObjectDetailsStep()
            : base("ObjectDetails")
        {
            m_body = new ObjectDetailsBody();
            // Keeps Valid in step with the name while this page is shown.
            m_body.ObjectNameChanged += new EventHandler(OnTargetNameChanged);
        }

        /// <summary>
        /// Called when entered from an other step in the wizard
        /// </summary>
        /// <param name="previousStep">previous step</param>
        public override void Enter(WizardStep previousStep, WizardFramework framework)
        {
            base.Enter(previousStep, framework);

            TemplateWizardFramework TWFramework = framework as TemplateWizardFramework;
            // The body keeps its text when the user returns to this step, so validity is
            // recomputed on entry.
            Valid = !(String.IsNullOrEmpty(m_body.ObjectName));

            // FolderSelectStep changes the button to Create, so returning here must set it back.
            TWFramework.NextButtonText = "Next";
        }

        /// <summary>
        /// Called when exiting this step
        /// </summary>
        public override void Exit()
        {
            TemplateWizardFramework framework = m_framework as TemplateWizardFramework;

            // FolderSelectStep uses this name as the default folder name and both values when it
            // creates the object.
            framework.ObjectName = m_body.ObjectName;
            framework.ObjectDescription = m_body.ObjectDescription;
        }

        /// <summary>
        /// Gets the body for this step
        /// </summary>
        public override WizardBody Body
        {
            get { return m_body; }
        }

        private void OnTargetNameChanged(object sender, EventArgs args)
        {
            // An empty name blocks moving on.
            if (!String.IsNullOrEmpty(m_body.ObjectName))
            {
                Valid = true;
            }
            else
            {
                Valid = false;
            }
        }

        private ObjectDetailsBody m_body;
    }
}
