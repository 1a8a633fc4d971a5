/*
 * Wizard page where the user picks a target rig, a repertoire file path and an optional emotes
 * file path. The constructor loads the config, caches the error and warning icons and the build
 * folder path, and fills the rig list before applying initial values. ValidateWizardBody clears
 * and resets the three status icons and returns the combined result. Every text or rig change
 * raises OnModified so the owning step can re-validate, and the browse buttons validate right
 * after their dialog closes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Belravel.Atf;
using Home.Core;
using Home.Editors.Wizard;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.IO.DocumentProvider;

namespace Home.Editors.RepertoireEditor.ObjectEditor.ObjectWizard.ComponentSetup
{
    public class RepertoireComponentWizardBody : WizardBody
    {
        public event EventHandler OnModified;
        
        public RepertoireComponentWizardBody(string repertoireFilepath, string emotesFilepath, string targetRigID)
        {
            InitializeComponent();
            m_config = RepertoireConfig.GetInstance();

            m_errorImage = ResourceUtil.GetImage16(Resources.ErrorImage);
            m_warningImage = ResourceUtil.GetImage16(Resources.WarningImage);
            m_homeBuildPath = PathUtils.ToWindowsPath(PathUtils.GetBuildFolder());

            // This must run before Initialize, which sets SelectedIndex to 0; setting that index
            // on an empty combo box throws.
            InitializeTargetRigCombo();

            Initialize(repertoireFilepath, emotesFilepath, targetRigID);
        }
        private void InitializeTargetRigCombo()
        {
            // The items are rig names taken from the uuid map, while ValidateTargetRig looks the
            // selected text up in the alias map, so a rig passes only when its Name is also an
            // alias key.
            foreach(var rig in m_config.TargetRigs.UuidToTargetMap.Values)
            {
                m_rigComboBox.Items.Add(rig.Name);
            }
        }
        public void Initialize(string repertoireFilepath, string emotesFilepath, string targetRigName)
        {
            // The flag is assigned straight to Enabled in SelectTargetRig, so an empty rig name
            // leaves the combo box enabled for the user, and a given name locks it.
            bool disableRigSel = string.IsNullOrEmpty(targetRigName);
            m_repertoireFilepath.Text = repertoireFilepath;
            m_emotesFilepath.Text = emotesFilepath;

            if (string.IsNullOrEmpty(repertoireFilepath))
            {
                // An empty path is prefilled with the build folder and a trailing separator, e.g.
                // "C:\home\build\"; this still fails validation because the file name part is
                // empty, until the user completes it.
                m_repertoireFilepath.Text = m_homeBuildPath + "\\";
            }
            // The first rig is the default, and it stays selected when the named rig is not found.
            m_rigComboBox.SelectedIndex = 0;
            SelectTargetRig(targetRigName, disableRigSel);

        }
        public void SelectTargetRig(string targetRigName, bool disableControl)
        {
            // FindStringExact is a case-insensitive whole-text match, so the name must equal an
            // item's text to select that item.
            if(m_rigComboBox.FindStringExact(targetRigName) >= 0)
            {
                m_rigComboBox.SelectedIndex = m_rigComboBox.FindStringExact(targetRigName);
            }
            m_rigComboBox.Enabled = disableControl;
        }
        public string RepertoirePath
        {
            get { return m_repertoireFilepath.Text; }
        }
        public string EmotesPath
        {
            get { return m_emotesFilepath.Text; }
        }
        public string TargetRigAlias
        {
            // This returns the selected rig Name, which the step then uses as the key into the
            // alias map.
            get { return m_rigComboBox.SelectedItem as string; }
        }
        public bool ValidateWizardBody()
        {
            bool valid = true;

            // The icons are cleared first, so each call shows only the current state and no
            // earlier errors remain.
            m_targetRigIcon.Image = null;
            m_repertoireIcon.Image = null;
            m_emotesIcon.Image = null;

            //
            // Repertoire filepath validation.
            //
            if (ValidateFilepath(m_repertoireFilepath.Text) == false)
            {
                m_repertoireIcon.Image = m_errorImage;
                valid = false;
            }
            //
            // Target Rig Validation
            // 
            if (ValidateTargetRig() == false)
            {
                m_targetRigIcon.Image = m_errorImage;
                valid = false;
            }
            //
            // Emotes.
            //
            m_emotesIcon.Image = m_warningImage;
            if (String.IsNullOrEmpty(m_emotesFilepath.Text) == false)
            {
                if (ValidateFilepath(m_emotesFilepath.Text) == false)
                {
                    m_emotesIcon.Image = m_errorImage;
                    valid = false;
                }
                else
                {
                    m_emotesIcon.Image = null;
                }
            }
            return valid;
        }
        private bool ValidateTargetRig()
        {
            string currentAlias = m_rigComboBox.SelectedItem as string;
            if(m_config.TargetRigs.AliasToTargetMap.ContainsKey(currentAlias) == false)
            {
                return false;
            }
            return true;
        }
        private bool ValidateFilepath(string path)
        {
            //
            // filepath should never be empty.
            //
            if(string.IsNullOrEmpty(path))
            {
                return false;
            }

            //
            // Check "case insensitive" the path contains the home build folder.
            //
            if (DocumentProviderHelper.CaseInsensitiveStringContains(path, m_homeBuildPath) == false)
            {
                return false;
            }

            //
            // Check the path has content in the file name.
            //
            string filename = Path.GetFileName(path);
            if (string.IsNullOrEmpty(filename))
            {
                return false;
            }
            //
            // Check the filename has the xml extension.
            //
            FileInfo file = new FileInfo(path);
            // Extension includes the dot and the comparison is case-sensitive, so "hero.xml"
            // passes and "hero.XML" fails.
            if (file.Extension != ".xml")
            {
                return false;
            }
            return true;
        }
        private void RepertoireButtonClick(object sender, MouseEventArgs e)
        {
            m_fileDialog.Title = "Please select a location for the Repertoire file";
            m_fileDialog.Filter = FileFilterBuilder.GetFilterString("Repertoire", ".xml");
            m_fileDialog.InitialDirectory = m_homeBuildPath;

            // Cancelling leaves the text unchanged; choosing a file sets Text, which also raises
            // TextChanged and so OnModified.
            if (m_fileDialog.ShowDialog() == DialogResult.OK)
            {
                m_repertoireFilepath.Text = m_fileDialog.FileName;
            }
            // Validation runs even after a cancel, so the icons are refreshed either way.
            ValidateWizardBody();
        }
        private void EmotesButtonClick(object sender, MouseEventArgs e)
        {
            m_fileDialog.Title = "Please select a location for the Emotes file";
            m_fileDialog.Filter = FileFilterBuilder.GetFilterString("Emotes", ".xml");
            m_fileDialog.InitialDirectory = m_homeBuildPath;

            if (m_fileDialog.ShowDialog() == DialogResult.OK)
            {
                m_emotesFilepath.Text = m_fileDialog.FileName;
            }
            ValidateWizardBody();
        }
        private void TargetRigModified(object sender, EventArgs e)
        {
            // The three modification handlers forward to OnModified with null event args, and
            // subscribers must not rely on those args.
            if (OnModified != null)
            {
                OnModified(this, null);
            }
        }
        private void RepertoirePathModified(object sender, EventArgs e)
        {
            if (OnModified != null)
            {
                OnModified(this, null);
            }
        }
        private void EmotesPathModified(object sender, EventArgs e)
        {
            if (OnModified != null)
            {
                OnModified(this, null);
            }
        }
        private void EnterFocus(object sender, EventArgs e)
        {
            // This runs when the emotes box gains focus; if the rig selection reads as empty, the
            // first rig is selected again.
            if(string.IsNullOrEmpty(m_rigComboBox.SelectedItem.ToString()))
            {
                m_rigComboBox.SelectedIndex = 0;
            }
        }
        #region Cleanup
        /// <summary>
        /// Perform cleaning operation on the window before destroying the class instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer stuff
        /// <summary>
        /// InitializeComponent
        /// </summary>
        private void InitializeComponent()
        {
            this.m_repertoireFilepath = new System.Windows.Forms.TextBox();
            this.m_repertoireButton = new System.Windows.Forms.Button();
            this.m_emotesButton = new System.Windows.Forms.Button();
            this.m_emotesFilepath = new System.Windows.Forms.TextBox();
            this.m_rigComboBox = new System.Windows.Forms.ComboBox();
            this.m_targetRigLabel = new System.Windows.Forms.Label();
            this.m_targetRigIcon = new System.Windows.Forms.PictureBox();
            this.m_repertoireIcon = new System.Windows.Forms.PictureBox();
            this.m_emotesIcon = new System.Windows.Forms.PictureBox();
            this.m_fileDialog = new System.Windows.Forms.SaveFileDialog();
            this.m_targetGroup = new System.Windows.Forms.GroupBox();
            this.m_targetLabel = new System.Windows.Forms.Label();
            this.m_repertoireGroup = new System.Windows.Forms.GroupBox();
            this.m_repertoireLabel = new System.Windows.Forms.Label();
            this.m_emotesGroup = new System.Windows.Forms.GroupBox();
            this.m_emotesWarningLabel = new System.Windows.Forms.Label();
            this.m_emotesLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_targetRigIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_repertoireIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_emotesIcon)).BeginInit();
            this.m_targetGroup.SuspendLayout();
            this.m_repertoireGroup.SuspendLayout();
            this.m_emotesGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_repertoireFilepath
            // 
            this.m_repertoireFilepath.Location = new System.Drawing.Point(32, 36);
            this.m_repertoireFilepath.Name = "m_repertoireFilepath";
            this.m_repertoireFilepath.Size = new System.Drawing.Size(293, 20);
            this.m_repertoireFilepath.TabIndex = 0;
            this.m_repertoireFilepath.TextChanged += new System.EventHandler(this.RepertoirePathModified);
            // 
            // m_repertoireButton
            // 
            this.m_repertoireButton.Location = new System.Drawing.Point(331, 36);
            this.m_repertoireButton.Name = "m_repertoireButton";
            this.m_repertoireButton.Size = new System.Drawing.Size(33, 23);
            this.m_repertoireButton.TabIndex = 1;
            this.m_repertoireButton.Text = "...";
            this.m_repertoireButton.UseVisualStyleBackColor = true;
            this.m_repertoireButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.RepertoireButtonClick);
            // 
            // m_emotesButton
            // 
            this.m_emotesButton.Location = new System.Drawing.Point(331, 47);
            this.m_emotesButton.Name = "m_emotesButton";
            this.m_emotesButton.Size = new System.Drawing.Size(33, 23);
            this.m_emotesButton.TabIndex = 3;
            this.m_emotesButton.Text = "...";
            this.m_emotesButton.UseVisualStyleBackColor = true;
            this.m_emotesButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.EmotesButtonClick);
            // 
            // m_emotesFilepath
            // 
            this.m_emotesFilepath.Location = new System.Drawing.Point(32, 49);
            this.m_emotesFilepath.Name = "m_emotesFilepath";
            this.m_emotesFilepath.Size = new System.Drawing.Size(293, 20);
            this.m_emotesFilepath.TabIndex = 2;
            this.m_emotesFilepath.TextChanged += new System.EventHandler(this.EmotesPathModified);
            this.m_emotesFilepath.Enter += new System.EventHandler(this.EnterFocus);
            // 
            // m_rigComboBox
            // 
            this.m_rigComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_rigComboBox.FormattingEnabled = true;
            this.m_rigComboBox.Location = new System.Drawing.Point(32, 34);
            this.m_rigComboBox.Name = "m_rigComboBox";
            this.m_rigComboBox.Size = new System.Drawing.Size(332, 21);
            this.m_rigComboBox.TabIndex = 6;
            this.m_rigComboBox.SelectionChangeCommitted += new System.EventHandler(this.TargetRigModified);
            // 
            // m_targetRigLabel
            // 
            this.m_targetRigLabel.AutoSize = true;
            this.m_targetRigLabel.Location = new System.Drawing.Point(26, 28);
            this.m_targetRigLabel.Name = "m_targetRigLabel";
            this.m_targetRigLabel.Size = new System.Drawing.Size(52, 13);
            this.m_targetRigLabel.TabIndex = 7;
            this.m_targetRigLabel.Text = "Target rig";
            // 
            // m_targetRigIcon
            // 
            this.m_targetRigIcon.Location = new System.Drawing.Point(10, 34);
            this.m_targetRigIcon.Name = "m_targetRigIcon";
            this.m_targetRigIcon.Size = new System.Drawing.Size(16, 16);
            this.m_targetRigIcon.TabIndex = 8;
            this.m_targetRigIcon.TabStop = false;
            // 
            // m_repertoireIcon
            // 
            this.m_repertoireIcon.Location = new System.Drawing.Point(10, 36);
            this.m_repertoireIcon.Name = "m_repertoireIcon";
            this.m_repertoireIcon.Size = new System.Drawing.Size(16, 16);
            this.m_repertoireIcon.TabIndex = 9;
            this.m_repertoireIcon.TabStop = false;
            // 
            // m_emotesIcon
            // 
            this.m_emotesIcon.Location = new System.Drawing.Point(10, 49);
            this.m_emotesIcon.Name = "m_emotesIcon";
            this.m_emotesIcon.Size = new System.Drawing.Size(16, 16);
            this.m_emotesIcon.TabIndex = 10;
            this.m_emotesIcon.TabStop = false;
            // 
            // m_targetGroup
            // 
            this.m_targetGroup.Controls.Add(this.m_targetLabel);
            this.m_targetGroup.Controls.Add(this.m_targetRigIcon);
            this.m_targetGroup.Controls.Add(this.m_rigComboBox);
            this.m_targetGroup.Location = new System.Drawing.Point(7, 4);
            this.m_targetGroup.Name = "m_targetGroup";
            this.m_targetGroup.Size = new System.Drawing.Size(381, 61);
            this.m_targetGroup.TabIndex = 11;
            this.m_targetGroup.TabStop = false;
            this.m_targetGroup.Text = "TargetRig";
            // 
            // m_targetLabel
            // 
            this.m_targetLabel.AutoSize = true;
            this.m_targetLabel.Location = new System.Drawing.Point(29, 16);
            this.m_targetLabel.Name = "m_targetLabel";
            this.m_targetLabel.Size = new System.Drawing.Size(163, 13);
            this.m_targetLabel.TabIndex = 9;
            this.m_targetLabel.Text = "The rig to use with this repertoire.";
            // 
            // m_repertoireGroup
            // 
            this.m_repertoireGroup.Controls.Add(this.m_repertoireLabel);
            this.m_repertoireGroup.Controls.Add(this.m_repertoireFilepath);
            this.m_repertoireGroup.Controls.Add(this.m_repertoireButton);
            this.m_repertoireGroup.Controls.Add(this.m_repertoireIcon);
            this.m_repertoireGroup.Location = new System.Drawing.Point(8, 71);
            this.m_repertoireGroup.Name = "m_repertoireGroup";
            this.m_repertoireGroup.Size = new System.Drawing.Size(381, 64);
            this.m_repertoireGroup.TabIndex = 12;
            this.m_repertoireGroup.TabStop = false;
            this.m_repertoireGroup.Text = "Repertoire";
            // 
            // m_repertoireLabel
            // 
            this.m_repertoireLabel.AutoSize = true;
            this.m_repertoireLabel.Location = new System.Drawing.Point(29, 16);
            this.m_repertoireLabel.Name = "m_repertoireLabel";
            this.m_repertoireLabel.Size = new System.Drawing.Size(306, 13);
            this.m_repertoireLabel.TabIndex = 10;
            this.m_repertoireLabel.Text = "Please select a new filepath for this repertoire to be exported to.";
            // 
            // m_emotesGroup
            // 
            this.m_emotesGroup.Controls.Add(this.m_emotesWarningLabel);
            this.m_emotesGroup.Controls.Add(this.m_emotesLabel);
            this.m_emotesGroup.Controls.Add(this.m_emotesFilepath);
            this.m_emotesGroup.Controls.Add(this.m_emotesButton);
            this.m_emotesGroup.Controls.Add(this.m_emotesIcon);
            this.m_emotesGroup.Location = new System.Drawing.Point(8, 141);
            this.m_emotesGroup.Name = "m_emotesGroup";
            this.m_emotesGroup.Size = new System.Drawing.Size(381, 79);
            this.m_emotesGroup.TabIndex = 13;
            this.m_emotesGroup.TabStop = false;
            this.m_emotesGroup.Text = "Emotes";
            // 
            // m_emotesWarningLabel
            // 
            this.m_emotesWarningLabel.AutoSize = true;
            this.m_emotesWarningLabel.Location = new System.Drawing.Point(29, 33);
            this.m_emotesWarningLabel.Name = "m_emotesWarningLabel";
            this.m_emotesWarningLabel.Size = new System.Drawing.Size(286, 13);
            this.m_emotesWarningLabel.TabIndex = 12;
            this.m_emotesWarningLabel.Text = "Emotes are not required and may be added at a later stage.";
            // 
            // m_emotesLabel
            // 
            this.m_emotesLabel.AutoSize = true;
            this.m_emotesLabel.Location = new System.Drawing.Point(29, 16);
            this.m_emotesLabel.Name = "m_emotesLabel";
            this.m_emotesLabel.Size = new System.Drawing.Size(277, 13);
            this.m_emotesLabel.TabIndex = 11;
            this.m_emotesLabel.Text = "Please select a new filepath for emotes to be exported to.";
            // 
            // RepertoireComponentWizardBody
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_emotesGroup);
            this.Controls.Add(this.m_repertoireGroup);
            this.Controls.Add(this.m_targetGroup);
            this.Controls.Add(this.m_targetRigLabel);
            this.Name = "RepertoireComponentWizardBody";
            ((System.ComponentModel.ISupportInitialize)(this.m_targetRigIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_repertoireIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_emotesIcon)).EndInit();
            this.m_targetGroup.ResumeLayout(false);
            this.m_targetGroup.PerformLayout();
            this.m_repertoireGroup.ResumeLayout(false);
            this.m_repertoireGroup.PerformLayout();
            this.m_emotesGroup.ResumeLayout(false);
            this.m_emotesGroup.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Fields
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox m_repertoireFilepath;
        private System.Windows.Forms.Button m_repertoireButton;
        private System.Windows.Forms.Button m_emotesButton;
        private System.Windows.Forms.TextBox m_emotesFilepath;
        private System.Windows.Forms.ComboBox m_rigComboBox;
        private System.Windows.Forms.Label m_targetRigLabel;
        private System.Windows.Forms.PictureBox m_targetRigIcon;
        private System.Windows.Forms.PictureBox m_repertoireIcon;
        private System.Windows.Forms.PictureBox m_emotesIcon;
        private System.Windows.Forms.SaveFileDialog m_fileDialog;
        private System.Windows.Forms.GroupBox m_targetGroup;
        private System.Windows.Forms.GroupBox m_repertoireGroup;
        private System.Windows.Forms.GroupBox m_emotesGroup;
        private Label m_targetLabel;
        private Label m_repertoireLabel;
        private Label m_emotesLabel;
        private Label m_emotesWarningLabel;
        /// <summary>
        /// A single config instance supplies both the uuid map for the list and the alias map for
        /// validation.
        /// </summary>
        private RepertoireConfig m_config;

        private Image m_errorImage;
        private Image m_warningImage;

        /// <summary>
        /// The Windows-style build folder path, used as the dialog start folder, the default path
        /// prefix and the substring every path must contain.
        /// </summary>
        private string m_homeBuildPath;
        #endregion
    }
}
