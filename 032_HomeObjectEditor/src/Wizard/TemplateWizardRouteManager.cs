using Home.Editors.Wizard;
using Home.Object.Templates;

namespace Home.ObjectEditor.Wizard
{
    /// <summary>
    /// The routes of the new object wizard. The route name is the template chosen on the
    /// selection step. A template under a root category is chosen among that category's
    /// templates first; a template that names a template-specific step as one of its categories
    /// goes through that step; then come the object details and the folder, which creates the
    /// object.
    /// </summary>
    public class TemplateWizardRouteManager : WizardRouteManager
    {
        public override WizardStep GetNextStepInRoute(string routeName, WizardStep currentStep)
        {
            Template template = TemplateManager.GetTemplate(routeName);
            if (currentStep is SelectionStep)
            {
                if (string.IsNullOrEmpty(currentStep.Name) && template != null && !string.IsNullOrEmpty(template.RootCategory)
                    && TemplateManager.GetLoadedTemplates(template.RootCategory).Length > 1)
                {
                    return new SelectionStep(template.RootCategory);
                }
                WizardStep templateStep = GetTemplateStep(template);
                return templateStep ?? new ObjectDetailsStep();
            }
            if (currentStep is ObjectDetailsStep)
            {
                return new FolderSelectStep();
            }
            if (currentStep is FolderSelectStep)
            {
                return null;
            }
            return new ObjectDetailsStep();
        }

        private static WizardStep GetTemplateStep(Template template)
        {
            if (template == null)
            {
                return null;
            }
            if (template.HasCategory("CompanionType"))
            {
                return new CompanionTypeStep();
            }
            if (template.HasCategory("LocomotionType"))
            {
                return new LocomotionTypeStep();
            }
            if (template.HasCategory("RTGameType"))
            {
                return new RTGameTypeStep();
            }
            return null;
        }
    }
}
