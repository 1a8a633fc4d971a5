/*
 * Shows a single-select list of target rigs that the user confirms with OK, Cancel or a
 * double-click. The caller reads the chosen row's Tag through LastSelected. Bind with no argument
 * lists every rig in the RepertoireConfig instance. Bind with a dictionary lists one row per
 * ObjectBag and pairs the rig's display name with its owning object's name. The stored Tag, and so
 * the type LastSelected returns, depends on which Bind was used: the rig Id for the first and the
 * ObjectBag for the second. The OK button starts disabled and is enabled by a selection event.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Belravel.Atf;
using Home.Object;
using Home.Editors;
using Home.Editors.RepertoireEditor.Runtime;

namespace Home.Editors.RepertoireEditor.Browser
{
    public partial class TargetRigBrowser : Form
    {
        public TargetRigBrowser()
        {
            InitializeComponent();

            Bitmap image = (Bitmap)ResourceUtil.GetImage16(Resources.RepertoireImage);
            Icon = System.Drawing.Icon.FromHandle(image.GetHicon());
        }

        public void Bind(Dictionary<IObjectDef, List<ObjectBag>> targetRigs)
        {
            Initialize(targetRigs);
        }

        public void Bind()
        {
            Initialize();
        }

        public object LastSelected
        {
            get
            {
                return m_lastSelected;
            }
        }

        private void Initialize()
        {
            // Clearing first lets Bind be called again without duplicating rows.
            m_listView.Items.Clear();
            RepertoireConfig repertoireConfig = RepertoireConfig.GetInstance();
            foreach (RepertoireTargetRig targetRig in repertoireConfig.TargetRigs.UuidToTargetMap.Values)
            {
                System.Windows.Forms.ListViewItem item = new ListViewItem();
                item.Text = targetRig.Name;
                item.Tag = targetRig.Id;
                m_listView.Items.Add(item);
            }
        }

        private void Initialize( Dictionary<IObjectDef, List<ObjectBag>> targetRigs )
        {
            m_listView.Items.Clear();
            foreach (KeyValuePair<IObjectDef, List<ObjectBag>> entry in targetRigs)
            {
                IObjectDef objectDef = entry.Key;

                foreach (ObjectBag rigBag in entry.Value)
                {
                    System.Windows.Forms.ListViewItem item = new ListViewItem();

                    // The bag's "rig" entry holds the rig id as a string. If the id is not in the
                    // config map, that raw string is shown as the name, so an unknown id appears
                    // as itself.
                    string targetRigIdString = rigBag["rig"] as string;
                    string targetRigName     = targetRigIdString;

                    RepertoireConfig repertoireConfig = RepertoireConfig.GetInstance();

                    if (repertoireConfig.TargetRigs.UuidToTargetMap.ContainsKey(targetRigIdString ))
                    {
                        RepertoireTargetRig targetRig = repertoireConfig.TargetRigs.UuidToTargetMap[targetRigIdString];
                        targetRigName = targetRig.Name;
                    }

                    item.Text = targetRigName;
                    item.Tag = rigBag;

                    // The second column holds the owning object's name, and its IObjectDef is kept
                    // on the subitem's Tag.
                    System.Windows.Forms.ListViewItem.ListViewSubItem objectNameSubitem = new ListViewItem.ListViewSubItem();
                    objectNameSubitem.Text = ObjectManager.Instance.GetObjectName(objectDef.Uuid);
                    objectNameSubitem.Tag = objectDef;
                    item.SubItems.Add(objectNameSubitem);
                    m_listView.Items.Add(item);
                }
            }
        }

        private void CancelClicked(object sender, MouseEventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }
       
        private void OkClicked(object sender, MouseEventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void TargetRigDoubleClicked(object sender, MouseEventArgs e)
        {
            // The double-click is hit-tested at the mouse position, so clicks on empty space below
            // the rows do nothing.
            System.Windows.Forms.ListViewItem item = m_listView.GetItemAt(e.X, e.Y);
            if (item != null)
            {
                m_lastSelected = item.Tag;
                // Setting DialogResult on a form shown with ShowDialog closes it, so no Close call
                // is made here.
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        private void TargetRigSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (e.Item != null)
            {
                // Each selection event stores the Tag of the item it reports and enables OK.
                m_lastSelected = e.Item.Tag;
                m_okButton.Enabled = true;
            }
            else
            {
                m_okButton.Enabled = false;
            }
        }

        private object m_lastSelected;
    }
}
