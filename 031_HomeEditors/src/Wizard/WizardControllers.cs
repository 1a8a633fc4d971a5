/*
 * Runs a multi-step wizard in a WizardTemplate form. WizardFramework holds the current WizardStep,
 * shows its Body and answers the form's Next and Previous clicks. Each step learns its framework
 * in Enter and asks the WizardRouteManager for the step that follows it by the framework's
 * RouteName. Each step also remembers where it came from, for going back, and reports validity
 * through its Valid setter, which enables or disables Next. A step with no successor closes the
 * form with DialogResult.OK.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace Home.Editors.Wizard
{
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Reviewed. Suppression is OK here.")]
    public class WizardFramework
    {
        protected WizardTemplate m_form;
        private WizardStep m_step;
        private string m_routeName;
        private WizardRouteManager m_wizardRouteManager;

        public WizardFramework(WizardStep startStep, WizardRouteManager routeManager)
        {
            m_form = new WizardTemplate();
            m_form.NextButtonClick += new WizardTemplate.OnButtonClick(Next);
            m_form.PreviousButtonClick += new WizardTemplate.OnButtonClick(Previous);
            m_step = startStep;
            m_wizardRouteManager = routeManager;
        }

        public void Show()
        {
            // The start step is entered with no previous step, so Back stays disabled until the
            // first Next.
            m_form.SetBody(m_step.Body);
            m_form.PreviousEnabled = false;
            m_step.Enter(null, this);
            m_form.Show();
        }

        public DialogResult ShowDialog()
        {
            m_form.SetBody(m_step.Body);
            m_form.PreviousEnabled = false;
            m_step.Enter(null, this);
            return m_form.ShowDialog();
        }

        public bool StepDataValid
        {
            set
            {
                m_form.NextEnabled = value;
            }
        }

        public string RouteName
        {
            get
            {
                return m_routeName;
            }
            set
            {
                m_routeName = value;
            }
        }

        public WizardRouteManager RouteManager
        {
            get
            {
                return m_wizardRouteManager;
            }
        }

        public string NextButtonText
        {
            set
            {
                if (m_form != null)
                {
                    m_form.NextButtonText = value;
                }
            }
        }

        private void Next(object sender, EventArgs e)
        {
            // Exit runs before Next is asked for, so a step can settle its data or RouteName there
            // to steer which step follows.
            m_step.Exit();
            // Next is read twice here, and each read asks the route manager. The route manager
            // must therefore return the same step for the same route and step.
            if (m_step.Next != null)
            {
                if (!m_form.PreviousEnabled)
                {
                    m_form.PreviousEnabled = true;
                }

                WizardStep previousStep = m_step;
                m_step = m_step.Next;
                m_form.SetBody(m_step.Body);
                m_step.Enter(previousStep, this);
            }
            else
            {
                m_form.DialogResult = DialogResult.OK;
                m_form.Close();
            }
        }

        private void Previous(object sender, EventArgs e)
        {
            if (m_step.Previous != null)
            {
                m_step = m_step.Previous;
                if (m_step.Previous == null)
                {
                    m_form.PreviousEnabled = false;
                }

                m_form.SetBody(m_step.Body);
                // The step is entered with its own remembered predecessor, which keeps the back
                // chain intact. Exit is not called when moving back.
                m_step.Enter(m_step.Previous, this);
            }
        }
    }

    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Reviewed. Suppression is OK here.")]
    public abstract class WizardStep
    {
        private EventHandler ValidChanged;
        protected WizardFramework m_framework;
        protected WizardStep m_previousStep;
        private bool m_valid;
        private string m_name;

        public WizardStep()
        {
            ValidChanged += new EventHandler(OnValidChanged);
        }

        public WizardStep(string name)
        {
            m_name = name;
            ValidChanged += new EventHandler(OnValidChanged);
        }

        public virtual void Enter(WizardStep previousStep, WizardFramework framework)
        {
            m_previousStep = previousStep;
            m_framework = framework;
        }

        public virtual WizardStep Next
        {
            get
            {
                // Enter must run first, because the framework is only known from then on.
                WizardRouteManager routeManager = m_framework.RouteManager;
                return routeManager.GetNextStepInRoute(m_framework.RouteName, this);
            }
        }

        public virtual WizardStep Previous
        {
            get
            {
                return m_previousStep;
            }
        }

        /// <summary>
        /// This is null unless a subclass overrides it. The framework passes it to the form each
        /// time the step becomes current.
        /// </summary>
        public virtual WizardBody Body
        {
            get
            {
                return null;
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
        }

        public abstract void Exit();

        protected bool Valid
        {
            set
            {
                m_valid = value;
                // Both constructors subscribe ValidChanged, so it is never null here. It pushes
                // the flag to the framework's Next button once the step has been entered.
                ValidChanged(this, EventArgs.Empty);
            }
        }

        private void OnValidChanged(object sender, EventArgs args)
        {
            if (m_framework != null)
            {
                m_framework.StepDataValid = m_valid;
            }
        }
    }

    public abstract class WizardRouteManager
    {
        public abstract WizardStep GetNextStepInRoute(string routeName, WizardStep currentStep);
    }
}
