using System;

using Home.Core;
using Home.Object;
using Home.Object.Templates;
using Home.Editors.Wizard;

namespace Home.ObjectEditor.Wizard
{
    /// <summary>
    /// Locomotion type selection step for the template wizard framework
    /// </summary>
    public class LocomotionTypeStep : WizardStep
    {
        public LocomotionTypeStep()
            : base("LocomotionType")
        {
            m_body = new LocomotionTypeBody();
            m_body.OptionSelected += new EventHandler(OnOptionSelected);
        }

        /// <summary>
        /// Called when entered from an other step in the wizard
        /// </summary>
        /// <param name="previousStep">previous step</param>
        /// <param name="framework">framework</param>
        public override void Enter(WizardStep previousStep, WizardFramework framework)
        {
            base.Enter(previousStep, framework);

            // The body keeps its selection when the user returns to this step, so validity is
            // recomputed on entry.
            Valid = (m_body.SelectedType != LocomotionTypeBody.LocomotionType.None);
        }

        /// <summary>
        /// Called when exiting this step
        /// </summary>
        public override void Exit()
        {
            TemplateWizardFramework framework = m_framework as TemplateWizardFramework;

            if (m_basicTemplate != null && framework.SelectedTemplate == m_basicTemplate)
            {
                framework.SelectedTemplate = m_originalTemplate;
            }
            m_basicTemplate = null;
            m_originalTemplate = null;

            // Basic swaps in the template named with a "_basic" suffix, e.g. "Skateboard" gives
            // "Skateboard_basic". If no such template exists, the current one is kept. Advanced
            // always keeps the template chosen before this step.
            if (m_body.SelectedType == LocomotionTypeBody.LocomotionType.Basic)
            {
                string basicTemplateName = framework.SelectedTemplate.Name + "_basic";
                Template basicTemplate = TemplateManager.GetTemplate(basicTemplateName);

                if (basicTemplate != null)
                {
                    m_originalTemplate = framework.SelectedTemplate;
                    m_basicTemplate = basicTemplate;
                    framework.SelectedTemplate = basicTemplate;
                }
            }
        }

        /// <summary>
        /// Gets the body for this step
        /// </summary>
        public override WizardBody Body
        {
            get { return m_body; }
        }

        private void OnOptionSelected(object sender, EventArgs args)
        {
            Valid = (m_body.SelectedType != LocomotionTypeBody.LocomotionType.None);
        }

        private LocomotionTypeBody m_body;
        private Template m_originalTemplate;
        private Template m_basicTemplate;
    }
}
