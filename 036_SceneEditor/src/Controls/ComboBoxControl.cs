/*
 * Drop-down property control over a fixed list of strings. It writes the chosen string to the
 * property through the editing context. RefreshValue selects the text of the context's last
 * property while m_refreshing is set, so the selection change this causes is not written back.
 * Changes made by the user are applied inside an "Edit Property" logical command.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Home.Editors;
using Pridaren.Controls.PropertyEditing;
using Belravel.Atf.Controls;

namespace SceneEditor.Controls
{
    public class ComboBoxControl : Control, ICacheablePropertyControl
    {
        #region Fields

        private const int m_topAndLeftMargin = 2;
        private EditingControlContext m_context;
        private ComboBox m_comboBox;
        /// <summary>
        /// Set only while RefreshValue runs. It tells the change handler to ignore selection
        /// changes made by code.
        /// </summary>
        private bool m_refreshing;

        #endregion

        #region Constructor

        public ComboBoxControl(EditingControlContext context, string[] values)
        {
            m_context = context;
            m_comboBox = new ComboBox();
            m_comboBox.Dock = DockStyle.Fill;
            m_comboBox.FlatStyle = FlatStyle.Flat;
            m_comboBox.DropDownStyle = ComboBoxStyle.DropDownList;            
            m_comboBox.Items.AddRange(values);
            m_comboBox.SelectedIndexChanged += new EventHandler(comboBox_SelectedIndexChanged);

            Controls.Add(m_comboBox);
            // The control takes the combo box's height so it fits a single property row.
            Height = m_comboBox.Height;         

            RefreshValue();
        }

        #endregion

        #region Methods

        public override void Refresh()
        {
            RefreshValue();         
            base.Refresh();
        }

        #endregion

        #region ICacheablePropertyControl Members
        public bool Cacheable
        {
            get { return true; }
        }
        #endregion

        #region Overriden Methods
        protected override void OnSizeChanged(EventArgs e)
        {
            // The combo box sits 2 pixels from the left and is centred vertically plus 1. A height
            // of 25 with a 21-high combo box gives y = 4 / 2 + 1 = 3.
            m_comboBox.Location = new Point(m_topAndLeftMargin, (Height - m_comboBox.Height) / 2 + 1);
            base.OnSizeChanged(e);
        }

        #endregion

        #region Event Handlers

        private void comboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            if (!m_refreshing && m_comboBox.SelectedItem != null)
            {
                // The text is read before the command runs, so the value written is the one
                // selected when the event fired.
                string comboBoxValue = m_comboBox.SelectedItem.ToString();
                m_context.DoLogicalCommand(delegate
                {
                    m_context.SetProperty(comboBoxValue);
                }, "Edit Property");
            }
        }

        #endregion

        #region Private Methods and Functions

        private void RefreshValue()
        {
            try
            {
                m_refreshing = true;
                object property = m_context.GetLastProperty();

                if (property == null)
                {
                    m_comboBox.Enabled = false;
                }
                else
                {
                    m_comboBox.SelectedItem = property.ToString();
                    m_comboBox.Enabled = true;
                }

            }

            finally
            {
                // The flag is cleared even if reading the property throws, so later user changes
                // are still applied.
                m_refreshing = false;
            }
        }

        #endregion
    }
}
