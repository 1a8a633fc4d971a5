/*
 * A WinForms control that shows a filter-info model and turns user edits into controller requests.
 * WireUp joins controller, model and this view and registers the view as the model's observer;
 * from then on each request ends in the controller calling the Edit methods and the model calling
 * Update. The Populate methods must fill the combos and check boxes first, since Update and the
 * Edit methods only act on items already there. The m_updating flag keeps Update's own control
 * changes from being sent back to the controller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Home.Dcc.CollisionFilter
{
    /// <summary>
    /// Preset and layer choosers above one check box per bitfield entry. User edits go to the
    /// controller; the boxes are set only from Update.
    /// </summary>
    public class FilterInfoView : UserControl, IFilterInfoView
    {
        ComboBox m_presetCombo = new ComboBox();
        Label m_presetDescription = new Label();
        ComboBox m_layerCombo = new ComboBox();
        Label m_layerDescription = new Label();
        GroupBox m_bitfieldGroup = new GroupBox();
        List<CheckBox> m_bitBoxes = new List<CheckBox>();
        ToolTip m_toolTip = new ToolTip();

        IFilterInfoController m_controller;
        /// <summary>
        /// True only inside Update; the event handlers drop events raised while it is set.
        /// </summary>
        bool m_updating;

        public FilterInfoView()
        {
            Label presetLabel = new Label();
            presetLabel.Text = "Preset:";
            presetLabel.SetBounds(4, 8, 60, 20);
            m_presetCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            // Each combo shows its items' Name property.
            m_presetCombo.DisplayMember = "Name";
            m_presetCombo.SetBounds(70, 4, 200, 21);
            // SelectionChangeCommitted is raised for user choices, not when SelectedItem is set in
            // code, so Update's selections don't reach this handler.
            m_presetCombo.SelectionChangeCommitted += new EventHandler(this.presetCombo_SelectionChangeCommitted);
            m_presetDescription.SetBounds(280, 8, 210, 32);
            m_presetDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            Label layerLabel = new Label();
            layerLabel.Text = "Layer:";
            layerLabel.SetBounds(4, 48, 60, 20);
            m_layerCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            m_layerCombo.DisplayMember = "Name";
            m_layerCombo.SetBounds(70, 44, 200, 21);
            m_layerCombo.SelectionChangeCommitted += new EventHandler(this.layerCombo_SelectionChangeCommitted);
            m_layerDescription.SetBounds(280, 48, 210, 32);
            m_layerDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            m_bitfieldGroup.Text = "Collides with:";
            m_bitfieldGroup.SetBounds(4, 84, 488, 240);
            m_bitfieldGroup.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            Controls.Add(presetLabel);
            Controls.Add(m_presetCombo);
            Controls.Add(m_presetDescription);
            Controls.Add(layerLabel);
            Controls.Add(m_layerCombo);
            Controls.Add(m_layerDescription);
            Controls.Add(m_bitfieldGroup);
            Size = new Size(496, 328);
        }

        #region IFilterInfoView

        public void PopulatePresets(List<SystemPreset> presets)
        {
            m_presetCombo.Items.Clear();
            m_presetCombo.Items.AddRange(presets.ToArray());
        }

        public void PopulateLayers(List<SystemLayer> layers)
        {
            m_layerCombo.Items.Clear();
            m_layerCombo.Items.AddRange(layers.ToArray());
        }

        /// <summary>
        /// Two columns of check boxes, named by the key; the value is the tooltip.
        /// </summary>
        public void PopulateBitfield(List<KeyValuePair<string, string>> bitField)
        {
            m_bitfieldGroup.Controls.Clear();
            m_bitBoxes.Clear();
            // Rows are the count halved and rounded up: 5 entries give 3 rows, so entries 0 to 2
            // sit in the left column at x 12 and entries 3 and 4 in the right at x 248, each row
            // 24 pixels below the last; with no entries the loop never runs, so a row count of 0
            // is never divided by.
            int rows = (bitField.Count + 1) / 2;
            for (int i = 0; i < bitField.Count; i++)
            {
                CheckBox box = new CheckBox();
                box.Text = bitField[i].Key;
                // The index in Tag tells bitBox_CheckedChanged which bit to request.
                box.Tag = i;
                box.SetBounds(12 + (i / rows) * 236, 22 + (i % rows) * 24, 220, 20);
                box.CheckedChanged += new EventHandler(this.bitBox_CheckedChanged);
                m_toolTip.SetToolTip(box, bitField[i].Value);
                m_bitfieldGroup.Controls.Add(box);
                m_bitBoxes.Add(box);
            }
        }

        public void EditBitfieldAccess(int index, UiAccessMode value)
        {
            // Indices past the boxes are ignored, as the model may have more bits than were
            // populated.
            if (index < m_bitBoxes.Count)
                UiAccess.Apply(m_bitBoxes[index], value);
        }

        public void EditBitfieldHighlight(int index, bool highlight)
        {
            if (index < m_bitBoxes.Count)
                m_bitBoxes[index].Font = new Font(Font, highlight ? FontStyle.Bold : FontStyle.Regular);
        }

        public void EditLayerDescription(string description)
        {
            m_layerDescription.Text = description;
        }

        public void WireUp(IFilterInfoController controller, IFilterInfoModel model)
        {
            m_controller = controller;
            // The controller gets the model and view before any request; the view then observes
            // the model and shows its state at once. Access modes and highlights are not set here;
            // they first arrive with the controller's next change.
            controller.SetModel(model);
            controller.SetView(this);
            model.AddObserver(this);
            Update(model);
        }

        /// <summary>
        /// Shows the first preset the model matches, or "Custom" with no preset chosen.
        /// </summary>
        public void Update(IFilterInfoModel model)
        {
            m_updating = true;
            try
            {
                // Cleared first so that an unknown layer id leaves no layer chosen instead of the
                // previous one.
                m_layerCombo.SelectedIndex = -1;
                foreach (SystemLayer layer in m_layerCombo.Items)
                {
                    if (layer.Id == model.LayerId)
                    {
                        m_layerCombo.SelectedItem = layer;
                        break;
                    }
                }

                m_presetCombo.SelectedIndex = -1;
                m_presetDescription.Text = "Custom";
                // Combo order decides when several presets match, and IsEquivalent ignores the
                // version.
                foreach (SystemPreset preset in m_presetCombo.Items)
                {
                    if (model.IsEquivalent(preset))
                    {
                        m_presetCombo.SelectedItem = preset;
                        m_presetDescription.Text = preset.Description;
                        break;
                    }
                }

                // Bounded by both counts, so when sizes differ the extra boxes are left as they
                // were.
                for (int i = 0; i < m_bitBoxes.Count && i < model.GetBitfieldLength(); i++)
                {
                    // Setting Checked raises CheckedChanged; m_updating keeps that from reaching
                    // the controller.
                    m_bitBoxes[i].Checked = model.GetBitfield(i);
                }
            }
            finally
            {
                m_updating = false;
            }
        }

        #endregion

        private void presetCombo_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (!m_updating && m_controller != null)
                m_controller.RequestSetPreset(m_presetCombo.SelectedItem as SystemPreset);
        }

        private void layerCombo_SelectionChangeCommitted(object sender, EventArgs e)
        {
            SystemLayer layer = m_layerCombo.SelectedItem as SystemLayer;
            // Passing true resets the bits to the chosen layer's defaults.
            if (!m_updating && m_controller != null && layer != null)
                m_controller.RequestSetLayerId(layer.Id, true);
        }

        private void bitBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox box = (CheckBox)sender;
            if (!m_updating && m_controller != null)
                m_controller.RequestSetBitfield((int)box.Tag, box.Checked);
        }
    }
}
