/*
 * Exposes three user-editable options, for an external file comparison program and for showing
 * resources on drag, and registers them with the settings service when the plugin initialises.
 * Each property is a plain get/set over its own field, so nothing reacts when a value changes, and
 * other code has to read the properties. Init builds one array of bound descriptors and hands it
 * to two registrations: a user-facing "Project Settings" page and a saved settings set keyed by a
 * GUID.
 */
using System;
using System.ComponentModel;
using Home.Editors.Interfaces;
using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;
using Pridaren.Utilities;
using Belravel.Atf.Controls.PropertyEditing;

namespace Home.ObjectEditor
{
    public class ExternalProgramSettingsPlugin : PluginBase, ISettings
    {
        private string m_diffProgram;
        private string m_diffParameters;
        private bool m_addResourcesOnDrag;

        /// <summary>
        /// DefaultValue only tells property grids and serializers which value counts as the
        /// default. The field itself starts as null, not an empty string, until a value is
        /// assigned.
        /// </summary>
        [DefaultValue("")]
        public string DiffProgram
        {
            get { return m_diffProgram; }
            set { m_diffProgram = value; }
        }

        [DefaultValue("")]
        public string DiffParameters
        {
            get { return m_diffParameters; }
            set { m_diffParameters = value; }
        }

        [DefaultValue(false)]
        public bool AddResourcesOnDrag
        {
            get { return m_addResourcesOnDrag; }
            set { m_addResourcesOnDrag = value; }
        }

        protected override bool Init(PluginDictionary plugins)
        {
            ISettingsService settSer
                = plugins.GetPlugin<ISettingsService>();

#region//Register this plugin's settings with the setting service
            // Each BoundPropertyDescriptor ties a property of this instance, named by string, to a
            // display name, category and description, so renaming a property means updating these
            // strings too.
            PropertyDescriptor[] pArray = new PropertyDescriptor[]
                {
                    new BoundPropertyDescriptor(
                        this,
                        "DiffProgram",
                        "File comparison program",
                        "Settings",
                        "The path to the executable of your diff program"),
                    new BoundPropertyDescriptor(
                        this,
                        "DiffParameters",
                        "File comparison program arguments",
                        "Settings", 
                        "Command line arguments for File comparison program, ie: --file1 \"%1\" --file2 \"%2\""),
                     new BoundPropertyDescriptor(
                        this,
                        "AddResourcesOnDrag",
                        "Show object resources",
                        "Settings",
                        "Should resources be shown when adding an object to the project?")
                };

            PropertyDescriptorCollection DescriptorForProjectSettings
                = new PropertyDescriptorCollection(pArray);
            settSer.RegisterUserSettings("Project Settings", DescriptorForProjectSettings);

            //property discriptors for when it gets save and load
            PropertyDescriptorCollection appSettings
                = new PropertyDescriptorCollection(pArray);
            // A separate collection is built so that this extra descriptor goes only into the
            // saved settings and not onto the user page. It binds DiffProgram a second time under
            // another display name, with no category or description.
            appSettings.Add(
                new BoundPropertyDescriptor(
                this, "DiffProgram", "The last Project Path", null, null, null));
            // The key is derived from a fixed string rather than newly generated.
            Guid MySettingsId = GuidUtil.StringToGuid("ExternalProgramSettings");
            settSer.RegisterSettings(MySettingsId, appSettings);
#endregion

            return true;
        }
    }
}
