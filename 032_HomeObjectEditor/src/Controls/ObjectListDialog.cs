/*
 * Edits an ObjectList in a grid. Columns come from the elements dictionary, which maps a name to
 * its description, and rows come from the list's bags in order. On OK, rows are matched to bags by
 * position: the nth row writes into the nth bag, and rows past the end of the list get items from
 * the parent object definition's CreateListItem. Bags left over at the end are then removed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Home.Object;

namespace Home.Object.Controls.Dialogs
{
    /// <summary>
    /// Edits a list of bags in place: one row per bag, one column per named element (the
    /// description shows as the column's tool tip). Rows added or deleted add or remove bags.
    /// </summary>
    public class ObjectListDialog : Form
    {
        public ObjectListDialog(ObjectList list, Dictionary<string, string> elements, ObjectAnnotations annotations)
        {
            m_list = list;
            m_annotations = annotations;
            Width = 600;
            Height = 400;
            StartPosition = FormStartPosition.CenterParent;

            m_grid = new DataGridView();
            m_grid.Dock = DockStyle.Fill;
            m_grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            foreach (KeyValuePair<string, string> element in elements)
            {
                // Both the column's Name and its header are the element key. OnOk writes each cell
                // back under that Name.
                int column = m_grid.Columns.Add(element.Key, element.Key);
                m_grid.Columns[column].ToolTipText = element.Value;
            }
            foreach (ObjectBag bag in list)
            {
                int row = m_grid.Rows.Add();
                foreach (DataGridViewColumn column in m_grid.Columns)
                {
                    object value;
                    // A bag with no value for a column leaves that cell empty.
                    if (bag.TryGetValue(column.Name, out value))
                    {
                        m_grid.Rows[row].Cells[column.Index].Value = value;
                    }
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

        /// <summary>
        /// Writes the rows back into the list: existing bags are updated, new rows become new
        /// bags and bags beyond the last row are removed.
        /// </summary>
        private void OnOk(object sender, EventArgs e)
        {
            // EndEdit commits a cell still being edited, so its value is written.
            m_grid.EndEdit();
            // The parent definition is looked up once. It is used only when there are more rows
            // than bags.
            IObjectDef definition = Home.Object.Utilities.GetParentObject(m_list);
            int index = 0;
            foreach (DataGridViewRow row in m_grid.Rows)
            {
                // The blank entry row at the bottom is skipped, so it never creates a bag.
                if (row.IsNewRow)
                {
                    continue;
                }
                // Example: a list of 3 bags shown in 5 rows. Rows 0 to 2 update bags 0 to 2, and
                // rows 3 and 4 each get a bag from CreateListItem.
                ObjectBag bag = index < m_list.Count ? (ObjectBag)m_list[index] : (ObjectBag)definition.CreateListItem(m_list);
                foreach (DataGridViewColumn column in m_grid.Columns)
                {
                    object value = row.Cells[column.Index].Value;
                    // Null cells are skipped. Clearing a cell therefore keeps the bag's old value
                    // rather than removing it.
                    if (value != null)
                    {
                        bag[column.Name] = value;
                    }
                }
                index++;
            }
            // Example: 3 bags but only 1 row left; row 0 updates bag 0, then bags 2 and 1 are
            // removed from the end.
            while (m_list.Count > index)
            {
                m_list.RemoveAt(m_list.Count - 1);
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private ObjectList m_list;
        private ObjectAnnotations m_annotations;
        private DataGridView m_grid;
    }
}
