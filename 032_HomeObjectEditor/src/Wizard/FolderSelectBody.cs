/*
 * Collects the folder name for the new object's resources. Every edit of NameTextBox checks for
 * invalid filename characters and shows or clears an ErrorProvider message. It rebuilds the
 * read-only destination from m_buildPath, the object type and the folder name joined by slashes,
 * then raises FolderNameChanged. ObjectType is read only during that rebuild, so it has to be set
 * before the name; FolderName reports invalid input as empty, and TargetDestination drops the
 * build prefix.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Home.Core;
using Home.Core.FileUtils;
using Home.Object;
using Home.Object.Templates;
using Home.Editors.Wizard;

namespace Home.ObjectEditor.Wizard
{
    /// <summary>
    /// Class used when selecting the folder name for the new object when used with the template wizard framework
    /// </summary>
    public class FolderSelectBody : WizardBody
    {
        public FolderSelectBody()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Gets or sets the folder name to used when creating the new object
        /// </summary>
        public string FolderName
        {
            // Invalid text reads as empty, so callers that test for an empty name treat invalid
            // and blank input alike.
            get 
            {
                // If folder name contains invalid characters return empty string
                if (FileNameUtils.ContainsInvalidFilenameCharacters(NameTextBox.Text))
                {
                    return string.Empty;
                }

                return NameTextBox.Text; 
            }
            // Assigning Text goes through NameTextBox_TextChanged, so a changed value also
            // refreshes the destination and raises FolderNameChanged.
            set { NameTextBox.Text = value; }
        }

        /// <summary>
        /// Gets the new target destination
        /// </summary>
        public string TargetDestination
        {
            // Strips the m_buildPath prefix by length: for a destination of ../Build/Pets/Dog/ the
            // first 9 characters go, leaving Pets/Dog/.
            get { return DestinationTextBox.Text.Remove(0, m_buildPath.Length); }
        }

        /// <summary>
        /// Object type property
        /// </summary>
        public string ObjectType
        {
            set { m_objectType = value; }
        }

        #endregion // Properties

        #region Event Handlers

        /// <summary>
        /// Text changed event handler for the folder name textbox
        /// Updates the destination path and validates the input
        /// </summary>
        private void NameTextBox_TextChanged(object sender, EventArgs e)
        {
            string folderName = (sender as TextBox).Text;

            bool invalidChars = FileNameUtils.ContainsInvalidFilenameCharacters(folderName);

            if (invalidChars)
            {
                // The error is only shown; the destination is still rebuilt and the event still
                // raised, and the FolderName getter hides the invalid name.
                errorProvider.SetError(NameTextBox, "The entered folder name contains invalid characters, the following characters are valid (a-z -_. 0-9)");
            }
            else
            {
                errorProvider.SetError(NameTextBox, string.Empty);
            }

            // Set the destination path
            DestinationTextBox.Text = string.Format("{0}{1}/{2}/", m_buildPath, m_objectType, folderName);

            // Fire folder name changed event
            if (FolderNameChanged != null)
            {
                FolderNameChanged(this, EventArgs.Empty);
            }
        }

        #endregion // Event Handlers

        #region Events

        /// <summary>
        /// This body fires a FolderNameChanged event, when the Folder name is changed
        /// </summary>
        public EventHandler FolderNameChanged;

        #endregion // Events

        #region Member variables

        /// <summary>
        /// Static and shared by every instance; the destination is built from it and
        /// TargetDestination removes exactly its length.
        /// </summary>
        private static string m_buildPath = "../Build/";

        private string m_objectType;

        #endregion // Member variables

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the ErrorProvider created in InitializeComponent, so disposing it
            // releases that provider.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.NameLabel = new System.Windows.Forms.Label();
            this.NameTextBox = new System.Windows.Forms.TextBox();
            this.DestinationTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // NameLabel
            // 
            this.NameLabel.AutoSize = true;
            this.NameLabel.Location = new System.Drawing.Point(20, 64);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(70, 13);
            this.NameLabel.TabIndex = 3;
            this.NameLabel.Text = "Folder Name:";
            // 
            // NameTextBox
            // 
            this.NameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.NameTextBox.Location = new System.Drawing.Point(95, 61);
            this.NameTextBox.Name = "NameTextBox";
            this.NameTextBox.Size = new System.Drawing.Size(334, 20);
            this.NameTextBox.TabIndex = 1;
            this.NameTextBox.TextChanged += new System.EventHandler(this.NameTextBox_TextChanged);
            // 
            // DestinationTextBox
            // 
            this.DestinationTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DestinationTextBox.Location = new System.Drawing.Point(95, 87);
            this.DestinationTextBox.Name = "DestinationTextBox";
            this.DestinationTextBox.ReadOnly = true;
            this.DestinationTextBox.Size = new System.Drawing.Size(334, 20);
            this.DestinationTextBox.TabIndex = 3;
            this.DestinationTextBox.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 87);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Destination:";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(19, 14);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(348, 31);
            this.label2.TabIndex = 5;
            this.label2.Text = "Enter the name of the folder where you would like all of the object\'s resources t" +
    "o be placed.";
            // 
            // FolderSelectBody
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.DestinationTextBox);
            this.Controls.Add(this.NameTextBox);
            this.Controls.Add(this.NameLabel);
            this.Name = "FolderSelectBody";
            this.Size = new System.Drawing.Size(453, 188);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.ComponentModel.IContainer components;
        private Label NameLabel;
        private TextBox NameTextBox;
        private TextBox DestinationTextBox;
        private Label label1;
        private ErrorProvider errorProvider;
        private Label label2;
    }
}
