/*
 * Holds the scene path to convert and the project path the conversion produced. Its constructor
 * chooses the route. An empty or null file version from SceneConverter selects the default backup
 * route, and any version selects the version-warning route. Steps read SceneToConvert and write
 * CreatedSceneProject.
 */
using System.Windows.Forms;

using Home.Core;
using Home.Editors.Wizard;

namespace Home.ObjectEditor.Wizard
{
    public class ConversionWizardFramework : WizardFramework
    {
        public ConversionWizardFramework(string sceneToConvert , WizardStep startStep, ConversionWizardRouteManager routeManager):
            base( startStep , routeManager)
        {
            m_form.Text = "Scene Conversion Wizard";

            m_sceneToConvert = sceneToConvert;

            // The field must be assigned before this line, because SceneToConvert reads it.
            string sceneFileVersion = global::Home.Scene.SceneConverter.GetSceneFileVersion(SceneToConvert);
            if (string.IsNullOrEmpty(sceneFileVersion))
            {
                RouteName = ConversionWizardRouteManager.DefaultRoute;
            }
            else
            {
                RouteName = ConversionWizardRouteManager.VersionWarnRoute;
            }
        }

        public string SceneToConvert
        {
            get { return m_sceneToConvert; }
        }

        public string CreatedSceneProject
        {
            get { return m_createdSceneProject; }
            set { m_createdSceneProject = value; }
        }

        private string m_sceneToConvert;
        private string m_createdSceneProject;
    }
}
