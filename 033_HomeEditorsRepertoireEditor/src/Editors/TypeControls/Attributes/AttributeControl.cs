using System.Windows.Forms;
using Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Base;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Attributes
{
    public partial class AttributeControl : UserControl
    {
        #region Public Interface
        public AttributeControl(RepertoireAttributeType value)
        {
            m_selected = false;

            // Initialize runs before the combo handler is attached, so setting SelectedIndex there
            // does not replace the control built from the value.
            InitializeComponent();
            Initialize(value);

            this.m_attributeGroupBox.MouseClick += new MouseEventHandler(m_attributeGroupBox_MouseClick);
            this.m_typeCombo.SelectedIndexChanged += new System.EventHandler(m_typeCombo_SelectedIndexChanged);
        }

        // Builds the m_controlPanel based on the RepertoireAttributeType
        //
        private void Initialize(RepertoireAttributeType value)
        {
            if (null != value)
            {
                m_nameTextBox.Text = value.Name;

                // The node type must be one of the four adapter types; any other type is missing
                // from these dictionaries and the lookup throws.
                string typeName = AttributeControlAdapter.TypeToName[value.DomNode.Type];

                m_control = AttributeControlAdapter.TypeToControl[value.DomNode.Type](value);
                m_controlPanel.Controls.Add(m_control as Control);

                // FindString matches a case-insensitive prefix; the four names are distinct, so
                // each finds its own item.
                m_typeCombo.SelectedIndex = m_typeCombo.FindString(typeName);
            }
            else
            {
                m_nameTextBox.Text = Helpers.UniqueNameHelper.Namer.Name( "Undefined" );
                m_typeCombo.SelectedIndex = 0;
                // Called directly because the combo handler is not hooked yet; index 0 is
                // "integer", so a new attribute starts with an integer editor given a null value.
                SwapControl(m_typeCombo.SelectedItem.ToString(), null);
            }
        }

        // Indicates the control is selected for removal
        // 
        public bool Selected
        {
            get
            {
                return m_selected;
            }
        }

        // Returns the AttributeName from the control 
        //
        public string AttributeName
        {
            get
            {
                return m_nameTextBox.Text;
            }
        }

        // Returns the value of the control as a DomNode
        //
        public DomNode Value
        {
            get
            {
                return GetValue();
            }
        }

        // Creates a temp RepertoireAttributeType to grab the DomNode
        // from and to updated the name
        //
        private DomNode GetValue()
        {
            // The name is written from the text box each time Value is read.
            RepertoireAttributeType attribute = m_control.AttributeValue;
            attribute.Name = m_nameTextBox.Text;
            return attribute.DomNode;
        }


        // Swaps the control based on the RepertoireAttributeType's type
        //
        private void SwapControl(string typename, object value)
        {
            DomNodeType type = AttributeControlAdapter.NameToType[typename];
            m_control = AttributeControlAdapter.TypeToControl[type](value);
            m_controlPanel.Controls.Clear();
            m_controlPanel.Controls.Add(m_control as Control);
        }

        // Swaps the control when the combo box fires off this event
        //
        private void m_typeCombo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Passing null here means changing the type discards the previous value.
            SwapControl(this.m_typeCombo.SelectedItem.ToString(), null);
        }

        // Sets the control to be selected for removal from the AttributeForm
        //
        private void m_attributeGroupBox_MouseClick(object sender, MouseEventArgs e)
        {
            // Each click toggles selection; selected controls turn light blue.
            m_selected = !m_selected;
            
            System.Drawing.Color baseColor = System.Windows.Forms.Control.DefaultBackColor;

            if (m_selected)
            {
                baseColor = System.Drawing.Color.LightBlue;
            }

            this.BackColor = baseColor;
        }
        #endregion
        #region Private fields

        // Attribute control that is based on the RepertoireAttributeType
        //
        private IAttributeControl m_control;

        // Flag that gets set to indicate that this control associated with the attribute
        // is selected for removal.
        //
        private bool m_selected;
        #endregion
    }
}
