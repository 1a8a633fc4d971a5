using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using Home.Object;
using Home.Object.Localisation;
using Home.Core;

namespace LocalisationWizard
{
    /// <summary>
    /// Wizard page that builds the master localisation document on a background worker, listing
    /// each loaded object under Success and every recorded error under Fail.
    /// </summary>
    public class WizardObjectList : UserControl, IWizardControl
    {
        #region Member Variables

        private BackgroundWorker m_backgroundWorker;

        /// <summary>
        /// The same instance is handed to the parent form as its MasterDocument, and the worker
        /// locks on it for the whole scan.
        /// </summary>
        private LocalisationDocument m_masterDocument;

        private LocalisationWizardForm m_parentForm;

        /// <summary>
        /// Written on the worker thread and passed out through ReportProgress. It holds the
        /// current folder's GetObject result, which may be null.
        /// </summary>
        private IObjectDef m_lastObject;

        private IContainer components;
        private FlowLayoutPanel FailFlowPanel;
        private Panel FailPanel;
        private TextBox FailTitleTextBox;
        private Panel SuccessPanel;
        private TextBox SuccessTitleTextBox;
        private TextBox ResultTextBox;
        private ProgressBar DocumentProgressBar;
        private TextBox SuccessTextBox;

        #endregion Member Variables

        #region Constructors

        public WizardObjectList()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Initialisation

        /// <summary>
        /// Uses m_parentForm, so it can only run after the parent form has been found in OnShow.
        /// </summary>
        void ResetForm()
        {
            // create the list of objects we'll be working with and then
            // set up our background worker to do its thang
            m_masterDocument = null;
            m_backgroundWorker = null;
            m_lastObject = null;

            SuccessTextBox.Text = "";
            FailFlowPanel.Controls.Clear();
            DocumentProgressBar.Show();
            DocumentProgressBar.Value = 0;

            // remove the current document from the parent form
            // and clear the cache so we get a fresh list
            m_parentForm.MasterDocument = null;
            // Cleared so that GetObject reloads objects from disk instead of returning entries
            // cached by an earlier scan.
            ObjectManager.Instance.ClearCache();

        }

        //
        // Event raised when this control is shown
        //
        public void OnShow()
        {
            // we need a reference to our parent form so we can access localised
            // phrases from it
            m_parentForm = this.ParentForm as LocalisationWizardForm;
            if (m_parentForm == null)
            {
                MessageBox.Show("Error finding parent form");
                return;
            }

            // Runs after the parent-form check because it clears the parent's MasterDocument.
            ResetForm();

            // disable the next and back buttons
            m_parentForm.GetNextButton().Enabled = false;
            m_parentForm.GetBackButton().Enabled = false;

            // if we don't already have a master document, create one, set it up in a
            // background thread, then run it.  If there *is* a master document, just
            // load it from the form so we can view errors
            if (m_parentForm.MasterDocument == null)
            {
                // Handlers must be wired before RunWorkerAsync, or early progress and completion
                // events are lost.
                InitialiseBackgroundWorker();

                // The document has to exist before the worker starts, because RunWorker locks on
                // it and lock throws on null.
                m_masterDocument = LocalisationDocument.CreateNew(ObjectManager.MasterLocalisationUri);

                m_parentForm.MasterDocument = m_masterDocument;

                m_backgroundWorker.RunWorkerAsync();
            }
            else
            {
                m_masterDocument = m_parentForm.MasterDocument;
            }

            // retrieve those phrases!
            if (m_parentForm == null)
            {
                MessageBox.Show("Error getting parent form");
                return;
            }

            string language = Config.Instance.CurrentCulture.Name;

            string success = m_parentForm.ApplicationLocalisation.GetPhrase("Success", language, "en-US");
            string fail = m_parentForm.ApplicationLocalisation.GetPhrase("Fail", language, "en-US");

            string results = m_parentForm.ApplicationLocalisation.GetPhrase("Results Description", language, "en-US");

            SuccessTitleTextBox.Text = success;
            FailTitleTextBox.Text = fail;

            ResultTextBox.Text = results;
            // Drops the selection so the description text is not shown highlighted.
            ResultTextBox.Select(0, 0);
        }

        //
        // Event raised when this control is hidden
        //
        public void OnHide()
        {
            // cancel the worker if it's running
            while (m_backgroundWorker != null && m_backgroundWorker.IsBusy)
            {
                // RunWorker checks CancellationPending only after each folder, so the current
                // folder always finishes before cancellation takes effect.
                m_backgroundWorker.CancelAsync();
                // IsBusy only clears when this thread runs the worker's completion, so let it run.
                Application.DoEvents();
            }
        }

