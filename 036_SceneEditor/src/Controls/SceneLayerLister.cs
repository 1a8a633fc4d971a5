/*
 * Extends the layer tree so that each reference node shows its target object's own listing info.
 * Non-exported groups, folders, game objects and layers get alternative icons, and each icon is
 * added to the image list the first time it is needed. Every time a layer node's info is fetched,
 * the node gets a visibility checkbox and all references under it are refreshed, recursing through
 * its child layers. Refresh lets callers update rows for an object that is not itself a tree node,
 * by finding the references to it that sit directly under layers. The nested adaptor reaches back
 * into the owning lister for its tree control adaptor.
 */
using System.Collections.Generic;

using Belravel.Atf.Applications;

using Pridaren.Dom;
using Pridaren.Dom.Editors;

using Home.Scene.Interfaces;

using SceneEditor.Properties;
using IExportable = Home.Scene.Interfaces.IExportable;
using Resources = SceneEditor.Properties.Resources;

namespace SceneEditor.Controls
{
    /// <summary>
    /// Scene specific layer lister
    /// </summary>
    public class SceneLayerLister : LayerLister
    {
        /// <summary>
        /// Manually refresh elements not in the hierarchy
        /// </summary>
        /// <param name="itemToRefresh">Item to refresh</param>
        public void Refresh(DomObject itemToRefresh)
        {
            // A reference is itself a node in the tree, so it is refreshed directly.
            if (itemToRefresh.CanCreateInterface<IDomObjectReference>())
            {
                m_treeControlAdaptor.Refresh(itemToRefresh);
            }
            else
            {
                // Do a manual ref count
                IEnumerable<DomUri> references = itemToRefresh.GetReferences();
                // Each DomUri pointing at the object is traced to its parent. Only parents that
                // are references held directly by a layer are refreshed, and references held
                // anywhere else are ignored.
                foreach(DomUri uri in references)
                {
                    IDomObjectReference reference = uri.Parent.CreateInterface<IDomObjectReference>();
                    // The checks short-circuit in order (reference, then its parent, then whether
                    // that parent is a layer), so no null is dereferenced.
                    if (reference != null && reference.InternalObject.Parent != null && reference.InternalObject.Parent.CanCreateInterface<ILayer>())
                    {
                        m_treeControlAdaptor.Refresh(reference.InternalObject);
                    }
                }
            }
        }

        /// <summary>
        /// Supplies the scene adaptor in place of the default one. The adaptor keeps this lister so
        /// it can reach its tree control adaptor.
        /// </summary>
        protected override LayerTreeAdaptor GetAdaptor()
        {
            return new SceneLayerAdaptor(this);
        }

        #region Internal classes

        /// <summary>
        /// Scene layer specific tree adapator
        /// </summary>
        private class SceneLayerAdaptor : LayerTreeAdaptor
        {
            public SceneLayerAdaptor(SceneLayerLister layerLister)
            {
                m_layerLister = layerLister;
            }

