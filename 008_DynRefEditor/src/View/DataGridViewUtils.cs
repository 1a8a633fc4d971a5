/*
 * Selection, checkbox and highlight helpers for a grid whose cells are told apart by the exact
 * runtime type of their row and column, with the caller passing the mesh-row and material-column
 * types. Row and column clicks toggle selection over the visible cells of those types. The
 * selected-index helpers feed DrawHighlights, which repaints header and cell colours from the
 * current selection. Invisible rows and columns are left out of selection and of the row striping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DynRefEditor.View
{
    class DataGridViewUtils
    {
        public enum CellsCheckedState
        {
            AllChecked,
            NoneChecked,
            SomeChecked,
        }

        /// <summary>
        /// Only checkbox cells whose ValueType is bool are counted, and a null value counts as
        /// unchecked.
        /// </summary>
        public static CellsCheckedState GetCellsCheckedState(List<DataGridViewCell> cells)
        {
            bool atLeastOneIsTrue  = false;
            bool atLeastOneIsFalse = false;
            foreach (var cell in cells)
            {
                var checkCell = cell as DataGridViewCheckBoxCell;
                if (checkCell == null) 
                    { continue; }
                if (checkCell.ValueType != typeof(Boolean))
                    { continue; }
                var cellBool = checkCell.Value != null && (bool)checkCell.Value;
                if (cellBool) 
                    { atLeastOneIsTrue  = true; }
                else
                    { atLeastOneIsFalse = true; }
                // Stops early once both states have been seen.
                if (atLeastOneIsTrue && atLeastOneIsFalse)
                    { return CellsCheckedState.SomeChecked; }
            }
            // An empty list, or one with no countable cells, yields NoneChecked.
            if (!atLeastOneIsTrue)
                { return CellsCheckedState.NoneChecked; }
            else
                { return CellsCheckedState.AllChecked; }
        }

        public enum CellsSelectionState
        {
            AllSelected,
            NoneSelected,
            SomeSelected,
        }

        /// <summary>
        /// Same scheme applied to the Selected flag; an empty list yields NoneSelected.
        /// </summary>
        public static CellsSelectionState GetCellsSelectionState(List<DataGridViewCell> cells)
        {
            bool atLeastOneIsTrue  = false;
            bool atLeastOneIsFalse = false;
            foreach (var cell in cells)
            {
                if (cell.Selected)
                { atLeastOneIsTrue  = true; }
                else
                { atLeastOneIsFalse = true; }
                if (atLeastOneIsTrue && atLeastOneIsFalse) 
                    { return CellsSelectionState.SomeSelected; }
            }
            if (!atLeastOneIsTrue)
                { return CellsSelectionState.NoneSelected; }
            else
                { return CellsSelectionState.AllSelected; }
        }

        public static void SelectRow(DataGridView dataGridView, int rowIndex, Type rowType, Type colType)
        {
            // The selection is cleared unless Ctrl is the only modifier held; Ctrl with Shift also
            // clears.
            if (Control.ModifierKeys != Keys.Control) // put modifiers in
            { dataGridView.ClearSelection(); }
            var rowCells = GetRowCells(dataGridView, rowIndex, rowType, colType);
            var selectState = GetCellsSelectionState(rowCells);
            // If every cell of the row is already selected, they are all deselected; otherwise all
            // are selected. Because the selection was just cleared when Ctrl is not held,
            // deselecting can only happen with Ctrl. For example, with Ctrl held, a row with two
            // of three cells selected becomes fully selected, and a second Ctrl click clears it.
            bool selectRow = selectState != CellsSelectionState.AllSelected;
            foreach (var cell in rowCells)
                { cell.Selected = selectRow; }
        }

        public static void SelectColumn(DataGridView dataGridView, int colIndex, Type rowType, Type colType)
        {
            if (Control.ModifierKeys != Keys.Control) // put modifiers in
            { dataGridView.ClearSelection(); }
            var columnCells = GetColumnCells(dataGridView, colIndex, rowType, colType);
            var selectState = GetCellsSelectionState(columnCells);
            // Same toggle as SelectRow, over the column's cells.
            bool selectColumn = selectState != CellsSelectionState.AllSelected;
            foreach (var cell in columnCells)
                { cell.Selected = selectColumn; }
        }

        /// <summary>
        /// Distinct row indices of all selected cells, whatever their column type, in the order
        /// SelectedCells lists them.
        /// </summary>
        public static List<int> GetSelectedRowIndices(DataGridView dataGridView)
        {
            var rowIndices = new List<int>();
            foreach (DataGridViewCell cell in dataGridView.SelectedCells)
            {
                if (!rowIndices.Contains(cell.RowIndex))
                    { rowIndices.Add(cell.RowIndex); }
            }
            return rowIndices;
        }

        public static List<int> GetSelectedColumnIndices(DataGridView dataGridView, Type colType)
        {
            var columnIndices = new List<int>();
            foreach (DataGridViewCell cell in dataGridView.SelectedCells)
            {
                DataGridViewColumn column = dataGridView.Columns[cell.ColumnIndex];
                // GetType is compared exactly, so a subclass of colType does not count.
                if (!columnIndices.Contains(cell.ColumnIndex) &&
                    column.GetType() == colType)
                { columnIndices.Add(cell.ColumnIndex); }
            }
            return columnIndices;
        }

        public static List<DataGridViewCell> GetSelectedCells(
            DataGridView dataGridView,
            Type         rowType, 
            Type         colType)
        {
            var cells = new List<DataGridViewCell>();
            foreach (DataGridViewCell cell in dataGridView.SelectedCells)
            {
                // Keeps only cells whose row and column both match the given types exactly.
                if (dataGridView.Rows[cell.RowIndex].GetType() == rowType &&
                    dataGridView.Columns[cell.ColumnIndex].GetType() == colType)
                { cells.Add(cell); }
            }
            return cells;
        }

        private static List<DataGridViewCell> GetRowCells(
            DataGridView dataGridView,
            int          rowIndex,
            Type         rowType, // just for type checking
            Type         colType)  // to exclude cells that aren't meshes
        {
            var cells = new List<DataGridViewCell>();
            // A row index of -1 yields no cells.
            if (rowIndex == -1) { return cells; } // reset scenario
            DataGridViewRow row = dataGridView.Rows[rowIndex];
            if (row.GetType() != rowType)
                { return cells; }
            for (int i = 0; i < dataGridView.Columns.Count; i++)
            {
                DataGridViewColumn column = dataGridView.Columns[i];
                if (column.GetType() != colType)
                    { continue; }
                // Hidden columns are skipped, so a hidden column of colType never joins a row
                // toggle.
                if (dataGridView.Columns[i].Visible) // for hack that removes filler
                    { cells.Add(dataGridView[column.Index, rowIndex]); }
            }
            return cells;
        }

        private static List<DataGridViewCell> GetColumnCells(
            DataGridView dataGridView,
            int          colIndex,
            Type         rowType, // for row type checking
            Type         colType) // just for type checking
        {
            var cells = new List<DataGridViewCell>();
            DataGridViewColumn column = dataGridView.Columns[colIndex];
            if (column.GetType() != colType)
                { return cells; }
            for (int i = 0; i < dataGridView.Rows.Count; i++)
            {
                DataGridViewRow row = dataGridView.Rows[i];
                if (row.GetType() != rowType)
                    { continue; }
                // Hidden rows are skipped in the same way.
                if (dataGridView.Rows[i].Visible) // for hack that removes padding rows
                    { cells.Add(dataGridView[column.Index, i]); }
            }
            return cells;
        }

        public static void DrawHighlights(DataGridView dataGridView, Type colType)
        {
            var selectedRowIndices    = GetSelectedRowIndices(dataGridView);
            var selectedColumnIndices = GetSelectedColumnIndices(dataGridView, colType);
            // First pass: reset every column header to the default header style, then mark the
            // headers of selected columns.
            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                // Styles are reset on each call because the previous highlight would otherwise
                // remain.
                var headerCell   = dataGridView.Columns[column.Index].HeaderCell;
                headerCell.Style.BackColor = dataGridView.ColumnHeadersDefaultCellStyle.BackColor;
                headerCell.Style.ForeColor = dataGridView.ColumnHeadersDefaultCellStyle.ForeColor;
                bool isSelected = selectedColumnIndices.Contains(column.Index);
                if (isSelected)
                {
                    headerCell.Style.BackColor = System.Drawing.SystemColors.InactiveCaption;
                    headerCell.Style.ForeColor = System.Drawing.SystemColors.InactiveCaptionText;
                }
            }
            // Stripe colour: the default cell back colour moved 30% of the way toward the Control
            // system colour.
            System.Drawing.Color oddEvenRowColor = GraphicsUtils.Blend(
                dataGridView.DefaultCellStyle.BackColor, System.Drawing.SystemColors.Control, 0.3);
            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                // The counter only advances on visible rows, so stripes alternate across what is
                // shown: the second, fourth and other even-numbered visible rows are tinted, and a
                // hidden row takes the parity of the visible row above it.
                int unhiddenRowsSeen = 0;
                foreach (DataGridViewRow row in dataGridView.Rows)
                {
                    if (row.Visible) { unhiddenRowsSeen++; }
                    DataGridViewCell cell = row.Cells[column.Index];
                    // Each cell is reset first so colours from the last call never carry over.
                    cell.Style.BackColor = dataGridView.DefaultCellStyle.BackColor;
                    cell.Style.ForeColor = dataGridView.DefaultCellStyle.ForeColor;
                    bool isOddEvenHighlight = unhiddenRowsSeen % 2 == 0;
                    if (isOddEvenHighlight)
                    {
                        cell.Style.BackColor = oddEvenRowColor;
                    }
                    // Columns not of colType are painted like headers; in column 0, rows holding
                    // any selected cell get the selection colour.
                    bool isHeaderColumn = column.GetType() != colType;
                    if (isHeaderColumn)
                    {
                        cell.Style.BackColor = dataGridView.ColumnHeadersDefaultCellStyle.BackColor;
                        cell.Style.ForeColor = dataGridView.ColumnHeadersDefaultCellStyle.ForeColor;
                        if (selectedRowIndices.Contains(row.Index) 
                            && column.Index == 0)
                        {
                            cell.Style.BackColor = System.Drawing.SystemColors.InactiveCaption;
                            cell.Style.ForeColor = System.Drawing.SystemColors.InactiveCaptionText;
                        }
                    }
                }
            }
        }
    }
}
