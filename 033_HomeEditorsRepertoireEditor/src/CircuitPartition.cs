using System.Drawing;

namespace Home.Editors.RepertoireEditor
{
    //Makes room to layout a graph of a certain size
    public class CircuitPartition
    {
        /// <summary>
        /// The columns-by-rows array records which grid cells are taken; 1 means taken.
        /// </summary>
        public CircuitPartition(Size circuitSize, int columns, int rows)
        {
            m_circuitSize = circuitSize;
            m_columns = columns;
            m_rows = rows;
            m_axis = new byte[m_columns, m_rows];
        }

        //Request a position for rows and columns, oblivious of the size of the subcircuit, 1st row doesn't need room
        public Point Request(int columnIndex, int rowIndex)
        {
            // An index out of range yields the origin (0, 0) and marks no cell.
            Point position = new Point(0, 0);
            if ((columnIndex < m_columns) && (rowIndex < m_rows))
            {
                int columnIndex1 = columnIndex;
                int rowIndex1 = rowIndex;
                // Moves down the column to the first free row; the last row is taken even if it is
                // already full, so later requests stack there.
                while (rowIndex1 < m_rows - 1 && m_axis[columnIndex1, rowIndex1] == 1)
                    rowIndex1++;
                m_axis[columnIndex1, rowIndex1] = 1;
                // Cell size is found by integer division: for a width of 1000 and 3 columns, the
                // column width is 333 and column 2 starts at X = 666.
                int columnSize = m_circuitSize.Width / m_columns;
                int rowSize = m_circuitSize.Height / m_rows;
                position.X = columnSize * columnIndex1;
                position.Y = rowSize * rowIndex1;
            }
            return position;
        }
        /// <summary>
        /// Starts at row 1, so row 0 is left unused by this overload.
        /// </summary>
        public Point Request(int columnIndex)
        { return Request(columnIndex, 1); }

        private Size m_circuitSize;
        private int m_columns;
        private int m_rows;
        private byte[,] m_axis;
    }
}
