/*
 * Builds a drop-down-only ComboBox whose items are key/value pairs, showing each Value while the
 * selected Key is bound two-way to one member of a data source.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Home.Editors
{
    public class BindingHelper
    {
        public static void BindComboBox(ComboBox comboBox, object dataSource, string dataMember, List<KeyValuePair<string, string>> selectableItems)
        {
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // Binding SelectedValue with OnPropertyChanged writes each new selection back to the
            // data member at once, not only when the control is validated.
            Binding b = new Binding("SelectedValue", dataSource, dataMember);
            b.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
            comboBox.DataBindings.Add(b); 

            // With ValueMember "Key", SelectedValue is the pair's key, so an item ("1", "High")
            // shows "High" but stores "1".
            comboBox.DataSource = selectableItems;
            comboBox.ValueMember = "Key";
            comboBox.DisplayMember = "Value";
        }

        public static void BindComboBox(ComboBox comboBox, object dataSource, string dataMember, string[] keys, string[] values)
        {

            List<KeyValuePair<string, string>> dataSourceSelectableItems = new List<KeyValuePair<string, string>>();
            // Keys and values are paired by index, so values must be at least as long as keys;
            // extra values are ignored.
            for (int i = 0; i < keys.Length; i++)
            {
                dataSourceSelectableItems.Add(new KeyValuePair<string, string>(keys[i], values[i]));
            }
            BindComboBox(comboBox, dataSource, dataMember, dataSourceSelectableItems);

        }



    }
}
