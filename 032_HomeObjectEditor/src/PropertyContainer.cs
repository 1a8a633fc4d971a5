/*
 * A user control that hosts a property grid filling the control and a hidden localisation settings
 * panel, and exposes both through read-only properties.
 */
using System;
using System.Windows.Forms;

namespace Home.ObjectEditor
{
    public partial class PropertyContainer : UserControl
    {
        public PropertyContainer()
        {
            InitializeComponent();
        }

        public ObjectPropertyGrid Properties
        {
            get { return MainPropertyGrid; }
        }

        public LocalisationSettings ObjectLocalisationSettings
        {
            get { return localisationSettings1; }
        }

        void PropertyContainer_Resize(object sender, EventArgs e)
        {

        }
    }
}
