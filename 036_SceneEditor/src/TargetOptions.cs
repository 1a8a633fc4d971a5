/*
 * Shows a fixed-size dialog that collects launch settings for the active scene document and stores
 * them per scene in launchoptions.xml in the working directory. The constructor maps a project
 * path to its scene path, reads any matching SCENE element through GetTargetLaunchOptions, and
 * fills the controls from it. Change handlers and CanLaunch keep the controls' enabled states in
 * step with the scene type and the online or offline choice. On OK, ValidateForm checks the key
 * and object id, then SaveTargetOptions creates or rewrites that scene's SCENE element, and the
 * dialog closes only if the save worked. A static dictionary of profiler panel checkboxes is
 * shared by instances and by the static reader, so panel flags are read only for panels that a
 * constructed dialog has registered.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using Pridaren.Games;
using Home.Core;
using Home.Object;
using Home.Profile;
using Home.Editors;
using Home.Scene;
using Home.Scripting;
using Home.Object.Controls.Browser;

namespace SceneEditor
{
    /// <summary>
    /// This dialog prompts the user for the required launch parameters before launching the current game level in CLM
    /// </summary>
    public class TargetOptions : Form
    {
        #region Members

        /// <summary>
        /// Fixed object id that SceneButton_Click puts into the profile id box.
        /// </summary>
        private static string ms_kSceneObjectUuid = "00000000-00000000-00000000-00000001";
        /// <summary>
        /// Static, so every dialog instance and the static GetTargetLaunchOptions share one map.
        /// The constructor clears it before adding boxes, so it holds the boxes of the most
        /// recently constructed dialog. Without the Clear, the second dialog's Add calls would
        /// throw on duplicate keys.
        /// </summary>
        private static Dictionary<Profiler.Panels, CheckBox> m_profilerCheckboxes = new Dictionary<Profiler.Panels, CheckBox>();

        /// <summary>
        /// Value written as the LANVALIOFlags attribute when group join is checked. On load, any
        /// stored value counts as checked.
        /// </summary>
        private const int GROUP_JOIN_FLAG = 512;
        /// <summary>
        /// Scene type that CanLaunch looks up in Config.Instance.SupportedSceneTypes. It is set
        /// from the loaded options and can be replaced by sceneTypeButton_Click.
        /// </summary>
        private Home.Core.SceneType m_currentSceneType;

        /// <summary>
        /// Access object id taken from the loaded options. SaveTargetOptions writes it back as
        /// accessObject, or removes that attribute when it is null or empty.
        /// </summary>
        private string m_accessObjectUuid;

        // Used for object browser - so we can see server objects.  We could go client specific, if couched in a abstraction...
        private ObjectBrowserControlForm m_browser;
        /// <summary>
        /// Closing handler created once by browseAccessObjectBrowser_Click and reused on later
        /// clicks.
        /// </summary>
        private FormClosingEventHandler m_accessObjectBrowserEventHandler;
        
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public TargetOptions()
        {
            // Must run first, because AddProfilerCheckbox adds the new boxes to
            // panelProfilerOptions, which InitializeComponent creates.
            InitializeComponent();

            // Setup profiler check boxes
            m_profilerCheckboxes.Clear();
            // Only the Information panel starts checked. The Text of each box is also the prefix
            // of its XML attribute name, for example "Memory" becomes "MemoryPanel".
            AddProfilerCheckbox(Profiler.Panels.kInfo,  "Information",  true);
            AddProfilerCheckbox(Profiler.Panels.kMemory, "Memory",       false);
            AddProfilerCheckbox(Profiler.Panels.kNetwork,   "Network",      false);
            AddProfilerCheckbox(Profiler.Panels.kCpu,   "Cpu",      false);
            AddProfilerCheckbox(Profiler.Panels.kGpu,   "Gpu",       false);

            // Get the active document path for reference.
            string activeDocumentPath = PathUtilities.GetActiveDocument(true);

            // Check the active document path is a .scene - otherwise it's a .sceneproject, and we need to get the converted .scene path.
            string extension = Path.GetExtension( activeDocumentPath );
            // Launch options are keyed by the scene path. For a project file only the extension is
            // swapped, so "a/b.sceneproject" maps to "a/b.scene" when those are the two
            // extensions.
            if (extension == SceneConverter.SceneProjectExtension)
            {
                activeDocumentPath = Path.ChangeExtension(activeDocumentPath, SceneConverter.SceneExtension);
            }

            // Returns null when the file or a matching SCENE element is absent, or when a required
            // attribute is missing. The controls then keep their designer defaults: offline,
            // validate checked, profiling off.
            TargetLaunchOptions previousOptions = GetTargetLaunchOptions(activeDocumentPath);
            // Set before any control below is changed, because the radio button change handlers
            // call CanLaunch, which reads this field.
            m_currentSceneType = SceneFileCommands.GetSceneType(previousOptions);
            if (previousOptions != null)
            {
                // Set the SceneKey text box as the SceneID variable as this is how it is setup in previous versions of this application
                KeyTextBox.Text = previousOptions.SceneID;

                // Offline is the designer default, so only the online case needs setting. Checking
                // Online fires its handler, which enables the online group box and re-runs
                // CanLaunch.
                if (previousOptions.Online)
                {
                    OnlineRadioButton.Checked = true;
                    OfflineRadioButton.Checked = false;
                }
                checkBoxLuaDebugging.Checked = previousOptions.EnableLuaDebugging;
                // The kit choice is editable only while Lua debugging is on.
                // checkBoxLuaDebugging_CheckedChanged keeps this pairing when the user toggles it.
                radioButtonDevkit.Enabled = previousOptions.EnableLuaDebugging;
                radioButtonTestkit.Enabled = previousOptions.EnableLuaDebugging;

                // Only the exact lowercase string "devkit" selects Devkit. Any other value selects
                // Testkit.
                if (previousOptions.Kit == "devkit")
                {
                    radioButtonDevkit.Checked = true;
                }
                else
                {
                    radioButtonTestkit.Checked = true;
                }

                checkBoxValidate.Checked = previousOptions.RunValidations;

                // Group join is checked whenever LANVALIOFlags holds any value. The value is not
                // compared with GROUP_JOIN_FLAG.
                chkGroupJoin.Checked = previousOptions.LANVALIOFlags != null ? true : false;

                // Checking the box fires checkBoxProfiler_CheckedChanged, which enables the object
                // id box, the panel boxes and the browse buttons.
                checkBoxProfiler.Checked = previousOptions.Profile;
                if (previousOptions.Profile)
                {
                    textBoxProfileID.Text = previousOptions.ProfileId;
                    // Each key in Profiler.PanelKeys is looked up in the dictionary filled above,
                    // so every panel key needs a registered box.
                    foreach (Profiler.Panels panel in Profiler.PanelKeys)
                    {
                        m_profilerCheckboxes[panel].Checked = previousOptions.IsProfilerPanelEnabled(panel);
                    }
                }

                // Kept only so SaveTargetOptions can write it back. No control in this dialog
                // shows it.
                m_accessObjectUuid = previousOptions.AccessObjectUuid;
            }

            // Also covers the no-options case. The designer sets Offline checked before its
            // handler is attached, so nothing else disables the group box at startup.
            if (OfflineRadioButton.Checked)
            {
                groupBoxOnline.Enabled = false;
            }
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Returns the launch options set for the current document path, or null if there aren't any
        /// </summary>
        /// <returns>The launch options</returns>
        public static TargetLaunchOptions GetTargetLaunchOptions(string path)
        {
            // The file name is relative, so it resolves against the process's current directory,
            // the same location SaveTargetOptions writes to.
            XmlDocument xmlDoc = new XmlDocument();

            if (!File.Exists("launchoptions.xml"))
                return null;

            using (XmlReader reader = XmlReader.Create("launchoptions.xml"))
            {
                xmlDoc.Load(reader);
            }

            // Only the first SCENE element whose lowercased config attribute equals path is used.
            XmlNodeList sceneTargets = xmlDoc.DocumentElement.GetElementsByTagName("SCENE");

            foreach (XmlNode sceneTargetNode in sceneTargets)
            {
                // Match the node that is the set for this level
                if (sceneTargetNode.Attributes["config"] != null && sceneTargetNode.Attributes["config"].Value.ToLower() == path)
                {
                    // Required fields
                    string name = GetAttribute(sceneTargetNode, "Name", true);
                    // A missing required attribute has already raised a message in GetAttribute.
                    // break ends the search, so the method returns null rather than trying later
                    // SCENE elements.
                    if (name == null)
                        break;

                    // Optional, so a missing Type yields an empty string, not null.
                    string typeStr = GetAttribute(sceneTargetNode, "Type", false);

                    string sceneID = GetAttribute(sceneTargetNode, "SceneID", true);
                    if (sceneID == null)
                        break;

                    // Optional fields
                    string online = GetAttribute(sceneTargetNode, "online", false);
                    string kit = GetAttribute(sceneTargetNode, "Kit", false);
                    string luaDebugging = GetAttribute(sceneTargetNode, "LuaDebugging", false);
                    string profile = GetAttribute(sceneTargetNode, "profile", false);
                    string profileID = GetAttribute(sceneTargetNode, "profileID", false);
                    string accessObject = GetAttribute(sceneTargetNode, "accessObject", false);
                    string LANVALIOFlags = GetAttribute(sceneTargetNode, "LANVALIOFlags", false);
                    string runValidations = GetAttribute(sceneTargetNode, "RunValidations", false);

                    // Set the options
                    TargetLaunchOptions launchOptions = new TargetLaunchOptions();
                    launchOptions.Name = name;
                    
                    // Enum.TryParse leaves the default SceneType when the text does not name a
                    // member, so an unknown type falls back to the default rather than failing.
                    SceneType sceneType = new SceneType();
                    if (typeStr != null)
                    {
                        Enum.TryParse<SceneType>(typeStr, out sceneType);
                    }
                    launchOptions.Type = sceneType;
                    
                    launchOptions.SceneID = sceneID;
                    launchOptions.Path = path;
                    // Boolean attributes compare case-insensitively with "true". For example,
                    // "True" gives true, while "yes" or "1" give false.
                    if (!String.IsNullOrEmpty(online))
                    {
                        launchOptions.Online = (online.ToLower() == "true");
                    }
                    else
                    {
                        launchOptions.Online = false;
                    }
                    if (!String.IsNullOrEmpty(kit))
                    {
                        launchOptions.Kit = kit;
                    }
                    if (!String.IsNullOrEmpty(luaDebugging))
                    {
                        launchOptions.EnableLuaDebugging = (luaDebugging.ToLower() == "true");
                    }
                    else
                    {
                        launchOptions.EnableLuaDebugging = false;
                    }
                    if (!String.IsNullOrEmpty(profile))
                    {
                        launchOptions.Profile = (profile.ToLower() == "true");
                    }
                    else
                    {
                        launchOptions.Profile = false;
                    }
                    // Unlike the flags above, this one has no else branch. A missing
                    // RunValidations leaves whatever default TargetLaunchOptions gives.
                    // SaveTargetOptions writes it only as "false".
                    if (!String.IsNullOrEmpty(runValidations))
                    {
                        launchOptions.RunValidations = (runValidations.ToLower() == "true");
                    }
                    // The value must be a decimal integer string, or Convert.ToInt32 throws
                    // FormatException.
                    if (!String.IsNullOrEmpty(LANVALIOFlags))
                    {
                        launchOptions.LANVALIOFlags = Convert.ToInt32(LANVALIOFlags);
                    }

                    // Panel flags and the profile id are read only when profiling is on, matching
                    // SaveTargetOptions, which removes them when profiling is off.
                    if (launchOptions.Profile)
                    {
                        if (!String.IsNullOrEmpty(profileID))
                        {
                            launchOptions.ProfileId = profileID;
                        }

                        // Enable panels
                        foreach (KeyValuePair<Profiler.Panels, CheckBox> keyValue in m_profilerCheckboxes)
                        {
                            // The attribute name comes from the box caption plus "Panel", so
                            // renaming a caption in the constructor orphans its saved attribute.
                            string enabled = GetAttribute(sceneTargetNode, keyValue.Value.Text + "Panel", false);
                            if (!String.IsNullOrEmpty(enabled))
                            {
                                launchOptions.ToggleProfilerPanel(keyValue.Key, (enabled.ToLower() == "true"));
                            }
                        }
                    }

                    if (!String.IsNullOrEmpty(accessObject))
                    {
                        launchOptions.AccessObjectUuid = accessObject;
                    }
                    else
                    {
                        launchOptions.AccessObjectUuid = null;
                    }

                    return launchOptions;
                }
            }

            return null;
        }


        /// <summary>
        /// A null id is ignored and the profile id box keeps its text.
        /// </summary>
        public void SetSelectedObjectId(Uuid uuid)
        {
            if (uuid != null)
            {
                textBoxProfileID.Text = uuid.ToString();
            }
        }



        /// <summary>
        /// Validates the key - returns true if it is a valid scene key
        /// </summary>
        /// <returns>Whether the key is valid or not</returns>
        private bool ValidateKey(string key)
        {
            // Accepts only the 8-4-4-4-12 grouping of hex digits with nothing around it. For
            // example, "0123abcd-0000-0000-0000-00000000abcd" matches, and a leading space fails.
            Regex regex = new Regex("^([0-9A-Fa-f]){8}-([0-9A-Fa-f]){4}-([0-9A-Fa-f]){4}-([0-9A-Fa-f]){4}-([0-9A-Fa-f]){12}$");
            Match match = regex.Match(key);

            return match.Success;
        }

        /// <summary>
        /// Validates the form - returns true if all input fields are valid
        /// </summary>
        /// <returns>Whether the form is valid or not</returns>
        private bool ValidateForm()
        {
            // The key is checked only when launching online. Offline launches keep whatever text
            // the box holds.
            if (OnlineRadioButton.Checked)
            {
                bool isValidKey = ValidateKey(KeyTextBox.Text);

                if (!isValidKey)
                {
                    errorProvider1.SetError(KeyTextBox, "This key isn't valid");
                    return false;
                }
                else
                {
                    // Clears any earlier key error once the key passes.
                    errorProvider1.SetError(KeyTextBox, "");
                }
            }

            // An empty object id passes. Otherwise the text must be accepted by the Uuid
            // constructor, and any exception it throws marks the field invalid.
            if (checkBoxProfiler.Checked && !String.IsNullOrEmpty(textBoxProfileID.Text))
            {
                try
                {
                    Uuid uuid = new Uuid(textBoxProfileID.Text);
                }
                catch
                {
                    errorProvider1.SetError(textBoxProfileID, "This is not a valid Object ID");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Get an attribute from an XMLDocument
        /// </summary>
        private static string GetAttribute(XmlNode node, string attributeName, bool errorIfNotFound)
        {
            // Returns the attribute value if present. A missing required attribute shows a message
            // and returns null. A missing optional attribute returns an empty string. Callers rely
            // on null only for required fields.
            XmlAttribute attribute = node.Attributes[attributeName];
            if (attribute != null)
            {
                return attribute.Value;
            }
            else if (errorIfNotFound)
            {
                Home.Editors.Reporting.Message.Show(String.Format("The required attribute {0} was not found in launchoptions.xml", attributeName));
                return null;
            }

            return string.Empty;
        }

        /// <summary>
        /// Updates or creates an attribute in an XMLDocument with the given element
        /// </summary>
        private static void UpdateOrCreateAttribute(XmlDocument document, XmlNode node, string attributeName, string attributeValue)
        {
            XmlAttribute attribute = node.Attributes[attributeName];
            if (attribute == null)
            {
                // The attribute is created through the owning document, then appended, so existing
                // attributes keep their position and only the value changes.
                attribute = document.CreateAttribute(attributeName);
                node.Attributes.Append(attribute);
            }
            attribute.Value = attributeValue;
        }

        /// <summary>
        /// Removes an attribute from an XMLDocument
        /// </summary>
        /// <param name="node">The XMLDocument</param>
        /// <param name="attributeName">The Attribute Name</param>
        private static void RemoveAttribute(XmlNode node, string attributeName)
        {
            // A missing attribute is a no-op, so callers can remove attributes without checking
            // first.
            XmlAttribute attribute = node.Attributes[attributeName];
            if (attribute != null)
            {
                node.Attributes.Remove(attribute);
            }
        }

        /// <summary>
        /// Each box starts disabled and becomes editable only through
        /// checkBoxProfiler_CheckedChanged. The panel enum is stored in Tag and the box in the
        /// shared dictionary. A second call with the same panel throws, because Dictionary.Add
        /// rejects duplicate keys.
        /// </summary>
        private CheckBox AddProfilerCheckbox(Profiler.Panels panel, string title, bool check)
        {
            CheckBox box = new CheckBox();
            box.Text = title;
            box.Tag = panel;
            box.Checked = check;
            box.Enabled = false;
            box.Dock = DockStyle.Right;
            panelProfilerOptions.Controls.Add(box);
            m_profilerCheckboxes.Add(panel, box);

            return box;
        }

        /// <summary>
        /// Saves the target options
        /// </summary>
        /// <returns>Whether saving the options was successful or not</returns>
        private bool SaveTargetOptions(string path)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            xmlDoc.XmlResolver = null;

            try
            {
                // Only a missing file is handled, by starting a new document with a SETTINGS root.
                // Other load errors propagate to the caller.
                xmlDoc.Load(path);
            }
            catch (FileNotFoundException)
            {
                XmlElement rootNode = xmlDoc.CreateElement("SETTINGS");
                xmlDoc.AppendChild(rootNode);
            }

            string activeDocumentPath = PathUtilities.GetActiveDocument(true);

            // Check the active document path is a .scene - otherwise it's a .sceneproject, and we need to get the converted .scene path.
            string extension = Path.GetExtension(activeDocumentPath);
            if (extension == SceneConverter.SceneProjectExtension)
            {
                activeDocumentPath = Path.ChangeExtension(activeDocumentPath, SceneConverter.SceneExtension);
            }
            // Uses the same lowercase config match as GetTargetLaunchOptions, so the element saved
            // here is the one read back on the next open.
            XmlNodeList sceneTargets = xmlDoc.DocumentElement.GetElementsByTagName("SCENE");
            XmlNode sceneTargetNode = null;

            // Look for existing matching nodes
            foreach (XmlNode node in sceneTargets)
            {
                // Match the node that is the set for this level
                if (node.Attributes["config"] != null && node.Attributes["config"].Value.ToLower() == activeDocumentPath)
                {
                    sceneTargetNode = node;
                    break;
                }
            }

            // If we did not find a node already create one
            if (sceneTargetNode == null)
            {
                sceneTargetNode = xmlDoc.CreateElement("SCENE");
                xmlDoc.DocumentElement.AppendChild(sceneTargetNode);
                
                // config is written only on a new element, so an existing element keeps its stored
                // path text.
                UpdateOrCreateAttribute(xmlDoc, sceneTargetNode, "config", activeDocumentPath);
            }

            // Update or create attributes
            UpdateOrCreateAttribute(xmlDoc, sceneTargetNode, "Name", PathUtilities.GetDocumentName(false));
            // SceneID is always written, even offline, and the constructor reloads it into the key
            // box.
            UpdateOrCreateAttribute(xmlDoc, sceneTargetNode, "SceneID", KeyTextBox.Text);
            UpdateOrCreateAttribute(xmlDoc, sceneTargetNode, "online", OnlineRadioButton.Checked.ToString());

            // Group join stores the fixed flag value or removes the attribute entirely, because
            // the reader treats any present value as checked.
            if (chkGroupJoin.Checked)
                UpdateOrCreateAttribute(xmlDoc, sceneTargetNode, "LANVALIOFlags", GROUP_JOIN_FLAG.ToString());
            else
                RemoveAttribute(sceneTargetNode, "LANVALIOFlags");


            // Kit is stored only alongside LuaDebugging, so turning debugging off also drops the
            // kit choice.
            if (checkBoxLuaDebugging.Checked)
            {
                UpdateOrCreateAttribute(xmlDoc, sceneTargetNode, "LuaDebugging", "true");
                UpdateOrCreateAttribute(xmlDoc, sceneTargetNode, "Kit", (radioButtonDevkit.Checked ? "devkit" : "testkit"));
            }
            else
            {
                RemoveAttribute(sceneTargetNode, "LuaDebugging");
                RemoveAttribute(sceneTargetNode, "Kit");
            }

            // The default, checked, is stored by removing the attribute. Only an unchecked box
            // leaves a "false" marker.
            if (!checkBoxValidate.Checked)
            {
                UpdateOrCreateAttribute(xmlDoc, sceneTargetNode, "RunValidations", "false");
            }
            else
            {
                RemoveAttribute(sceneTargetNode, "RunValidations");
            }

            // With profiling on, each panel is stored as "<caption>Panel" = "true" when checked
            // and removed when not. For example, only Memory checked gives MemoryPanel="true" and
            // no other panel attributes. With profiling off, all profiling attributes are removed.
            if (checkBoxProfiler.Checked)
            {
                UpdateOrCreateAttribute(xmlDoc, sceneTargetNode, "profile", "true");
                if (!String.IsNullOrEmpty(textBoxProfileID.Text))
                {
                    UpdateOrCreateAttribute(xmlDoc, sceneTargetNode, "profileID", textBoxProfileID.Text);
                }
                else
                {
                    RemoveAttribute(sceneTargetNode, "profileID");
                }

                // Save panels
                foreach (CheckBox box in m_profilerCheckboxes.Values)
                {
                    if (box.Checked)
                    {
                        UpdateOrCreateAttribute(xmlDoc, sceneTargetNode, box.Text + "Panel", "true");
                    }
                    else
                    {
                        RemoveAttribute(sceneTargetNode, box.Text + "Panel");
                    }
                }
            }
            else
            {
                RemoveAttribute(sceneTargetNode, "profile");
                RemoveAttribute(sceneTargetNode, "profileID");

                // Remove saved panels
                foreach (CheckBox box in m_profilerCheckboxes.Values)
                {
                    RemoveAttribute(sceneTargetNode, box.Text + "Panel");
                }
            }

            if (!String.IsNullOrEmpty(m_accessObjectUuid))
            {
                UpdateOrCreateAttribute(xmlDoc, sceneTargetNode, "accessObject", m_accessObjectUuid);
            }
            else
            {
                RemoveAttribute(sceneTargetNode, "accessObject");
            }

            // Save
            try
            {
                // A save failure is reported and returns false, so OKButton_Click leaves the
                // dialog open.
                xmlDoc.Save(path);
            }
            catch (Exception ex)
            {
                Home.Editors.Reporting.Error.Show("Could not save launchoptions.xml: " + ex.Message);
                return false;
            }

            return true;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// A event handler for when the user clicks the ok button
        /// </summary>
        void OKButton_Click(object sender, EventArgs e)
        {
            // With no active document the dialog closes without validating or saving.
            string activeDocument = PathUtilities.GetActiveDocument(true);
            if ( activeDocument == "" )
            {
                Close();
                return;
            }

            if (!ValidateForm())
                return;

            // The dialog closes only after a successful save. On failure the user can correct the
            // problem and press OK again.
            if (SaveTargetOptions("launchoptions.xml"))
            {
                Close();
            }
        }

        /// <summary>
        /// This event hander is called if any button is clicked that should abort the choice of options
        /// </summary>
        void AbortButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// This even hander is called if the online radioButton changes
        /// </summary>
        void OnlineRadioButton_CheckedChanged(object sender, EventArgs e)
        {

            // Both radio handlers fire on each switch. Only the newly checked button's handler
            // changes the group box, and each handler re-runs CanLaunch.
            RadioButton button = (RadioButton)sender;
            if (button.Checked)
            {
                groupBoxOnline.Enabled = true;
            }
            CanLaunch();
        }

        /// <summary>
        /// This even hander is called if the offline radioButton changes
        /// </summary>
        void OfflineRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton button = (RadioButton)sender;
            if (button.Checked)
            {
                groupBoxOnline.Enabled = false;
            }

            CanLaunch();
        }

        /// <summary>
        /// This event hander is called when the checkBoxLuaDebugging checkbox changes, allows the radio buttons to be disabled or enabled
        /// </summary>
        void checkBoxLuaDebugging_CheckedChanged(object sender, EventArgs e)
        {
            // Only enablement follows the checkbox. The selected kit is kept while the buttons are
            // disabled.
            radioButtonDevkit.Enabled = checkBoxLuaDebugging.Checked;
            radioButtonTestkit.Enabled = checkBoxLuaDebugging.Checked;
        }


        /// <summary>
        /// This event handler is called when the profiler checkbox changed
        /// </summary>
        void checkBoxProfiler_CheckedChanged(object sender, EventArgs e)
        {
            // Enables or disables every profiling control together, including the panel boxes,
            // which AddProfilerCheckbox creates disabled.
            labelObjectID.Enabled = checkBoxProfiler.Checked;
            textBoxProfileID.Enabled = checkBoxProfiler.Checked;
            foreach (CheckBox box in m_profilerCheckboxes.Values)
            {
                box.Enabled = checkBoxProfiler.Checked;
            }
            buttonBrowser.Enabled = checkBoxProfiler.Checked;
            SceneObjectButton.Enabled = checkBoxProfiler.Checked;
        }

        private void CreateObjectBrowser()
        {
            // The browser is created once and kept in m_browser, so later openings reuse the same
            // form instance.
            if (m_browser == null)
            {
                m_browser = new ObjectBrowserControlForm();
            }
        }

        private void ToggleBrowserWindow(FormClosingEventHandler handler)
        {
            // When no browser exists yet, one is created and shown modally. When one already
            // exists, it is closed instead. The handler argument is not used in this method.
            if (m_browser == null)
            {
                this.CreateObjectBrowser();
                DialogResult result = m_browser.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // Also sets this dialog's own DialogResult to OK before copying the selected
                    // object id into the profile box.
                    this.DialogResult = DialogResult.OK;
                    if (m_browser.SelectedObjectUuid != null)
                    {
                        // Update the profile ID
                        textBoxProfileID.Text = m_browser.SelectedObjectUuid.ToString();
                    }
                }
            }
            else
            {
                m_browser.Close();
            }
        }

        private void buttonBrowser_Click(object sender, EventArgs e)
        {
            // Reuses the cached browser. The profile id changes only when the browser returns OK
            // with a selection, so Cancel leaves the text unchanged.
            CreateObjectBrowser();
            DialogResult result = m_browser.ShowDialog();
            if (result == DialogResult.OK)
            {
                if (m_browser.SelectedObjectUuid != null)
                {
                    // Update the profile ID
                    textBoxProfileID.Text = m_browser.SelectedObjectUuid.ToString();
                }
            }
        }

        private void browseAccessObjectBrowser_Click(object sender, EventArgs e)
        {
            // The handler is created once and reused on later clicks.
            if (m_accessObjectBrowserEventHandler == null)
            {
                m_accessObjectBrowserEventHandler = new FormClosingEventHandler(OnAccessObjectBrowserFormClosing);
            }

            ToggleBrowserWindow(m_accessObjectBrowserEventHandler);
        }

        void OnAccessObjectBrowserFormClosing(object sender, FormClosingEventArgs e)
        {
        }
        void TargetOptions_FormClosing(object sender, FormClosingEventArgs e)
        {
        }
        #endregion

        private void TargetOptions_Load(object sender, EventArgs e)
        {
            // The description text comes from localisation at load time, replacing the designer's
            // placeholder text. CanLaunch then sets the initial state of OK and group join.
            SceneKeyTextBox.Text = ApplicationLocalisation.Instance.GetPhrase("TargetOptionsSceneKeyDescription");
            CanLaunch();
        }

        internal void CanLaunch()
        {
            // Each call starts from an enabled OK and a disabled group join, then applies the
            // rules below, so repeated calls give the same result for the same inputs.
            OKButton.Enabled = true;

            // Disable the enable group join check box first
            chkGroupJoin.Enabled = false;

            // Get the scene type name
            string sceneTypeName = Config.Instance.SupportedSceneTypes[m_currentSceneType].Name;

            // Group join only applies to lobby scenes launched online - otherwise clear the option
            string lowerCaseSceneTypeName = sceneTypeName.ToLower();
            // Group join is cleared for scene types outside the listed set, and for any type when
            // offline. For example, a "PublicLobby" scene launched offline loses its group join
            // tick.
            if ((lowerCaseSceneTypeName != "publiclobby" 
                && lowerCaseSceneTypeName != "game16space" 
                && lowerCaseSceneTypeName != "game32space"
                && lowerCaseSceneTypeName != "moviespace"
                && lowerCaseSceneTypeName != "arcadespace"
                && lowerCaseSceneTypeName != "game60space"
                && lowerCaseSceneTypeName != "publicnovideo"
                ) 
                || OfflineRadioButton.Checked)
            {
                chkGroupJoin.Checked = false;
            }

            // If it's a clubhouse scene they need a key - so if offline enabled disable the ok button
            if (lowerCaseSceneTypeName == "clubhouse" && OfflineRadioButton.Checked)
            {
                OKButton.Enabled = false;
            }

            // The only option that can toggle the group join is online - otherwise disable
            if (lowerCaseSceneTypeName == "publiclobby" 
                || lowerCaseSceneTypeName == "game16space" 
                || lowerCaseSceneTypeName == "game32space"
                || lowerCaseSceneTypeName == "moviespace"
                || lowerCaseSceneTypeName == "arcadespace"
                || lowerCaseSceneTypeName == "game60space"
                || lowerCaseSceneTypeName == "publicnovideo")
            {
                if (!OfflineRadioButton.Checked)
                {
                    chkGroupJoin.Enabled = true;
                }
            }
        }

        private void SceneButton_Click(object sender, EventArgs e)
        {
            // Fills the profile id box with the fixed id in ms_kSceneObjectUuid.
            textBoxProfileID.Text = ms_kSceneObjectUuid;
        }

        private void chkGroupJoin_CheckedChanged(object sender, EventArgs e)
        {
            
        }

        private void sceneTypeButton_Click(object sender, EventArgs e)
        {
            // Runs the scene type editor. The type is re-read only if the editor reports a change,
            // and CanLaunch always re-runs afterwards.
            SceneFileCommands cmds = LevelEditorApplication.Plugins.GetPlugin<SceneFileCommands>();
            if (cmds.EditSceneType())
            {
                m_currentSceneType = SceneFileCommands.GetSceneType();
            }
            CanLaunch();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Container for the error providers and tooltips created in InitializeComponent. Dispose
        /// releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private RadioButton OnlineRadioButton;
        private RadioButton OfflineRadioButton;
        private Button OKButton;
        private Button AbortButton;
        private TextBox KeyTextBox;
        private Label KeyLabel;
        private TextBox SceneKeyTextBox;
        private ErrorProvider errorProvider1;
        private ToolTip HelpToolTip;
        private Panel panel2;
        private RadioButton radioButtonDevkit;
        private RadioButton radioButtonTestkit;
        private CheckBox checkBoxLuaDebugging;
        private GroupBox groupBoxDebugging;
        private GroupBox groupBoxOnline;
        private CheckBox checkBoxProfiler;
        private TextBox textBoxProfileID;
        private Label labelObjectID;
        private GroupBox groupBox1;
        private Button buttonBrowser;
        private TableLayoutPanel panelProfilerOptions;
        private Button SceneObjectButton;
        private CheckBox chkGroupJoin;
        private CheckBox checkBoxValidate;
        private ToolTip PlayerCapToolTip;
        private ToolTip FlashPlayerToolTip;
        private ErrorProvider errorProviderSceneDetails;
        private Button sceneTypeButton;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the component container only for an explicit dispose, then lets the base
            // form release its own controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls. Offline and "Validate before launch" start checked.
        /// Enter maps to OK and Escape to Cancel. The change handlers are attached after each
        /// control's initial Checked value is set.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TargetOptions));
            this.OnlineRadioButton = new RadioButton();
            this.OfflineRadioButton = new RadioButton();
            this.OKButton = new Button();
            this.AbortButton = new Button();
            this.SceneKeyTextBox = new TextBox();
            this.KeyTextBox = new TextBox();
            this.KeyLabel = new Label();
            this.errorProvider1 = new ErrorProvider(this.components);
            this.HelpToolTip = new ToolTip(this.components);
            this.SceneObjectButton = new Button();
            this.panel2 = new Panel();
            this.sceneTypeButton = new Button();
            this.checkBoxLuaDebugging = new CheckBox();
            this.radioButtonDevkit = new RadioButton();
            this.radioButtonTestkit = new RadioButton();
            this.groupBoxDebugging = new GroupBox();
            this.panelProfilerOptions = new TableLayoutPanel();
            this.buttonBrowser = new Button();
            this.checkBoxProfiler = new CheckBox();
            this.textBoxProfileID = new TextBox();
            this.labelObjectID = new Label();
            this.groupBoxOnline = new GroupBox();
            this.chkGroupJoin = new CheckBox();
            this.groupBox1 = new GroupBox();
            this.checkBoxValidate = new CheckBox();
            this.PlayerCapToolTip = new ToolTip(this.components);
            this.FlashPlayerToolTip = new ToolTip(this.components);
            this.errorProviderSceneDetails = new ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.panel2.SuspendLayout();
            this.groupBoxDebugging.SuspendLayout();
            this.groupBoxOnline.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSceneDetails)).BeginInit();
            this.SuspendLayout();
            // 
            // OnlineRadioButton
            // 
            this.OnlineRadioButton.AutoSize = true;
            this.OnlineRadioButton.Location = new System.Drawing.Point(9, 73);
            this.OnlineRadioButton.Name = "OnlineRadioButton";
            this.OnlineRadioButton.Size = new System.Drawing.Size(94, 17);
            this.OnlineRadioButton.TabIndex = 1;
            this.OnlineRadioButton.Text = "Launch Online";
            this.OnlineRadioButton.UseVisualStyleBackColor = true;
            this.OnlineRadioButton.CheckedChanged += new EventHandler(this.OnlineRadioButton_CheckedChanged);
            // 
            // OfflineRadioButton
            // 
            this.OfflineRadioButton.AutoSize = true;
            this.OfflineRadioButton.Checked = true;
            this.OfflineRadioButton.Location = new System.Drawing.Point(9, 50);
            this.OfflineRadioButton.Name = "OfflineRadioButton";
            this.OfflineRadioButton.Size = new System.Drawing.Size(94, 17);
            this.OfflineRadioButton.TabIndex = 0;
            this.OfflineRadioButton.TabStop = true;
            this.OfflineRadioButton.Text = "Launch Offline";
            this.OfflineRadioButton.UseVisualStyleBackColor = true;
            this.OfflineRadioButton.CheckedChanged += new EventHandler(this.OfflineRadioButton_CheckedChanged);
            // 
            // OKButton
            // 
            this.OKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.OKButton.Location = new System.Drawing.Point(610, 14);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 6;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new EventHandler(this.OKButton_Click);
            // 
            // AbortButton
            // 
            this.AbortButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.AbortButton.DialogResult = DialogResult.Cancel;
            this.AbortButton.Location = new System.Drawing.Point(529, 14);
            this.AbortButton.Name = "AbortButton";
            this.AbortButton.Size = new System.Drawing.Size(75, 23);
            this.AbortButton.TabIndex = 7;
            this.AbortButton.Text = "Cancel";
            this.AbortButton.UseVisualStyleBackColor = true;
            this.AbortButton.Click += new EventHandler(this.AbortButton_Click);
            // 
            // SceneKeyTextBox
            // 
            this.SceneKeyTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.SceneKeyTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.SceneKeyTextBox.BorderStyle = BorderStyle.None;
            this.SceneKeyTextBox.Location = new System.Drawing.Point(9, 65);
            this.SceneKeyTextBox.Multiline = true;
            this.SceneKeyTextBox.Name = "SceneKeyTextBox";
            this.SceneKeyTextBox.ReadOnly = true;
            this.SceneKeyTextBox.Size = new System.Drawing.Size(246, 50);
            this.SceneKeyTextBox.TabIndex = 5;
            this.SceneKeyTextBox.Text = "Unlocalised";
            // 
            // KeyTextBox
            // 
            this.KeyTextBox.Location = new System.Drawing.Point(9, 39);
            this.KeyTextBox.Name = "KeyTextBox";
            this.KeyTextBox.Size = new System.Drawing.Size(246, 20);
            this.KeyTextBox.TabIndex = 3;
            // 
            // KeyLabel
            // 
            this.KeyLabel.AutoSize = true;
            this.KeyLabel.Location = new System.Drawing.Point(6, 23);
            this.KeyLabel.Name = "KeyLabel";
            this.KeyLabel.Size = new System.Drawing.Size(62, 13);
            this.KeyLabel.TabIndex = 2;
            this.KeyLabel.Text = "Scene Key:";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // SceneObjectButton
            // 
            this.SceneObjectButton.Enabled = false;
            this.SceneObjectButton.Location = new System.Drawing.Point(296, 146);
            this.SceneObjectButton.Name = "SceneObjectButton";
            this.SceneObjectButton.Size = new System.Drawing.Size(47, 20);
            this.SceneObjectButton.TabIndex = 15;
            this.SceneObjectButton.Text = "Scene";
            this.HelpToolTip.SetToolTip(this.SceneObjectButton, "Profile the scene script");
            this.SceneObjectButton.UseVisualStyleBackColor = true;
            this.SceneObjectButton.Click += new EventHandler(this.SceneButton_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.sceneTypeButton);
            this.panel2.Controls.Add(this.AbortButton);
            this.panel2.Controls.Add(this.OKButton);
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 288);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(697, 49);
            this.panel2.TabIndex = 10;
            // 
            // sceneTypeButton
            // 
            this.sceneTypeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.sceneTypeButton.Location = new System.Drawing.Point(12, 14);
            this.sceneTypeButton.Name = "sceneTypeButton";
            this.sceneTypeButton.Size = new System.Drawing.Size(98, 23);
            this.sceneTypeButton.TabIndex = 8;
            this.sceneTypeButton.Text = "Edit Scene Type";
            this.sceneTypeButton.UseVisualStyleBackColor = true;
            this.sceneTypeButton.Click += new EventHandler(this.sceneTypeButton_Click);
            // 
            // checkBoxLuaDebugging
            // 
            this.checkBoxLuaDebugging.AutoSize = true;
            this.checkBoxLuaDebugging.Location = new System.Drawing.Point(6, 27);
            this.checkBoxLuaDebugging.Name = "checkBoxLuaDebugging";
            this.checkBoxLuaDebugging.Size = new System.Drawing.Size(135, 17);
            this.checkBoxLuaDebugging.TabIndex = 2;
            this.checkBoxLuaDebugging.Text = "Enable Lua Debugging";
            this.checkBoxLuaDebugging.UseVisualStyleBackColor = true;
            this.checkBoxLuaDebugging.CheckedChanged += new EventHandler(this.checkBoxLuaDebugging_CheckedChanged);
            // 
            // radioButtonDevkit
            // 
            this.radioButtonDevkit.AutoSize = true;
            this.radioButtonDevkit.Checked = true;
            this.radioButtonDevkit.Enabled = false;
            this.radioButtonDevkit.Location = new System.Drawing.Point(6, 73);
            this.radioButtonDevkit.Name = "radioButtonDevkit";
            this.radioButtonDevkit.Size = new System.Drawing.Size(114, 17);
            this.radioButtonDevkit.TabIndex = 1;
            this.radioButtonDevkit.TabStop = true;
            this.radioButtonDevkit.Text = "Running on Devkit";
            this.radioButtonDevkit.UseVisualStyleBackColor = true;
            // 
            // radioButtonTestkit
            // 
            this.radioButtonTestkit.AutoSize = true;
            this.radioButtonTestkit.Enabled = false;
            this.radioButtonTestkit.Location = new System.Drawing.Point(6, 50);
            this.radioButtonTestkit.Name = "radioButtonTestkit";
            this.radioButtonTestkit.Size = new System.Drawing.Size(115, 17);
            this.radioButtonTestkit.TabIndex = 0;
            this.radioButtonTestkit.Text = "Running on Testkit";
            this.radioButtonTestkit.UseVisualStyleBackColor = true;
            // 
            // groupBoxDebugging
            // 
            this.groupBoxDebugging.Controls.Add(this.SceneObjectButton);
            this.groupBoxDebugging.Controls.Add(this.panelProfilerOptions);
            this.groupBoxDebugging.Controls.Add(this.buttonBrowser);
            this.groupBoxDebugging.Controls.Add(this.checkBoxProfiler);
            this.groupBoxDebugging.Controls.Add(this.textBoxProfileID);
            this.groupBoxDebugging.Controls.Add(this.labelObjectID);
            this.groupBoxDebugging.Controls.Add(this.radioButtonDevkit);
            this.groupBoxDebugging.Controls.Add(this.checkBoxLuaDebugging);
            this.groupBoxDebugging.Controls.Add(this.radioButtonTestkit);
            this.groupBoxDebugging.Location = new System.Drawing.Point(336, 12);
            this.groupBoxDebugging.Name = "groupBoxDebugging";
            this.groupBoxDebugging.Size = new System.Drawing.Size(349, 262);
            this.groupBoxDebugging.TabIndex = 13;
            this.groupBoxDebugging.TabStop = false;
            this.groupBoxDebugging.Text = "Debugging";
            // 
            // panelProfilerOptions
            // 
            this.panelProfilerOptions.ColumnCount = 4;
            this.panelProfilerOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.panelProfilerOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.panelProfilerOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
            this.panelProfilerOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 65F));
            this.panelProfilerOptions.Location = new System.Drawing.Point(6, 172);
            this.panelProfilerOptions.Name = "panelProfilerOptions";
            this.panelProfilerOptions.RowCount = 2;
            this.panelProfilerOptions.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.panelProfilerOptions.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.panelProfilerOptions.Size = new System.Drawing.Size(337, 71);
            this.panelProfilerOptions.TabIndex = 14;
            // 
            // buttonBrowser
            // 
            this.buttonBrowser.Enabled = false;
            this.buttonBrowser.Location = new System.Drawing.Point(258, 146);
            this.buttonBrowser.Name = "buttonBrowser";
            this.buttonBrowser.Size = new System.Drawing.Size(32, 20);
            this.buttonBrowser.TabIndex = 13;
            this.buttonBrowser.Text = "...";
            this.buttonBrowser.UseVisualStyleBackColor = true;
            this.buttonBrowser.Click += new EventHandler(this.buttonBrowser_Click);
            // 
            // checkBoxProfiler
            // 
            this.checkBoxProfiler.AutoSize = true;
            this.checkBoxProfiler.Location = new System.Drawing.Point(6, 106);
            this.checkBoxProfiler.Name = "checkBoxProfiler";
            this.checkBoxProfiler.Size = new System.Drawing.Size(99, 17);
            this.checkBoxProfiler.TabIndex = 3;
            this.checkBoxProfiler.Text = "Enable Profiling";
            this.checkBoxProfiler.UseVisualStyleBackColor = true;
            this.checkBoxProfiler.CheckedChanged += new EventHandler(this.checkBoxProfiler_CheckedChanged);
            // 
            // textBoxProfileID
            // 
            this.textBoxProfileID.Enabled = false;
            this.textBoxProfileID.Location = new System.Drawing.Point(6, 146);
            this.textBoxProfileID.Name = "textBoxProfileID";
            this.textBoxProfileID.Size = new System.Drawing.Size(231, 20);
            this.textBoxProfileID.TabIndex = 9;
            // 
            // labelObjectID
            // 
            this.labelObjectID.AutoSize = true;
            this.labelObjectID.Enabled = false;
            this.labelObjectID.Location = new System.Drawing.Point(6, 130);
            this.labelObjectID.Name = "labelObjectID";
            this.labelObjectID.Size = new System.Drawing.Size(55, 13);
            this.labelObjectID.TabIndex = 4;
            this.labelObjectID.Text = "Object ID:";
            // 
            // groupBoxOnline
            // 
            this.groupBoxOnline.Controls.Add(this.chkGroupJoin);
            this.groupBoxOnline.Controls.Add(this.SceneKeyTextBox);
            this.groupBoxOnline.Controls.Add(this.KeyTextBox);
            this.groupBoxOnline.Controls.Add(this.KeyLabel);
            this.groupBoxOnline.Location = new System.Drawing.Point(9, 103);
            this.groupBoxOnline.Name = "groupBoxOnline";
            this.groupBoxOnline.Size = new System.Drawing.Size(303, 153);
            this.groupBoxOnline.TabIndex = 15;
            this.groupBoxOnline.TabStop = false;
            this.groupBoxOnline.Text = "Online Options";
            // 
            // chkGroupJoin
            // 
            this.chkGroupJoin.AutoSize = true;
            this.chkGroupJoin.Location = new System.Drawing.Point(9, 121);
            this.chkGroupJoin.Name = "chkGroupJoin";
            this.chkGroupJoin.Size = new System.Drawing.Size(108, 17);
            this.chkGroupJoin.TabIndex = 14;
            this.chkGroupJoin.Text = "Enable group join";
            this.chkGroupJoin.UseVisualStyleBackColor = true;
            this.chkGroupJoin.CheckedChanged += new EventHandler(this.chkGroupJoin_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBoxValidate);
            this.groupBox1.Controls.Add(this.groupBoxOnline);
            this.groupBox1.Controls.Add(this.OfflineRadioButton);
            this.groupBox1.Controls.Add(this.OnlineRadioButton);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(318, 262);
            this.groupBox1.TabIndex = 16;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Scene";
            // 
            // checkBoxValidate
            // 
            this.checkBoxValidate.AutoSize = true;
            this.checkBoxValidate.Checked = true;
            this.checkBoxValidate.CheckState = CheckState.Checked;
            this.checkBoxValidate.Location = new System.Drawing.Point(9, 27);
            this.checkBoxValidate.Name = "checkBoxValidate";
            this.checkBoxValidate.Size = new System.Drawing.Size(132, 17);
            this.checkBoxValidate.TabIndex = 7;
            this.checkBoxValidate.Text = "Validate before launch";
            this.checkBoxValidate.UseVisualStyleBackColor = true;
            // 
            // errorProviderSceneDetails
            // 
            this.errorProviderSceneDetails.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.errorProviderSceneDetails.ContainerControl = this;
            this.errorProviderSceneDetails.Icon = ((System.Drawing.Icon)(resources.GetObject("errorProviderSceneDetails.Icon")));
            // 
            // TargetOptions
            // 
            this.AcceptButton = this.OKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.AbortButton;
            this.ClientSize = new System.Drawing.Size(697, 337);
            this.ControlBox = false;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBoxDebugging);
            this.Controls.Add(this.panel2);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximumSize = new System.Drawing.Size(703, 365);
            this.MinimumSize = new System.Drawing.Size(703, 365);
            this.Name = "TargetOptions";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Client Launch Options";
            this.FormClosing += new FormClosingEventHandler(this.TargetOptions_FormClosing);
            this.Load += new EventHandler(this.TargetOptions_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.groupBoxDebugging.ResumeLayout(false);
            this.groupBoxDebugging.PerformLayout();
            this.groupBoxOnline.ResumeLayout(false);
            this.groupBoxOnline.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSceneDetails)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }

}