        //
        // Initialise the background worker
        //
        private void InitialiseBackgroundWorker()
        {
            m_backgroundWorker = new BackgroundWorker();
            m_backgroundWorker.DoWork += new DoWorkEventHandler(RunWorker);
            m_backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerCompleted);
            m_backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(WorkerProgress);
            m_backgroundWorker.WorkerReportsProgress = true;
            m_backgroundWorker.WorkerSupportsCancellation = true;
        }

        #endregion Initialisation

        #region Background Task To Build Document

        //
        // Background thread raised to process objects
        //
        void RunWorker(object sender, DoWorkEventArgs e)
        {
            // so for everything that we have in the object folder, we want to create a new localisation
            // added to our master document, once all localisations are created, we can determine
            // all validation issues and output a report

            // to make things a bit more user friendly, monitor how many objects we're processing and
            // report progress in the list

            // we need to get a list of the object folders so get an array of object folders
            lock (m_masterDocument)
            {
                int total = 0;
                int count = 0;
                int percent = 0;

                string[] objectFolders = Directory.GetDirectories(ObjectManager.ObjectFolder);
                total = objectFolders.Length;

                foreach (string folder in objectFolders)
                {
                    // get the uuid
                    string folderUid = Path.GetFileName(folder);
                    // A folder that loads no object must not report the previous folder's again.
                    m_lastObject = null;

                    // Folders whose names are not valid Uuids are skipped without an error, but
                    // they still count towards progress.
                    if (Uuid.IsValid(folderUid))
                    {
                        // if all the files are present
                        Uuid uuid = new Uuid(folderUid);
                        if (CheckAllObjectFilesPresent(uuid))
                        {
                            // add the object to the document and to the cache
                            IObjectDef obj = ObjectManager.Instance.GetObject(uuid);
                            // Kept even when null, so a load failure reports no object and adds no
                            // Success line.
                            m_lastObject = obj;
                            if (obj != null)
                            {
                                m_masterDocument.AddObjectLocalisation(obj);
                            }
                            else
                            {
                                string message = "Error loading object";
                                m_masterDocument.AddError(uuid, message);
                            }
                        }

                    }

                    // Worked before count is incremented, so reports run from 0 up to (total - 1)
                    // / total. With 4 folders that is 0, 25, 50, 75, and WorkerCompleted sets 100.
                    // An empty folder list never reaches this division.
                    percent = (int)((100f * (float)count) / (float)total);

                    // report progress so we can update the list if we are diligent
                    m_backgroundWorker.ReportProgress(percent, m_lastObject);

                    count++;

                    // test if a cancellation has been requested
                    if (m_backgroundWorker.CancellationPending)
                        break;

                }

                // Cleared so a later scan does not start with an object from this one.
                m_lastObject = null;
            }
        }

        //
        // Event raised when the background process is completed
        //
        void WorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // turn the next and back buttons back on; a scan that threw leaves an incomplete
            // document, so Next stays off and the error is listed with the others
            m_parentForm.GetNextButton().Enabled = e.Error == null;
            m_parentForm.GetBackButton().Enabled = true;
            m_parentForm.GetRetryButton().Show();
            if (e.Error != null)
            {
                m_masterDocument.AddError(null, e.Error.Message);
            }

            // add all the errors that we have to the fail list panel
            ErrorDetail errorDetail;

            // Lists both missing-file errors and load errors recorded during the scan, including
            // any from a cancelled scan.
            foreach (LocalisationDocumentError error in m_masterDocument.Errors)
            {
                FailFlowPanel.SuspendLayout();

                errorDetail = new ErrorDetail(error);

                FailFlowPanel.Controls.Add(errorDetail);

                FailFlowPanel.ResumeLayout();

            }

