/*
 * Shows a mesh-by-material grid where meshes are MeshRow rows, materials are MaterialColumn
 * columns, and each cell where they meet holds a bool flag. The ISceneView methods fill and query
 * the grid by long mesh name and material name, through two dictionaries that mirror its rows and
 * columns. A three-state Toggle check box on the tool strip sums up the selected cells and writes
 * back to them, and Invert flips them. Handlers for selection, painting and clicks are chained
 * onto the grid's events, and two ignore flags stop them from re-entering while the code itself
 * changes the selection or the toggle state.
 */
namespace DynRefEditor.View {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    using DynRefEditor.Properties;
    using DynRefEditor.Model;
    using System.ComponentModel.Design;

    public class SceneView : UserControl, ISceneView {
        ////////////////////////////////////////////////////////////////////////////////

        // inner state
        private bool m_ignoreDgvSelectionChangedEvent = false;
        /// <summary>
        /// Set while the code assigns the toggle's CheckState, so
        /// UpdateCells_OnTogglerCheckStateChanged does not push that summary back into every
        /// selected cell.
        /// </summary>
        private bool m_ignoreToggleCheckBoxStateChangedEvent = false;

        /// <summary>
        /// Index of the column that Clear creates first to hold mesh names; only body cells of this
        /// column get the mesh icon in DrawIcons_OnCellPainting.
        /// </summary>
        public const int MESH_DISPLAYNAME_COLUMN_INDEX = 0;

        // interface data
        private Dictionary<string, MeshRow> m_rows = new Dictionary<string, MeshRow>();
        /// <summary>
        /// Both maps are keyed by name, long mesh name for rows and material name for columns.
        /// Clear, AddMesh and AddMaterial keep them in step with the grid, and AddMesh and
        /// AddMaterial use them to reject duplicate names.
        /// </summary>
        private Dictionary<string, MaterialColumn> m_cols = new Dictionary<string, MaterialColumn>();
        /// <summary>
        /// Subscribing and unsubscribing lock on this instance; the event is raised through
        /// _selectionChanged after a null check.
        /// </summary>
        event EventHandler ISceneView.SelectionChanged {
            add { lock(this) { _selectionChanged += value; } }
            remove { lock(this) { _selectionChanged -= value; } }
        }
        private EventHandler _selectionChanged;

        ////////////////////////////////////////////////////////////////////////////////

        // toggle
        private CheckBox m_checkBoxToggle = new CheckBox();
        /// <summary>
        /// Wraps the check box so it can live in the tool strip; it is inserted at position 0,
        /// ahead of the designer's separator and Invert button.
        /// </summary>
        private ToolStripControlHost m_checkBoxToggleHost;

        // paint
        private Bitmap m_cellPaintBitmap;
        /// <summary>
        /// Drawing surface for m_cellPaintBitmap, reused across header paints and replaced whenever
        /// EnsureBitmapSize returns true.
        /// </summary>
        private Graphics m_cellPaintGraphics;

        ////////////////////////////////////////////////////////////////////////////////

        #region Constructor & initialization

        ////////////////////////////////////////////////////////////////////////////////

        public SceneView() {
            // This must run first, because the later setup attaches handlers to dgv and inserts
            // into toolStrip1, and both are created here.
            InitializeComponent();
            
            // AddSpecialEffects subscribes to dgv.SelectionChanged before SetupToggleCheckboxLogic
            // does, so on a selection change the highlights and the outward event run before the
            // toggle is updated.
            AddSpecialEffects();
            SetupToggleCheckboxLogic();
        }

        ////////////////////////////////////////////////////////////////////////////////

        #region Toggler animation functionality - common checkbox shared between all cells and dependent on cell selection

        private void SetupToggleCheckboxLogic() {
            m_checkBoxToggle.Text = "Toggle";
            m_checkBoxToggle.BackColor = Color.Transparent;
            // The third state, Indeterminate, stands for a selection with mixed values.
            m_checkBoxToggle.ThreeState = true;

            m_checkBoxToggleHost = new ToolStripControlHost(m_checkBoxToggle);
            toolStrip1.Items.Insert(0, m_checkBoxToggleHost);

            dgv.SelectionChanged += UpdateToggler_OnSelectionChanged;
            m_checkBoxToggle.CheckStateChanged += UpdateCells_OnTogglerCheckStateChanged;

            dgv.CellContentClick += UpdateToggler_OnCellContentClick;
            dgv.CellContentDoubleClick += UpdateToggler_OnCellContentClick;
        }

