/*
 * Displays plugin messages from one or more named result sets in a details list view, filtered by
 * severity through four toggle buttons. BindData stores the results and calls RebindData, which
 * clears the list and rebuilds it through CreateItems, AddItems and GetItem, skipping messages
 * whose level is switched off in m_levelFilters. A message level's integer value indexes
 * m_levelText, m_levelFilters and the image list, so all three must keep the same order. Each
 * toggle flips its filter, recolors its button, rebuilds the list and raises its filter-changed
 * event. Double-clicking a row raises PluginMessageSelected with the message kept in the row's
 * Tag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.IO;



namespace Home.Plugin.Controls
{
	/// <summary>
	/// Shows plugin results in a list that can be filtered by severity.
	/// </summary>
	public class PluginResultControl : UserControl
	{
		/// <summary>
		/// Only stored and returned here; PluginResultForm.ShowDialog reads it to decide whether
		/// Proceed Anyway is enabled.
		/// </summary>
		private bool m_disableProceedAnyway;
		/// <summary>
		/// Set by the two-argument BindData overloads; buttonLog_Click acts on it only when it is
		/// non-empty and the file exists.
		/// </summary>
		private string m_logFile;

		private System.ComponentModel.IContainer components;
		private Button buttonLog;
		private GroupBox groupBox1;
		private Button buttonFatal;
		private Button buttonMessages;
		private Button buttonWarnings;
		private Button buttonErrors;
		private ListView ResultsListView;
		private ColumnHeader Severity;
		private ColumnHeader Category;
		private ColumnHeader Message;
		private Panel panel1;
		private ImageList imageList1;

		/// <summary>
		/// Indexed by the integer value of a message level, in the same order as the icons added in
		/// the constructor.
		/// </summary>
		private string[] m_levelText = { "Message", 
			"Warning", "Error", "Fatal Error" };
		/// <summary>
		/// One flag per level, using the same index as m_levelText: 0 Messages, 1 Warnings, 2
		/// Errors, 3 Fatal. All start true, so every message shows until a button is toggled.
		/// </summary>
		private bool[] m_levelFilters = new bool[] { true,
			true, true, true };
		/// <summary>
		/// The dictionary-based BindData replaces this with the caller's own dictionary rather than
		/// a copy.
		/// </summary>
		private Dictionary<string, PluginResultsSet> m_results =
				new Dictionary<string, PluginResultsSet>();

		private Color m_unselectedColor = SystemColors.Control;
		private Color m_selectedColor = Color.Cornsilk;

		// event handlers
		public event PluginMessageSelectedHandler PluginMessageSelected;
		public event PluginMessageFilterChangedHandler FatalsFilterStateChanged;
		public event PluginMessageFilterChangedHandler ErrorsFilterStateChanged;
		public event PluginMessageFilterChangedHandler WarningsFilterStateChanged;
		public event PluginMessageFilterChangedHandler MessagesFilterStateChanged;

		#region Constructor

		public	PluginResultControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The add order sets the image index for each level: 0 information, 1 warning, and 2
			// and 3 both use the error icon. GetItem sets ImageIndex from the level value.
			imageList1.Images.Add( SystemIcons.Information );
			imageList1.Images.Add( SystemIcons.Warning );
			imageList1.Images.Add( SystemIcons.Error );
			imageList1.Images.Add( SystemIcons.Error );

			ResultsListView.LargeImageList = imageList1;
			ResultsListView.SmallImageList = imageList1;

			// default to all on
			this.buttonErrors.BackColor = m_selectedColor;
			this.buttonWarnings.BackColor = m_selectedColor;
			this.buttonFatal.BackColor = m_selectedColor;
			this.buttonMessages.BackColor = m_selectedColor;

			ResultsListView.MouseDoubleClick += new MouseEventHandler( ResultsListViewMouseDoubleClick );
		}

		#endregion

		#region Properties

		/// <summary>
		/// Property to control availability of the "proceed anyway"
		/// button for the proceed/cancel operations.
		/// </summary>
		public bool DisableProceedAnyway
		{
			get { return m_disableProceedAnyway; }
			set { m_disableProceedAnyway = value; }
		}

		/// <summary>
		/// Property to retrieve the bound data for this control.
		/// </summary>
		public Dictionary<string, PluginResultsSet> Results
		{
			get { return m_results; }
		}

		#endregion

		#region Data Binding Interface

		// set results in control to display
		public void BindData( Dictionary<string, PluginResultsSet> results )
		{
			// Inserts a "Name" column on the first dictionary bind only. Once it exists, GetItem
			// puts the set name in the first cell on every later rebuild, including single-set
			// binds.
			AddColumnHeader( "Name" );
			
			m_results = results;
			RebindData();

			// Runs after the items are added, so widths fit the new content.
			ResultsListView.AutoResizeColumns( ColumnHeaderAutoResizeStyle.ColumnContent );
		}

		// set results in control to display
		public void BindData( PluginResultsSet results )
		{
			// If an earlier dictionary bind stored the caller's dictionary, this clears and
			// refills that same dictionary.
			m_results.Clear();
			m_results.Add( "", results );
			RebindData();
		}

		public void BindData( Dictionary<string, PluginResultsSet> results, string logFile )
		{
			m_logFile = logFile;
			// The button stays visible for the life of the control; nothing here hides it again.
			buttonLog.Visible = true;

			BindData( results );
		}

		public void BindData( PluginResultsSet results, string logFile )
		{
			m_logFile = logFile;
			buttonLog.Visible = true;

			BindData( results );
		}

		// rebind using existing data
		private void RebindData()
		{
			// attach results
			this.ResultsListView.BeginUpdate();
			// Clearing first makes a rebuild after a filter toggle replace the rows instead of
			// appending to them. BeginUpdate/EndUpdate suppress repainting while this happens.
			this.ResultsListView.Items.Clear();
			this.ResultsListView.Items.AddRange( CreateItems( m_results ) );
			this.ResultsListView.EndUpdate();
		}

		private void AddColumnHeader( string headerName )
		{
			if ( !this.ResultsListView.Columns.ContainsKey( headerName ) )
			{
				ColumnHeader col = new ColumnHeader();
				col.Name = headerName;
				col.Text = headerName;
				// Index 0 places Name before Severity, matching the cell order GetItem builds.
				this.ResultsListView.Columns.Insert( 0, col );
			}
		}

		private ListViewItem[] CreateItems( Dictionary<string, PluginResultsSet> results )
		{
			List<ListViewItem> items = new List<ListViewItem>();
			foreach ( string name in results.Keys )
			{
				PluginResultsSet set = results[ name ];
				foreach ( PluginResult result in set.Results )
				{
					AddItems( result, name, items );
				}
			}

			ListViewItem[] list = new ListViewItem[items.Count];
			items.CopyTo( list, 0 );
			return list;
		}

		private void AddItems( PluginResult result, string name, List<ListViewItem> items )
		{
			foreach ( PluginMessage message in result.All )
			{
				// For example, with Warnings toggled off, m_levelFilters[1] is false, so a message
				// whose level value is 1 is skipped.
				if ( m_levelFilters[ (int)message.Level ] )
				{
					items.Add( GetItem( message, name ) );
				}
			}
		}

		private ListViewItem GetItem( PluginMessage message, string name )
		{
			ListViewItem item = null;
			// Cells must follow the column order: name, severity, category, message with the Name
			// column; severity, category, message without it.
			if ( ResultsListView.Columns.ContainsKey( "Name" ) )
			{
				item = new ListViewItem( name );
				item.SubItems.Add( m_levelText[ (int)message.Level] );
			}
			else
			{
				item = new ListViewItem( m_levelText[ (int)message.Level] );
			}

			item.Tag = message;
			item.ImageIndex = (int)message.Level;
			item.SubItems.Add( message.Category.Name );
			item.SubItems.Add( message.Message );

			// Fatal rows also get a light red background, since they share the error icon.
			if ( message.Level == PluginResult.PluginLevel.kFatal )
			{
				Color color = Color.FromArgb( 255, 220, 220 );
				item.BackColor = color;
			}
			return item;
		}

		/// <summary>
		/// Toggles display of fatal error messages.
		/// </summary>
		private void buttonFatal_Click(object sender, System.EventArgs e)
		{
			m_levelFilters[ 3 ] = !m_levelFilters[ 3 ];
			buttonFatal.BackColor = m_levelFilters[ 3 ] ? m_selectedColor : m_unselectedColor;

			// Guards against a null dictionary passed to BindData; the event below is still
			// raised.
			if ( m_results != null )
			{
				RebindData();
			}

			if ( FatalsFilterStateChanged != null )
			{
				// Handlers receive the new state, where true means these messages are now shown.
				FatalsFilterStateChanged( m_levelFilters[ 3 ] );
			}
		}

		/// <summary>
		/// Toggles display of error messages.
		/// </summary>
		private void buttonErrors_Click(object sender, System.EventArgs e)
		{
			m_levelFilters[ 2 ] = !m_levelFilters[ 2 ];
			buttonErrors.BackColor = m_levelFilters[ 2 ] ? m_selectedColor : m_unselectedColor;

			if ( m_results != null )
			{
				RebindData();
			}
			
			if ( ErrorsFilterStateChanged != null )
			{
				ErrorsFilterStateChanged( m_levelFilters[ 2 ] );
			}
		}

		/// <summary>
		/// Toggles display of warning messages.
		/// </summary>
		private void buttonWarnings_Click(object sender, System.EventArgs e)
		{
			m_levelFilters[ 1 ] = !m_levelFilters[ 1 ];
			buttonWarnings.BackColor = m_levelFilters[ 1 ] ? m_selectedColor : m_unselectedColor;

			if ( m_results != null )
			{
				RebindData();
			}

			if ( WarningsFilterStateChanged != null )
			{
				WarningsFilterStateChanged( m_levelFilters[ 1 ] );
			}
		}

		/// <summary>
		/// Toggles display of normal messages.
		/// </summary>
		private void buttonMessages_Click(object sender, System.EventArgs e)
		{
			m_levelFilters[ 0 ] = !m_levelFilters[ 0 ];

			buttonMessages.BackColor = m_levelFilters[ 0 ] ? m_selectedColor : m_unselectedColor;
			if ( m_results != null )
			{
				RebindData();
			}

			if ( MessagesFilterStateChanged != null )
			{
				MessagesFilterStateChanged( m_levelFilters[ 0 ] );
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Shows the log file associated with this plugin instance in Explorer.
		/// </summary>
		/// <param name="sender">Caller.</param>
		/// <param name="e">Event args.</param>
		private void buttonLog_Click( object sender, System.EventArgs e )
		{
			// launch the log file in explorer
			if ( ( !string.IsNullOrEmpty( m_logFile ) ) &&
				( File.Exists( m_logFile ) ) )
			{
				// The "/select," argument opens the containing folder with the file highlighted;
				// the quotes keep paths with spaces intact.
				Process.Start( "explorer.exe", "/select, \"" + m_logFile + "\"" );
			}
		}

		#endregion

		private void InvokePluginMessageSelected( PluginMessage message )
		{
			if ( PluginMessageSelected != null )
			{
				PluginMessageSelected( message );
			}
		}

		private void ResultsListViewMouseDoubleClick( object sender, MouseEventArgs e )
		{
			ListViewItem item = ResultsListView.GetItemAt( e.X, e.Y );
			if ( null != item )
			{
				// GetItem always stores the PluginMessage in Tag, so the cast matches every row
				// built here.
				PluginMessage message = (PluginMessage)item.Tag;
				if ( null != message )
				{
					InvokePluginMessageSelected( message );
				}
			}
		}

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

		#region Component Designer generated code

		/// <summary>
		/// buttonLog starts hidden, and the list view starts in Details view with the Severity,
		/// Category and Message columns.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.buttonLog = new Button();
			this.groupBox1 = new GroupBox();
			this.buttonFatal = new Button();
			this.buttonMessages = new Button();
			this.buttonWarnings = new Button();
			this.buttonErrors = new Button();
			this.ResultsListView = new ListView();
			this.Severity = new ColumnHeader();
			this.Category = new ColumnHeader();
			this.Message = new ColumnHeader();
			this.panel1 = new Panel();
			this.imageList1 = new ImageList( this.components );
			this.groupBox1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonLog
			// 
			this.buttonLog.Location = new Point( 521, 17 );
			this.buttonLog.Name = "buttonLog";
			this.buttonLog.Size = new Size( 113, 23 );
			this.buttonLog.TabIndex = 5;
			this.buttonLog.Text = "Find Log File";
			this.buttonLog.UseVisualStyleBackColor = true;
			this.buttonLog.Visible = false;
			this.buttonLog.Click += new EventHandler( this.buttonLog_Click );
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ( ( AnchorStyles )( ( ( AnchorStyles.Top | AnchorStyles.Left ) | AnchorStyles.Right ) ) );
			this.groupBox1.Controls.Add( this.buttonLog );
			this.groupBox1.Controls.Add( this.buttonFatal );
			this.groupBox1.Controls.Add( this.buttonMessages );
			this.groupBox1.Controls.Add( this.buttonWarnings );
			this.groupBox1.Controls.Add( this.buttonErrors );
			this.groupBox1.Location = new Point( 3, 3 );
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size( 651, 49 );
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Filter";
			// 
			// buttonFatal
			// 
			this.buttonFatal.FlatStyle = FlatStyle.Popup;
			this.buttonFatal.Location = new Point( 6, 17 );
			this.buttonFatal.Name = "buttonFatal";
			this.buttonFatal.Size = new Size( 78, 26 );
			this.buttonFatal.TabIndex = 4;
			this.buttonFatal.Text = "Fatal Errors";
			this.buttonFatal.UseVisualStyleBackColor = true;
			this.buttonFatal.Click += new EventHandler( this.buttonFatal_Click );
			// 
			// buttonMessages
			// 
			this.buttonMessages.FlatStyle = FlatStyle.Popup;
			this.buttonMessages.Location = new Point( 242, 17 );
			this.buttonMessages.Name = "buttonMessages";
			this.buttonMessages.Size = new Size( 70, 26 );
			this.buttonMessages.TabIndex = 3;
			this.buttonMessages.Text = "Messages";
			this.buttonMessages.UseVisualStyleBackColor = true;
			this.buttonMessages.Click += new EventHandler( this.buttonMessages_Click );
			// 
			// buttonWarnings
			// 
			this.buttonWarnings.FlatStyle = FlatStyle.Popup;
			this.buttonWarnings.Location = new Point( 166, 17 );
			this.buttonWarnings.Name = "buttonWarnings";
			this.buttonWarnings.Size = new Size( 70, 26 );
			this.buttonWarnings.TabIndex = 1;
			this.buttonWarnings.Text = "Warnings";
			this.buttonWarnings.UseVisualStyleBackColor = true;
			this.buttonWarnings.Click += new EventHandler( this.buttonWarnings_Click );
			// 
			// buttonErrors
			// 
			this.buttonErrors.FlatStyle = FlatStyle.Popup;
			this.buttonErrors.Location = new Point( 90, 17 );
			this.buttonErrors.Name = "buttonErrors";
			this.buttonErrors.Size = new Size( 70, 26 );
			this.buttonErrors.TabIndex = 0;
			this.buttonErrors.Text = "Errors";
			this.buttonErrors.UseVisualStyleBackColor = true;
			this.buttonErrors.Click += new EventHandler( this.buttonErrors_Click );
			// 
			// ResultsListView
			// 
			this.ResultsListView.Anchor = ( ( AnchorStyles )( ( ( ( AnchorStyles.Top | AnchorStyles.Bottom ) | AnchorStyles.Left ) | AnchorStyles.Right ) ) );
			this.ResultsListView.Columns.AddRange( new ColumnHeader[] {
				this.Severity,
				this.Category,
				this.Message } );
			this.ResultsListView.FullRowSelect = true;
			this.ResultsListView.GridLines = true;
			this.ResultsListView.Location = new Point( 5, 68 );
			this.ResultsListView.Name = "ResultsListView";
			this.ResultsListView.Size = new Size( 649, 307 );
			this.ResultsListView.TabIndex = 4;
			this.ResultsListView.UseCompatibleStateImageBehavior = false;
			this.ResultsListView.View = View.Details;
			// 
			// Severity
			// 
			this.Severity.Text = "Severity";
			this.Severity.Width = 95;
			// 
			// Category
			// 
			this.Category.Text = "Category";
			this.Category.Width = 123;
			// 
			// Message
			// 
			this.Message.Text = "Message";
			this.Message.Width = 378;
			// 
			// panel1
			// 
			this.panel1.Controls.Add( this.groupBox1 );
			this.panel1.Dock = DockStyle.Top;
			this.panel1.Location = new Point( 0, 0 );
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size( 657, 62 );
			this.panel1.TabIndex = 5;
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = ColorDepth.Depth8Bit;
			this.imageList1.ImageSize = new Size( 16, 16 );
			this.imageList1.TransparentColor = Color.Transparent;
			// 
			// PluginResultControl
			// 
			this.AutoScaleDimensions = new SizeF( 6F, 13F );
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add( this.ResultsListView );
			this.Controls.Add( this.panel1 );
			this.Name = "PluginResultControl";
			this.Size = new Size( 657, 378 );
			this.groupBox1.ResumeLayout( false );
			this.panel1.ResumeLayout( false );
			this.ResumeLayout( false );
		}

		#endregion
	}
}