            DocumentProgressBar.Value = 100;
            DocumentProgressBar.Hide();
        }

        //
        // Event raised when the background thread reports progress
        //
        void WorkerProgress(object sender, ProgressChangedEventArgs e)
        {
            // block the next and back buttons
            m_parentForm.GetNextButton().Enabled = false;
            m_parentForm.GetBackButton().Enabled = false;

            // Runs on the UI thread, because the worker raises progress on the context it was
            // started from.
            DocumentProgressBar.Style = ProgressBarStyle.Continuous;

            // update the progress bar
            DocumentProgressBar.Value = e.ProgressPercentage;
            if (e.UserState != null)
            {
                IObjectDef obj = e.UserState as IObjectDef;

                string objectName = obj.GetName(Config.Instance.CurrentCulture.Name);
                // Falls back to the object's default language when it has no name for the current
                // culture.
                if (objectName == null)
                {
                    objectName = obj.GetName(obj.Odc.DefaultLanguage);
                }

                // update the text box
                SuccessTextBox.AppendText(string.Format("{0} : {1}{2}", obj.Uuid.ToString(), objectName, Environment.NewLine));
            }

        }

        /// <summary>
        /// Records one error per missing file rather than stopping at the first. Returns true only
        /// when all four files exist.
        /// </summary>
        private bool CheckAllObjectFilesPresent(Uuid uuid)
        {
            string objectPath = Path.Combine(ObjectManager.ObjectFolder, uuid.ToString());

            string[] objectFiles = new string[] { Path.Combine(objectPath, ObjectManager.ObjectFilename),
                                                  Path.Combine(objectPath, ObjectManager.ResourcesFilename),
                                                  Path.Combine(objectPath, ObjectManager.MetadataFilename),
                                                  Path.Combine(objectPath, ObjectManager.LocalisationFilename) };

            // Kept index-aligned with objectFiles, so each message matches the file checked at the
            // same position.
            string[] errorMessages = new string[] {
                                        String.Format("{0} is missing", ObjectManager.ObjectFilename),
                                        String.Format("{0} is missing", ObjectManager.ResourcesFilename),
                                        String.Format("{0} is missing", ObjectManager.MetadataFilename),
                                        String.Format("{0} is missing", ObjectManager.LocalisationFilename)
                                   };

            bool errors = false;
            for (int count = 0; count < objectFiles.Length; count++)
            {
                string file = objectFiles[count];
                if (!File.Exists(file))
                {
                    m_masterDocument.AddError(uuid, errorMessages[count]);
                    errors = true;
                }
            }

            return !errors;


        }

        #endregion Background Task To Build Document

        private void FailFlowPanel_Paint(object sender, PaintEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.FailFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.FailPanel = new System.Windows.Forms.Panel();
            this.FailTitleTextBox = new System.Windows.Forms.TextBox();
            this.SuccessPanel = new System.Windows.Forms.Panel();
            this.SuccessTextBox = new System.Windows.Forms.TextBox();
            this.DocumentProgressBar = new System.Windows.Forms.ProgressBar();
            this.SuccessTitleTextBox = new System.Windows.Forms.TextBox();
            this.ResultTextBox = new System.Windows.Forms.TextBox();
            this.FailPanel.SuspendLayout();
            this.SuccessPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // FailFlowPanel
            // 
            this.FailFlowPanel.AutoScroll = true;
            this.FailFlowPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FailFlowPanel.Location = new System.Drawing.Point(3, 23);
            this.FailFlowPanel.Name = "FailFlowPanel";
            this.FailFlowPanel.Size = new System.Drawing.Size(294, 314);
            this.FailFlowPanel.TabIndex = 1;
            this.FailFlowPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.FailFlowPanel_Paint);
            // 
            // FailPanel
            // 
            this.FailPanel.Controls.Add(this.FailFlowPanel);
            this.FailPanel.Controls.Add(this.FailTitleTextBox);
            this.FailPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.FailPanel.Location = new System.Drawing.Point(381, 0);
            this.FailPanel.Name = "FailPanel";
            this.FailPanel.Padding = new System.Windows.Forms.Padding(3);
            this.FailPanel.Size = new System.Drawing.Size(300, 340);
            this.FailPanel.TabIndex = 2;
            // 
            // FailTitleTextBox
            // 
            this.FailTitleTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.FailTitleTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.FailTitleTextBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.FailTitleTextBox.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FailTitleTextBox.Location = new System.Drawing.Point(3, 3);
            this.FailTitleTextBox.Name = "FailTitleTextBox";
            this.FailTitleTextBox.Size = new System.Drawing.Size(294, 20);
            this.FailTitleTextBox.TabIndex = 2;
            this.FailTitleTextBox.Text = "Fail";
            // 
            // SuccessPanel
            // 
            this.SuccessPanel.Controls.Add(this.SuccessTextBox);
            this.SuccessPanel.Controls.Add(this.DocumentProgressBar);
            this.SuccessPanel.Controls.Add(this.SuccessTitleTextBox);
            this.SuccessPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SuccessPanel.Location = new System.Drawing.Point(0, 0);
            this.SuccessPanel.Name = "SuccessPanel";
            this.SuccessPanel.Padding = new System.Windows.Forms.Padding(3);
            this.SuccessPanel.Size = new System.Drawing.Size(381, 340);
            this.SuccessPanel.TabIndex = 3;
            // 
            // SuccessTextBox
            // 
            this.SuccessTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SuccessTextBox.Location = new System.Drawing.Point(3, 23);
            this.SuccessTextBox.Multiline = true;
            this.SuccessTextBox.Name = "SuccessTextBox";
            this.SuccessTextBox.ReadOnly = true;
            this.SuccessTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.SuccessTextBox.Size = new System.Drawing.Size(375, 291);
            this.SuccessTextBox.TabIndex = 1;
            // 
            // DocumentProgressBar
            // 
            this.DocumentProgressBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.DocumentProgressBar.Location = new System.Drawing.Point(3, 314);
            this.DocumentProgressBar.Name = "DocumentProgressBar";
            this.DocumentProgressBar.Size = new System.Drawing.Size(375, 23);
            this.DocumentProgressBar.TabIndex = 4;
            // 
            // SuccessTitleTextBox
            // 
            this.SuccessTitleTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.SuccessTitleTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.SuccessTitleTextBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.SuccessTitleTextBox.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SuccessTitleTextBox.Location = new System.Drawing.Point(3, 3);
            this.SuccessTitleTextBox.Name = "SuccessTitleTextBox";
            this.SuccessTitleTextBox.Size = new System.Drawing.Size(375, 20);
            this.SuccessTitleTextBox.TabIndex = 0;
            this.SuccessTitleTextBox.Text = "Success";
            // 
            // ResultTextBox
            // 
            this.ResultTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.ResultTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ResultTextBox.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ResultTextBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.ResultTextBox.Location = new System.Drawing.Point(0, 340);
            this.ResultTextBox.Multiline = true;
            this.ResultTextBox.Name = "ResultTextBox";
            this.ResultTextBox.ReadOnly = true;
            this.ResultTextBox.Size = new System.Drawing.Size(681, 75);
            this.ResultTextBox.TabIndex = 0;
            // 
            // WizardObjectList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.SuccessPanel);
            this.Controls.Add(this.FailPanel);
            this.Controls.Add(this.ResultTextBox);
            this.Name = "WizardObjectList";
            this.Size = new System.Drawing.Size(681, 415);
            this.FailPanel.ResumeLayout(false);
            this.FailPanel.PerformLayout();
            this.SuccessPanel.ResumeLayout(false);
            this.SuccessPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }

    /// <summary>
    /// Wizard page that shows the warnings notice and discards any master document built on earlier
    /// pages.
    /// </summary>
    public class WizardWarnings : UserControl, IWizardControl
    {
        private IContainer components;
        private TextBox WarningsTextBox;
        private RichTextBox WarningsRTFBox;

        public WizardWarnings()
        {
            InitializeComponent();
        }

        #region Event Handlers
        // *******************************************************************
        //
        // raised when the wizard panel is shown
        //
        public void OnShow()
        {
            LocalisationWizardForm parentForm = this.ParentForm as LocalisationWizardForm;
            if (parentForm == null)
            {
                MessageBox.Show("Error getting parent form");
                return;
            }

            string rtf = parentForm.GetRTFResource("warnings");
            WarningsRTFBox.Rtf = rtf;

            // remove the document that's been previously used as context to make sure
            // that we don't carry it across into another editor
            if (parentForm.MasterDocument != null)
                parentForm.MasterDocument = null;
        }

        //
        // raised when the panel is hidden
        //
        public void OnHide()
        {
        }
        #endregion Event Handlers

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.WarningsTextBox = new System.Windows.Forms.TextBox();
            this.WarningsRTFBox = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // WarningsTextBox
            // 
            this.WarningsTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.WarningsTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WarningsTextBox.Location = new System.Drawing.Point(0, 0);
            this.WarningsTextBox.Multiline = true;
            this.WarningsTextBox.Name = "WarningsTextBox";
            this.WarningsTextBox.ReadOnly = true;
            this.WarningsTextBox.Size = new System.Drawing.Size(468, 341);
            this.WarningsTextBox.TabIndex = 0;
            // 
            // WarningsRTFBox
            // 
            this.WarningsRTFBox.BackColor = System.Drawing.SystemColors.Control;
            this.WarningsRTFBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.WarningsRTFBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WarningsRTFBox.Location = new System.Drawing.Point(0, 0);
            this.WarningsRTFBox.Name = "WarningsRTFBox";
            this.WarningsRTFBox.ReadOnly = true;
            this.WarningsRTFBox.Size = new System.Drawing.Size(468, 341);
            this.WarningsRTFBox.TabIndex = 1;
            this.WarningsRTFBox.Text = "";
            // 
            // WizardWarnings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.WarningsRTFBox);
            this.Controls.Add(this.WarningsTextBox);
            this.Name = "WizardWarnings";
            this.Size = new System.Drawing.Size(468, 341);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// The wizard page contract: OnShow sets up the page when it appears, and OnHide stops any work
    /// when it is hidden.
    /// </summary>
    interface IWizardControl
    {
        void OnShow();

        void OnHide();
    }
}
