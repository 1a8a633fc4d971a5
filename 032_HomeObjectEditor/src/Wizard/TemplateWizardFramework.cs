using System.Collections.Generic;
using Home.Editors.Wizard;
using Home.Object;
using Home.Object.Templates;
namespace Home.ObjectEditor.Wizard
{
    /// <summary>
    /// A wizard framework used for creating a new .object from a template inside the
    /// object editor.  [The editor framework is hard coded for a new .object from a .template before storing
    /// in the editor study, this needs to be set to something which is easier to customise]
    /// </summary>
    public class TemplateWizardFramework : WizardFramework
    {
        /// <summary>
        /// Delegate for customising an objectDef is the new wizard framework, for template specific
        /// wizard steps / bodies to use.
        /// </summary>
        /// <param name="objectToCustomise">The objectDef to customise</param>
        public delegate void CustomiseProcess( IObjectDef objectToCustomise );

        /// <summary>
        /// Constructs the new template wizard framework
        /// </summary>
        /// <param name="startStep">The start step for the wizard</param>
        /// <param name="routeManager">The route manager we are using</param>
        public TemplateWizardFramework( WizardStep startStep, TemplateWizardRouteManager routeManager )
            : base( startStep, routeManager )
        {
            // Fixed title for the wizard window.
            m_form.Text = "Object Creation Wizard";
        }
        /// <summary>
        /// Gets/sets the template we are using/created
        /// </summary>
        public Template SelectedTemplate
        {
            get { return m_template; }
            set { m_template = value; }
        }
        /// <summary>
        /// Gets/sets the display name for the selected template
        /// </summary>
        public string TemplateDisplayName
        {
            get { return m_templateDisplayName; }
            set { m_templateDisplayName = value; }
        }
        /// <summary>
        /// Gets/sets the object def we have created so far
        /// </summary>
        public IObjectDef CreatedObject
        {
            get { return m_createdObject; }
            set { m_createdObject = value; }
        }
        /// <summary>
        /// Gets/sets the name for the object we are creating
        /// </summary>
        public string ObjectName
        {
            get { return m_objectName; }
            set { m_objectName = value; }
        }
        /// <summary>
        /// Gets/sets the description for the object we are creating
        /// </summary>
        public string ObjectDescription
        {
            get { return m_objectDescription; }
            set { m_objectDescription = value; }
        }
        /// <summary>
        /// Gets all the object post creation steps we need to perform
        /// </summary>
        public ICollection<CustomiseProcess> Customisations
        {
            get
            {
                // Dictionary order is not specified, so customisations must not rely on running in
                // a set order.
                return m_customisations.Values;
            }
        }
        /// <summary>
        /// Adds a wizard customisation step which needs to be performed after the object def is created
        /// </summary>
        public void AddCustomisation( string name, CustomiseProcess customisation )
        {
            // Holds at most one customisation per name. Registering a name again replaces the
            // earlier delegate, e.g. two Exits of one step leave one entry.
            if ( m_customisations.ContainsKey( name ) )
            {
                m_customisations[name] = customisation;
            }
            else
            {
                m_customisations.Add( name, customisation );
            }
        }
        /// <summary>
        /// Removes an object customisation using its name
        /// </summary>
        public void RemoveCustomisation( string name )
        {
            // An unknown name is ignored.
            if ( m_customisations.ContainsKey( name ) )
            {
                m_customisations.Remove( name );
            }
        }
        /// <summary>
        /// Removes all customisations
        /// </summary>
        public void RemoveAllCustomisations()
        {
            // Drops every queued customisation, whichever step registered it.
            m_customisations.Clear();
        }
        /// <summary>
        /// Checks if a customisation exists
        /// </summary>
        /// <param name="name">The name of the customisation to check for</param>
        /// <returns>True if a wizard framework has a customisation with a given name, false otherwise</returns>
        public bool HasCustomisation( string name )
        {
            return m_customisations.ContainsKey( name );
        }

        /// <summary>
        /// Null until a selection step's Exit finds a matching template. RtGameTypeStep's folder
        /// sweep relies on it being set.
        /// </summary>
        private Template m_template;
        private string m_templateDisplayName;
        private IObjectDef m_createdObject;
        private string m_objectName;
        private string m_objectDescription;
        /// <summary>
        /// Keys use the default string comparer, so names are matched case-sensitively.
        /// </summary>
        private Dictionary<string, CustomiseProcess> m_customisations = new Dictionary<string, CustomiseProcess>();
    }
}
