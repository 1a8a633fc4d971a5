using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

using Home.Scene.Interfaces;
using SceneEditor.Fixer;

namespace SceneEditor.Dialogs
{
    /// <summary>
    /// A dialog with OK and Cancel buttons below its content.
    /// </summary>
    public class SceneDialog : Form
    {
        public SceneDialog(string title, Control content)
        {
            Text = title;
            Width = 520;
            Height = 420;
            StartPosition = FormStartPosition.CenterParent;

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 36;
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;

            content.Dock = DockStyle.Fill;
            Controls.Add(content);
            Controls.Add(buttons);
        }
    }

    /// <summary>
    /// Edits the scene description's default-language data: name, description, maker and images.
    /// </summary>
    public class SdcForm : SceneDialog
    {
        public SdcForm(SceneDescription description)
            : base("Scene Description", new PropertyGrid())
        {
            ((PropertyGrid)Controls[0]).SelectedObject = description.GetDefaultData();
        }
    }

    /// <summary>
    /// Edits the objects the client downloads before it enters the scene: one object id a line.
    /// The list is written back on OK.
    /// </summary>
    public class PreDownloadForm : SceneDialog
    {
        public PreDownloadForm(SceneDescription description)
            : base("Pre-Download Objects", new TextBox())
        {
            m_data = description.GetDefaultData();
            m_text = (TextBox)Controls[0];
            m_text.Multiline = true;
            m_text.ScrollBars = ScrollBars.Vertical;
            List<string> lines = new List<string>();
            if (m_data.PreDownloads != null)
            {
                foreach (SdcPreDownload preDownload in m_data.PreDownloads.PreDownloads)
                {
                    lines.Add(preDownload.Value);
                }
            }
            m_text.Lines = lines.ToArray();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                SdcPreDownloads preDownloads = new SdcPreDownloads();
                foreach (string line in m_text.Lines)
                {
                    if (line.Trim().Length > 0)
                    {
                        SdcPreDownload preDownload = new SdcPreDownload();
                        preDownload.Value = line.Trim();
                        preDownloads.PreDownloads.Add(preDownload);
                    }
                }
                m_data.PreDownloads = preDownloads;
            }
            base.OnFormClosing(e);
        }

        private SdcData m_data;
        private TextBox m_text;
    }

    /// <summary>
    /// Shows the game objects of another scene project in a tree with check boxes; the checked
    /// ones are imported.
    /// </summary>
    public class ImportDialog : SceneDialog
    {
        public ImportDialog(TreeModel model)
            : base("Import Game Objects", new TreeViewAdv())
        {
            TreeViewAdv tree = (TreeViewAdv)Controls[0];
            NodeCheckBox checkBox = new NodeCheckBox();
            checkBox.EditEnabled = true;
            tree.NodeControls.Add(checkBox);
            tree.NodeControls.Add(new NodeTextBox());
            tree.Model = model;
        }

        /// <summary>
        /// The number of nodes below the node, all of which the import visits.
        /// </summary>
        public int GetNumItemsToImport(Node node)
        {
            int count = 0;
            foreach (Node child in node.Nodes)
            {
                count += 1 + GetNumItemsToImport(child);
            }
            return count;
        }
    }

    /// <summary>
    /// Lists the problems found in the scene; OK fixes them.
    /// </summary>
    public class FixSceneProblemsForm : SceneDialog
    {
        public FixSceneProblemsForm(SceneProblemDetails[] problems)
            : base("Fix Scene Problems", new ListView())
        {
            ListView list = (ListView)Controls[0];
            list.View = View.Details;
            list.Columns.Add("Game Object", 140);
            list.Columns.Add("Category", 100);
            list.Columns.Add("Problem", 260);
            foreach (SceneProblemDetails problem in problems)
            {
                list.Items.Add(new ListViewItem(new string[] { problem.GameObjectName, problem.Category, problem.Message }));
            }
        }
    }
}
