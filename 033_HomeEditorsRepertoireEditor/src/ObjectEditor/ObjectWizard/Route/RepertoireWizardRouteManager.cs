/*
 * Maps each supported object type's name to an ordered list of wizard steps and works out which
 * step follows the current one. The keys are SupportedObjectType.ToString() values, the same
 * strings the introduction step writes into RouteName. Mini games, real time games, animation
 * resource packs and locomotion items share one route: a male step, a female step, then a commit
 * step. Full body suits have one repertoire step with an empty label before the commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Belravel.Atf;
using Belravel.Atf.Dom;
using Belravel.Atf.Controls;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.PropertyEditing;
using Home.Editors.Wizard;
using Home.Editors.RepertoireEditor.ObjectEditor.ObjectWizard.ComponentSetup;
using Home.Editors.RepertoireEditor.ObjectEditor.ObjectWizard.ComponentCommit;
using Home.Editors.RepertoireEditor.Runtime;

namespace Home.Editors.RepertoireEditor.ObjectEditor.ObjectWizard.Route
{
    public class RepertoireWizardRouteManager : WizardRouteManager
    {
        public RepertoireWizardRouteManager(IDocumentClient documentClient)
        {
            m_config       = RepertoireConfig.GetInstance();
            m_wizardRoutes = new Dictionary<string, List<WizardStep>>();

            //
            // Mini game, real time game, animation resource pack and locomotion item all use both male and female target rigs
            //
            List<WizardStep> miniGameSteps = new List<WizardStep>();
            miniGameSteps.Add(new RepertoireComponentWizardStep(string.Empty, string.Empty, "Male"));
            miniGameSteps.Add(new RepertoireComponentWizardStep(string.Empty, string.Empty, "Female"));
            miniGameSteps.Add(new ComponentCommitWizardStep(documentClient));
            
            List<WizardStep> fullBodySuitSteps = new List<WizardStep>();
            fullBodySuitSteps.Add(new RepertoireComponentWizardStep(string.Empty, string.Empty, string.Empty));
            fullBodySuitSteps.Add(new ComponentCommitWizardStep(documentClient));

            m_wizardRoutes[SupportedObjectType.FullBodySuit.ToString()] = fullBodySuitSteps;
            // The same list instance, and so the same step objects, is stored under four keys.
            m_wizardRoutes[SupportedObjectType.MiniGame.ToString()] = miniGameSteps;
            m_wizardRoutes[SupportedObjectType.RealTimeGame.ToString()] = miniGameSteps;
            m_wizardRoutes[SupportedObjectType.AnimationResourcePack.ToString()] = miniGameSteps;
            m_wizardRoutes[SupportedObjectType.LocomotionItem.ToString()] = miniGameSteps;
        }

        public override WizardStep GetNextStepInRoute(string routeName, WizardStep currentStep)
        {
            WizardStep nextWizardStep = null;
            if (m_wizardRoutes.ContainsKey(routeName))
            {
                List<WizardStep> routeList = m_wizardRoutes[routeName];
                // FindIndex compares steps by reference and returns -1 for a step that is not in
                // the route, such as the introduction step.
                int currentIndex = routeList.FindIndex(wizardStep => wizardStep == currentStep);

                // An index of -1 gives the route's first step. The last index, like an unknown
                // route name such as Unsupported, leaves the result null, so no step follows the
                // commit step.
                if ((currentIndex >= -1) && ((currentIndex + 1) < routeList.Count))
                {
                    nextWizardStep = routeList[(currentIndex + 1)];
                }
            }
            return nextWizardStep;
        }

        private Dictionary<string, List<WizardStep>> m_wizardRoutes;

        private RepertoireConfig m_config;
    }
}
