/*
 * Tests the editors' WinForms helpers by showing real forms and clicking their buttons in code: a
 * two-step wizard moving forward, back and to the finish; a file prompt raising the chosen
 * response; and a Hashtable exposed as property descriptors. The localisation fixtures of the
 * property grid helpers also run here.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Home.Editors;
using Home.Editors.PropertyGridUtils.UnitTests;
using Home.Editors.Wizard;
using Xunit;

// The tests make WinForms windows, which Mono's WinForms can't make on several threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Home.Editors.Tests
{
    public class WizardTests
    {
        /// <summary>
        /// A step whose body is a fixed WizardBody, so tests can tell whether the wizard placed it
        /// on the form by checking its Parent.
        /// </summary>
        class Step : WizardStep
        {
            public WizardBody Page = new WizardBody();
            public override WizardBody Body { get { return Page; } }
            public override void Exit() { }
        }

        /// <summary>
        /// Routes by position in Steps and ignores the route name. It returns the step after the
        /// current one, or null after the last, which finishes the wizard. A step not in Steps
        /// gives index -1 and so returns the first step.
        /// </summary>
        class Route : WizardRouteManager
        {
            public WizardStep[] Steps;
            public override WizardStep GetNextStepInRoute(string routeName, WizardStep currentStep)
            {
                int i = Array.IndexOf(Steps, currentStep);
                return i + 1 < Steps.Length ? Steps[i + 1] : null;
            }
        }

        class Wizard : WizardFramework
        {
            public Wizard(WizardStep start, WizardRouteManager route) : base(start, route) { }
            /// <summary>
            /// Exposes the protected form so tests can reach its buttons, Previous state and dialog
            /// result.
            /// </summary>
            public WizardTemplate Form { get { return m_form; } }
        }

        /// <summary>
        /// Depth-first search that clicks every button with exactly this text in the control tree;
        /// a matching button's own children are not searched.
        /// </summary>
        static void Press(Control parent, string text)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is Button && c.Text == text) ((Button)c).PerformClick();
                else Press(c, text);
            }
        }

        [Fact]
        public void StepsForwardAndBackAndFinishesWithOk()
        {
            Step first = new Step(), second = new Step();
            Wizard wizard = new Wizard(first, new Route { Steps = new WizardStep[] { first, second } });
            wizard.Show();
            Assert.NotNull(first.Page.Parent);
            Assert.False(wizard.Form.PreviousEnabled);

            Press(wizard.Form, "Next >");
            // Moving on detaches the old body from the form, so only one step's body is shown at a
            // time.
            Assert.Null(first.Page.Parent);
            Assert.NotNull(second.Page.Parent);
            Assert.True(wizard.Form.PreviousEnabled);

            Press(wizard.Form, "< Previous");
            Assert.NotNull(first.Page.Parent);
            Assert.False(wizard.Form.PreviousEnabled);

            // From the first step, one Next reaches the second step and the next goes past its
            // end, where the route returns null and the wizard closes with OK.
            Press(wizard.Form, "Next >");
            Press(wizard.Form, "Next >");
            Assert.Equal(DialogResult.OK, wizard.Form.DialogResult);
            Assert.False(wizard.Form.Visible);
        }
    }

    public class EditorHelperTests
    {
        [Fact]
        public void FirstCommitsLocalisationFixturesPass()
        {
            // Runs the property grid helpers' own localisation test fixtures inside this xUnit
            // run.
            new LocaliseTypeDescDecoratorTest().Localisation();
            new ResourceStringsPropertyDescriptionLocaliserTest().Localisation();
        }

        [Fact]
        public void FilePromptRaisesTheChosenResponseAndCloses()
        {
            string chosen = null;
            Response skip = new Response { Text = "Skip" }, retry = new Response { Text = "Retry" };
            skip.Selected += delegate { chosen = "Skip"; };
            retry.Selected += delegate { chosen = "Retry"; };
            FilePromptDialog prompt = new FilePromptDialog();
            prompt.Initialise("Failed To Copy File", "File is read-only:", "/x/a.txt", new[] { skip, retry }, "Do this for every item");
            prompt.Show();

            // Controls.Find matches by control name and, with true, searches nested controls;
            // Single fails unless exactly one button is named Retry.
            prompt.Controls.Find("Retry", true).OfType<Button>().Single().PerformClick();

            Assert.Equal("Retry", chosen);
            Assert.False(prompt.Visible);
        }

        [Fact]
        public void DictionaryAdapterShowsEachEntryAndWritesBack()
        {
            // A Hashtable entry becomes a property named by its key and typed from its value: a
            // boxed float gives float.
            Hashtable values = new Hashtable { { "speed", 1.5f } };
            PropertyDescriptor speed = new DictionaryPropertyGridAdapter(values).GetProperties()["speed"];

            Assert.Equal(typeof(float), speed.PropertyType);
            // The component argument is null because the descriptor writes straight into the
            // wrapped Hashtable.
            speed.SetValue(null, 2f);
            Assert.Equal(2f, values["speed"]);
        }
    }
}
