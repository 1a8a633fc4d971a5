/*
 * Wizard page with fixed-position name and description boxes; every change to the name box's text
 * raises ObjectNameChanged with the page, not the text box, as sender.
 */
using System;
using System.Windows.Forms;
using Home.Editors.Wizard;

namespace Home.ObjectEditor.Wizard
{
    /// <summary>
    /// The wizard page where the new object's name and description are typed.
    /// </summary>
    public class ObjectDetailsBody : WizardBody
    {
        public event EventHandler ObjectNameChanged;

        public ObjectDetailsBody()
        {
            Label nameLabel = new Label();
            nameLabel.Text = "Name:";
            // Labels sit at x 20 and boxes at x 120, the description box 35 pixels below the name
            // box.
            nameLabel.SetBounds(20, 20, 90, 20);
            m_name = new TextBox();
            m_name.SetBounds(120, 18, 300, 20);
            m_name.TextChanged += delegate(object sender, EventArgs e)
                {
                    // With no subscribers the change is simply not reported.
                    if (ObjectNameChanged != null)
                    {
                        ObjectNameChanged(this, e);
                    }
                };
            Label descriptionLabel = new Label();
            descriptionLabel.Text = "Description:";
            descriptionLabel.SetBounds(20, 55, 90, 20);
            m_description = new TextBox();
            m_description.Multiline = true;
            m_description.SetBounds(120, 53, 300, 80);
            Controls.Add(nameLabel);
            Controls.Add(m_name);
            Controls.Add(descriptionLabel);
            Controls.Add(m_description);
        }

        public string ObjectName
        {
            // Reading trims surrounding spaces, so a typed "  Hall  " gives "Hall", while the
            // setter stores text as given.
            get { return m_name.Text.Trim(); }
            set { m_name.Text = value; }
        }

        public string ObjectDescription
        {
            // The description is multi-line and returned without trimming.
            get { return m_description.Text; }
            set { m_description.Text = value; }
        }

        private TextBox m_name;
        private TextBox m_description;
    }
}
