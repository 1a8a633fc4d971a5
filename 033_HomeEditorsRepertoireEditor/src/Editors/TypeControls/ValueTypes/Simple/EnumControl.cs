/*
 * Presents the names of an enum type in a pick-only combo box and preselects an entry from an
 * incoming value node or string. It turns the selection back into a new int or string value node.
 * The constructor builds the layout before Initialize fills the list, because Initialize needs
 * m_comboBox to exist. GetValue then reads either the selected position or the displayed name,
 * depending on the return node type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Base;
using Belravel.Atf;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor.Repertoire;
using Belravel.Atf.Adaptation;

namespace Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Simple
{
    public class EnumControl : UserControl, IValueControl
    {
        private Type m_enumType;
        /// <summary>
        /// Decides what GetValue builds; only the int and string value node types are handled.
        /// </summary>
        private DomNodeType m_returnType;

        private System.ComponentModel.IContainer components;
        private GroupBox m_valueGroupBox;
        private ComboBox m_comboBox;

        /// <summary>
        /// Constructor
        /// </summary>
        public EnumControl(Type enumType, DomNodeType returnType, object value)
        {
            m_enumType = enumType;
            m_returnType = returnType;

            InitializeComponent();
            Initialize(enumType, value);
        }

        private void Initialize(Type enumType, object value)
        {
            m_comboBox.Items.Clear();
            // A non-enum type leaves the list empty. For an enum, the first name is selected so
            // there is a default before the incoming value is applied.
            if (enumType.IsEnum)
            {
                string[] names = Enum.GetNames(enumType);
                m_comboBox.Items.AddRange(names);
                m_comboBox.SelectedIndex = 0;
            }

            if (value != null)
            {
                if (value is DomNode)
                {
                    DomNode node = Adapters.As<DomNode>(value);
                    // An int node is read as a list position, not as an enum value: a stored 2
                    // selects the third name returned by Enum.GetNames.
                    if (node.Is<IntValueType>())
                    {
                        IntValueType intValue = node.As<IntValueType>();
                        m_comboBox.SelectedIndex = intValue.Value;
                    }

                    if (node.Is<StringValueType>())
                    {
                        StringValueType strValue = node.As<StringValueType>();
                        // FindString does a case-insensitive prefix match and returns -1 when
                        // nothing matches, which clears the selection.
                        m_comboBox.SelectedIndex = m_comboBox.FindString(strValue.Value);
                    }
                }
                else if (value is string)
                {
                    try
                    {
                        int iValue = 0;
                        // Numeric text is treated as a list position, like the int node; any other
                        // text is matched by name.
                        if (int.TryParse(value as string, out iValue))
                        {
                            m_comboBox.SelectedIndex = iValue;
                        }
                        else
                        {
                            m_comboBox.SelectedIndex = m_comboBox.FindString(value as string);
                        }
                    }
                    catch
                    {
                        // Setting an index outside the list throws, so the text is then matched as
                        // a name instead.
                        m_comboBox.SelectedIndex = m_comboBox.FindString(value as string);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the control value as a node
        /// </summary>
        /// <returns></returns>
        public RepertoireValueType GetValue()
        {
            // Each call creates a fresh node. For example, with names A, B and C and B selected,
            // an int return type yields 1 and a string return type yields "B".
            if (m_returnType == Schema.intValueType.Type)
            {
                IntValueType intType = (new DomNode(m_returnType)).As<IntValueType>();
                intType.Value = m_comboBox.SelectedIndex;
                return intType.As<RepertoireValueType>();
            }
            else if (m_returnType == Schema.stringValueType.Type)
            {
                StringValueType strType = (new DomNode(m_returnType)).As<StringValueType>();
                strType.Value = m_comboBox.Text;
                return strType.As<RepertoireValueType>();
            }

            // Any other return type cannot be produced from the selection and raises an exception.
            throw new Exception("Unable to convert enum to " + m_returnType.Name);
        }

        /// <summary>
        /// Gets the value as a DomNode
        /// </summary>
        public RepertoireValueType Value
        {
            get { return GetValue(); }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// In this designer layout, DropDownList style stops free typing, so Text is always one of
        /// the listed names or empty.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_valueGroupBox = new System.Windows.Forms.GroupBox();
            this.m_comboBox = new System.Windows.Forms.ComboBox();
            this.m_valueGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_valueGroupBox
            // 
            this.m_valueGroupBox.Controls.Add(this.m_comboBox);
            this.m_valueGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_valueGroupBox.Location = new System.Drawing.Point(0, 0);
            this.m_valueGroupBox.Name = "m_valueGroupBox";
            this.m_valueGroupBox.Size = new System.Drawing.Size(200, 55);
            this.m_valueGroupBox.TabIndex = 1;
            this.m_valueGroupBox.TabStop = false;
            this.m_valueGroupBox.Text = "EnumValue";
            // 
            // m_comboBox
            // 
            this.m_comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_comboBox.FormattingEnabled = true;
            this.m_comboBox.Location = new System.Drawing.Point(6, 18);
            this.m_comboBox.Name = "m_comboBox";
            this.m_comboBox.Size = new System.Drawing.Size(188, 21);
            this.m_comboBox.TabIndex = 1;
            // 
            // EnumControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_valueGroupBox);
            this.Name = "EnumControl";
            this.Size = new System.Drawing.Size(200, 55);
            this.m_valueGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
