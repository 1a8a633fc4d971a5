using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace PipelineBatcher
{
    /// <summary>
    /// One tab per kind of list (assets, pipelines, tasks), each bound through its
    /// DataGuiController, and a settings tab. The tool bar loads and saves MayaBatcherConfig.xml
    /// and writes the batch script.
    /// </summary>
    public class MainWindow : Form
    {
        // Read by Asset.SearchPath, so it exists before any asset is edited or loaded.
        public static Data Data = NewData();

        private DataGuiController<AssetList> _assetsController;
        private DataGuiController<PipelineList> _pipelinesController;
        private DataGuiController<TaskList> _tasksController;
        private PropertyGrid _settingsEditor = new PropertyGrid();
        private ToolStripStatusLabel _status = new ToolStripStatusLabel();

        public MainWindow()
        {
            Text = "Pipeline Batcher";
            Size = new System.Drawing.Size( 900, 600 );

            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            _assetsController = BindUtils<AssetList>.Bind( AddListTab( tabs, "Assets" ), Data.AssetLists, new AssetList() );
            _pipelinesController = BindUtils<PipelineList>.Bind( AddListTab( tabs, "Pipelines" ), Data.PipelineLists, new PipelineList() );
            _tasksController = BindUtils<TaskList>.Bind( AddListTab( tabs, "Tasks" ), Data.TaskLists, new TaskList() );

            TabPage settingsPage = new TabPage( "Settings" );
            _settingsEditor.Dock = DockStyle.Fill;
            _settingsEditor.SelectedObject = Data.Settings;
            settingsPage.Controls.Add( _settingsEditor );
            tabs.TabPages.Add( settingsPage );

            ToolStrip toolStrip = new ToolStrip();
            toolStrip.Items.Add( "Load", null, new EventHandler( OnLoadClicked ) );
            toolStrip.Items.Add( "Save", null, new EventHandler( OnSaveClicked ) );
            toolStrip.Items.Add( "Write script", null, new EventHandler( OnWriteScriptClicked ) );

            StatusStrip statusStrip = new StatusStrip();
            statusStrip.Items.Add( _status );

            Controls.Add( tabs );
            Controls.Add( toolStrip );
            Controls.Add( statusStrip );

        }

        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );
            if (File.Exists( DataIO.GetDefaultConfigFile() ))
            {
                LoadConfig();
            }
        }

        /// <summary>
        /// Returns the tab's controls in the order BindUtils expects: ListBox, DataGridView,
        /// TextBox, ToolStrip, PropertyGrid.
        /// </summary>
        private static List<Control> AddListTab( TabControl tabs, string caption )
        {
            ListBox listBox = new ListBox();
            listBox.Dock = DockStyle.Fill;
            ToolStrip toolStrip = new ToolStrip();
            toolStrip.Items.Add( "New" );
            TextBox textBox = new TextBox();
            textBox.Dock = DockStyle.Top;
            DataGridView grid = new DataGridView();
            grid.Dock = DockStyle.Fill;
            PropertyGrid propertyGrid = new PropertyGrid();
            propertyGrid.Dock = DockStyle.Right;
            propertyGrid.Width = 250;

            Panel listPanel = new Panel();
            listPanel.Dock = DockStyle.Left;
            listPanel.Width = 200;
            listPanel.Controls.Add( listBox );
            listPanel.Controls.Add( toolStrip );

            // The filling control goes in first, so it is docked last.
            TabPage page = new TabPage( caption );
            page.Controls.Add( grid );
            page.Controls.Add( textBox );
            page.Controls.Add( propertyGrid );
            page.Controls.Add( listPanel );
            tabs.TabPages.Add( page );

            return new List<Control>( new Control[] { listBox, grid, textBox, toolStrip, propertyGrid } );
        }

        /// <summary>
        /// A blank setup whose project root is empty rather than null, so search paths given
        /// before a root is chosen, or read from a file, are kept as they are.
        /// </summary>
        private static Data NewData()
        {
            Data data = new Data();
            data.Settings.ProjectRoot = "";
            return data;
        }

        private void LoadConfig()
        {
            // The file's search paths are already relative to its own root.
            Data = NewData();
            DataIO.OnLoad( ref Data, _assetsController, _pipelinesController, _tasksController, _settingsEditor );
            _status.Text = "Loaded " + DataIO.GetDefaultConfigFile();
        }

        private void OnLoadClicked( object sender, EventArgs e )
        {
            LoadConfig();
        }

        private void OnSaveClicked( object sender, EventArgs e )
        {
            DataIO.OnSave( Data );
            _status.Text = "Saved " + DataIO.GetDefaultConfigFile();
        }

        private void OnWriteScriptClicked( object sender, EventArgs e )
        {
            ScriptGenerator.SaveScriptToScriptPath( Data );
            _status.Text = "Wrote " + Data.Settings.ProjectRoot + Data.Settings.MayaScriptPath + "tempBatch.mel";
        }
    }
}
