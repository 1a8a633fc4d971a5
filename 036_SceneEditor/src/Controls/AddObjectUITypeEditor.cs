/*
 * Property editor that shows an Add button, with an optional drop-down of types, for creating a
 * child DOM object under the edited object. Initialize turns "label;typeName" parameters into a
 * lookup table. GetEditingControl builds a panel holding the combo box (only when parameters
 * exist) and the button, and remembers the owner and descriptor for the click. On click, the owner
 * type's annotation whose displayName equals the property name gives the child name. The child is
 * created either from that name or from the selected type in the scene-editor schema namespace. It
 * is then named after the property, initialised as a GameObject and added to the owner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;

using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Home.Editors.Reporting;
using Home.Scene.Interfaces;

using Belravel.Atf;

namespace SceneEditor.Controls
{
    class AddObjectUITypeEditor : UITypeEditor, Pridaren.Controls.PropertyEditing.IPropertyEditor, IAnnotatedParams
    {
        /// <summary>
        /// These fields hold the state of the most recent GetEditingControl call, which the click
        /// and resize handlers read.
        /// </summary>
        private Button m_button;
        private ComboBox m_comboBox;
        private DomObject m_owner;
        private PropertyDescriptor m_descriptor;
        private Dictionary<string, string> m_dataDictionary;

        private void button_OnClickEventHandler(object sender, EventArgs e)
        {
            //Get the annotation data
            XmlNode annotationNode = null;
            // The first annotation whose displayName equals the property name wins. If none
            // matches, the click does nothing.
            foreach (XmlNode node in m_owner.Type.Annotation)
            {
                if (node.Attributes["displayName"] != null && node.Attributes["displayName"].Value.ToString() == m_descriptor.Name)
                {
                    annotationNode = node;
                    break;
                }
            }

            if (annotationNode != null)
            {
                // The annotation must carry a "name" attribute. It is used as the child name in
                // both branches.
                string name = annotationNode.Attributes["name"].Value;
                try
                {
                    //If static structs being created
                    if (m_comboBox == null)
                    {
                        // Without a combo box, the child's type comes from whatever CreateChild
                        // resolves for that child name.
                        DomObject domObject = m_owner.CreateChild(name);
                        domObject.SetAttribute("name", m_descriptor.Name);
                        GameObjectUtils.Initialise(domObject.CreateInterface<GameObject>());
                        m_owner.AddChild(name, domObject);
                    }
                    //If structs that come from a file are being created
                    else if (m_comboBox.SelectedItem.ToString() != "")
                    {
                        // The selected label is mapped back to its type name. The child is still
                        // added under the annotation's name.
                        DomObject domObject = new DomObject(DomSchemaRegistry.GetComplexType(new XmlQualifiedName(m_dataDictionary[m_comboBox.SelectedItem.ToString()], "http://home.soltaza.net/schema/sceneeditor/1_3_0")));
                        domObject.SetAttribute("name", m_descriptor.Name);
                        GameObject gameObject = domObject.CreateInterface<GameObject>();
                        GameObjectUtils.Initialise(gameObject);
                        m_owner.AddChild(name, domObject);
                    }
                }
                catch (InvalidTransactionException exception)
                {
                    // Only transaction failures are reported to the user; any other exception
                    // propagates.
                    Error.Show(exception.Message);
                }
            }
        }

        private void panel_OnResizeEventHandler(object sender, EventArgs e)
        {
            Panel panel = sender as Panel;
            Control parent = panel.Parent;

            RefreshSizes(panel, parent);
        }

        #region IPropertyEditor Members

        public Control GetEditingControl(Pridaren.Controls.PropertyEditing.EditingControlContext context)
        {
            return GetEditingControl(context.LastSelected, context.Descriptor);
        }

        public Control GetEditingControl(object owner, PropertyDescriptor descriptor)
        {
            m_descriptor = descriptor;

            Panel panel = new Panel();

            // The combo box is created only when Initialize received parameters. The first entry
            // is preselected when the list is not empty.
            if (m_dataDictionary != null)
            {
                m_comboBox = new ComboBox();
                m_comboBox.DropDownStyle = ComboBoxStyle.DropDownList;

                foreach (string s in m_dataDictionary.Keys)
                {
                    m_comboBox.Items.Add(s);
                }

                if (m_comboBox.Items.Count > 0)
                {
                    m_comboBox.SelectedIndex = 0;
                }
            }
            m_button = new Button();
            // The button shows "Add" plus the property name only when there is no type choice.
            if (m_comboBox == null)
            {
                m_button.Text = "Add " + m_descriptor.Name;
            }
            else
            {
                m_button.Text = "Add";
            }

            m_button.Click += new EventHandler(button_OnClickEventHandler);
            panel.Resize += new EventHandler(panel_OnResizeEventHandler);
            panel.Controls.Add(m_comboBox);
            panel.Controls.Add(m_button);
            m_owner = (DomObject)owner;

            return panel;
        }

        #endregion

        #region IAnnotatedParams Members

        public void Initialize(string[] parameters)
        {
            if (parameters.Length > 0)
            {
                m_dataDictionary = new Dictionary<string, string>();
                foreach (string s in parameters)
                {
                    // "Large Crate;crateType" maps the label "Large Crate" to the type
                    // "crateType". An entry without a ';' throws when index 1 is read, and a
                    // repeated label throws on Add.
                    string[] processedString = s.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    m_dataDictionary.Add(processedString[0], processedString[1]);
                }
            }
        }

        #endregion

        #region Private Methods and Functions

        private void RefreshSizes(Panel panel, Control parent)
        {
            // For a panel 200 wide and a combo box 121 wide, the button is 79 wide and starts at x
            // = 121. The panel then takes the button's height.
            m_button.Width = panel.Width;
            if (m_comboBox != null)
            {
                m_button.Width -= m_comboBox.Width;
                m_button.Left = m_comboBox.Width;
            }

            panel.Height = m_button.Height;
        }

        #endregion
    }
}
