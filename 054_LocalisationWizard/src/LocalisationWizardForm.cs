/*
 * Runs a three-page wizard. Every page is built in the constructor, docked into PagePanel and
 * hidden. Next, Back and Retry all go through ShowPage with the current index plus one, minus one
 * or unchanged. ShowPage calls OnHide on the page it leaves and OnShow on the one it shows. The
 * form holds the master document, which the object list page fills and the last page writes. It
 * also holds the wizard's phrase table, which falls back to en-US.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Home.Core;
using Home.Object.Localisation;

namespace LocalisationWizard
{
    /// <summary>
    /// The wizard window: shows its pages in turn (warnings, the object list that builds the
    /// master document, the page that writes it) with Back, Next and Retry buttons, and holds
    /// the master document and the phrases the pages look up.
    /// </summary>
    public class LocalisationWizardForm : Form
    {
        #region Member Variables

        private Control[] m_pages;
        /// <summary>
        /// -1 means no page is shown yet, so the first ShowPage has no page to hide.
        /// </summary>
        private int m_currentPage = -1;

        private LocalisationDocument m_masterDocument;
        private Home.Localisation.Localisation m_localisation;
        private string m_language;

        private Panel PagePanel;
        private Panel ButtonPanel;
        private Button BackButton;
        private Button NextButton;
        private Button RetryButton;

        #endregion Member Variables

        #region Constructors

        public LocalisationWizardForm()
        {
            m_localisation = new Home.Localisation.Localisation();
            // Phrases come from the embedded Localisation.xml resource.
            m_localisation.LoadLocalisationsFromResource(GetResourceText("Localisation.xml"));
            // The culture name, such as "fr-FR", picks the phrase language.
            m_language = Config.Instance.CurrentCulture.Name;

            InitializeComponent();

            Text = GetPhrase("Title");
            BackButton.Text = GetPhrase("Back");
            RetryButton.Text = GetPhrase("Retry");

            // The array order is the wizard order. Each page must implement IWizardControl,
            // because ShowPage casts to it.
            m_pages = new Control[] { new WizardWarnings(), new WizardObjectList(), new WizardWriteMaster() };
            foreach (Control page in m_pages)
            {
                page.Dock = DockStyle.Fill;
                page.Visible = false;
                PagePanel.Controls.Add(page);
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The master document the object list builds and the last page writes.
        /// </summary>
        public LocalisationDocument MasterDocument
        {
            get { return m_masterDocument; }
            set { m_masterDocument = value; }
        }

        /// <summary>
        /// The wizard's own phrases, looked up with GetPhrase(reference, language, fallback).
        /// </summary>
        public Home.Localisation.Localisation ApplicationLocalisation
        {
            get { return m_localisation; }
        }

        #endregion Properties

        #region Public Methods

        public Button GetNextButton()
        {
            return NextButton;
        }

        public Button GetBackButton()
        {
            return BackButton;
        }

        public Button GetRetryButton()
        {
            return RetryButton;
        }

        /// <summary>
        /// The text of an RTF resource of the wizard, by name ("warnings").
        /// </summary>
        public string GetRTFResource(string name)
        {
            return GetResourceText(name + ".rtf");
        }

        #endregion Public Methods

        #region Page Handling

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ShowPage(0);
        }

        /// <summary>
        /// Hides the current page and shows the one at index; after the last page the wizard
        /// closes.
        /// </summary>
        private void ShowPage(int index)
        {
            if (m_currentPage >= 0)
            {
                ((IWizardControl)m_pages[m_currentPage]).OnHide();
                m_pages[m_currentPage].Visible = false;
            }
            // On the last page, Finish asks for index Length, so the form closes right after the
            // last page's OnHide runs.
            if (index >= m_pages.Length)
            {
                Close();
                return;
            }

            m_currentPage = index;
            // Retry is hidden on every page change; a page can show it again through
            // GetRetryButton.
            RetryButton.Hide();
            // Back is disabled on page 0, so Back never asks for index -1.
            BackButton.Enabled = index > 0;
            NextButton.Enabled = true;
            // Only the last page gets "Finish": with three pages, index 2.
            NextButton.Text = GetPhrase(index == m_pages.Length - 1 ? "Finish" : "Next");

            m_pages[index].Visible = true;
            ((IWizardControl)m_pages[index]).OnShow();
        }

        private void NextButton_Click(object sender, EventArgs e)
        {
            ShowPage(m_currentPage + 1);
        }

        private void BackButton_Click(object sender, EventArgs e)
        {
            ShowPage(m_currentPage - 1);
        }

        /// <summary>
        /// Shows the current page again, so the object list builds the document anew.
        /// </summary>
        private void RetryButton_Click(object sender, EventArgs e)
        {
            // Showing the same index runs that page's OnHide and then its OnShow.
            ShowPage(m_currentPage);
        }

        #endregion Page Handling

        #region Private Methods

        private string GetPhrase(string reference)
        {
            // A phrase with no entry for the current language is taken from en-US.
            return m_localisation.GetPhrase(reference, m_language, "en-US");
        }

        private static string GetResourceText(string name)
        {
            // Resource names are prefixed, so GetRTFResource("warnings") reads
            // "LocalisationWizard.Resources.warnings.rtf".
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("LocalisationWizard.Resources." + name))
            {
                if (stream == null)
                {
                    // A missing resource gives null rather than an exception.
                    return null;
                }
                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// PagePanel is added before ButtonPanel, so the bottom bar is docked first and the pages
        /// fill what remains. Back and Next are anchored right, so they stay at the right edge when
        /// the window is resized.
        /// </summary>
        private void InitializeComponent()
        {
            this.PagePanel = new System.Windows.Forms.Panel();
            this.ButtonPanel = new System.Windows.Forms.Panel();
            this.BackButton = new System.Windows.Forms.Button();
            this.NextButton = new System.Windows.Forms.Button();
            this.RetryButton = new System.Windows.Forms.Button();
            this.ButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // PagePanel
            // 
            this.PagePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PagePanel.Name = "PagePanel";
            this.PagePanel.Padding = new System.Windows.Forms.Padding(6);
            // 
            // ButtonPanel
            // 
            this.ButtonPanel.Controls.Add(this.RetryButton);
            this.ButtonPanel.Controls.Add(this.BackButton);
            this.ButtonPanel.Controls.Add(this.NextButton);
            this.ButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ButtonPanel.Name = "ButtonPanel";
            this.ButtonPanel.Size = new System.Drawing.Size(700, 40);
            // 
            // RetryButton
            // 
            this.RetryButton.Location = new System.Drawing.Point(12, 8);
            this.RetryButton.Name = "RetryButton";
            this.RetryButton.Size = new System.Drawing.Size(90, 25);
            this.RetryButton.Visible = false;
            this.RetryButton.Click += new System.EventHandler(this.RetryButton_Click);
            // 
            // BackButton
            // 
            this.BackButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.BackButton.Location = new System.Drawing.Point(502, 8);
            this.BackButton.Name = "BackButton";
            this.BackButton.Size = new System.Drawing.Size(90, 25);
            this.BackButton.Click += new System.EventHandler(this.BackButton_Click);
            // 
            // NextButton
            // 
            this.NextButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.NextButton.Location = new System.Drawing.Point(598, 8);
            this.NextButton.Name = "NextButton";
            this.NextButton.Size = new System.Drawing.Size(90, 25);
            this.NextButton.Click += new System.EventHandler(this.NextButton_Click);
            // 
            // LocalisationWizardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(700, 470);
            this.Controls.Add(this.PagePanel);
            this.Controls.Add(this.ButtonPanel);
            this.Name = "LocalisationWizardForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ButtonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Private Methods
    }
}
