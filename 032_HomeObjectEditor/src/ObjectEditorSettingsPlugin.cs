/*
 * Keeps two object editor settings and registers them with the settings service in Init. The
 * concurrent-edit warning flag is registered as a user setting under Object Editor Settings. Both
 * the flag and the last project path are also registered together under a Guid built from a fixed
 * name.
 */
using System;
using System.ComponentModel;
using Belravel.Atf;
using Belravel.Atf.Controls.PropertyEditing;
using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;
using Pridaren.Utilities;

namespace Home.ObjectEditor
{
    /// <summary>
    /// Plugin holding settings for the object editor.
    /// </summary>
    public class ObjectEditorSettingsPlugin : PluginBase
    {
        private string m_lastProjectPath;
        /// <summary>
        /// Starts as true, matching its DefaultValue attribute.
        /// </summary>
        private bool m_showConcurrentObjectEditWarning = true;

        public string LastProjectPath
        {
            get { return m_lastProjectPath; }
            set { m_lastProjectPath = value; }
        }

        [DefaultValue(true)]
        public bool ShowConcurrentObjectEditWarning
        {
            get { return m_showConcurrentObjectEditWarning; }
            set { m_showConcurrentObjectEditWarning = value; }
        }
        /// <inheritdoc/>
        protected override bool Init(PluginDictionary plugins)
        {
            // The result is used without a check, so the settings service plugin has to be
            // present.
            ISettingsService settingsService = plugins.GetPlugin<ISettingsService>();

            // PropertyDescriptors for the user settings
            PropertyDescriptor[] userDescriptors =
            {
                new BoundPropertyDescriptor(this, "ShowConcurrentObjectEditWarning", "Show launch Repertoire warning"),
            };

            System.ComponentModel.PropertyDescriptorCollection userSettings =
                new System.ComponentModel.PropertyDescriptorCollection(userDescriptors);

            settingsService.RegisterUserSettings("Object Editor Settings", userSettings);
            // A second collection is built over the same descriptors and then extended with
            // LastProjectPath. That property is therefore registered but not listed among the user
            // settings.
            System.ComponentModel.PropertyDescriptorCollection propertyDescriptors = new System.ComponentModel.PropertyDescriptorCollection(userDescriptors);

            propertyDescriptors.Add(new BoundPropertyDescriptor(this, "LastProjectPath", "The last Project Path"));

            Guid packagerGuid = GuidUtil.StringToGuid("ObjectEditorSettings");
            settingsService.RegisterSettings(packagerGuid, propertyDescriptors);

            return true;
        }
    }
}
