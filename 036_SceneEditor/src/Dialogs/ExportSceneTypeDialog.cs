/*
 * Modal form that lets the user pick a SceneType from a name table supplied by the caller. The
 * combo box is bound to the table's pairs, and the default type is preselected when present, else
 * the first entry. OK sets DialogResult to OK and closes the form, and Cancel works through the
 * designer's CancelButton. The caller then reads GetSceneType.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Belravel.Atf.Applications;
using Belravel.Atf.Controls;
using Belravel.Atf.Dom;
using Pridaren.Dom.Editors;

using Home.Scene;
using Home.Core;

namespace SceneEditor.Dialogs
{
    public partial class ExportSceneTypeDialog : Form
    {
        private Dictionary<SceneType, String> m_namedTypes;

        public ExportSceneTypeDialog(Dictionary<SceneType, String> namedTypes, SceneType defaultType)
        {
            InitializeComponent();

            m_namedTypes = namedTypes;
            // A BindingSource over the dictionary lists its key-value pairs. "Value" shows the
            // name, and "Key" makes SelectedValue the SceneType.
            SceneTypeComboBox.DataSource = new BindingSource(m_namedTypes, null);
            SceneTypeComboBox.DisplayMember = "Value";
            SceneTypeComboBox.ValueMember = "Key";

            if (m_namedTypes.ContainsKey(defaultType))
            {
                SceneTypeComboBox.SelectedValue = defaultType;
            }
            else
            {
                SceneTypeComboBox.SelectedIndex = 0;
            }

            DescriptionTextBox.Text = "Select the type of scene you are packaging. This will affect which validations are run.";
        }

        private void SceneTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        public SceneType GetSceneType()
        {
            SceneType sceneType;
            // The selected key is turned into its string and parsed back. If parsing fails, the
            // default SceneType value is returned.
            Enum.TryParse<SceneType>(SceneTypeComboBox.SelectedValue.ToString(), out sceneType);
            return sceneType;
        }

        private void AcceptButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
