/*
 * Shows the heat entries of an Odc in a two-column grid, with keys read-only and values editable.
 * On OK, each row's value is written back under its key into the same HeatData.Data dictionary.
 * Rows cannot be added or deleted, so the set of keys stays the same. Cancel leaves the Odc
 * untouched.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Home.Object;

namespace Home.Object.Controls.Heat
{
    /// <summary>
    /// Edits an object's heat values (main, host, vram...) held in its Odc. OK writes the values
    /// back into the Odc.
    /// </summary>
    public class HeatControl : Form
    {
        public HeatControl(Odc odc)
        {
            m_odc = odc;
            Text = "Heat";
            Width = 360;
            Height = 300;
            StartPosition = FormStartPosition.CenterParent;

            m_grid = new DataGridView();
            m_grid.Dock = DockStyle.Fill;
            m_grid.AllowUserToAddRows = false;
            m_grid.AllowUserToDeleteRows = false;
            m_grid.RowHeadersVisible = false;
            m_grid.Columns.Add("Key", "Heat");
            m_grid.Columns.Add("Value", "Value");
            m_grid.Columns[0].ReadOnly = true;
            m_grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // With no HeatData the grid starts empty, and OnOk then has no rows to write.
            if (odc.HeatData != null)
            {
                foreach (KeyValuePair<string, string> pair in odc.HeatData.Data)
                {
                    m_grid.Rows.Add(pair.Key, pair.Value);
                }
            }

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 34;
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            Button ok = new Button();
            ok.Text = "OK";
            ok.Click += OnOk;
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;

            Controls.Add(m_grid);
            Controls.Add(buttons);
        }

        private void OnOk(object sender, EventArgs e)
        {
            // EndEdit commits the cell still being typed in, so pressing OK mid-edit does not lose
            // that value.
            m_grid.EndEdit();
            foreach (DataGridViewRow row in m_grid.Rows)
            {
                object value = row.Cells[1].Value;
                // Example: a row ("main", "512") stores Data["main"] = "512". A cell left with no
                // value stores null under its key.
                m_odc.HeatData.Data[(string)row.Cells[0].Value] = value == null ? null : value.ToString();
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private Odc m_odc;
        private DataGridView m_grid;
    }
}
