/*
 * Restyles the asset list and thumbnail items by each asset's export flag: exported items are
 * shown regular in window-text colour, non-exported items struck out in gray. A change to the
 * export attribute restyles the one matching item in both views. A name change renames the list
 * item found by its old text and, while the thumbnails are visible, the matching thumbnail.
 * Inserting or removing a child rescans the list view, and a thumbnail refresh rescans the
 * thumbnails. Both rescans restyle only items whose flag is false.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Belravel.Atf.Applications;
using Belravel.Atf.Controls;
using Belravel.Atf.Adaptation;

using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Editors;
using Pridaren.Editors.Plugins;

using Home.Scene.Interfaces;

using SceneEditor.Elements;

namespace SceneEditor.Controls
{
    /// <summary>
    /// Scene specific asset lister
    /// </summary>
    public class SceneAssetLister : AssetLister
    {
        #region IHaveInitializersIndicatingInitialized

        /// <summary>
        /// The handler is subscribed after base initialisation, so thumbnails that are rebuilt get
        /// their export styling again.
        /// </summary>
        protected override bool Init(PluginDictionary plugins)
        {
            bool inited = base.Init(plugins);

            // Refresh listView & thumbView when thumbnails are refreshed
            OnThumbnailsRefreshed += new EventHandler(SceneAssetLister_OnThumbnailsRefreshed);

            return inited;
        }

        #endregion

        #region AssetLister overrides

        protected override void OnAttributeChanged(object sender, AttributeEventArgs e)
        {
            if (e.MetaAttribute.Name == Asset.ExportAttribute.Name)
            {
                // The new value is parsed from its string form, so it must read as true or false
                // in any letter case. Any other text makes bool.Parse throw.
                bool export = bool.Parse(e.NewValue.ToString());
                // Objects that expose no IAsset are not restyled but still reach the base handler
                // at the end.
                IAsset asset = e.DomObject.CreateInterface<IAsset>();
                if (asset != null)
                {
                    // Update lister and thumbnail item
                    UpdateListView(asset, export);
                    UpdateThumbnailView(asset, export);
                }
            }
            else if (e.MetaAttribute.Name == Asset.NameAttribute.Name)
            {
                // Need to update item with new name
                if (e.DomObject.CanCreateInterface<IAsset>())
                {
                    string oldName = e.OldValue.ToString();
                    // The search matches the whole item text, not a prefix, starts at index 0 and
                    // skips subitems. It returns only the first match, so when two assets share
                    // the old name only one of them is renamed.
                    ListViewItem listItem = ListView.FindItemWithText(oldName, false, 0, false);
                    if (listItem != null)
                    {
                        listItem.SubItems[0].Text = e.NewValue.ToString();

                        // Thumbnails are renamed only while the thumbnail control is visible and a
                        // list item matched. Otherwise they keep the old name.
                        if (ThumbnailControl.Visible)
                        {
                            foreach ( ThumbnailControlItem item in ThumbnailControl.Items )
                            {
                                if ( item.Name == oldName )
                                {
                                    item.Name = e.NewValue.ToString();
                                    // Only the first thumbnail carrying the old name is renamed.
                                    break;
                                }
                            }
                        }

                    }
                }
            }

            // The base handler runs after the scene-specific restyling and renaming.
            base.OnAttributeChanged(sender, e);
        }

        protected override void OnChildInserted(object sender, ChildEventArgs e)
        {
            base.OnChildInserted(sender, e);
            // This runs after the base insert, so the rescan sees the list as the base left it.
            // Removal follows the same order.
            UpdateListView();
        }

        protected override void OnChildRemoved(object sender, ChildEventArgs e)
        {
            base.OnChildRemoved(sender, e);
            UpdateListView();
        }

        #endregion

        #region EventHandlers

        private void SceneAssetLister_OnThumbnailsRefreshed(object sender, EventArgs e)
        {
            UpdateThumbnailView();
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Update all list items in the view
        /// </summary>
        private void UpdateListView()
        {
            // Each item's Tag is read as the asset. Items whose export flag is true are skipped,
            // so they keep whatever style they already had.
            foreach (ListViewItem listItem in ListView.Items)
            {
                // Get asset from item
                IAsset asset = listItem.Tag as IAsset;
                object exportAttribute = asset.InternalObject.GetAttribute(Asset.ExportAttribute);
                // The attribute value must convert to a string that parses as a bool, as in the
                // single-item path.
                bool export = bool.Parse(exportAttribute.ToString());

                // Update font
                if (!export)
                {
                    UpdateListItem(listItem, export);
                }
            }
        }

        private void UpdateListView(IAsset asset, bool export)
        {
            foreach (ListViewItem listItem in ListView.Items)
            {
                // Found our asset
                if (listItem.Tag == asset)
                {
                    UpdateListItem(listItem, export);
                    break;
                }
            }
        }

        private void UpdateListItem(ListViewItem listItem, bool export)
        {
            // Update list item
            FontStyle fontStyle = export ? FontStyle.Regular : FontStyle.Strikeout;
            Color color = export ? SystemColors.WindowText : SystemColors.GrayText;
            // A new Font is built from the item's current font with only its style changed. For
            // example, export false gives Strikeout with GrayText.
            listItem.Font = new Font(listItem.Font, fontStyle);
            listItem.ForeColor = color;
        }

        /// <summary>
        /// Update all thumbnail items in the view
        /// </summary>
        private void UpdateThumbnailView()
        {
            // When the thumbnails are hidden, nothing is restyled. The next refresh event rescans
            // them.
            if (!ThumbnailControl.Visible)
            {
                return;
            }

            foreach (ThumbnailControlItem thumbnailItem in ThumbnailControl.Items)
            {
                // Get asset from item
                IAsset asset = thumbnailItem.Tag as IAsset;
                object exportAttribute = asset.InternalObject.GetAttribute(Asset.ExportAttribute);
                bool export = bool.Parse(exportAttribute.ToString());

                // Update font
                if (!export)
                {
                    UpdateThumbnailItem(thumbnailItem, export);
                }
            }
        }

        private void UpdateThumbnailView(IAsset asset, bool export)
        {
            if (!ThumbnailControl.Visible)
            {
                return;
            }

            foreach (ThumbnailControlItem thumbnailItem in ThumbnailControl.Items)
            {
                // Found our asset
                if (thumbnailItem.Tag == asset)
                {
                    UpdateThumbnailItem(thumbnailItem, export);
                    break;
                }
            }

            // Forces a repaint so the changed style shows. This runs even when no thumbnail
            // matched.
            ThumbnailControl.Invalidate();
        }

        private void UpdateThumbnailItem(ThumbnailControlItem thumbnailItem, bool export)
        {
            FontStyle fontStyle = export ? FontStyle.Regular : FontStyle.Strikeout;
            Color color = export ? SystemColors.WindowText : SystemColors.GrayText;
            // Thumbnail items take a style and a colour as plain properties instead of a Font
            // object.
            thumbnailItem.FontStyle = fontStyle;
            thumbnailItem.FontColour = color;
        }

        #endregion
    }
}
