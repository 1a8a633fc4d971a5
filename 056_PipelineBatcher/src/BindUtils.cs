/*
 * Builds a DataGuiController from a positional control list: index 0 is the ListBox, then the
 * grid, text box, tool strip and property grid.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace PipelineBatcher
{
    public class BindUtils<T>
    {
        public static DataGuiController<T> Bind( List<Control> controls, List<T> data, T list )
        {
            // A control of the wrong type at a position becomes null through the `as` casts.
            return new DataGuiController<T>( data, list, controls[ 0 ] as ListBox, controls[ 1 ] as DataGridView, controls[ 2 ] as TextBox, controls[ 3 ] as ToolStrip, controls[ 4 ] as PropertyGrid );
        }
    }
}
