/*
 * Modal dialog that places a PluginResultControl above a Proceed Anyway and Cancel button row. Its
 * BindData overloads forward to the control. ShowDialog hides Form.ShowDialog to decide whether
 * Proceed Anyway is enabled: it is disabled when DisableProceedAnyway is set or any bound result
 * has fatal messages. Callers must use a PluginResultForm reference, because a call through a Form
 * reference runs the base method and skips this check. Proceed Anyway returns DialogResult.OK and
 * Cancel returns DialogResult.Cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Home.Plugin.Controls;

namespace Home.Plugin
{
	/// <summary>
	/// Dialog that shows plugin results and lets the user proceed or cancel.
	/// </summary>
	public class PluginResultForm : System.Windows.Forms.Form
	{
		//
		// Windows Forms-designated fields
		//

		private PluginResultControl m_pluginResultControl;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.SplitContainer m_splitPanel;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;

		#region Constructor

		public PluginResultForm()
		{
			InitializeComponent();

			// Created after InitializeComponent because the split container must already exist to
			// host it in its upper panel.
			m_pluginResultControl = new PluginResultControl();
			m_pluginResultControl.Dock = DockStyle.Fill;

			m_splitPanel.Panel1.Controls.Add( m_pluginResultControl );
		}

		#endregion

		#region Properties

		/// <summary>
		/// Property to control availability of the "proceed anyway"
		/// button for the proceed/cancel operations.
		/// </summary>
		public bool DisableProceedAnyway
		{
			// Stored on the control, then read back by ShowDialog.
			get { return m_pluginResultControl.DisableProceedAnyway; }
			set { m_pluginResultControl.DisableProceedAnyway = value; }
		}

		public bool ProceedAnywayButtonVisible
		{
			// Controls visibility only; ShowDialog sets the enabled state separately each time it
			// is called.
			get { return buttonOK.Visible; }
			set { buttonOK.Visible = value; }
		}

		public bool CancelButtonVisible
		{
			get { return buttonCancel.Visible; }
			set { buttonCancel.Visible = value; }
		}

		/// <summary>
		/// Property to get the user control for this form.
		/// </summary>
		public PluginResultControl Control
		{
			get { return m_pluginResultControl; }
		}

		#endregion

		#region Form Methods

		/// <summary>
		/// Hides the base method to enable/disable the proceed anyway button.
		/// </summary>
		public new DialogResult ShowDialog()
		{
			// check to see if proceed anyway should be enabled
			if ( !DisableProceedAnyway )
			{
				// enable the ok button
				buttonOK.Enabled = true;

				// if fatals are detected, disabled the ok button
				if ( null != m_pluginResultControl.Results )
				{
					// Reads the control's current results, so BindData must be called before
					// ShowDialog. For example, if a second set holds a result with Fatals.Count of
					// 2, OK is disabled, the inner break leaves the results loop and the check
					// below leaves the sets loop.
					foreach ( PluginResultsSet set in m_pluginResultControl.Results.Values )
					{
						foreach ( PluginResult result in set.Results )
						{
							if ( result.Fatals.Count > 0 )
							{
								buttonOK.Enabled = false;
								break;
							}
						}

						if ( !buttonOK.Enabled )
						{
							break;
						}
					}
				}
			}
			else
			{
				// disable the ok button
				buttonOK.Enabled = false;
			}

			// set the position
			StartPosition = FormStartPosition.CenterParent;

			// StartPosition is set first so the dialog centers on its owner.
			return base.ShowDialog();
		}

		#endregion

		#region Data Binding Interface

		public void BindData( Dictionary<string, PluginResultsSet> results )
		{
			m_pluginResultControl.BindData( results );
		}

		public void BindData( PluginResultsSet results )
		{
			m_pluginResultControl.BindData( results );
		}

		public void BindData( Dictionary<string, PluginResultsSet> results, string logFile )
		{
			m_pluginResultControl.BindData( results, logFile );
		}

		public void BindData( PluginResultsSet results, string logFile )
		{
			m_pluginResultControl.BindData( results, logFile );
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Cancels this dialog.
		/// </summary>
		/// <param name="sender">Caller</param>
		/// <param name="e">Event args.</param>
		private void CancelButtonClick(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Closes this dialog and returns proceed.
		/// </summary>
		/// <param name="sender">Caller</param>
		/// <param name="e">Event args.</param>
		private void OkButtonClick(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.m_splitPanel = new System.Windows.Forms.SplitContainer();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.m_splitPanel.Panel2.SuspendLayout();
			this.m_splitPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_splitPanel
			// 
			this.m_splitPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_splitPanel.Location = new System.Drawing.Point( 0, 0 );
			this.m_splitPanel.Name = "m_splitPanel";
			this.m_splitPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.m_splitPanel.Panel2.Controls.Add( this.buttonCancel );
			this.m_splitPanel.Panel2.Controls.Add( this.buttonOK );
			this.m_splitPanel.Size = new System.Drawing.Size( 649, 359 );
			this.m_splitPanel.SplitterDistance = 312;
			this.m_splitPanel.TabIndex = 0;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.buttonCancel.Location = new System.Drawing.Point( 399, 6 );
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size( 113, 25 );
			this.buttonCancel.TabIndex = 9;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler( this.CancelButtonClick );
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.buttonOK.Location = new System.Drawing.Point( 527, 6 );
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size( 113, 25 );
			this.buttonOK.TabIndex = 8;
			this.buttonOK.Text = "Proceed Anyway";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler( this.OkButtonClick );
			// 
			// PluginResultForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 649, 359 );
			this.Controls.Add( this.m_splitPanel );
			this.Name = "PluginResultForm";
			this.ShowInTaskbar = false;
			this.Text = "Validation Results";
			this.m_splitPanel.Panel2.ResumeLayout( false );
			this.m_splitPanel.ResumeLayout( false );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.ResumeLayout( false );
		}

		#endregion
	}
}
