/*
 * Maps route names to ordered lists of steps. The default route holds a single BackUpStep, and the
 * version-warning route holds a single VersionWarnStep. GetNextStepInRoute returns the step after
 * the current one, the first step when the current one is not in the route, and null at the end of
 * a route or for an unknown name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Home.Editors.Wizard;

namespace Home.ObjectEditor.Wizard
{
    public class ConversionWizardRouteManager : WizardRouteManager
    {
        public ConversionWizardRouteManager()
        {
            List<WizardStep> defaultRoute = new List<WizardStep>();
            defaultRoute.Add(new BackUpStep());
            m_wizardRoutes.Add(m_defaultRoute, defaultRoute);

            List<WizardStep> versionWarnRoute = new List<WizardStep>();
            versionWarnRoute.Add(new VersionWarnStep());
            m_wizardRoutes.Add(m_versionWarnRoute, versionWarnRoute);
        }

        public override WizardStep GetNextStepInRoute(string routeName, WizardStep currentStep)
        {
            if (m_wizardRoutes.ContainsKey(routeName))
            {
                List<WizardStep> steps = m_wizardRoutes[routeName];
                
                for (int i = 0; i < steps.Count; i++)
                {
                    if (steps[i] == currentStep)
                    {
                        // Past the last step there is nothing left. Example: the default route
                        // [BackUpStep] with current BackUpStep gives i + 1 = 1, which is at least
                        // Count, so the result is null.
                        if (i + 1 >= steps.Count)
                            return null;
                        else
                            return steps[i + 1];
                    }
                }
                // Reached when currentStep is not in the route, for instance null at the start, so
                // the route begins at its first step.
                return steps[0];
            }
            return null;
        }

        public static string DefaultRoute
        {
            get { return m_defaultRoute; }
        }

        public static string VersionWarnRoute
        {
            get { return m_versionWarnRoute; }
        }

        private const string m_defaultRoute = "default";
        private const string m_versionWarnRoute = "versionWarn";

        private Dictionary<String, List<WizardStep>> m_wizardRoutes = new Dictionary<string, List<WizardStep>>();
    }
}
