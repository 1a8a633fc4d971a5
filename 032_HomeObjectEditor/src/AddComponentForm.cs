/*
 * Shows a modal list of the components that can still be added to a set of objects, with the
 * description of the highlighted one underneath. The constructor fills the list from the manager's
 * available components. It leaves out "header", leaves out internal-only components unless the
 * profile is the internal tool profile, and leaves out any component that every given object
 * already has. The caller shows the form with ShowDialog and then reads Selection, which holds the
 * component names of every highlighted entry.
 */
namespace Home.ObjectEditor
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

    using Home.Core;
    using Home.Object;

    public class AddComponentForm : Form
    {
        private List<string> m_descriptions;
        private IContainer components;
        private ListBox AddComponentListBox;
        private Button AbortButton;
        private Button AddButton;
        private TextBox DescriptionTextBox;
        /// <summary>
        /// Holds the Component name from the most recent non-null SelectedItem and stays empty
        /// until the user picks something. In this multi-select list, SelectedItem is only the
        /// first selected entry, so Selection is the way to get all of them.
        /// </summary>
        private string m_selectedComponent = "";

        public AddComponentForm(List<IObjectDef> objects)
        {
            this.InitializeComponent();

            this.Text = ApplicationLocalisation.Instance.GetPhrase("AddComponentBoxTitle");
            this.AbortButton.Text = ApplicationLocalisation.Instance.GetPhrase("AddComponentBoxAbortButton");
            this.AddButton.Text = ApplicationLocalisation.Instance.GetPhrase("AddComponentBoxAddButton");
            this.DescriptionTextBox.Text = "";

            this.m_descriptions = new List<string>();

            foreach (string component in ObjectManager.Instance.AvailableComponents)
            {
                // Starts as true and turns false as soon as one object lacks the component, so a
                // component is offered when at least one object misses it. For example, with two
                // objects of which only one has "x", "x" is listed.
                bool componentIsUsed = true;
                if (component != "header")
                {
                    // Internal-only components are skipped outright unless the profile is
                    // INTERNAL_TOOL_ONLY.
                    if (Config.Instance.Profile != Config.ProfileType.INTERNAL_TOOL_ONLY && ObjectManager.IsInternalOnlyComponent(component))
                    {
                        continue;
                    }
                    // for all objects, check that the component is not already used
                    foreach (IObjectDef currentObject in objects)
                    {
                        if (!currentObject.Components.ContainsKey(component))
                        {
                            componentIsUsed = false;
                            break;
                        }
                    }
                    if (!componentIsUsed)
                    {
                        ComponentDefinition currentComponent = ObjectManager.Instance.GetComponentDefinition(component);
                        // The list holds ComponentDefinition objects rather than strings, so the
                        // selection handlers and Selection can cast back to read Component and
                        // Description.
                        this.AddComponentListBox.Items.Add(currentComponent);
                    }
                }
            }
            this.AddComponentListBox.DisplayMember = "DisplayName";
            // Covers the case where the list already has a selection at this point. Otherwise the
            // description stays blank until SelectedIndexChanged fires.
            if (this.AddComponentListBox.SelectedItem != null)
            {
                this.DescriptionTextBox.Text = ((ComponentDefinition)this.AddComponentListBox.SelectedItem).Description;
            }
        }

        public string SelectedComponent
        {
            get
            {
                return this.m_selectedComponent;
            }
        }

        public string[] Selection
        {
            get
            {
                // The array is sized to the current selection, so an empty selection gives an
                // empty array. Each entry is cast back to ComponentDefinition to take its
                // Component name.
                string[] components = new string[this.AddComponentListBox.SelectedItems.Count];
                for (int i = 0; i < this.AddComponentListBox.SelectedItems.Count; i++)
                {
                    ComponentDefinition componentDefinition = this.AddComponentListBox.SelectedItems[i] as ComponentDefinition;
                    components[i] = componentDefinition.Component;
                }
                return components;
            }
        }

        private void AddComponentListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListBox ctrl = (ListBox)sender;
            ComponentDefinition currentComponent = (ComponentDefinition)ctrl.SelectedItem;

            // SelectedItem is null when the selection is cleared, and in that case the last name
            // and description are kept.
            if (currentComponent != null)
            {
                this.m_selectedComponent = currentComponent.Component;
                this.DescriptionTextBox.Text = currentComponent.Description;
            }
        }

        /// <summary>
        /// Closing is enough here, because the button's DialogResult of OK is what ShowDialog
        /// returns to the caller.
        /// </summary>
        private void AddButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
	        if (disposing && (components != null))
	        {
                components.Dispose();
	        }
	        base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. MultiExtended lets Shift and Ctrl pick several components. AcceptButton
        /// and CancelButton map Enter and Escape to Add and Cancel, and with ControlBox off the
        /// dialog is normally ended through those two buttons. The constructor replaces the fixed
        /// texts with localised phrases.
        /// </summary>
        private void InitializeComponent()
        {
	        this.AddComponentListBox = new ListBox();
	        this.AbortButton = new Button();
	        this.AddButton = new Button();
	        this.DescriptionTextBox = new TextBox();
	        this.SuspendLayout();
	        // 
	        // AddComponentListBox
	        // 
	        this.AddComponentListBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
					    | AnchorStyles.Left) 
					    | AnchorStyles.Right)));
	        this.AddComponentListBox.FormattingEnabled = true;
	        this.AddComponentListBox.Location = new System.Drawing.Point(13, 13);
	        this.AddComponentListBox.Name = "AddComponentListBox";
	        this.AddComponentListBox.SelectionMode = SelectionMode.MultiExtended;
	        this.AddComponentListBox.Size = new System.Drawing.Size(213, 186);
	        this.AddComponentListBox.Sorted = true;
	        this.AddComponentListBox.TabIndex = 0;
	        this.AddComponentListBox.SelectedIndexChanged += new EventHandler(this.AddComponentListBox_SelectedIndexChanged);
	        // 
	        // AbortButton
	        // 
	        this.AbortButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
	        this.AbortButton.DialogResult = DialogResult.Cancel;
	        this.AbortButton.Location = new System.Drawing.Point(70, 279);
	        this.AbortButton.Name = "AbortButton";
	        this.AbortButton.Size = new System.Drawing.Size(75, 23);
	        this.AbortButton.TabIndex = 1;
	        this.AbortButton.Text = "Cancel";
	        this.AbortButton.UseVisualStyleBackColor = true;
	        // 
	        // AddButton
	        // 
	        this.AddButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
	        this.AddButton.DialogResult = DialogResult.OK;
	        this.AddButton.Location = new System.Drawing.Point(151, 279);
	        this.AddButton.Name = "AddButton";
	        this.AddButton.Size = new System.Drawing.Size(75, 23);
	        this.AddButton.TabIndex = 2;
	        this.AddButton.Text = "Add";
	        this.AddButton.UseVisualStyleBackColor = true;
	        this.AddButton.Click += new EventHandler(this.AddButton_Click);
	        // 
	        // DescriptionTextBox
	        // 
	        this.DescriptionTextBox.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) 
					    | AnchorStyles.Right)));
	        this.DescriptionTextBox.BackColor = System.Drawing.SystemColors.Control;
	        this.DescriptionTextBox.BorderStyle = BorderStyle.None;
	        this.DescriptionTextBox.Location = new System.Drawing.Point(13, 205);
	        this.DescriptionTextBox.Multiline = true;
	        this.DescriptionTextBox.Name = "DescriptionTextBox";
	        this.DescriptionTextBox.Size = new System.Drawing.Size(213, 68);
	        this.DescriptionTextBox.TabIndex = 3;
	        // 
	        // AddComponentForm
	        // 
	        this.AcceptButton = this.AddButton;
	        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
	        this.AutoScaleMode = AutoScaleMode.Font;
	        this.CancelButton = this.AbortButton;
	        this.ClientSize = new System.Drawing.Size(238, 314);
	        this.ControlBox = false;
	        this.Controls.Add(this.DescriptionTextBox);
	        this.Controls.Add(this.AddButton);
	        this.Controls.Add(this.AbortButton);
	        this.Controls.Add(this.AddComponentListBox);
	        this.Name = "AddComponentForm";
	        this.StartPosition = FormStartPosition.CenterParent;
	        this.Text = "Add Component";
	        this.ResumeLayout(false);
	        this.PerformLayout();
        }
    }
}
