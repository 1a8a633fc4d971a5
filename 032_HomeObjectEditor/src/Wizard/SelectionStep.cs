using System;
using System.Collections.Generic;
using Home.Editors.Wizard;
using Home.Object.Templates;

namespace Home.ObjectEditor.Wizard
{
    /// <summary>
    /// A class representing a routing step in the wizard which can show either a gameplay route or a new
    /// Template selection body
    /// </summary>
    class SelectionStep : WizardStep
    {
        /// <summary>
        /// Constructs a new wizard selection step
        /// </summary>
        /// <param name="category">The category this selector is representing</param>
        public SelectionStep(string category)
            : base(category)
        {
            Category = category;
            Template[] loadedTemplates;
            // A null or empty category lists every loaded template.
            if (string.IsNullOrEmpty(Category))
            {
                loadedTemplates = TemplateManager.GetLoadedTemplates();
            }
            else
            {
                loadedTemplates = TemplateManager.GetLoadedTemplates(Category);
            }
            List<SelectionOption> options = new List<SelectionOption>();
            foreach (Template template in loadedTemplates)
            {
                // Deprecated templates and templates without a display name are never offered.
                if ((TemplateManager.IsDeprecated(template)) || (string.IsNullOrEmpty(template.DisplayName)))
                {
                    continue;
                }
                SelectionOption option = new SelectionOption(template, Category);
                // The first template with a given label wins. Later ones with the same label are
                // not shown, so template load order decides which one is reachable.
                if (!SelectionOption.OptionAlreadyExists(options, option))
                {
                    options.Add(option);
                }
            }
            m_body = new SelectionBody(options.ToArray());
            // Keeps Valid in step with the user's clicks after the step is entered.
            m_body.OptionSelected += new EventHandler(OnOptionSelected);
        }

        /// <summary>
        /// Called when entering this step of the wizard
        /// </summary>
        /// <param name="previousStep">The step that the user has come from</param>
        /// <param name="framework">The wizard framework that this wizard is running inside</param>
        public override void Enter(WizardStep previousStep, WizardFramework framework)
        {
            base.Enter(previousStep, framework);
            string selection = m_body.GetSelectedItem();
            // The body persists across visits, so an earlier selection keeps Next enabled on
            // re-entry.
            Valid = (!string.IsNullOrEmpty(selection));
            // Set on every entry, since the button text belongs to the framework, which all steps
            // share.
            framework.NextButtonText = "Next";
        }

        /// <summary>
        /// Called when leaving this step of the wizard
        /// </summary>
        public override void Exit()
        {
            string selection = m_body.GetSelectedItem();

            // If no template matches, the framework keeps whatever template and display name it
            // held before.
            Template selectedTemplate = TemplateManager.GetTemplate(selection);
            if (selectedTemplate != null)
            {
                TemplateWizardFramework castFramework = m_framework as TemplateWizardFramework;
                castFramework.SelectedTemplate = selectedTemplate;
                castFramework.TemplateDisplayName = selectedTemplate.DisplayName;
            }
        }

        /// <summary>
        /// Gets the next step in the wizard, storing the selected option as the route name
        /// </summary>
        public override WizardStep Next
        {
            get
            {
                string selection = m_body.GetSelectedItem();
                TemplateWizardFramework castFramework = m_framework as TemplateWizardFramework;
                // Reading Next has a side effect. The selected option name becomes RouteName
                // before the base class picks the following step.
                castFramework.RouteName = selection;
                return base.Next;
            }
        }

        /// <summary>
        /// Gets the wizard body for this step
        /// </summary>
        public override WizardBody Body
        {
            get
            {
                return m_body;
            }
        }

        private string Category
        {
            get
            {
                return m_category;
            }
            set
            {
                m_category = value;
            }
        }

        /// <summary>
        /// A option has been selected in our selection body
        /// </summary>
        private void OnOptionSelected( object sender, System.EventArgs args )
        {
            // An empty name is treated the same as no selection.
            if ( !string.IsNullOrEmpty( m_body.GetSelectedItem() ) ) 
            {
                // indicate this step is now valid (which will enable the next button)
                Valid = true;
            }
            else 
            {
                Valid = false;
            }
        }

        /// <summary>The selected type</summary>
        private SelectionBody m_body;
        /// <summary>The category this selector is representing</summary>
        private string m_category;
    }
}
