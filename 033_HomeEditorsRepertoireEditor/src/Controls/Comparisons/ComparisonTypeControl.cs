/*
 * Wraps a drop-down list of six comparison operator names in a group box and selects the entry
 * that matches a given string. Value returns the selected name as text.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Home.Editors.RepertoireEditor.Controls.Comparisons
{
    public class ComparisonTypeControl : UserControl
    {
        public ComparisonTypeControl(string value)
        {
            InitializeComponent();

            // The names appear in the order they are added here. The first one, Equal, is the
            // default when no value is given.
            m_typeComboBox.Items.Add("Equal");
            m_typeComboBox.Items.Add("Not_Equal");
            m_typeComboBox.Items.Add("Less_Than");
            m_typeComboBox.Items.Add("Less_Than_Or_Equal_To");
            m_typeComboBox.Items.Add("Greater_Than");
            m_typeComboBox.Items.Add("Greater_Than_Or_Equal_To");

            m_typeComboBox.SelectedIndex = 0;
            if (!string.IsNullOrEmpty(value))
            {
                // FindString matches the first item that starts with the text, ignoring case. So
                // "less_than" picks Less_Than at index 2, ahead of Less_Than_Or_Equal_To. Text
                // that matches no item yields -1, which clears the selection.
                m_typeComboBox.SelectedIndex = m_typeComboBox.FindString(value);
            }
        }
        public string Value
        {
            get
            {
                return m_typeComboBox.SelectedItem.ToString();
            }
        }
        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private ComboBox m_typeComboBox;
        private GroupBox m_comparisonTypeBox;


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_typeComboBox = new System.Windows.Forms.ComboBox();
            this.m_comparisonTypeBox = new System.Windows.Forms.GroupBox();
            this.m_comparisonTypeBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_typeComboBox
            // 
            this.m_typeComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.m_typeComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.m_typeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_typeComboBox.Location = new System.Drawing.Point(4, 19);
            this.m_typeComboBox.Name = "m_typeComboBox";
            this.m_typeComboBox.Size = new System.Drawing.Size(194, 21);
            this.m_typeComboBox.TabIndex = 0;
            // 
            // m_comparisonTypeBox
            // 
            this.m_comparisonTypeBox.Controls.Add(this.m_typeComboBox);
            this.m_comparisonTypeBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_comparisonTypeBox.Location = new System.Drawing.Point(0, 0);
            this.m_comparisonTypeBox.Name = "m_comparisonTypeBox";
            this.m_comparisonTypeBox.Size = new System.Drawing.Size(200, 57);
            this.m_comparisonTypeBox.TabIndex = 1;
            this.m_comparisonTypeBox.TabStop = false;
            this.m_comparisonTypeBox.Text = "ComparisonType";
            // 
            // ComparisonTypeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_comparisonTypeBox);
            this.Name = "ComparisonTypeControl";
            this.Size = new System.Drawing.Size(200, 57);
            this.m_comparisonTypeBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #endregion
    }
}