        // because the user might toggle the check box inside a cell directly,
        // we need to handle the event for both single and double clicks
        private void UpdateToggler_OnCellContentClick(object sender, DataGridViewCellEventArgs e) {
            // Header cells report negative indices and are ignored.
            if(e.RowIndex < 0) { return; }
            if(e.ColumnIndex < 0) { return; }

            DataGridViewCell cell = dgv[e.ColumnIndex, e.RowIndex];
            // Only bool cells flip, and a null value counts as false, so the first click on an
            // empty cell sets it to true.
            if(cell.ValueType == typeof(Boolean)) {
                bool value = cell.Value != null && (bool)cell.Value;
                cell.Value = !value;

                // The toggle is recomputed from the new values, but the flag stops that recomputed
                // state from being written over the other selected cells.
                m_ignoreToggleCheckBoxStateChangedEvent = true;
                UpdateToggler_OnSelectionChanged(this, new EventArgs());
                m_ignoreToggleCheckBoxStateChangedEvent = false;
            }
        }

        private void UpdateToggler_OnSelectionChanged(object sender, EventArgs e) {
            // This runs before the ignore check, so both controls follow the selection even while
            // the code is rewriting it.
            m_checkBoxToggle.Enabled = dgv.SelectedCells.Count > 0;
            toolStripButton_InvertSelection.Enabled = dgv.SelectedCells.Count > 0;

            // During a rewrite of the selection done by the code, the caller recomputes the toggle
            // once at the end, as the invert and click handlers do.
            if(m_ignoreDgvSelectionChangedEvent) { return; }

            var cells = DataGridViewUtils.GetSelectedCells(dgv, typeof(MeshRow), typeof(MaterialColumn));
            // The selected value cells are summed up as all, none or some checked; any other
            // result leaves the check box unchanged.
            var state = DataGridViewUtils.GetCellsCheckedState(cells);

            // Each CheckState assignment below raises CheckStateChanged, and this flag makes that
            // handler return without touching the cells.
            m_ignoreToggleCheckBoxStateChangedEvent = true;

            switch(state) {
                case DataGridViewUtils.CellsCheckedState.AllChecked:
                    m_checkBoxToggle.CheckState = CheckState.Checked;
                    break;
                case DataGridViewUtils.CellsCheckedState.NoneChecked:
                    m_checkBoxToggle.CheckState = CheckState.Unchecked;
                    break;
                case DataGridViewUtils.CellsCheckedState.SomeChecked:
                    m_checkBoxToggle.CheckState = CheckState.Indeterminate;
                    break;
            }

            m_ignoreToggleCheckBoxStateChangedEvent = false;
        }

        // the checkbox is shared between all cells on this grid, so changing it should
        // revamp the state of refcodes in the selected cells
        private void UpdateCells_OnTogglerCheckStateChanged(object sender, EventArgs e) {
            if(m_ignoreToggleCheckBoxStateChangedEvent) { return; }

            // we use indeterminate checkbox state to indicate that selected cells
            // have different toggle values.
            //  * setting checkbox on indeterminate state programatically showed very odd behaviour
            //  * setting it by user always requires the user to click twice on it
            // because of this, we simply skip the indeterminate state and go straight
            // to unchecked
            if(m_checkBoxToggle.CheckState == CheckState.Indeterminate) {
                // Setting Unchecked raises this handler again with the flag clear, so that call
                // writes false to every selected cell.
                m_checkBoxToggle.CheckState = CheckState.Unchecked;
                return;
            }

            // Only cells in MeshRow rows and MaterialColumn columns are written, so the name
            // column never receives a bool.
            List<DataGridViewCell> cells = DataGridViewUtils.GetSelectedCells(dgv, typeof(MeshRow), typeof(MaterialColumn));
            foreach(var cell in cells) {
                cell.Value = (m_checkBoxToggle.CheckState == CheckState.Checked);
            }
        }