            /// <summary>
            /// Reference nodes never go through base.GetInfo. Every other node does first and then
            /// gets the layer-specific additions.
            /// </summary>
            public override void GetInfo(DomObject item, ItemInfo info)
            {
                // Show the name of the reference instead of the node name
                IDomObjectReference<IDomObjectInterface> reference = item.CreateInterface<IDomObjectReference<IDomObjectInterface>>();
                if (reference != null)
                {
                    // When the target is null, the node still becomes an uneditable leaf but gets
                    // no listing info or icon.
                    DomObject referencedObject = reference.InternalReference;
                    if (referencedObject != null)
                    {
                        // Does this referenced object have any interfaces that we're interested in (i.e. IListable)?
                        IEnumerable<IListable> listables = referencedObject.CreateInterfaces<IListable>();
                        // Every IListable on the target writes into the same info in turn, so a
                        // later one overwrites fields an earlier one set.
                        foreach(IListable referenceListable in listables)
                        {
                            referenceListable.GetInfo(info);
                        }

                        // Use alternative icons for non exportable items
                        IExportable exportable = referencedObject.CreateInterface<IExportable>();
                        if (exportable != null)
                        {
                            if (!exportable.IsExported)
                            {
                                // Use alternative icons to show export state
                                if (referencedObject.CanCreateInterface<GameObjectGroup>())
                                {
                                    // The ContainsKey guard adds each icon to a given image list
                                    // only once. IndexOfKey then returns that icon's position.
                                    if (!info.ImageList.Images.ContainsKey("groupDoNotExport"))
                                    {
                                        info.ImageList.Images.Add("groupDoNotExport", Resources.GroupDoNotExport);
                                    }
                                    info.ImageIndex = info.ImageList.Images.IndexOfKey("groupDoNotExport");
                                }
                                else if (referencedObject.CanCreateInterface<GameObjectFolder>())
                                {
                                    if (!info.ImageList.Images.ContainsKey("folderDoNotExport"))
                                    {
                                        info.ImageList.Images.Add("folderDoNotExport", Resources.FolderDoNotExport);
                                    }
                                    info.ImageIndex = info.ImageList.Images.IndexOfKey("folderDoNotExport");
                                }
                                else if (referencedObject.CanCreateInterface<GameObject>())
                                {
                                    if (!info.ImageList.Images.ContainsKey("doNotExport"))
                                    {
                                        info.ImageList.Images.Add("doNotExport", Resources.DoNotExport);
                                    }
                                    info.ImageIndex = info.ImageList.Images.IndexOfKey("doNotExport");
                                }
                            }
                        }
                    }

                    // DomObjectReferenceAdaptor normally sets this in a FormattedName DomNodeAdaptor
                    // so we need to do it here instead
                    info.IsLeaf = true;
                    // Renaming is disabled on reference rows, while layer rows below allow it.
                    info.AllowLabelEdit = false;
                }
                else
                {
                    base.GetInfo(item, info);

                    // Show a checkbox
                    ILayer layer = item.CreateInterface<ILayer>();
                    if (layer != null)
                    {
                        // The checkbox state is copied from layer.Visible each time the info is
                        // fetched, so it follows the model rather than holding its own state.
                        info.HasCheck = true;
                        info.Checked = layer.Visible;
                        info.AllowLabelEdit = true;

                        // Use alternative icon for non exportable layers
                        IExportable exportable = item.CreateInterface<IExportable>();
                        if (exportable != null)
                        {
                            if(!exportable.IsExported)
                            {
                                // Use alternative icon to show export state
                                if (!info.ImageList.Images.ContainsKey("layerDoNotExport"))
                                {
                                    info.ImageList.Images.Add("layerDoNotExport", Resources.LayerDoNotExport);
                                }
                                info.ImageIndex = info.ImageList.Images.IndexOfKey("layerDoNotExport");
                            }

                            // Refresh all references underneath this layer
                            // As any export state affects ancestor nodes
                            RefreshChildren(layer);
                        }
                    }
                }
            }

            /// <summary>
            /// Refresh children of the specified layer
            /// </summary>
            /// <param name="layer">Layer</param>
            private void RefreshChildren(ILayer layer)
            {
                // Handle references
                foreach(IDomObjectReference reference in layer.References)
                {
                    // Every reference held directly by this layer is refreshed through the
                    // lister's tree control adaptor.
                    m_layerLister.m_treeControlAdaptor.Refresh(reference.InternalObject);
                }

                // Recursion follows the nesting of layers. For example, for layer A holding
                // reference r1 and child layer B holding r2, r1 is refreshed first, then r2.
                foreach(ILayer childLayer in layer.Layers)
                {
                    RefreshChildren(childLayer);
                }
            }

            /// <summary>
            /// The owning lister, used only to reach its tree control adaptor.
            /// </summary>
            private SceneLayerLister m_layerLister;
        }

        #endregion
    }
}
