using System;
using System.IO;
using System.ComponentModel;

using Belravel.Atf.Controls.PropertyEditing;

using Pridaren.Editors.Services;
using Pridaren.Editors.Plugins;
using Pridaren.Games.Editors;
using SceneEditor.Modes;

namespace SceneEditor
{
    public class SceneEditorSettingsPlugin : PluginBase
    {
        private bool m_renderSoundVolumes;
        /// <summary>
        /// Fields default to true to match the DefaultValue attributes, except
        /// m_renderSoundVolumes, which starts false.
        /// </summary>
        private bool m_showStartupDialog = true;
        private string m_lastProjectPath;
        private bool m_autoSetExport = true;

        /// <summary>
        /// Indicates whether the editor should show a custom display for sound volumes to help designers
        /// </summary>
        [DefaultValue(true)]
        public bool RenderSoundVolumes
        {
            get
            {
                return m_renderSoundVolumes;
            }
            set
            {
                m_renderSoundVolumes = value;
            }
        }

        /// <summary>
        /// Reflects whether or not the Startup dialog should be shown when the editor starts up
        /// </summary>
        [DefaultValue(true)]
        public bool ShowStartupDialog
        {
            get { return m_showStartupDialog; }
            set { m_showStartupDialog = value; }
        }

        /// <summary>
        /// The last path from which the editor opened world files.  This will be used as the default path when the 'Open World'/'Save World As'
        /// dialogs are opened.
        /// </summary>
        public string LastProjectPath
        {
            get { return m_lastProjectPath; }
            set { m_lastProjectPath = value; }
        }

        /// <summary>
        /// The mode value that the editor should start up in
        /// </summary>
        [DefaultValue(AvailableModes.Design)]
        public AvailableModes Mode
        {
            // Mode is not stored here; it is read from and written to the live mode plugin.
            get
            {
                return LevelEditorApplication.Plugins.GetPlugin<SceneEditorModePlugin>().CurrentMode.Enum;
            }
            set
            {
                // Only Design and Audio are mapped; any other value is ignored.
                if (value == AvailableModes.Design)
                {
                    LevelEditorApplication.Plugins.GetPlugin<SceneEditorModePlugin>().ChangeMode("Design Mode");
                }
                else if (value == AvailableModes.Audio)
                {
                    LevelEditorApplication.Plugins.GetPlugin<SceneEditorModePlugin>().ChangeMode("Audio Mode");
                }
            }
        }

        /// <summary>
        /// When set to true, all assets that cannot be traced back to an object in the scene will be automatically marked as excluded
        /// when exporting
        /// </summary>
        [DefaultValue(true)]
        public bool AutoSetExport
        {
            get
            {
                return m_autoSetExport;
            }
            set
            {
                m_autoSetExport = value;
            }
        }

        /// <summary>
        /// Initializes the plugin by registering the settings from this class with the settings plugin.
        /// </summary>
        /// <param name="plugins">The plugin dictionary.</param>
        /// <returns>Returns true if the initialization was successful.</returns>
        protected override bool Init(PluginDictionary plugins)
        {
            ISettingsService settingsService = plugins.GetPlugin<ISettingsService>();

            // Despite the variable name, this descriptor is bound to AutoSetExport; it is the only
            // user-visible setting.
            PropertyDescriptor renderSoundVolumesDescriptor = new BoundPropertyDescriptor(this, "AutoSetExport", "Disable Unreferenced Assets", "Settings", "Automatically set assets which are not referenced by a game object to be excluded from the exported scene");

            PropertyDescriptor[] userDescriptors = new PropertyDescriptor[] {
                renderSoundVolumesDescriptor,
            };
            PropertyDescriptorCollection propDescriptors = new System.ComponentModel.PropertyDescriptorCollection(userDescriptors);
            settingsService.RegisterUserSettings("Scene Editor Settings", propDescriptors);

            // The persisted set includes the user descriptor plus the last path and mode, under a
            // fixed GUID. Changing the GUID drops settings saved before.
            PropertyDescriptorCollection descriptors = new PropertyDescriptorCollection(userDescriptors);
            PropertyDescriptor lastProjectPathDescriptor = new BoundPropertyDescriptor(this, "LastProjectPath", "The last Project Path", null, null, null);
            PropertyDescriptor defaultModeDescriptor = new BoundPropertyDescriptor(this, "Mode", "Default Mode", "Settings", "The default editor mode to use.", null);
            descriptors.Add(lastProjectPathDescriptor);
            descriptors.Add(defaultModeDescriptor);
            settingsService.RegisterSettings(new Guid("{EDD4D864-E71A-4d76-BAF4-7903FAB09F7E}"), descriptors);

            return true;
        }
    }
}
