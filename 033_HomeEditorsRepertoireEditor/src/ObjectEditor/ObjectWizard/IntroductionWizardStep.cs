using System;
using System.Windows.Forms;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls;
using Belravel.Atf.Controls.PropertyEditing;
using Belravel.Atf.Dom;
using Home.Object;
using Home.Editors;
using Home.Editors.Wizard;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.ObjectEditor.ObjectWizard.Intro;
using Home.Editors.RepertoireEditor.ObjectEditor.ObjectWizard.ComponentSetup;

namespace Home.Editors.RepertoireEditor.ObjectEditor.ObjectWizard
{
    /// <summary>
    /// Repertoire wizard step to display introduction information about the selected object and its locomotion items
    /// </summary>
    class IntroductionWizardStep : WizardStep
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IntroductionWizardStep()
        {
            // The body is created once and reused each time the step is entered. Bind rewrites its
            // text on every Enter.
            m_body = new IntroductionWizardBody();
        }

        /// <summary>
        /// Get the body for this step
        /// </summary>
        public override WizardBody Body
        {
            get
            {
                return m_body;
            }
        }

        /// <summary>
        /// Enter the step
        /// </summary>
        /// <param name="previousStep">previous step</param>
        /// <param name="framework">framework that owns this step</param>
        public override void Enter(WizardStep previousStep, WizardFramework framework)
        {
            base.Enter(previousStep, framework);

            // This step must run inside a RepertoireWizardFramework. With any other framework the
            // cast yields null and the next line throws.
            RepertoireWizardFramework repertoireFramework = framework as RepertoireWizardFramework;
            SupportedObjectType type = SupportedObjects.GetType(repertoireFramework.Object);
            m_body.Bind(repertoireFramework.Object);
            // The route name is the enum name. It must match the keys the route manager builds
            // with ToString(). Unsupported has no route, so no further step follows.
            repertoireFramework.RouteName = type.ToString();

            // The introduction has no input to check, so it is valid as soon as it is entered.
            Valid = true;
        }

        /// <summary>
        /// Exit the step
        /// </summary>
        public override void Exit()
        {
        }

        private IntroductionWizardBody m_body;
    }
}