        #endregion

        /// <summary>
        /// Flips the value of every selected value cell, then re-applies the selection and updates
        /// the toggle once.
        /// </summary>
        private void toolStripButton_InvertSelection_Click(object sender, EventArgs e) {
            // we need to invert the state of all refcodes in selected cells
            var cells = DataGridViewUtils.GetSelectedCells(dgv, typeof(MeshRow), typeof(MaterialColumn));
            foreach(var cell in cells) {
                // Each cell flips on its own, so a mixed selection stays mixed with every value
                // reversed.
                cell.Value = !((bool)cell.Value);
            }

            // we also inverti the selected cells.
            m_ignoreDgvSelectionChangedEvent = true;
            // Clearing and then selecting the same cells happens under the ignore flag, so the
            // intermediate selection events reach neither the highlights, the toggle nor the
            // outward SelectionChanged.
            dgv.CurrentCell = null; // this will hide the keyboard focus cell
            dgv.ClearSelection();
            foreach(var cell in cells) {
                cell.Selected = true;
            }
            m_ignoreDgvSelectionChangedEvent = false;

            // after inverting the values and cells selection, we need to
            // fire this event to update the checkbox state
            UpdateToggler_OnSelectionChanged(this, new EventArgs());
        }

        #region Cell paint communication sistesm highlight + reflect icon

        private void AddSpecialEffects() {
            dgv.CellPainting         += DrawIcons_OnCellPainting;
            // Handlers on one event run in the order they subscribe, so highlights are redrawn
            // before FireSelectionChanged_OnSelectionChanged notifies listeners.
            dgv.SelectionChanged     += UpdateCellStyles_OnSelectionChanged;
            dgv.Sorted               += Repaint_OnSorted;
            dgv.SelectionChanged     += FireSelectionChanged_OnSelectionChanged;
            dgv.CellClick            += RowSelect_OnCellClick;
            dgv.ColumnHeaderMouseClick += ColumnSelect_OnColumnHeaderClick;

            // we only allow selected cells with value (white cells, not grey ones)
            dgv.CellStateChanged     += DisallowNonValueCellSelection_OnCellStateChanged;
        }

        /// <summary>
        /// Draws two kinds of cells itself and marks them Handled. Body cells of the name column
        /// get a mesh icon and the row's display name. Header cells get a raised box, plus a paint
        /// icon and the column's name for material columns. All other cells fall back to default
        /// painting.
        /// </summary>
        private void DrawIcons_OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e) {
            // 1st column cells
            if(e.ColumnIndex == MESH_DISPLAYNAME_COLUMN_INDEX && e.RowIndex != -1) {
                e.PaintBackground(e.CellBounds, false);
                ControlPaint.DrawBorder(e.Graphics, e.CellBounds, e.CellStyle.BackColor, ButtonBorderStyle.Dashed);
                
                // draw content
                GraphicsUtils.DrawImageAndTextInBounds(
                e.Graphics,
                    e.CellBounds,
                    Resources.Mesh,
                    ((dgv.Rows[e.RowIndex] as MeshRow).DisplayName),
                    e.CellStyle.Font,
                    e.CellStyle.ForeColor);

                e.Handled = true;
            }

            // header cells
            else if(e.RowIndex == -1) {
                // create hacky bitmap to draw on top of it
                if(GraphicsUtils.EnsureBitmapSize(ref m_cellPaintBitmap, e.CellBounds.Size)) {
                    m_cellPaintGraphics = Graphics.FromImage(m_cellPaintBitmap);
                }

                // background rectangle
                m_cellPaintGraphics.FillRectangle(
                    new SolidBrush(e.CellStyle.BackColor),
                    0, 0,
                    e.CellBounds.Width,
                    e.CellBounds.Height);

                ControlPaint.DrawBorder(
                    m_cellPaintGraphics,
                    new Rectangle(
                        0, 0,
                        e.CellBounds.Width,
                        e.CellBounds.Height),
                        e.CellStyle.BackColor,
                        ButtonBorderStyle.Outset);

                // The name column and the filler column are not MaterialColumn, so their headers
                // get only the background and border.
                var col = dgv.Columns[e.ColumnIndex] as MaterialColumn;
                if(col != null) {
                    // draw material column
                    GraphicsUtils.DrawImageAndTextInBounds(
                        m_cellPaintGraphics,
                        new Rectangle(
                            0, 0,
                            e.CellBounds.Width,
                            e.CellBounds.Height),
                        Resources.PaintSplat16x16,
                        (col.DisplayName),
                        e.CellStyle.Font,
                        e.CellStyle.ForeColor);
                }

                e.Graphics.DrawImageUnscaled(m_cellPaintBitmap, e.CellBounds);

                e.Handled = true;
            }
        }

