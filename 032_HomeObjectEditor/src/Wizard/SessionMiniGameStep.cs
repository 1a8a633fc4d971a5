using System.IO;
using Home.Core;
using Home.Editors.Wizard;
using Home.Object;
using Home.Object.Templates;

namespace Home.ObjectEditor.Wizard
{
    /// <summary>
    /// Wizard step choosing whether a mini game supports network sessions.
    /// </summary>
    public class SessionMiniGameStep : WizardStep
    {
        /// <summary> The SessionMiniGame selection body</summary>
        private SessionMiniGameBody m_body;
       
        /// <summary>
        /// Creates an instance of SessionMiniGameStep
        /// </summary>
        public SessionMiniGameStep()
            :base("SessionMiniGame")
        {
            // Created once, so the choice survives leaving and re-entering the step.
            m_body = new SessionMiniGameBody();
        }

        /// <summary>
        /// Called when entering this step of the wizard
        /// </summary>
        /// <param name="previousStep"> The step that the user has come from</param>
        /// <param name="framework"> The wizard framework that this wizard is running inside</param>
        public override void Enter(WizardStep previousStep, WizardFramework framework)
        {
            base.Enter(previousStep, framework);
            // One option is always preselected, so the step is valid at once.
            Valid = true;
            TemplateWizardFramework castFramework = m_framework as TemplateWizardFramework;
            // remove old customisation if this step is re-entered
            if (castFramework.HasCustomisation(ms_customisationName))
            {
                // Exit registers the customisation again with the current choice, so no earlier
                // registration stays queued.
                castFramework.RemoveCustomisation(ms_customisationName);
            }
        }
        /// <summary>
        /// Called when leaving this step of the wizard
        /// </summary>
        public override void Exit()
        {
            TemplateWizardFramework castFramework = m_framework as TemplateWizardFramework;
            // Runs later against the created object def and reads m_body at that time.
            TemplateWizardFramework.CustomiseProcess customisationProcess = new TemplateWizardFramework.CustomiseProcess(CustomiseSessionData);
            castFramework.AddCustomisation(ms_customisationName, customisationProcess);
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

        /// <summary>
        /// Customise the Session data for a Mini Game
        /// </summary>
        /// <param name="objectDef"></param>
        public void CustomiseSessionData(IObjectDef objectDef)
        {
            // The second test is the negation of the first, so exactly one branch always runs.
            if (m_body.SupportNetworkSession)
            {
                CustomiseSessionMiniGame(objectDef);
            }
            else if (!m_body.SupportNetworkSession)
            {
                CustomiseSessionLessMiniGame(objectDef);
            }
        }

        /// <summary>
        /// Customise the Session Mini Game object to be created
        /// </summary>
        /// <param name="objectDef"></param>
        private void CustomiseSessionMiniGame(IObjectDef objectDef)
        {
            // Add network callback lua functions
            ObjectLocalResource environmentFileResource = TemplateWizardUtilities.GetLuaEnvironmentScript(objectDef);
            // Without the environment script or its file, no callback stub is written, but
            // embedded_object is still removed below.
            if ((environmentFileResource != null) && File.Exists(environmentFileResource.FullFilePath))
            {
                // The function name is built for the "network" component's "on_message_received"
                // callback.
                string onMessageReceivedFunction = TemplateWizardUtilities.GetLuaFunctionName(objectDef, "network", "on_message_received");

                ApplicationLocalisation localisation = ApplicationLocalisation.Instance;
                string desc = localisation.GetPhrase("DescNetworkReceived");
                // AppendText keeps the existing script and adds the stub at the end.
                StreamWriter writer = File.AppendText(environmentFileResource.FullFilePath);
                writer.WriteLine();
                writer.WriteLine("-- Network callbacks");
                writer.WriteLine();
                writer.WriteLine("-- " + desc);
                writer.WriteLine("function " + onMessageReceivedFunction);
                writer.WriteLine("end");
                writer.Close();
            }
            // remove embedded object for mini games on non Real Time Game templates.
            if ( objectDef.Components.ContainsKey( "embedded_object" ) ) 
            {
                ObjectComponent embeddedComponent = objectDef.GetComponent( "embedded_object" );
                objectDef.RemoveComponent(embeddedComponent);
            }
        }

        /// <summary>
        /// Customise the Session Less Mini Game object to be created
        /// </summary>
        /// <param name="objectDef"></param>
        private void CustomiseSessionLessMiniGame(IObjectDef objectDef)
        {
            // The network definition file is not needed without sessions, so both the file and its
            // resource entry go.
            ObjectLocalResource localResource = TemplateWizardUtilities.GetNetworkDefinitionFile(objectDef);
            if (localResource != null)
            {
                // Delete the definition file if it exists
                if (File.Exists(localResource.FullFilePath))
                {
                    Home.Core.PathUtils.DeleteFile(localResource.FullFilePath, false);
                }
                // Remove from resources
                objectDef.RemoveResource(localResource);
            }

            // Remove network component if it exists
            if (objectDef.Components.ContainsKey("network"))
            {
                ObjectComponent networkComponent = objectDef.GetComponent("network");
                objectDef.RemoveComponent(networkComponent);
            }

            // Mod mini_game component accordingly
            ObjectComponent miniGameComponent = objectDef.GetComponent("mini_game");
            if (miniGameComponent != null)
            {
                // Check the basic component can actually hold the session_size data
                object sessionSizeValue = miniGameComponent.GetData("session_size");
                // The default of 2 is used when the data is missing or not an int. That default
                // forces the reset below, e.g. missing gives 1, 4 gives 1, 1 stays 1, 0 stays 0.
                int sessionSize = 2;

                if (sessionSizeValue != null && sessionSizeValue is int)
                {
                    sessionSize = (int)sessionSizeValue;
                }
                if (sessionSize > 1)
                {
                    miniGameComponent.SetValue("session_size", 1, true);
                }
                // Always cleared, whatever session size was found.
                miniGameComponent.SetValue("network_session", false, true);
            }
        }

        /// <summary> The name of the customisation to apply</summary>
        private static string ms_customisationName = "SessionMiniGame";
    }
}
