/*
 * A Windows Forms control that shows objects as 64x64 large icons in a ListView it owns, with each
 * item carrying the object's name, thumbnail and Uuid. Callers fill ObjectViewList and then call
 * Initialise, which builds the items and images in matching order. UpdateItemsFromSave and
 * RemoveItem later find items by the Uuid string kept as the item Name. A selection change only
 * sets a dirty flag, and the next mouse or key release rebuilds the cached Uuid list and raises
 * ObjectSelectionChanged once, even for a drag-select.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System;
using Home.Graphics;

namespace Home.Object.Search.Views
{
    public class ObjectsView : UserControl
    {
        private const int ms_kThumbnailWidth = 64;
        private const int ms_kThumbnailHeight = 64;
        private bool m_selectionDirty;
        private System.ComponentModel.IContainer components;
        private List<Uuid> m_selectedObjectUuids = new List<Uuid>();
        private List<ObjectInfo> m_objectViewList = new List<ObjectInfo>();

		//
		// Constructors.
		//
		public ObjectsView()
        {
			// m_objectList is already built by its field initializer, which runs before this body,
			// so it can be configured here.
			InitializeComponent();

            // A new ListView has no image list, so one is made with 64x64, 24-bit images, and
            // thumbnails added later are scaled to that size.
            if (m_objectList.LargeImageList == null)
            {
                m_objectList.LargeImageList = new ImageList();
                m_objectList.LargeImageList.ImageSize = new Size(ms_kThumbnailWidth, ms_kThumbnailHeight);
                m_objectList.LargeImageList.ColorDepth = ColorDepth.Depth24Bit;
            }

            m_objectList.View = System.Windows.Forms.View.LargeIcon;
            m_objectList.Dock = DockStyle.Fill;
            m_objectList.HideSelection = false;
            m_objectList.Location = new System.Drawing.Point(0, 0);
            m_objectList.MultiSelect = true;
            m_objectList.Name = "ObjectsView";
            m_objectList.Size = new System.Drawing.Size(616, 330);
            m_objectList.TabIndex = 6;
            m_objectList.UseCompatibleStateImageBehavior = false;
            m_objectList.ItemDrag += new ItemDragEventHandler(m_objectList_ItemDrag);

            // m_objectViewList is still the empty list from its initializer, so this adds no
            // items; callers set ObjectViewList and call Initialise again.
            Initialise();

			Controls.Add(m_objectList);
            m_objectList.SelectedIndexChanged += ObjectList_SelectedIndexChanged;
			m_objectList.MouseUp += ObjectList_MouseUp;
            m_objectList.KeyUp += ObjectList_KeyUp;
            m_objectList.MouseDoubleClick += ObjectList_MouseDoubleClick;
		}

        #region Drag'n'Drop
       

        private void m_objectList_ItemDrag(object sender, ItemDragEventArgs e)
        {
           // The whole SelectedItems collection is the drag data, so a drop target receives every
           // selected item at once.
           m_objectList.DoDragDrop(m_objectList.SelectedItems, DragDropEffects.Move);
        }
        #endregion

        #region Edit Events
        private void ObjectList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double clicks on empty space are ignored. The event carries no item, so handlers
            // read the selection through SelectedObjectUuids.
            if (m_objectList.GetItemAt(e.Location.X, e.Location.Y) != null)
            {
                if (ObjectDoubleClicked != null)
                    ObjectDoubleClicked(this, EventArgs.Empty);
            }
        }

        private void ObjectList_KeyUp(object sender, KeyEventArgs e)
        {
            // The cache is rebuilt only when the selection changed since the last release, so
            // repeated key presses with no change raise nothing.
            if (m_selectionDirty)
            {
                m_selectedObjectUuids.Clear();
                ListView view = sender as ListView;
                if ((m_objectViewList != null) && (view.SelectedIndices.Count > 0))
                {
                    for (int i = 0; i < view.SelectedIndices.Count; i++)
                    {
                        int index = view.SelectedIndices[i];
                        // Indices past the end of m_objectViewList are skipped. For example, with
                        // 3 entries and 5 list items, selecting index 4 adds nothing.
                        if ((index >= 0) && (index < m_objectViewList.Count))
                        {
                            // Tag holds the Uuid set by Initialise.
                            m_selectedObjectUuids.Add((Uuid)view.Items[index].Tag);
                        }
                    }
                }

                if (ObjectSelectionChanged != null)
                    ObjectSelectionChanged(this, EventArgs.Empty);

                // Cleared after notifying, so the next release only reports a new change.
                m_selectionDirty = false;
            }
        }

        private void ObjectList_MouseUp(object sender, MouseEventArgs e)
        {
            // Same rebuild as the key handler, run when a click or drag-select finishes.
            if (m_selectionDirty)
            {
                m_selectedObjectUuids.Clear();
                ListView view = sender as ListView;
                if ((m_objectViewList != null) && (view.SelectedIndices.Count > 0))
                {
                    for (int i = 0; i < view.SelectedIndices.Count; i++)
                    {
                        int index = view.SelectedIndices[i];
                        if ((index >= 0) && (index < m_objectViewList.Count))
                        {
                            m_selectedObjectUuids.Add((Uuid)view.Items[index].Tag);
                        }
                    }
                }

                if (ObjectSelectionChanged != null)
                    ObjectSelectionChanged(this, EventArgs.Empty);

                m_selectionDirty = false;
            }
        }

        private void ObjectList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only marks the change, since a range select raises this once per index and the
            // release handlers report it once.
            m_selectionDirty = true;
        }
        #endregion

        public void ClearList()
        {
            // A fresh image list makes image indices start at 0 again, which Initialise needs
            // because it gives item i image i.
            m_objectList.LargeImageList = new ImageList();
            m_objectList.LargeImageList.ImageSize = new Size(ms_kThumbnailWidth, ms_kThumbnailHeight);
            m_objectList.LargeImageList.ColorDepth = ColorDepth.Depth24Bit;
            m_objectList.Clear();
            // This clears the list instance that was handed to ObjectViewList, so the caller's
            // list is emptied too.
            m_objectViewList.Clear();
        }

        public void Initialise()
        {
            m_objectList.BeginUpdate();
            ListViewItem[] listViewItems = new ListViewItem[m_objectViewList.Count];
            List<Image> imageList = new List<Image>();
            for (int i = 0; i < m_objectViewList.Count; i++)
            {
                // Image index i is right only if the image list was empty before this call, as
                // after construction or ClearList.
                listViewItems[i] = new ListViewItem(m_objectViewList[i].Name, i);
                listViewItems[i].Tag = m_objectViewList[i].Uuid;
                // The Uuid string as Name is the key that Items.Find and RemoveItem use.
                listViewItems[i].Name = m_objectViewList[i].Uuid.ToString();

                // Reselects the most recently cached Uuid, if any, when the list is rebuilt.
                if (m_objectViewList[i].Uuid.Equals(LastSelectedObjectUuid))
                    listViewItems[i].Selected = true;

                imageList.Add(m_objectViewList[i].Thumbnail);
            }

            m_objectList.Items.AddRange(listViewItems);
            m_objectList.LargeImageList.Images.AddRange(imageList.ToArray());
            m_objectList.EndUpdate();
        }

        public void UpdateItemsFromSave(ObjectInfo[] updatedItems)
        {
            foreach (ObjectInfo item in updatedItems)
            {
                // With false, Find matches only the item Name key, the Uuid string; no match
                // leaves the loop body with nothing to do.
                ListViewItem[] matchingItems = m_objectList.Items.Find(item.Uuid.ToString(), false);

                m_objectList.BeginUpdate();
                foreach (ListViewItem i in matchingItems)
                {
                    i.Text = item.Name;

                    // A null thumbnail keeps the old image and updates only the text.
                    if (item.Thumbnail != null)
                    {
                        Image resizedThumb = ImageUtils.ResizeImage(item.Thumbnail, new Size(ms_kThumbnailWidth, ms_kThumbnailHeight));
                        // Replaces the image at the item's own image index.
                        m_objectList.LargeImageList.Images[i.ImageIndex] = resizedThumb;
                    }
                }
                m_objectList.EndUpdate();
            }
        }

        /// <summary>
        /// Returns the same ListView as BrowserList.
        /// </summary>
        public ListView GetListView
        {
            get
            {
                return m_objectList;
            }
        }

        public event EventHandler ObjectSelectionChanged;
        public event EventHandler ObjectDoubleClicked;
        private ListView m_objectList = new ListView();

        public ListView BrowserList
        {
            get
            {
                return m_objectList;
            }
        }

        public Uuid LastSelectedObjectUuid
        {
            get
            {
                // The newest entry is the last one added by the release handlers; null when
                // nothing is cached.
                if (m_selectedObjectUuids.Count > 0)
                    return m_selectedObjectUuids[m_selectedObjectUuids.Count - 1];
                else
                    return null;
            }
            set
            {
                // deselect any selections
                try
                {
                    // Any exception from clearing is swallowed, so the new selection is still
                    // applied.
                    BrowserList.SelectedItems.Clear();
                    BrowserList.SelectedIndices.Clear();
                }
                catch{}

                // The cache becomes just this one Uuid; null leaves it empty with nothing
                // selected.
                m_selectedObjectUuids.Clear();
                if (value != null)
                {
                    m_selectedObjectUuids.Add(value);

                    if (m_selectedObjectUuids.Count > 0)
                    {
                        foreach (ListViewItem item in BrowserList.Items)
                        {
                            // Every item with an equal Tag is selected. Setting Selected raises
                            // SelectedIndexChanged, so the next release rebuilds the cache from
                            // the ListView and raises ObjectSelectionChanged.
                            if (m_selectedObjectUuids[0].Equals(item.Tag))
                            {
                                item.Selected = true;
                            }
                        }
                    }
                }
            }
        }

        public List<Uuid> SelectedObjectUuids
        {
            get
            {
                // Returns the live list, not a copy, so changes by the caller change the cache.
                return m_selectedObjectUuids;
            }
            set
            {
                // if the current list is the same, don't bother clearing it
                if (m_selectedObjectUuids != null && m_selectedObjectUuids.Equals(value))
                    return;

                // deselect any selections
                try
                {
                    BrowserList.SelectedItems.Clear();
                    BrowserList.SelectedIndices.Clear();
                }
                catch { }

                // Null is replaced by an empty list, so the check below always passes.
                m_selectedObjectUuids = value ?? new List<Uuid>();
                if (m_selectedObjectUuids != null)
                {
                    foreach (ListViewItem item in BrowserList.Items)
                    {
                        // Contains uses Uuid's Equals against each item's Tag.
                        if (m_selectedObjectUuids.Contains((Uuid)item.Tag))
                        {
                            item.Selected = true;
                        }
                    }
                }
            }
        }

        public void RemoveItem(string uuid)
        {
            ListViewItem itemToRemove = null;
            foreach (ListViewItem item in BrowserList.Items)
            {
                // Only the first item whose Name matches is removed; no match changes nothing.
                // m_objectViewList and the image list keep their entries.
                if (item.Name == uuid)
                {
                    itemToRemove = item;
                    break;
                }
            }

            if (itemToRemove != null)
            {
                BrowserList.Items.Remove(itemToRemove);
            }
        }

        public List<ObjectInfo> ObjectViewList
        {
            get
            {
                return m_objectViewList;
            }
            set
            {
                // Stores the reference only; nothing is shown until Initialise runs.
                m_objectViewList = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed when present, and then the base call disposes the
            // child controls, including the list.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets this control's own size, font scaling and colour; the docked list fills it.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.OrangeRed;
            this.Name = "ObjectsView";
            this.Size = new System.Drawing.Size(664, 371);
            this.ResumeLayout(false);
        }
    }
}