        /// <summary>
        /// This is skipped during selection changes made by the code; those callers invoke it once
        /// directly afterwards.
        /// </summary>
        private void UpdateCellStyles_OnSelectionChanged(object sender, EventArgs e) {
            if(m_ignoreDgvSelectionChangedEvent) { return; }
            
            DataGridViewUtils.DrawHighlights(dgv, typeof(MaterialColumn));
        }

        /// <summary>
        /// Sorting moves rows, so the custom painting and highlights are redrawn.
        /// </summary>
        private void Repaint_OnSorted(object sender, EventArgs e) {
            (this as ISceneView).RefreshPaintOverrides();
        }

        /// <summary>
        /// Listeners hear only about selection changes made by the user; changes made by the code
        /// raise the event separately once they finish.
        /// </summary>
        private void FireSelectionChanged_OnSelectionChanged(object sender, EventArgs e) {
            if(!m_ignoreDgvSelectionChangedEvent) {
                if(_selectionChanged != null) {
                    _selectionChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Clicking a cell outside a material column, such as a mesh name, selects the value cells
        /// of that mesh's whole row.
        /// </summary>
        private void RowSelect_OnCellClick(object sender, DataGridViewCellEventArgs e) {
            // only apply to 1st column
            if(dgv.Columns[e.ColumnIndex] is MaterialColumn) { return; }

            // select row where under cursor
            m_ignoreDgvSelectionChangedEvent = true;
            // With the flag set, the grid's own selection events stay silent. The outward event,
            // highlights and toggle are then each updated once below.
            DataGridViewUtils.SelectRow(dgv, e.RowIndex, typeof(MeshRow), typeof(MaterialColumn));
            m_ignoreDgvSelectionChangedEvent = false;

            // fire selection changed since this change to selection is not due to a 
            // normal selection changed event
            if(_selectionChanged != null) {
                _selectionChanged(this, new EventArgs());
            }

            UpdateCellStyles_OnSelectionChanged(dgv, new EventArgs());
            UpdateToggler_OnSelectionChanged(dgv, new EventArgs());
        }

        /// <summary>
        /// A header click selects that column's value cells the same way, followed by a single
        /// notification.
        /// </summary>
        private void ColumnSelect_OnColumnHeaderClick(object sender, DataGridViewCellMouseEventArgs e) {
            m_ignoreDgvSelectionChangedEvent = true;
            DataGridViewUtils.SelectColumn(dgv, e.ColumnIndex, typeof(MeshRow), typeof(MaterialColumn));
            m_ignoreDgvSelectionChangedEvent = false;

            // fire selection changed since this change to selection is not due to a 
            // normal selection changed event
            if(_selectionChanged != null) {
                _selectionChanged(this, new EventArgs());
            }

            UpdateCellStyles_OnSelectionChanged(dgv, new EventArgs());
            UpdateToggler_OnSelectionChanged(dgv, new EventArgs());
        }

        /// <summary>
        /// Only changes to Selected are checked. The exact type comparison means a subclass of
        /// MeshRow or MaterialColumn would also be deselected, which keeps the name and filler
        /// columns out of every selection.
        /// </summary>
        private void DisallowNonValueCellSelection_OnCellStateChanged(object sender, DataGridViewCellStateChangedEventArgs e) {
            if(e.Cell == null || e.StateChanged != DataGridViewElementStates.Selected) {
                return;
            }

            var colType = dgv.Columns[e.Cell.ColumnIndex].GetType();
            var rowType = dgv.Rows[e.Cell.RowIndex].GetType();
            if(colType != typeof(MaterialColumn) || rowType != typeof(MeshRow)) {
                e.Cell.Selected = false;
            }
        }

        #endregion
        #region Interface methods impelmentation

        /// <summary>
        /// The grid and both maps are reset together, so lookups never return rows or columns that
        /// have been removed.
        /// </summary>
        void ISceneView.Clear() {
            dgv.Rows.Clear();
            dgv.Columns.Clear();
            m_rows.Clear();
            m_cols.Clear();

            // since we need at least one column, we add the first one which will contain the meshes names
            // this column will be locked in place, and have a fixed width
            var col = new DataGridViewTextBoxColumn();
            // Being added first gives this column index 0, matching MESH_DISPLAYNAME_COLUMN_INDEX.
            // Freezing it keeps the mesh names visible while material columns scroll.
            dgv.Columns.Add(col);
            col.DisplayIndex = 0;
            col.ReadOnly = true;
            col.Frozen = true;
            col.Width = 200;
        }

        /// <summary>
        /// A duplicate name is ignored, so the first column's reflection id is kept.
        /// </summary>
        void ISceneView.AddMaterial(int dynamicReflectionId, string materialName) {
            // materials are columns
            if(m_cols.ContainsKey(materialName)) {
                return; // ignore duplicates
            }

            // add column and register in map
            int colIdx = dgv.Columns.Add(new MaterialColumn(dynamicReflectionId, materialName));
            m_cols.Add(materialName, dgv.Columns[colIdx] as MaterialColumn);
        }

        /// <summary>
        /// The selected flag sets the row's visibility, not its grid selection; hidden rows stay
        /// registered and ShowMesh can reveal them.
        /// </summary>
        void ISceneView.AddMesh(string longMeshName, string displayName, bool selected) {
            // meshes are rows
            if(m_rows.ContainsKey(longMeshName)) {
                return; // ignore duplicates
            }

            // add row and register in map
            int rowIdx = dgv.Rows.Add(new MeshRow());
            var row = dgv.Rows[rowIdx] as MeshRow;
            row.LongMeshName = longMeshName;
            row.Visible = selected;
            // The row is registered before SetMeshDisplayName runs, because that method looks it
            // up in m_rows and would otherwise do nothing.
            m_rows.Add(longMeshName, row);
            (this as ISceneView).SetMeshDisplayName(longMeshName, displayName);
        }

        /// <summary>
        /// Adds a read-only column that takes up the remaining width. It is not registered in
        /// m_cols, so it has no material lookup and its cells are deselected by
        /// DisallowNonValueCellSelection_OnCellStateChanged.
        /// </summary>
        void ISceneView.AddHackyFillerColumn() {
            var col = new DataGridViewTextBoxColumn();
            dgv.Columns.Add(col);
            col.ReadOnly = true;
            col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            col.ReadOnly = true;
        }

        ////////////////////////////////////////////////////////////////////////////////

        private DataGridViewCell GetCell(string materialName, string longMeshName) {
            // Returns null when either name is unknown or the row has fewer cells than the
            // column's index. In that case SetValue does nothing and GetValue returns false.
            if(!m_cols.ContainsKey(materialName)) { return null; }
            var matCol = m_cols[materialName];
            if(matCol == null) { return null; }

            if(!m_rows.ContainsKey(longMeshName)) { return null; }
            var meshRow = m_rows[longMeshName];
            if(meshRow == null) { return null; }

            if(matCol.Index >= meshRow.Cells.Count) { return null; }
            return meshRow.Cells[matCol.Index];
        }

        void ISceneView.SetValue(string materialName, string longMeshName, bool value) {
            // check this exists
            var cell = GetCell(materialName, longMeshName);
            if(cell != null) {
                cell.Value = value;
            }
        }

        bool ISceneView.GetValue(string materialName, string longMeshName) {
            // check this exists
            var cell = GetCell(materialName, longMeshName);
            // A missing cell, a null value and a value that is not a bool all read as false.
            return cell != null && cell != null && (cell.Value is bool && (bool)(cell.Value));
        }

        List<string> ISceneView.GetMaterialNames() {
            var names = new List<string>();
            // Builds a new list from the map's keys, so a caller can change it without touching
            // m_cols.
            foreach(var key in m_cols.Keys) {
                names.Add(key);
            }

            return names;
        }

        List<string> ISceneView.GetLongMeshNames() {
            List<string> names = new List<string>();
            foreach(var key in m_rows.Keys) {
                names.Add(key);
            }

            return names;
        }

        void ISceneView.ShowMesh(string longMeshName, bool show) {
            if(!m_rows.ContainsKey(longMeshName)) { return; }
            var row = m_rows[longMeshName];
            if(row != null) {
                row.Visible = show;
            }
        }

        void ISceneView.SetMeshDisplayName(string longMeshName, string displayName) {
            if(!m_rows.ContainsKey(longMeshName)) { return; }
            var row = m_rows[longMeshName];
            if(row != null) {
                row.DisplayName = displayName;
            }
        }

        /// <summary>
        /// Returns new Material objects built from each selected column's name and reflection id,
        /// not stored model instances.
        /// </summary>
        List<IMaterial> ISceneView.GetSelectedMaterials() {
            var materialNames = new List<IMaterial>();
            var materialIndices = DataGridViewUtils.GetSelectedColumnIndices(dgv, typeof(MaterialColumn));
            foreach(int colIndex in materialIndices) { // <-- materials are columns
                var col = dgv.Columns[colIndex] as MaterialColumn;
                if(col != null) {
                    IMaterial mat = new Material();
                    mat.MaterialName = col.MaterialName;
                    mat.DynamicReflectionId = col.DynamicReflectionId;
                    materialNames.Add(mat);
                }
            }

            return materialNames;
        }

        List<string> ISceneView.GetSelectedMeshes() {
            var longMeshNames = new List<string>();
            // Rows that are not MeshRow are skipped, so only mesh names are returned.
            var meshIndices = DataGridViewUtils.GetSelectedRowIndices(dgv);
            foreach(int rowIndex in meshIndices) { // <-- meshes are rows
                var row = dgv.Rows[rowIndex] as MeshRow;
                if(row != null) {
                    longMeshNames.Add(row.LongMeshName);
                }
            }

            return longMeshNames;
        }

        ////////////////////////////////////////////////////////////////////////////////

        void ISceneView.RefreshPaintOverrides() {
            // Refresh repaints every cell through DrawIcons_OnCellPainting, and the highlights are
            // then re-applied. The null arguments are harmless because that handler reads only the
            // ignore flag, and it draws nothing while the flag is set.
            dgv.Refresh();
            UpdateCellStyles_OnSelectionChanged(null, null);
        }

        #endregion
        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SceneView));
            this.dgv = new System.Windows.Forms.DataGridView();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton_InvertSelection = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgv
            // 
            this.dgv.AllowUserToAddRows = false;
            this.dgv.AllowUserToDeleteRows = false;
            this.dgv.AllowUserToResizeRows = false;
            this.dgv.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgv.Location = new System.Drawing.Point(0, 25);
            this.dgv.Name = "dgv";
            this.dgv.RowHeadersVisible = false;
            this.dgv.Size = new System.Drawing.Size(504, 375);
            this.dgv.TabIndex = 0;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.toolStripButton_InvertSelection});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(504, 25);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton_InvertSelection
            // 
            this.toolStripButton_InvertSelection.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton_InvertSelection.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_InvertSelection.Image")));
            this.toolStripButton_InvertSelection.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton_InvertSelection.Name = "toolStripButton_InvertSelection";
            this.toolStripButton_InvertSelection.Size = new System.Drawing.Size(41, 22);
            this.toolStripButton_InvertSelection.Text = "Invert";
            this.toolStripButton_InvertSelection.Click += new System.EventHandler(this.toolStripButton_InvertSelection_Click);
            // 
            // SceneView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgv);
            this.Controls.Add(this.toolStrip1);
            this.Name = "SceneView";
            this.Size = new System.Drawing.Size(504, 400);
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Created in InitializeComponent; every handler in this class works on this grid.
        /// </summary>
        private DataGridView dgv;
        private ToolStrip toolStrip1;
        private ToolStripButton toolStripButton_InvertSelection;
        private ToolStripSeparator toolStripSeparator1;
    }
}
