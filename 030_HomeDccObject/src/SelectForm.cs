/*
 * Shows a small modal dialog with a fixed drop-down list and OK and Cancel buttons, and returns
 * the chosen string. Callers use only the static GetSelectionFromUser. It gathers the choices,
 * builds the form through the private constructor, shows it, and reads the selection before the
 * form is disposed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Home.Core;

namespace Home.Dcc.Object
{
    /// <summary>
    /// Asks the user to pick a character component or a rig gender when the scene folder does
    /// not tell it.
    /// </summary>
    public class SelectForm : Form
    {
        public enum SelectionType
        {
            Component,
            Gender,
        }

        private ComboBox m_choices = new ComboBox();

        private SelectForm(SelectionType type, ICollection<string> choices)
        {
            Text = (type == SelectionType.Component) ? "Select the character component" : "Select the rig";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new System.Drawing.Size(300, 70);
            MaximizeBox = false;
            MinimizeBox = false;

            // DropDownList allows no typed text, so the result is always one of the given choices
            // or null.
            m_choices.DropDownStyle = ComboBoxStyle.DropDownList;
            m_choices.SetBounds(10, 10, 280, 21);
            foreach (string choice in choices)
            {
                m_choices.Items.Add(choice);
            }
            if (m_choices.Items.Count > 0)
            {
                // Preselecting the first entry means pressing OK without touching the list still
                // returns a choice; with no choices, nothing is selected.
                m_choices.SelectedIndex = 0;
            }

            Button ok = new Button();
            ok.Text = "OK";
            // These DialogResult values close the modal dialog without any click handler, and
            // AcceptButton and CancelButton bind them to Enter and Escape.
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(134, 40, 75, 23);
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(215, 40, 75, 23);

            Controls.AddRange(new Control[] { m_choices, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Components come from HomeIds, genders from the "Rig" page of the localisation file.
        /// Returns null when the user cancels.
        /// </summary>
        public static string GetSelectionFromUser(SelectionType type)
        {
            // The cast gives both branches of the conditional one type.
            ICollection<string> choices = (type == SelectionType.Component)
                ? (ICollection<string>)HomeIds.GetComponentIds()
                : global::Localisation.Localiser.GetStrings("ObjectOptions", "Rig", false);

            using (SelectForm form = new SelectForm(type, choices))
            {
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }
                // With an empty choice list SelectedItem is null, so OK then also returns null.
                return form.m_choices.SelectedItem as string;
            }
        }
    }
}
