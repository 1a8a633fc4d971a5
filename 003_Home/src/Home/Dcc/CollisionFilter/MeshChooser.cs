/*
 * A control listing MeshInfo rows, with a right-hand panel that filters them when AllowFiltering
 * is on. Every change of the meshes, of AllowFiltering, of the filter setup or of any filter
 * control rebuilds the rows in RefreshList, which asks m_sieveSettings to accept each mesh only
 * when filtering is allowed and the settings are inited. InitFilterTechnology must run before the
 * filter lists mean anything, since it sizes the toggle arrays whose indices match the list items.
 * Selecting rows raises OnMeshSelected with those rows' meshes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Home.Dcc.CollisionFilter
{
    /// <summary>
    /// Lists meshes with their preset, layer and collides-with pattern. With filtering allowed, a
    /// side panel narrows the list through SieveSettings.
    /// </summary>
    public class MeshChooser : UserControl
    {
        public delegate void MeshSelected(List<MeshInfo> meshInfos);
        /// <summary>
        /// Raised on each selection change with the MeshInfo of every selected row; the list is
        /// empty when the selection is cleared.
        /// </summary>
        public event MeshSelected OnMeshSelected;

        ListView m_listView = new ListView();
        Panel m_filterPanel = new Panel();
        CheckBox m_filterLayerBox = new CheckBox();
        CheckedListBox m_layerList = new CheckedListBox();
        CheckBox m_filterBitfieldBox = new CheckBox();
        ComboBox m_bitFilterCombo = new ComboBox();
        CheckedListBox m_bitfieldList = new CheckedListBox();

        /// <summary>
        /// Every mesh given, shown or not, so its indices are not row indices when the filter hides
        /// some meshes.
        /// </summary>
        List<MeshInfo> m_meshInfos = new List<MeshInfo>();
        SieveSettings m_sieveSettings = new SieveSettings();
        bool m_doDccSelect = true;
        bool m_allowFiltering;

        public MeshChooser()
        {
            m_listView.View = System.Windows.Forms.View.Details;
            m_listView.FullRowSelect = true;
            m_listView.HideSelection = false;
            m_listView.Dock = DockStyle.Fill;
            m_listView.Columns.Add("Mesh", 140);
            m_listView.Columns.Add("Description", 90);
            m_listView.Columns.Add("Layer", 80);
            m_listView.Columns.Add("Collides With", 100);
            // One image at index 0, which every row uses.
            m_listView.SmallImageList = new ImageList();
            m_listView.SmallImageList.Images.Add(CollisionFilterInfoEditor.Properties.Resources.Mesh);
            m_listView.SelectedIndexChanged += new EventHandler(this.listView_SelectedIndexChanged);

            m_filterLayerBox.Text = "Filter by layer";
            m_filterLayerBox.SetBounds(4, 0, 180, 20);
            m_layerList.SetBounds(4, 20, 180, 50);
            m_layerList.CheckOnClick = true;
            m_filterBitfieldBox.Text = "Filter by collision";
            m_filterBitfieldBox.SetBounds(4, 74, 120, 20);
            m_bitFilterCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            m_bitFilterCombo.Items.AddRange(new object[] { BitFilter.MustBlock, BitFilter.MustAllow });
            // Chosen before the handlers below are attached, so construction runs no refresh;
            // filter_Changed casts SelectedItem back to BitFilter and so needs an item selected.
            m_bitFilterCombo.SelectedIndex = 0;
            m_bitFilterCombo.SetBounds(124, 73, 80, 21);
            m_bitfieldList.SetBounds(4, 96, 180, 50);
            m_bitfieldList.CheckOnClick = true;
            m_filterPanel.Controls.AddRange(new Control[] { m_filterLayerBox, m_layerList, m_filterBitfieldBox, m_bitFilterCombo, m_bitfieldList });
            m_filterPanel.Dock = DockStyle.Right;
            m_filterPanel.Width = 208;
            // Hidden until AllowFiltering is set to true.
            m_filterPanel.Visible = false;

            m_filterLayerBox.CheckedChanged += new EventHandler(this.filter_Changed);
            m_filterBitfieldBox.CheckedChanged += new EventHandler(this.filter_Changed);
            m_bitFilterCombo.SelectedIndexChanged += new EventHandler(this.filter_Changed);
            // Both check lists share one handler, which tells them apart by sender.
            m_layerList.ItemCheck += new ItemCheckEventHandler(this.filterList_ItemCheck);
            m_bitfieldList.ItemCheck += new ItemCheckEventHandler(this.filterList_ItemCheck);

            // The filled list is added first so the right-docked panel, docked before it, takes
            // its width and the list fills what remains.
            Controls.Add(m_listView);
            Controls.Add(m_filterPanel);
        }

        /// <summary>
        /// Only a flag for the owner, whose handler does the DCC selecting.
        /// </summary>
        public bool DoDccSelect
        {
            get { return m_doDccSelect; }
            set { m_doDccSelect = value; }
        }

        public bool AllowFiltering
        {
            get { return m_allowFiltering; }
            set
            {
                m_allowFiltering = value;
                m_filterPanel.Visible = value;
                RefreshList();
            }
        }

        public void SetMeshInfoList(List<MeshInfo> meshInfos)
        {
            // The list is kept by reference, not copied, so the caller's later changes show at the
            // next refresh.
            m_meshInfos = meshInfos;
            RefreshList();
        }

        public void AllowMultiSelect(bool allow)
        {
            m_listView.MultiSelect = allow;
        }

        /// <summary>
        /// True when every mesh has the same 32-bit value, and for an empty list.
        /// </summary>
        public bool IsUniform()
        {
            foreach (MeshInfo meshInfo in m_meshInfos)
            {
                // Each mesh is compared with the first; on an empty list the loop never runs, so
                // index 0 is never read.
                if (!meshInfo.HasSame32BitValue(m_meshInfos[0]))
                    return false;
            }
            return true;
        }

        public MeshInfo GetMeshInfo(int index)
        {
            // Indexes the full list, not the visible rows; out of range gives null.
            if (index < 0 || index >= m_meshInfos.Count)
                return null;
            return m_meshInfos[index];
        }

        /// <summary>
        /// Full names of every mesh given, whether or not the filter shows it.
        /// </summary>
        public string[] GetMeshNames()
        {
            List<string> names = new List<string>();
            foreach (MeshInfo meshInfo in m_meshInfos)
            {
                names.Add(meshInfo.FullName);
            }
            return names.ToArray();
        }

        /// <summary>
        /// One toggle per layer (by id) and per bitfield entry, each named by its layer.
        /// </summary>
        public void InitFilterTechnology(SystemSetup systemSetup)
        {
            int bitfieldLength = systemSetup.Format.GetLengthB();
            // The toggle arrays get one entry per layer and one per bit, so list item i maps to
            // toggle i in filterList_ItemCheck.
            m_sieveSettings.Init(systemSetup.Layers.Count, bitfieldLength);
            m_layerList.Items.Clear();
            m_bitfieldList.Items.Clear();
            foreach (SystemLayer layer in systemSetup.Layers)
            {
                m_layerList.Items.Add(layer.Name);
            }
            for (int i = 0; i < bitfieldLength; i++)
            {
                // Bits past the layer count are named by index: with 3 layers and 5 bits, the
                // names are the three layer names, then 3 and 4.
                m_bitfieldList.Items.Add(i < systemSetup.Layers.Count ? systemSetup.Layers[i].Name : i.ToString());
            }
            RefreshList();
        }

        void RefreshList()
        {
            // Repainting is held off while rows are removed and added.
            m_listView.BeginUpdate();
            m_listView.Items.Clear();
            // Until the settings are inited, or while filtering is off, every mesh is listed.
            bool filter = m_allowFiltering && m_sieveSettings.IsInited();
            foreach (MeshInfo meshInfo in m_meshInfos)
            {
                if (filter && !m_sieveSettings.Accept(meshInfo))
                    continue;
                ListViewItem item = new ListViewItem(new string[] { meshInfo.ShortName, meshInfo.Description, meshInfo.Layer, meshInfo.CollidesWith }, 0);
                // Tag carries the mesh to the selection handler.
                item.Tag = meshInfo;
                item.ToolTipText = meshInfo.FullName;
                m_listView.Items.Add(item);
            }
            m_listView.EndUpdate();
        }

        private void filter_Changed(object sender, EventArgs e)
        {
            m_sieveSettings.DoFilterLayer = m_filterLayerBox.Checked;
            m_sieveSettings.DoFilterBitfield = m_filterBitfieldBox.Checked;
            // Copies the panel state into the settings on any change of the two boxes or the
            // combo.
            m_sieveSettings.BitfieldFilterType = (BitFilter)m_bitFilterCombo.SelectedItem;
            RefreshList();
        }

        private void filterList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck comes before the box changes, so the new value is taken from the event
            bool[] toggles = sender == m_layerList ? m_sieveSettings.LayerToggles : m_sieveSettings.BitfieldToggles;
            // A null or too-short array, as before InitFilterTechnology sized it, skips the store,
            // but the list still refreshes.
            if (toggles != null && e.Index < toggles.Length)
                toggles[e.Index] = e.NewValue == CheckState.Checked;
            RefreshList();
        }

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            List<MeshInfo> selected = new List<MeshInfo>();
            foreach (ListViewItem item in m_listView.SelectedItems)
            {
                selected.Add((MeshInfo)item.Tag);
            }
            // Skipped when nothing is subscribed.
            if (OnMeshSelected != null)
                OnMeshSelected(selected);
        }
    }
}
