/*
 * User control that offers the supported languages in a drop-down and writes the chosen one as the
 * default language of the editor's last selected object. SetObject only moves the selection to an
 * object's current default.
 */
using Home.Object;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Home.ObjectEditor
{
    public partial class LocalisationSettings : UserControl
    {
        public LocalisationSettings()
        {
            InitializeComponent();
            LanguageSelectBox.Items.AddRange(ObjectManager.SupportedLanguages);
        }

        public void SetObject(IObjectDef o)
        {
            string LocalisationVal = o.Odc.DefaultLanguage;
            // Assigning SelectedItem raises SelectedIndexChanged when the index changes, so the
            // handler below writes the language back.
            LanguageSelectBox.SelectedItem = LocalisationVal;
        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        private void LanguageSelectBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (LanguageSelectBox.SelectedItem != null)
            {
                ObjectEditorApplication.Editor.LastSelectedObject.SetDefaultLanguage(LanguageSelectBox.SelectedItem.ToString());
            }
        }
    }
}
