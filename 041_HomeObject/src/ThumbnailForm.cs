/*
 * Runs a modal WinForms dialog for choosing three PNG thumbnails (small, large and maker) for an
 * object or a scene, one language at a time or for all languages. The constructor turns the
 * ThumbnailResults paths into absolute paths, fills the labels and text boxes, and only then hooks
 * the TextChanged handlers. Browse buttons, typed paths and the language controls all write chosen
 * paths back into the shared m_results. Validating handlers check each path against the build
 * folder and the required pixel size, and OK converts the paths back to relative form only when
 * every field passes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Home.Core;
using Home.Graphics;

namespace Home.Object
{

    public class ThumbnailForm : Form
    {
        /// <summary>
        /// Required pixel sizes, width by height, that ValidateImage compares each chosen image
        /// against.
        /// </summary>
        public static readonly Size ms_smallSize = new Size(128, 128);
        public static readonly Size ms_largeSize = new Size(320, 176);
        public static readonly Size ms_makerSize = new Size(128, 128);

        public enum GameObjectType
        {
            kObject,
            kScene
        }

        enum PictureBoxType
        {
            kSmall,
            kLarge,
            kMaker
        }
        
        /// <summary>
        /// Shared path store that every handler updates; it holds absolute paths while the dialog
        /// is open and relative ones after OK.
        /// </summary>
        ThumbnailResults m_results;
        GameObjectType m_type;       

        List<KeyValuePair<string, string>> m_files = new List<KeyValuePair<string, string>>();

        private IContainer components;
        private PictureBox SmallImage;
        private TextBox SmallImageLabel;
        private PictureBox LargeImage;
        private TextBox MakerImageLabel;
        private PictureBox MakerImage;
        private RichTextBox LargeImageLabel;
        private Button OKButton;
        private Button AbortButton;
        private ComboBox LanguageComboBox;
        private CheckBox LanguageCheckBox;
        private TextBox SmallImageTextBox;
        private Button SmallImageButton;
        private OpenFileDialog OpenThumbnailForm;
        private Button LargeImageButton;
        private TextBox LargeImageTextBox;
        private Button MakerImageButton;
        private TextBox MakerImageTextBox;
        private ErrorProvider ErrorProvider;

        /// <summary>
        /// The order here matters: m_results must be assigned before InitialisePictureBoxes reads
        /// it, and the TextChanged handlers are attached only after the text boxes have been
        /// filled.
        /// </summary>
        public ThumbnailForm(GameObjectType type, ThumbnailResults results, List<string> availableLanguages)
        {
            InitializeComponent();           
            
            // Make the paths absolute before trying to display the images below.
            results.MakePathsAbsolute();

            InitialiseByType(type);           

            OpenThumbnailForm.Filter = "PNG (*.png)|*.png";

            m_results = results;

            // Determine whether to use the default culture or the first available language.
            string lang = Config.Instance.CurrentCulture.Name;
            // Example: culture "en-GB" with available languages ["fr-FR", "de-DE"] gives "fr-FR";
            // with an empty list, or one that contains "en-GB", the culture name is kept.
            if (availableLanguages.Count > 0 && !availableLanguages.Contains(lang))
            {
                lang = availableLanguages[0];
            }
            
            InitialisePictureBoxes(lang);

            // Populate the language selector with available languages.
            LanguageComboBox.Items.AddRange(Config.Instance.SupportedLanguages.ToArray());
            // The combo box is disabled before its selection is set, so the SelectedIndexChanged
            // handler this triggers reloads the picture boxes but leaves the OK text as plain
            // "OK".
            LanguageComboBox.Enabled = false;
            LanguageComboBox.SelectedItem = lang;
           
            // After InitialisePictureBoxes has filled the text boxes, each file that exists is
            // loaded through ImageUtils.LoadImage.
            if (File.Exists(SmallImageTextBox.Text))
            {
                SmallImage.Image = ImageUtils.LoadImage(SmallImageTextBox.Text);
            }

            if (File.Exists(MakerImageTextBox.Text))
            {
                MakerImage.Image = ImageUtils.LoadImage(MakerImageTextBox.Text);
            }

            if (File.Exists(LargeImageTextBox.Text))
            {
                LargeImage.Image = ImageUtils.LoadImage(LargeImageTextBox.Text);
                // Zoom scales a 320 x 176 large image to fit the 128 x 128 preview box.
                LargeImage.SizeMode = PictureBoxSizeMode.Zoom;
            }

            // hook up events manually so they are not called when the form is being loaded.
            SmallImageTextBox.TextChanged += new EventHandler(TextBox_TextChanged);
            LargeImageTextBox.TextChanged += new EventHandler(TextBox_TextChanged);
            MakerImageTextBox.TextChanged += new EventHandler(TextBox_TextChanged);

            // Fully validate the child controls to marshall any text-based errors.
            ValidateChildren();
        }

        /// <summary>
        /// Initialise the textual fields according to the type of thumbnail being configured
        /// </summary>
        private void InitialiseByType(GameObjectType type)
        {
            // The type is stored but only read here; each label's designer text is replaced by
            // three localised phrases separated by blank lines.
            m_type = type;
            switch (m_type)
            {
                case GameObjectType.kObject:
                    SmallImageLabel.Text = ApplicationLocalisation.Instance.GetPhrase("SmallImageObjectDescriptionTitle");
                    SmallImageLabel.Text += "\r\n\r\n" + ApplicationLocalisation.Instance.GetPhrase("SmallImageObjectDescriptionSize");
                    SmallImageLabel.Text += "\r\n\r\n" + ApplicationLocalisation.Instance.GetPhrase("SmallImageObjectDescriptionDetails");

                    LargeImageLabel.Text = ApplicationLocalisation.Instance.GetPhrase("LargeImageObjectDescriptionTitle");
                    LargeImageLabel.Text += "\r\n\r\n" + ApplicationLocalisation.Instance.GetPhrase("LargeImageObjectDescriptionSize");
                    LargeImageLabel.Text += "\r\n\r\n" + ApplicationLocalisation.Instance.GetPhrase("LargeImageObjectDescriptionDetails");

                    MakerImageLabel.Text = ApplicationLocalisation.Instance.GetPhrase("MakerImageObjectDescriptionTitle");
                    MakerImageLabel.Text += "\r\n\r\n" + ApplicationLocalisation.Instance.GetPhrase("MakerImageObjectDescriptionSize");
                    MakerImageLabel.Text += "\r\n\r\n" + ApplicationLocalisation.Instance.GetPhrase("MakerImageObjectDescriptionDetails");
                    break;

                case GameObjectType.kScene:
                    SmallImageLabel.Text = ApplicationLocalisation.Instance.GetPhrase("SmallImageSceneDescriptionTitle");
                    SmallImageLabel.Text += "\r\n\r\n" + ApplicationLocalisation.Instance.GetPhrase("SmallImageSceneDescriptionSize");
                    SmallImageLabel.Text += "\r\n\r\n" + ApplicationLocalisation.Instance.GetPhrase("SmallImageSceneDescriptionDetails");

                    LargeImageLabel.Text = ApplicationLocalisation.Instance.GetPhrase("LargeImageSceneDescriptionTitle");
                    LargeImageLabel.Text += "\r\n\r\n" + ApplicationLocalisation.Instance.GetPhrase("LargeImageSceneDescriptionSize");
                    LargeImageLabel.Text += "\r\n\r\n" + ApplicationLocalisation.Instance.GetPhrase("LargeImageSceneDescriptionDetails");

                    MakerImageLabel.Text = ApplicationLocalisation.Instance.GetPhrase("MakerImageSceneDescriptionTitle");
                    MakerImageLabel.Text += "\r\n\r\n" + ApplicationLocalisation.Instance.GetPhrase("MakerImageSceneDescriptionSize");
                    MakerImageLabel.Text += "\r\n\r\n" + ApplicationLocalisation.Instance.GetPhrase("MakerImageSceneDescriptionDetails");

                    break;
            }
        }

        /// <summary>
        /// Reads paths only when m_results has an entry for the language. Otherwise the text boxes
        /// and images keep whatever they showed before.
        /// </summary>
        private void InitialisePictureBoxes(string lang)
        {
            var paths = m_results.Paths;
            if (paths.ContainsKey(lang))
            {
                string smallImagePath = m_results.GetSmallImagePath(lang);
                InitialisePictureBox(smallImagePath, SmallImageTextBox, SmallImage);

                string largeImagePath = m_results.GetLargeImagePath(lang);
                InitialisePictureBox(largeImagePath, LargeImageTextBox, LargeImage);

                string makerImagePath = m_results.GetMakerImagePath(lang);
                InitialisePictureBox(makerImagePath, MakerImageTextBox, MakerImage);
            }
        }

        /// <summary>
        /// An empty or null path clears both the text box and the preview. A path to a missing file
        /// is still shown as text, but its preview is cleared.
        /// </summary>
        private void InitialisePictureBox(string imagePath, TextBox imageTextBox, PictureBox imagePictureBox)
        {
            if (!String.IsNullOrEmpty(imagePath))
            {
                imageTextBox.Text = imagePath;
                if (File.Exists(imagePath))
                {
                    imagePictureBox.Image = System.Drawing.Image.FromFile(imagePath);
                }
                else
                {
                    imagePictureBox.Image = null;
                }
            }
            else
            {
                imagePictureBox.Image = null;
                imageTextBox.Text = String.Empty;
            }
        }

        /// <summary>
        /// These properties return the current text box contents, which can differ from what
        /// m_results holds for another language.
        /// </summary>
        public string SmallImagePath
        {
            get { return SmallImageTextBox.Text; }
        }

        public string LargeImagePath
        {
            get { return LargeImageTextBox.Text; }
        }

        public string MakerImagePath
        {
            get { return MakerImageTextBox.Text; }
        }

        public string SelectedLanguage
        {
            get { return LanguageComboBox.SelectedItem.ToString(); }
        }

        public bool ApplyToAllLanguages
        {
            // True when the "one language only" box is clear, the same state in which the handlers
            // store paths with a null language.
            get { return !LanguageCheckBox.Checked; }
        }

        private void SmallImage_DragDrop(object sender, DragEventArgs e)
        {
        }

        private void SmallImage_DragEnter(object sender, DragEventArgs e)
        {
        }

        private void LanguageComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Loads the paths stored for the newly selected language into all three boxes. Setting
            // the text programmatically does not count as a user edit, so TextBox_TextChanged
            // ignores these changes.
            ComboBox cb = sender as ComboBox;
            InitialisePictureBoxes(cb.SelectedItem.ToString());

            if (LanguageComboBox.Enabled)
            {
                // The OK caption shows the target language only while per-language editing is on.
                OKButton.Text = "OK (" + cb.SelectedItem.ToString() + ")";
            }
        }

        private void LanguageCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Checking the box switches to per-language editing by enabling the selector. Clearing
            // it makes later edits use a null language.
            LanguageComboBox.Enabled = LanguageCheckBox.Checked;

            if(LanguageComboBox.Enabled)
            {
                OKButton.Text = "OK (" + LanguageComboBox.SelectedItem.ToString() + ")";
            }
            else
            {
                OKButton.Text = "OK";
            }
        }

        /// <summary>
        /// Returns true only when the user confirmed the dialog and the chosen file exists. The
        /// path is written to the box even if the file turns out to be missing.
        /// </summary>
        private bool HandleOpenFileDialog(TextBox box)
        {
            if (OpenThumbnailForm.ShowDialog() == DialogResult.OK)
            {
                box.Text = OpenThumbnailForm.FileName;

                // Fully validate the fields, as updating the image will not trigger this.
                ValidateChildren();

                if (!String.IsNullOrEmpty(OpenThumbnailForm.FileName) && File.Exists(OpenThumbnailForm.FileName))
                {
                    return true;
                }
            }
            return false;
        }

        private void SmallImageButton_Click(object sender, EventArgs e)
        {
            // The path is stored under the selected language when the checkbox is ticked, or with
            // a null language otherwise, and the preview is then reloaded.
            if (HandleOpenFileDialog(SmallImageTextBox))
            {
                if (!LanguageCheckBox.Checked)
                {
                    m_results.SetSmallImagePath(null, OpenThumbnailForm.FileName);
                }
                else
                {
                    m_results.SetSmallImagePath(LanguageComboBox.SelectedItem.ToString(), OpenThumbnailForm.FileName);
                }
                SmallImage.Image = ImageUtils.LoadImage(OpenThumbnailForm.FileName);
            }
        }

        private void LargeImageButton_Click(object sender, EventArgs e)
        {
            // Same flow as the small image: the path goes to m_results under a null or the
            // selected language, then the preview is refreshed.
            if (HandleOpenFileDialog(LargeImageTextBox))
            {
                if (!LanguageCheckBox.Checked)
                {
                    m_results.SetLargeImagePath(null, OpenThumbnailForm.FileName);
                }
                else
                {
                    m_results.SetLargeImagePath(LanguageComboBox.SelectedItem.ToString(), OpenThumbnailForm.FileName);
                }
                LargeImage.Image = ImageUtils.LoadImage(OpenThumbnailForm.FileName);
            }
        }

        private void MakerImageButton_Click(object sender, EventArgs e)
        {
            // Same flow again, this time for the maker image path and preview.
            if (HandleOpenFileDialog(MakerImageTextBox))
            {
                if (!LanguageCheckBox.Checked)
                {
                    m_results.SetMakerImagePath(null, OpenThumbnailForm.FileName);
                }
                else
                {
                    m_results.SetMakerImagePath(LanguageComboBox.SelectedItem.ToString(), OpenThumbnailForm.FileName);
                }
                MakerImage.Image = ImageUtils.LoadImage(OpenThumbnailForm.FileName);
            }
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            // Only trigger when actually modified by the user, not changed as the
            // result of something the browse button does.
            TextBox textbox = sender as TextBox;
            // Modified is true only for edits typed by the user, so text set by code, including
            // the browse path, returns here without touching m_results.
            if (!textbox.Modified)
            {
                return;
            }

            Image image = null;
            // Runs on every keystroke. While the typed text does not name an existing file, the
            // preview is cleared, but the partial path is still stored.
            if (File.Exists(textbox.Text))
            {
                image = ImageUtils.LoadImage(textbox.Text);
            }

            // Dispatches on the control's Name, so these strings must match the names set in
            // InitializeComponent.
            switch (textbox.Name)
            {
                case "SmallImageTextBox":
                    SmallImage.Image = image;
                    if (!LanguageCheckBox.Checked)
                    {
                        m_results.SetSmallImagePath(null, textbox.Text);
                    }
                    else
                    {
                        m_results.SetSmallImagePath(LanguageComboBox.SelectedItem.ToString(), textbox.Text);
                    }
                    break;

                case "LargeImageTextBox":
                    LargeImage.Image = image;
                    if (!LanguageCheckBox.Checked)
                    {
                        m_results.SetLargeImagePath(null, textbox.Text);
                    }
                    else
                    {
                        m_results.SetLargeImagePath(LanguageComboBox.SelectedItem.ToString(), textbox.Text);
                    }
                    break;

                case "MakerImageTextBox":
                    MakerImage.Image = image;
                    if (!LanguageCheckBox.Checked)
                    {
                        m_results.SetMakerImagePath(null, textbox.Text);
                    }
                    else
                    {
                        m_results.SetMakerImagePath(LanguageComboBox.SelectedItem.ToString(), textbox.Text);
                    }
                    break;

                default:
                    // Reached only if the handler is attached to a text box other than the three
                    // named ones.
                    throw new Exception("Unknown Textbox");
            }
        }

        private void TextBoxValidating(object sender, CancelEventArgs e)
        {
            // Validation fails if the path entered is not in the build folder, or if the file
            // does not exist. It also fails if the file is not of the correct size.
            TextBox textbox = sender as TextBox;
            // An empty path, after PathUtils.Simplify, is accepted and clears any error, so a
            // thumbnail may be left unset.
            string path = PathUtils.Simplify(textbox.Text);
            if (path == String.Empty)
            {
                ErrorProvider.SetError(textbox, String.Empty);
                return;
            }

            // The path must start with ObjectManager.BuildFolder, compared without regard to case.
            if (path.StartsWith(ObjectManager.BuildFolder, StringComparison.OrdinalIgnoreCase))
            {
                if (!File.Exists(path))
                {
                    ErrorProvider.SetError(textbox, "" + ApplicationLocalisation.Instance.GetPhrase("FileDoesNotExist") + " : " + ObjectManager.ResourceRoot);
                    
                    // Resetting DialogResult keeps the dialog open, and e.Cancel keeps focus on
                    // the invalid box until it is corrected.
                    this.DialogResult = System.Windows.Forms.DialogResult.None;
                    e.Cancel = true;
                    textbox.Focus();
                    return;
                }
                else
                {
                    string errMsg = "";
                    // The file exists, so only its pixel size is left to check.
                    if (ValidateImage(path, textbox, out errMsg))
                    {
                        ErrorProvider.SetError(textbox, String.Empty);
                        return;
                    }
                    else
                    {
                        ErrorProvider.SetError(textbox, errMsg);
                        
                        this.DialogResult = System.Windows.Forms.DialogResult.None;
                        e.Cancel = true;
                        textbox.Focus();
                        return;
                    }
                }
            }
            else
            {
                // Paths outside the build folder are rejected in the same way, with the folder
                // shown in the error message.
                ErrorProvider.SetError(textbox, ApplicationLocalisation.Instance.GetPhrase("FileNotInBuildFolder") + " : " + ObjectManager.BuildFolder);
                
                this.DialogResult = System.Windows.Forms.DialogResult.None;
                e.Cancel = true;
                textbox.Focus();
                return;
            }
        }

        /// <summary>
        /// Picks the required size from the box's Name and compares it exactly, with no scaling.
        /// Example: a 320 x 176 file in the small box gives "... : 320 x 176, should be 128 x 128"
        /// and returns false.
        /// </summary>
        private bool ValidateImage(string path, TextBox box, out string msg)
        {
            Image image = ImageUtils.LoadImage(path);
            // Stays 0 x 0 for any other box name, which no real image can match.
            Size imageSize = new Size(0, 0);
            switch (box.Name)
            {
                case "SmallImageTextBox": imageSize = ms_smallSize; break;
                case "LargeImageTextBox": imageSize = ms_largeSize; break;
                case "MakerImageTextBox": imageSize = ms_makerSize; break;
            }

            if (image.Height != imageSize.Height || image.Width != imageSize.Width)
            {
                msg = String.Format("{0} : {1} x {2}, should be {3} x {4}", ApplicationLocalisation.Instance.GetPhrase("IncorrectThumbnailSize"), image.Width, image.Height, imageSize.Width, imageSize.Height);
                return false;
            }

            msg = "";
            return true;            
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // ValidateChildren is false if any Validating handler cancelled. Only when all three
            // pass are the paths made relative and the dialog closed with OK.
            if (ValidateChildren())
            {
                m_results.MakePathsRelative();
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Releases the designer container, which owns the ErrorProvider.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls. The three path boxes get Validating handlers here,
        /// while their TextChanged handlers are attached later by the constructor. The Cancel
        /// button and the language selector have CausesValidation off, so invalid fields never
        /// block them.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            SmallImage = new PictureBox();
            SmallImageLabel = new TextBox();
            LargeImage = new PictureBox();
            MakerImageLabel = new TextBox();
            MakerImage = new PictureBox();
            LargeImageLabel = new RichTextBox();
            OKButton = new Button();
            AbortButton = new Button();
            LanguageComboBox = new ComboBox();
            LanguageCheckBox = new CheckBox();
            SmallImageTextBox = new TextBox();
            SmallImageButton = new Button();
            OpenThumbnailForm = new OpenFileDialog();
            LargeImageButton = new Button();
            LargeImageTextBox = new TextBox();
            MakerImageButton = new Button();
            MakerImageTextBox = new TextBox();
            ErrorProvider = new ErrorProvider(components);
            ((ISupportInitialize)SmallImage).BeginInit();
            ((ISupportInitialize)LargeImage).BeginInit();
            ((ISupportInitialize)MakerImage).BeginInit();
            ((ISupportInitialize)ErrorProvider).BeginInit();
            SuspendLayout();

            // SmallImage
            SmallImage.BorderStyle = BorderStyle.FixedSingle;
            SmallImage.Location = new Point(12, 12);
            SmallImage.Name = "SmallImage";
            SmallImage.Size = new Size(128, 128);
            SmallImage.TabIndex = 1;
            SmallImage.TabStop = false;
            SmallImage.DragDrop += new DragEventHandler(SmallImage_DragDrop);
            SmallImage.DragEnter += new DragEventHandler(SmallImage_DragEnter);

            // SmallImageLabel
            SmallImageLabel.BackColor = SystemColors.Control;
            SmallImageLabel.BorderStyle = BorderStyle.None;
            SmallImageLabel.Location = new Point(146, 12);
            SmallImageLabel.Multiline = true;
            SmallImageLabel.Name = "SmallImageLabel";
            SmallImageLabel.ReadOnly = true;
            SmallImageLabel.Size = new Size(208, 128);
            SmallImageLabel.TabIndex = 2;
            SmallImageLabel.TabStop = false;
            SmallImageLabel.Text = "Small Thumbnail\r\n\r\n128 x 128\r\n\r\nThe thumbnail displayed in the on-screen display when lists of objects are shown, e.g. when purchasing an object.\r\n";

            // LargeImage
            LargeImage.BorderStyle = BorderStyle.FixedSingle;
            LargeImage.Location = new Point(12, 173);
            LargeImage.Name = "LargeImage";
            LargeImage.Size = new Size(128, 128);
            LargeImage.SizeMode = PictureBoxSizeMode.Zoom;
            LargeImage.TabIndex = 6;
            LargeImage.TabStop = false;

            // MakerImageLabel
            MakerImageLabel.BackColor = SystemColors.Control;
            MakerImageLabel.BorderStyle = BorderStyle.None;
            MakerImageLabel.Location = new Point(146, 334);
            MakerImageLabel.Multiline = true;
            MakerImageLabel.Name = "MakerImageLabel";
            MakerImageLabel.ReadOnly = true;
            MakerImageLabel.Size = new Size(208, 128);
            MakerImageLabel.TabIndex = 12;
            MakerImageLabel.TabStop = false;
            MakerImageLabel.Text = "Publisher Thumbnail\r\n\r\n128 x 128\r\n\r\nThe logo of the company that created the image.";

            // MakerImage
            MakerImage.BorderStyle = BorderStyle.FixedSingle;
            MakerImage.Location = new Point(12, 334);
            MakerImage.Name = "MakerImage";
            MakerImage.Size = new Size(128, 128);
            MakerImage.TabIndex = 11;
            MakerImage.TabStop = false;

            // LargeImageLabel
            LargeImageLabel.BackColor = SystemColors.Control;
            LargeImageLabel.BorderStyle = BorderStyle.None;
            LargeImageLabel.Location = new Point(146, 173);
            LargeImageLabel.Name = "LargeImageLabel";
            LargeImageLabel.ReadOnly = true;
            LargeImageLabel.Size = new Size(208, 128);
            LargeImageLabel.TabIndex = 15;
            LargeImageLabel.TabStop = false;
            LargeImageLabel.Text = "Large Image\n\nLarge Image shown when there is more screen space available.";

            // OKButton
            OKButton.Location = new Point(236, 516);
            OKButton.Name = "OKButton";
            OKButton.Size = new Size(110, 23);
            OKButton.TabIndex = 16;
            OKButton.Text = "OK";
            OKButton.UseVisualStyleBackColor = true;
            OKButton.Click += new EventHandler(OKButton_Click);

            // AbortButton
            AbortButton.CausesValidation = false;
            AbortButton.DialogResult = DialogResult.Cancel;
            AbortButton.Location = new Point(155, 516);
            AbortButton.Name = "AbortButton";
            AbortButton.Size = new Size(75, 23);
            AbortButton.TabIndex = 17;
            AbortButton.Text = "Cancel";
            AbortButton.UseVisualStyleBackColor = true;

            // LanguageComboBox
            LanguageComboBox.CausesValidation = false;
            LanguageComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            LanguageComboBox.FormattingEnabled = true;
            LanguageComboBox.Location = new Point(12, 518);
            LanguageComboBox.Name = "LanguageComboBox";
            LanguageComboBox.Size = new Size(121, 21);
            LanguageComboBox.TabIndex = 18;
            LanguageComboBox.SelectedIndexChanged += new EventHandler(LanguageComboBox_SelectedIndexChanged);

            // LanguageCheckBox
            LanguageCheckBox.AutoSize = true;
            LanguageCheckBox.Location = new Point(12, 495);
            LanguageCheckBox.Name = "LanguageCheckBox";
            LanguageCheckBox.Size = new Size(154, 17);
            LanguageCheckBox.TabIndex = 22;
            LanguageCheckBox.Text = "Apply to one language only";
            LanguageCheckBox.UseVisualStyleBackColor = true;
            LanguageCheckBox.CheckedChanged += new EventHandler(LanguageCheckBox_CheckedChanged);

            // SmallImageTextBox
            SmallImageTextBox.Location = new Point(13, 144);
            SmallImageTextBox.Name = "SmallImageTextBox";
            SmallImageTextBox.Size = new Size(237, 20);
            SmallImageTextBox.TabIndex = 23;
            SmallImageTextBox.Validating += new CancelEventHandler(TextBoxValidating);

            // SmallImageButton
            SmallImageButton.Location = new Point(271, 144);
            SmallImageButton.Name = "SmallImageButton";
            SmallImageButton.Size = new Size(75, 23);
            SmallImageButton.TabIndex = 24;
            SmallImageButton.Text = "Browse";
            SmallImageButton.UseVisualStyleBackColor = true;
            SmallImageButton.Click += new EventHandler(SmallImageButton_Click);

            // LargeImageButton
            LargeImageButton.Location = new Point(271, 308);
            LargeImageButton.Name = "LargeImageButton";
            LargeImageButton.Size = new Size(75, 23);
            LargeImageButton.TabIndex = 26;
            LargeImageButton.Text = "Browse";
            LargeImageButton.UseVisualStyleBackColor = true;
            LargeImageButton.Click += new EventHandler(LargeImageButton_Click);

            // LargeImageTextBox
            LargeImageTextBox.Location = new Point(13, 308);
            LargeImageTextBox.Name = "LargeImageTextBox";
            LargeImageTextBox.Size = new Size(237, 20);
            LargeImageTextBox.TabIndex = 25;
            LargeImageTextBox.Validating += new CancelEventHandler(TextBoxValidating);

            // MakerImageButton
            MakerImageButton.Location = new Point(270, 469);
            MakerImageButton.Name = "MakerImageButton";
            MakerImageButton.Size = new Size(75, 23);
            MakerImageButton.TabIndex = 28;
            MakerImageButton.Text = "Browse";
            MakerImageButton.UseVisualStyleBackColor = true;
            MakerImageButton.Click += new EventHandler(MakerImageButton_Click);

            // MakerImageTextBox
            MakerImageTextBox.Location = new Point(12, 469);
            MakerImageTextBox.Name = "MakerImageTextBox";
            MakerImageTextBox.Size = new Size(238, 20);
            MakerImageTextBox.TabIndex = 27;
            MakerImageTextBox.Validating += new CancelEventHandler(TextBoxValidating);

            // ErrorProvider
            ErrorProvider.ContainerControl = this;

            // ThumbnailForm
            AllowDrop = true;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = AbortButton;
            ClientSize = new Size(359, 549);
            ControlBox = false;
            Controls.Add(MakerImageButton);
            Controls.Add(MakerImageTextBox);
            Controls.Add(LargeImageButton);
            Controls.Add(LargeImageTextBox);
            Controls.Add(SmallImageButton);
            Controls.Add(SmallImageTextBox);
            Controls.Add(LanguageCheckBox);
            Controls.Add(LanguageComboBox);
            Controls.Add(AbortButton);
            Controls.Add(OKButton);
            Controls.Add(LargeImageLabel);
            Controls.Add(MakerImageLabel);
            Controls.Add(MakerImage);
            Controls.Add(LargeImage);
            Controls.Add(SmallImageLabel);
            Controls.Add(SmallImage);
            MaximizeBox = false;
            Name = "ThumbnailForm";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Thumbnail Editor";
            ((ISupportInitialize)SmallImage).EndInit();
            ((ISupportInitialize)LargeImage).EndInit();
            ((ISupportInitialize)MakerImage).EndInit();
            ((ISupportInitialize)ErrorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }

}
