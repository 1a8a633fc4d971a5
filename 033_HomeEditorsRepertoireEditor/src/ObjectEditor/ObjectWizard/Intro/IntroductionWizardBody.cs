/*
 * Fills the first page of the repertoire component wizard with text naming the type of the chosen
 * object and saying how many repertoire steps follow. Bind sorts the object with
 * SupportedObjects.GetType, then writes a fixed header and that type's paragraph into the label.
 */
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls;
using Belravel.Atf.Controls.PropertyEditing;
using Belravel.Atf.Dom;
using Home.Object;
using Home.Editors;
using Home.Editors.Wizard;

namespace Home.Editors.RepertoireEditor.ObjectEditor.ObjectWizard.Intro
{
    /// <summary>
    /// Wizard body to show all the utility name value pairs
    /// </summary>
    public partial class IntroductionWizardBody : WizardBody
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IntroductionWizardBody()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Bind wizard to object definition
        /// </summary>
        /// <param name="objectDef"></param>
        public void Bind(IObjectDef objectDef)
        {
            // An object that matches none of the helper checks is Unsupported, and it gets the
            // header but no guidance paragraph.
            SupportedObjectType type = SupportedObjects.GetType(objectDef);

            StringBuilder builder = new StringBuilder();
            builder.AppendLine("This object that does not currently have a Repertoire component.");
            // Appending an empty string adds a blank line, so the header, the type line and the
            // guidance are kept apart.
            builder.AppendLine(string.Empty);
            builder.AppendLine(string.Format("The object is of type : {0}", type.ToString()));
            builder.AppendLine(string.Empty);
            builder.AppendLine(string.Empty);

            // The type is a single value, so at most one of these paragraphs is added.
            if (type == SupportedObjectType.RealTimeGame)
            {
                builder.AppendLine("A real time game requires both male and female repertoires, the next two steps will guide you through creating the required files for the new repertoire component.");
            }
            if (type == SupportedObjectType.MiniGame)
            {
                builder.AppendLine("A mini game requires both male and female repertoires, the next two steps will guide you through creating the required files for the new repertoire component.");
            }
            if (type == SupportedObjectType.FullBodySuit)
            {
                builder.AppendLine("A full body suit requires one repertoire, the next step will guide you through creating the required files for the new repertoire component.");
            }
            if (type == SupportedObjectType.AnimationResourcePack || type == SupportedObjectType.LocomotionItem)
            {
                builder.AppendLine("This object was created from a template, the next step will guide you through creating the required files for the new repertoire component.");
            }
            
            // A new StringBuilder is used on each call, so a repeated Bind replaces the text and
            // does not extend it.
            m_introBox.Text = builder.ToString();
        }
    }
}
