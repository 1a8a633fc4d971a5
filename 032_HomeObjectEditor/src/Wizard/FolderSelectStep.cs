/*
 * Final step of the template wizard: Enter fills the body from the framework and relabels the next
 * button Create. Exit builds the object from the selected template, runs every customisation
 * registered by earlier steps on it, then forces the object to be written, so customisations
 * change the new object before it is saved.
 */
using System;
using System.Collections.Generic;

using Home.Core;
using Home.Object;
using Home.Object.Templates;
using Home.Editors.Wizard;

namespace Home.ObjectEditor.Wizard
{
    /// <summary>
    /// Folder select step for the template wizard
    /// </summary>
    public class FolderSelectStep : WizardStep
    {
        public FolderSelectStep()
            : base("FolderSelect")
        {
            m_body = new FolderSelectBody();
            m_body.FolderNameChanged += new EventHandler(OnTargetNameChanged);
        }

        /// <summary>
        /// Called when entered from an other step in the wizard
        /// </summary>
        /// <param name="previousStep">previous step</param>
        public override void Enter(WizardStep previousStep, WizardFramework framework)
        {
            base.Enter(previousStep, framework);

            TemplateWizardFramework TWFramework = framework as TemplateWizardFramework;

            // ObjectType is set before FolderName because setting FolderName rebuilds the
            // destination, which reads the object type; spaces become underscores, so My Pet
            // becomes My_Pet.
            m_body.ObjectType = TWFramework.SelectedTemplate.ResourceFolder.Replace(' ', '_');
            m_body.FolderName = TWFramework.ObjectName.Replace(' ', '_');
            // Uses the FolderName getter, so a name with invalid characters also leaves the step
            // invalid.
            Valid = !(String.IsNullOrEmpty(m_body.FolderName));

            TWFramework.NextButtonText = "Create";
        }

        /// <summary>
        /// Called when exiting this step
        /// </summary>
        public override void Exit()
        {
            TemplateWizardFramework framework = m_framework as TemplateWizardFramework;
            bool overwriteResources = false;

            framework.CreatedObject = TemplateManager.CreateObjectFromTemplate(framework.SelectedTemplate, framework.ObjectName, framework.ObjectDescription, m_body.FolderName, m_body.TargetDestination, overwriteResources);

            // Call customisations
            ICollection<TemplateWizardFramework.CustomiseProcess> customisations = framework.Customisations;

            foreach (TemplateWizardFramework.CustomiseProcess process in customisations)
            {
                // Each customisation changes the created object in place, in the order the
                // framework returns them.
                process(framework.CreatedObject);
            }

            // Force write the new object XML
            framework.CreatedObject.ForceWrite(true, true, true, true, true);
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
            // FolderName is empty for both blank and invalid input, so either one disables the
            // step.
            if (!String.IsNullOrEmpty(m_body.FolderName))
            {
                Valid = true;
            }
            else
            {
                Valid = false;
            }
        }

        private FolderSelectBody m_body;
    }
}
