/*
 * Ties one collection of named lists to a master/detail form. The list box shows each list by
 * Name. Selecting one binds the grid to that object's List member and the text box to its Name.
 * Entering a grid cell shows that row's item in the property grid, and a "New" tool-strip button
 * appends a fresh list built from a prototype. The three BindingSource objects live as long as the
 * controller; only their DataSource changes, and ResetBindings makes the controls reread the plain
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PipelineBatcher
{
    public class DataGuiController<ListedType>
    {
        private DataGridView _dataGridViewControl;
        public ListBox _listBoxControl;
        private TextBox _textBoxControl;
        private PropertyGrid _pg;

        private BindingSource _dataGridViewDataSource = new BindingSource();
        private BindingSource _listBoxDataSource = new BindingSource();
        private BindingSource _textBoxDataSource = new BindingSource();

        private string _dataGridViewDataMember;
        private string _listBoxDisplayMember;
        /// <summary>
        /// A prototype used only to call its INameable Construct property when a new item is
        /// needed; the prototype itself is never added to the data.
        /// </summary>
        private ListedType _constructor;

        public DataGuiController(
            List<ListedType> data,
            ListedType constructor,
            ListBox listControl,
            DataGridView dataGridView,
            TextBox textBox,
            ToolStrip toolStrip,
            PropertyGrid pg )
        {
            _constructor = constructor;

            _dataGridViewControl = dataGridView;
            _listBoxControl = listControl;
            _textBoxControl = textBox;
            _pg = pg;

            // These member names are fixed strings, so ListedType must expose Name and List
            // properties, as PipelineList and TaskList do.
            _listBoxDisplayMember = "Name";
            _dataGridViewDataMember = "List";

            ConnectLbDsToData( data );
            ConnectControlsToDataSources();

            listControl.SelectedIndexChanged += new EventHandler( listBox_SelectedIndexChanged );
            toolStrip.ItemClicked += new ToolStripItemClickedEventHandler( toolStrip_ItemClicked );
            textBox.TextChanged += new EventHandler( textBox_TextChanged );
            dataGridView.CellEnter += new DataGridViewCellEventHandler( dataGridView_CellEnter );
            dataGridView.Resize += new EventHandler( dataGridView_Resize );
            dataGridView.ColumnWidthChanged += new DataGridViewColumnEventHandler( dataGridView_ColumnWidthChanged );

            // Only vertical scrolling is offered; LastColumn stretches the last column so the
            // columns fill the width instead.
            dataGridView.ScrollBars = ScrollBars.Vertical;
        }

        public void Add( ListedType obj )
        {
        }

        private void dataGridView_ColumnWidthChanged( object sender, DataGridViewColumnEventArgs e )
        {
        }

        private void dataGridView_Resize( object sender, EventArgs e )
        {
            LastColumn();
        }

        /// <summary>
        /// Stretches the last column so the columns fill the grid. It sums the column widths plus
        /// one per column, subtracts one and adds the row-header width. It then sets the last
        /// column's minimum width to the grid width minus everything but that column. Example: a
        /// grid 500 wide with row headers 40 and columns 100 and 150 gives w = 100+1+150+1-1+40 =
        /// 291, so the minimum width becomes 500-(291-150) = 359.
        /// </summary>
        private void LastColumn()
        {
            try
            {
                int w = 0;
                foreach (DataGridViewColumn c in _dataGridViewControl.Columns)
                {
                    w += c.Width;
                    w += 1;
                }
                w--;
                w += _dataGridViewControl.RowHeadersWidth;

                // With no columns the index is -1, and a computed minimum below what the column
                // allows also throws; either ArgumentOutOfRangeException is swallowed and the
                // widths are left as they were.
                DataGridViewColumn last = _dataGridViewControl.Columns[ _dataGridViewControl.Columns.Count - 1 ];
                last.MinimumWidth = _dataGridViewControl.Size.Width - (w - last.Width);
            }
            catch (ArgumentOutOfRangeException ex) { string m = ex.Message; }
        }

        private void dataGridView_CellEnter( object sender, DataGridViewCellEventArgs e )
        {
            // The bound row object is an element of the selected list's List member, so the
            // property grid edits it in place.
            _pg.SelectedObject = _dataGridViewControl.Rows[ e.RowIndex ].DataBoundItem;
        }

        public void ConnectControlsToDataSources()
        {
            _listBoxControl.DataSource = _listBoxDataSource;
            _listBoxControl.DisplayMember = _listBoxDisplayMember;
        }

        /// <summary>
        /// Public so that DataIO can point the list box at freshly loaded lists.
        /// ResetBindings(false) makes the control reread the items, because a List raises no change
        /// events of its own.
        /// </summary>
        public void ConnectLbDsToData( object data )
        {
            _listBoxDataSource.DataSource = data;
            _listBoxDataSource.ResetBindings( false );
        }

        public void RefreshGui()
        {
            _listBoxDataSource.ResetBindings( false );
            _dataGridViewDataSource.ResetBindings( false );
        }

        /// <summary>
        /// DataMember "List" makes the grid rows the elements of the selected object's List
        /// property rather than the object itself.
        /// </summary>
        private void ConnectDgvDsToData( object data )
        {
            _dataGridViewDataSource.DataSource = data;
            _dataGridViewDataSource.DataMember = _dataGridViewDataMember;
            _dataGridViewControl.DataSource = _dataGridViewDataSource;
            _dataGridViewDataSource.ResetBindings( false );
        }

        public List<ListedType> CurrentList
        {
            // Yields null when the source is not a List<ListedType>, for example before any data
            // has been connected.
            get { return _listBoxDataSource.DataSource as List<ListedType>; }
        }

        /// <summary>
        /// A SelectedIndex of -1 or a null CurrentList throws, and the exception is caught. The
        /// method then falls through to default, which is null for these reference types.
        /// </summary>
        private ListedType GetSelectedListObject()
        {
            try
            {
                return CurrentList[ _listBoxControl.SelectedIndex ];
            }
            catch (ArgumentOutOfRangeException ex) { string m = ex.Message; }
            catch (NullReferenceException ex) { string m = ex.Message; }
            return default( ListedType );
        }

        public ListedType GetSelectedObject
        {
            get
            {
                return GetSelectedListObject();
            }
        }

        /// <summary>
        /// Any exception raised while rebinding is swallowed, so a failed rebind leaves the
        /// controls as far as it got.
        /// </summary>
        private void ShowSelectedListItemInGrid()
        {
            try
            {
                ConnectDgvDsToData( GetSelectedListObject() );
                _textBoxControl.DataBindings.Clear();
                // The text box writes straight into the selected object's Name.
                // textBox_TextChanged then resets the list box so the new name is shown.
                _textBoxControl.DataBindings.Add( new Binding( "Text", GetSelectedListObject(), "Name" ) );
            }
            catch (Exception ex)
            {
                string junk = ex.Message;
            }
        }

        private ListedType GetNewListedType()
        {
            // The prototype must implement INameable<ListedType>; otherwise the cast gives null
            // and reading Construct throws NullReferenceException.
            return (_constructor as INameable<ListedType>).Construct;
        }

        private void listBox_SelectedIndexChanged( object sender, EventArgs e )
        {
            ShowSelectedListItemInGrid();
        }

        private void toolStrip_ItemClicked( object sender, ToolStripItemClickedEventArgs e )
        {
            // Only a tool-strip item whose Text is exactly "New" (case-sensitive) acts here; every
            // other item is ignored by this handler.
            if (e.ClickedItem.Text.Equals( "New" ))
            {
                CurrentList.Add( GetNewListedType() );
                _listBoxDataSource.ResetBindings( false );
            }
        }

        private void textBox_TextChanged( object sender, EventArgs e )
        {
            _listBoxDataSource.ResetBindings( false );
        }

        public void SetListSelectedIndex( int i )
        {
            // Out-of-range indexes, including any index when the list box is empty, are ignored.
            if (i >= 0 && i < _listBoxControl.Items.Count)
            {
                _listBoxControl.SetSelected( i, true );
            }
        }
    }
}
