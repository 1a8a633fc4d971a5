/*
 * A form that reads the scene model through the DCC connection when built, shows it in the scene
 * view and writes the view back to the DCC on Apply and OK. The constructor must build the
 * controls first, then fill the view from the model, then apply the show and name settings, and
 * only then attach the selection handler, so that selections made while filling send nothing to
 * the DCC. The name and show choices live in two fields; each change goes through Misc and then
 * UpdateMenuChecks so the menus mirror the fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DccComms;
using DynRefEditor.Convert;
using DynRefEditor.Model;
using DynRefEditor.View;

namespace DynRefEditor
{
    /// <summary>
    /// Hosts the scene grid: reads the model from the DCC on start, writes the grid back on
    /// Apply and OK, and mirrors the grid selection in the DCC.
    /// </summary>
    public class MainForm : Form
    {
        private DccCommsWrapper m_dccComms;
        private ISceneModel m_sceneModel;
        /// <summary>
        /// Both defaults are applied to the view and the menus in the constructor.
        /// </summary>
        private MeshNameType m_meshNameType = MeshNameType.Short;
        private MeshShowType m_meshShowType = MeshShowType.Selected;

        private SceneView sceneView;
        private ToolStrip toolStrip;
        private ToolStripDropDownButton toolStripButton_Names;
        private ToolStripMenuItem toolStripMenuItem_FullNames;
        private ToolStripMenuItem toolStripMenuItem_ShortNames;
        private ToolStripDropDownButton toolStripButton_Show;
        private ToolStripMenuItem toolStripMenuItem_ShowAll;
        private ToolStripMenuItem toolStripMenuItem_ShowSelected;
        private ToolStripButton toolStripButton_Help;
        private Panel panelButtons;
        private Button buttonOk;
        private Button buttonApply;
        private Button buttonCancel;

        public MainForm(string dccId)
        {
            // Creates sceneView and the menu items, which every later step uses.
            InitializeComponent();

            m_dccComms = new DccCommsWrapper(dccId);
            m_dccComms.StayAboveDccApp(this);

            m_sceneModel = ModelDcc.GetModelFromDccComms(m_dccComms);
            ModelView.ModelToView(m_sceneModel, sceneView);
            // The view is filled from the model before the show and name settings are applied to
            // it.
            Misc.ShowAllMeshes(m_sceneModel, sceneView, m_meshShowType);
            Misc.SetMeshDisplayNameType(m_sceneModel, sceneView, m_meshNameType);
            UpdateMenuChecks();

            ((ISceneView)sceneView).SelectionChanged += new EventHandler(this.sceneView_SelectionChanged);
        }

        private void UpdateMenuChecks()
        {
            // Each item is checked only when its field matches, so exactly one of each pair is
            // checked.
            toolStripMenuItem_FullNames.Checked = m_meshNameType == MeshNameType.Full;
            toolStripMenuItem_ShortNames.Checked = m_meshNameType == MeshNameType.Short;
            toolStripMenuItem_ShowAll.Checked = m_meshShowType == MeshShowType.All;
            toolStripMenuItem_ShowSelected.Checked = m_meshShowType == MeshShowType.Selected;
        }

        private void SetNameType(MeshNameType meshNameType)
        {
            m_meshNameType = meshNameType;
            Misc.SetMeshDisplayNameType(m_sceneModel, sceneView, m_meshNameType);
            UpdateMenuChecks();
        }

        private void SetShowType(MeshShowType meshShowType)
        {
            m_meshShowType = meshShowType;
            Misc.ShowAllMeshes(m_sceneModel, sceneView, m_meshShowType);
            UpdateMenuChecks();
        }

        private void Apply()
        {
            // Each call converts the whole view to a model and sends it, whether or not anything
            // changed since the last Apply.
            ModelDcc.SetModelFromDccComms(m_dccComms, ModelView.ViewToModel(sceneView));
        }

        /// <summary>
        /// One material column over several meshes selects that material's meshes in the DCC;
        /// any other selection selects the meshes of the selected rows.
        /// </summary>
        private void sceneView_SelectionChanged(object sender, EventArgs e)
        {
            ISceneView view = sceneView;
            // One material with three selected meshes selects by material; one material with one
            // mesh, or two materials, selects by mesh.
            if (view.GetSelectedMaterials().Count == 1 && view.GetSelectedMeshes().Count > 1)
                Misc.LiveSelectMaterial(view, m_dccComms);
            else
                Misc.LiveSelectMesh(sceneView, m_dccComms);
        }

        private void toolStripMenuItem_FullNames_Click(object sender, EventArgs e)
        {
            SetNameType(MeshNameType.Full);
        }

        private void toolStripMenuItem_ShortNames_Click(object sender, EventArgs e)
        {
            SetNameType(MeshNameType.Short);
        }

        private void toolStripMenuItem_ShowAll_Click(object sender, EventArgs e)
        {
            SetShowType(MeshShowType.All);
        }

        private void toolStripMenuItem_ShowSelected_Click(object sender, EventArgs e)
        {
            SetShowType(MeshShowType.Selected);
        }

        private void toolStripButton_Help_Click(object sender, EventArgs e)
        {
            // The dialog is modal and is disposed once closed.
            using (HelpDialog helpDialog = new HelpDialog())
            {
                helpDialog.ShowDialog(this);
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // OK writes before closing; Cancel closes without writing, so edits since the last
            // Apply are not sent.
            Apply();
            Close();
        }

        private void buttonApply_Click(object sender, EventArgs e)
        {
            Apply();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The scene view is added first so it fills what remains after the bottom button panel and
        /// the top tool strip are docked; through AcceptButton and CancelButton, Enter presses OK
        /// and Escape presses Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.sceneView = new SceneView();
            this.toolStrip = new ToolStrip();
            this.toolStripButton_Names = new ToolStripDropDownButton();
            this.toolStripMenuItem_FullNames = new ToolStripMenuItem();
            this.toolStripMenuItem_ShortNames = new ToolStripMenuItem();
            this.toolStripButton_Show = new ToolStripDropDownButton();
            this.toolStripMenuItem_ShowAll = new ToolStripMenuItem();
            this.toolStripMenuItem_ShowSelected = new ToolStripMenuItem();
            this.toolStripButton_Help = new ToolStripButton();
            this.panelButtons = new Panel();
            this.buttonOk = new Button();
            this.buttonApply = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            //
            // toolStrip
            //
            this.toolStripMenuItem_FullNames.Text = "Full Mesh Names";
            this.toolStripMenuItem_FullNames.Click += new EventHandler(this.toolStripMenuItem_FullNames_Click);
            this.toolStripMenuItem_ShortNames.Text = "Short Mesh Names";
            this.toolStripMenuItem_ShortNames.Click += new EventHandler(this.toolStripMenuItem_ShortNames_Click);
            this.toolStripButton_Names.Text = "Names";
            this.toolStripButton_Names.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton_Names.DropDownItems.AddRange(new ToolStripItem[] {
                this.toolStripMenuItem_FullNames, this.toolStripMenuItem_ShortNames });
            this.toolStripMenuItem_ShowAll.Text = "All Meshes";
            this.toolStripMenuItem_ShowAll.Click += new EventHandler(this.toolStripMenuItem_ShowAll_Click);
            this.toolStripMenuItem_ShowSelected.Text = "Selected Meshes";
            this.toolStripMenuItem_ShowSelected.Click += new EventHandler(this.toolStripMenuItem_ShowSelected_Click);
            this.toolStripButton_Show.Text = "Show";
            this.toolStripButton_Show.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton_Show.DropDownItems.AddRange(new ToolStripItem[] {
                this.toolStripMenuItem_ShowAll, this.toolStripMenuItem_ShowSelected });
            this.toolStripButton_Help.Text = "Help";
            this.toolStripButton_Help.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton_Help.Alignment = ToolStripItemAlignment.Right;
            this.toolStripButton_Help.Click += new EventHandler(this.toolStripButton_Help_Click);
            this.toolStrip.Items.AddRange(new ToolStripItem[] {
                this.toolStripButton_Names, this.toolStripButton_Show, this.toolStripButton_Help });
            //
            // sceneView
            //
            this.sceneView.Dock = DockStyle.Fill;
            //
            // panelButtons
            //
            this.buttonOk.Text = "OK";
            this.buttonOk.SetBounds(300, 8, 80, 26);
            this.buttonOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            this.buttonApply.Text = "Apply";
            this.buttonApply.SetBounds(386, 8, 80, 26);
            this.buttonApply.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonApply.Click += new EventHandler(this.buttonApply_Click);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.SetBounds(472, 8, 80, 26);
            this.buttonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            this.panelButtons.Dock = DockStyle.Bottom;
            this.panelButtons.Size = new Size(560, 42);
            this.panelButtons.Controls.AddRange(new Control[] { this.buttonOk, this.buttonApply, this.buttonCancel });
            //
            // MainForm
            //
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(560, 440);
            this.Controls.Add(this.sceneView);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.toolStrip);
            this.Text = "Dynamic Reflection Editor";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
