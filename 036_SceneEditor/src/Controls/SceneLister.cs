/*
 * Shows the scene tree and keeps each asset's export flag in step with the GameObjects that
 * reference it. When a GameObject's export attribute changes, or an object reference to an asset
 * is inserted or removed, the handlers recompute the asset's export attribute, but only while the
 * settings plugin's AutoSetExport is on. IsOnlyReferenceToAsset and IsAssetIncludedInScene scan
 * the asset's referers to decide. Init must run before those handlers, because it fetches the
 * settings plugin they read. The nested SceneAdaptor, created in GetAdaptor, limits which items
 * can be selected and greys out items that are not exported.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pridaren.Dom;
using Pridaren.Dom.Editors;

using Home.Scene.Interfaces;

using SceneEditor.Properties;
using IExportable = Home.Scene.Interfaces.IExportable;
using Resources = SceneEditor.Properties.Resources;

namespace SceneEditor.Controls
{
    public class SceneLister : ProjectLister
    {
    	/// <summary>
    	/// Assigned only in GetAdaptor, and SetSelectableList forwards to it, so that method needs
    	/// GetAdaptor to have run first.
    	/// </summary>
    	private SceneAdaptor m_adaptor;
    	/// <summary>
    	/// Fetched in Init. The attribute and child handlers read AutoSetExport from it, so they
    	/// depend on Init having run.
    	/// </summary>
    	private SceneEditorSettingsPlugin m_settingsPlugin;
    	
        protected override bool Init(Pridaren.Editors.Plugins.PluginDictionary plugins)
        {
            // The base result is kept and returned unchanged, so the extra plugin lookup never
            // affects whether Init reports success.
            bool r = base.Init(plugins);
        	
            m_settingsPlugin = plugins.GetPlugin<SceneEditorSettingsPlugin>();
        	
        	return r;
        }
        
        protected override ProjectAdaptor GetAdaptor()
        {
            // The adaptor is kept in a field as well as returned, so that SetSelectableList can
            // reach it later.
            m_adaptor = new SceneAdaptor(this);
            
            return m_adaptor;
        }
    	
        protected override DomEditorContext SelectContext( IEnumerable<DomEditorContext> openContexts)
        {
        	return base.SelectContext(openContexts);
        }
        
        protected override bool CanInsert(DomObject domObject)
        {
            // Objects exposing PrefabFolder are always refused here, whatever the base rules say.
            // Every other object is left to the base check.
            if (domObject.CanCreateInterface<PrefabFolder>())
                return false;
            return base.CanInsert(domObject);
        }

        protected override void OnAttributeChanged(object sender, AttributeEventArgs e)
        {
            // Only a change to the GameObject export attribute triggers the layer refresh and the
            // asset propagation. Every change, whatever its attribute, still reaches the base
            // handler at the end.
            if ( e.MetaAttribute.Name == GameObject.ExportAttribute.Name)
            {
                SceneLayerLister cLister = Plugins.GetPlugin<SceneLayerLister>();
            	cLister.Refresh( e.DomObject );

                // Set export state of referenced assets as well
                GameObject gameobject = e.DomObject.CreateInterface<GameObject>();

                // Propagation needs both a GameObject behind the changed object and AutoSetExport
                // switched on; otherwise assets are left alone.
                if ( gameobject != null && m_settingsPlugin.AutoSetExport )
                {
                    foreach (IDomObjectReference reference in gameobject.ObjectRefs)
                    {
                        IAsset asset = reference.InternalReference.CreateInterface<IAsset>();

                        if ( asset != null )
                        {
                            // The new value is parsed from its string form, so a boolean true
                            // becomes "True" and then true. The same value starts out for every
                            // asset in the loop.
                            bool exportAsset = bool.Parse(e.NewValue.ToString());

                            // if we set the asset to not be exported we need to check whether it is exported by any other scene objects and keep it as exported.
                            if (!IsOnlyReferenceToAsset(reference))
                            {
                                // Another attached reference exists, so the asset is forced to
                                // exported if any other referring GameObject is exported. The
                                // changed reference itself is skipped. Example: A is unchecked,
                                // and B, which also references the asset, is exported, so
                                // exportAsset becomes true. This path can only raise the value,
                                // never lower it.
                                if (IsAssetIncludedInScene(reference, true))
                                    exportAsset = true;
                            }

                            // Writes the decision onto each asset that this GameObject references.
                            asset.InternalObject.SetAttribute(Asset.ExportAttribute, exportAsset);
                        }
                    }
                }
            }
            
            base.OnAttributeChanged( sender, e );
        }

        protected override void OnChildInserted(object sender, ChildEventArgs e)
        {	
            // Only a new object reference recomputes an asset's flag. Any other exportable child
            // falls through to the parent-inheritance branch below.
            if (e.NewChild.CanCreateInterface<IDomObjectReference>() && m_settingsPlugin.AutoSetExport)
            {
                //set referenced asset export state based on whether another object referencing the same asset is exported.
                IDomObjectReference reference = e.NewChild.CreateInterface<IDomObjectReference>();
                if (reference.InternalReference.CanCreateInterface<IAsset>())
                {
                    // Passing false does not skip the new reference, so its own GameObject's
                    // export flag counts toward keeping the asset exported.
                    bool includeInScene = IsAssetIncludedInScene(reference, false);
                    UpdateReferencedAsset(reference, includeInScene);
                }
            }
            else if (e.NewChild.CanCreateInterface<IExportable>() && e.Parent.CanCreateInterface<IExportable>()) // Preference is set by the parent object.
            {
                IExportable parentExportable = e.Parent.CreateInterface<IExportable>();
                IExportable domExport = e.NewChild.CreateInterface<IExportable>();

                // Only a non-exported parent is pushed onto the child. Inserting under an exported
                // parent leaves the child's own flag as it was.
                if (!parentExportable.IsExported)
                {
                    domExport.IsExported = parentExportable.IsExported;
                }
            }
            base.OnChildInserted(sender, e);
        }

        protected override void OnChildRemoved(object sender, ChildEventArgs e)
        {
            // The removed reference is skipped, because true is passed. The asset stays exported
            // only if another exported GameObject still reaches it.
            IDomObjectReference reference = e.NewChild.CreateInterface<IDomObjectReference>();
            if (reference != null && m_settingsPlugin.AutoSetExport && reference.InternalReference.CanCreateInterface<IAsset>())
            {
                bool includeInScene = IsAssetIncludedInScene(reference, true);
                UpdateReferencedAsset(reference, includeInScene);
            }

            base.OnChildRemoved(sender, e);
        }

        /// <summary>
        /// A null array lifts every restriction. Bind is called afterwards, once the adaptor holds
        /// the new list.
        /// </summary>
        public void SetSelectableList(DomComplexType [] types)
        {
            m_adaptor.SetSelectableList(types);
            Bind();
        }

        /// <summary>
        /// Returns false at the first referer that is a different object reference and still has a
        /// parent. It returns true otherwise, including when the asset has no referers. Example:
        /// the referers are {reference, R2 attached}, giving false; with R2 detached instead, the
        /// result is true.
        /// </summary>
        private bool IsOnlyReferenceToAsset(IDomObjectReference reference)
        {
            IAsset asset = reference.InternalReference.CreateInterface<IAsset>();
            IEnumerable<DomUri> referers = asset.InternalObject.GetReferences();
            foreach (DomUri uri in referers)
            {
                IDomObjectReference referer = uri.Parent.CreateInterface<IDomObjectReference>();
                if (referer != null && referer.InternalObject.Parent != null && referer != reference)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether the referenced asset is included in the scene (referenced by another active object instance).
        /// </summary>
        /// <param name="skipCheckedReference"> True if we need to check the include status for other instances of a reference 
        ///                                      than the instance specified by the parameter, false otherwise. </param>
        private bool IsAssetIncludedInScene(IDomObjectReference reference, bool skipCheckedReference)
        {
            // Starts false, so an asset whose referers never lead to a GameObject counts as not
            // included. Otherwise the result is true only if some GameObject reached is exported.
            // Example: flags false, true gives true and stops at the second; false, false gives
            // false.
            bool assetIncludedInScene = false;

            IAsset asset = reference.InternalReference.CreateInterface<IAsset>();
            IEnumerable<DomUri> referers = asset.InternalObject.GetReferences();
            foreach (DomUri uri in referers)
            {
                // Only when skipping is requested is each referer compared with the given
                // reference. Matching referers are left out of the scan.
                if (skipCheckedReference)
                {
                    IDomObjectReference referer = uri.Parent.CreateInterface<IDomObjectReference>();
                    if (referer != null && referer == reference)
                        continue;
                }
                
                DomObject parent = uri.Parent;
                // Traverse the parent hierarchy until we reach a GameObject
                while (parent != null && !parent.CanCreateInterface<GameObject>())
                    parent = parent.Parent;

                // Only for GameObjects
                if (parent != null)
                {
                    GameObject obj = parent.CreateInterface<GameObject>();
                    object objExport = obj.InternalObject.GetAttribute(GameObject.ExportAttribute);
                    // The export attribute is read through its string form. Referers with no
                    // GameObject ancestor are ignored and never change the result.
                    bool isChecked = bool.Parse(objExport.ToString());
                    assetIncludedInScene = isChecked;
                    if(assetIncludedInScene)
                        break;
                }
            }

            return assetIncludedInScene;
        }

        private void UpdateReferencedAsset(IDomObjectReference reference, bool includeInScene)
        {
            IAsset asset = reference.InternalReference.CreateInterface<IAsset>();
            // Overwrites the asset's export attribute outright with the value computed by the
            // caller.
            asset.InternalObject.SetAttribute(Asset.ExportAttribute, includeInScene);
        }

        /// <summary>
        /// Adds a type-based selection filter and not-exported styling on top of the item info from
        /// ProjectAdaptor.
        /// </summary>
        private class SceneAdaptor : ProjectAdaptor
        {
            /// <summary>
            /// Set only through SetSelectableList, and null until then.
            /// </summary>
            DomComplexType[] m_types;

            public SceneAdaptor(SceneLister lister) : base( lister )
            {
            }

            public void SetSelectableList( DomComplexType [] types )
            {
                m_types = types;
            }

            public override void GetInfo(object item, Belravel.Atf.Applications.ItemInfo info)
            {
                DomObject domObject = item as DomObject;
                if (domObject != null)
                {
                    // All types allowed is indicated by a null value
                    if (m_types != null)
                    {
                        // Check if this object is derived from any of the allowed types.
                        IList<DomComplexType> allowedTypes = m_types;
                        bool isAllowed = false;
                        // Walks the item and all its ancestors, so a child of an allowed type is
                        // allowed too. Example: with types {GameObjectGroup}, a GameObject inside
                        // a group reaches the group and is allowed.
                        for (DomObject walk = domObject; walk != null; walk = walk.Parent)
                        {
                            if (allowedTypes.Contains(walk.Type))
                                isAllowed = true;
                        }

                        // Deselect if not allowed.
                        // Always show Game object groups since we can choose their child objects
                        if (!isAllowed && domObject.Type != GameObjectFolder.Type && domObject.Type != GameObjectGroup.Type)
                        {
                            info.AllowSelect = false;
                            // Each icon is added to the shared image list once under its key, then
                            // looked up by index on every later call.
                            if (!info.ImageList.Images.ContainsKey("unselectable"))
                            {
                                info.ImageList.Images.Add("unselectable", Resources.Unselectable);
                            }
                            info.ImageIndex = info.ImageList.Images.IndexOfKey("unselectable");
                        }
                    }

                    // If the object is not exported, set the text to grey and italic. Use the parents
                    // exported field to see if the parent is exported, don't bother checking if it is inherited
                    IExportable exportable = domObject.CreateInterface<IExportable>();
                    if (exportable != null)
                    {
                        // Defaults to true when there is no exportable parent, so top-level items
                        // are judged only by their own flag.
                        bool parentIsExported = true;
                        if(domObject.Parent != null && domObject.Parent.CanCreateInterface<IExportable>())
                        {
                             parentIsExported = domObject.Parent.CreateInterface<IExportable>().IsExported;
                        }
                        if(!exportable.IsExported || !parentIsExported)
                        {
                            info.FontStyle = System.Drawing.FontStyle.Italic;
                            info.FontColour = System.Drawing.SystemColors.GrayText;
                            // Icons are tried in the order group, folder, then GameObject. A
                            // GameObject's icon also depends on the AllowSelect value set above,
                            // so an unselectable, unexported object gets the combined icon.
                            if (domObject.CanCreateInterface<GameObjectGroup>())
                            {
                                if (!info.ImageList.Images.ContainsKey("groupDoNotExport"))
                                {
                                    info.ImageList.Images.Add("groupDoNotExport", Resources.GroupDoNotExport);
                                }
                                info.ImageIndex = info.ImageList.Images.IndexOfKey("groupDoNotExport");
                            }
                            else if (domObject.CanCreateInterface<GameObjectFolder>())
                            {
                                if (!info.ImageList.Images.ContainsKey("folderDoNotExport"))
                                {
                                    info.ImageList.Images.Add("folderDoNotExport", Resources.FolderDoNotExport);
                                }
                                info.ImageIndex = info.ImageList.Images.IndexOfKey("folderDoNotExport");
                            }
                            else if (domObject.CanCreateInterface<GameObject>())
                            {
                                if(info.AllowSelect)
                                {
                                    if (!info.ImageList.Images.ContainsKey("doNotExport"))
                                    {
                                        info.ImageList.Images.Add("doNotExport", Resources.DoNotExport);
                                    }
                                    info.ImageIndex = info.ImageList.Images.IndexOfKey("doNotExport");

                                }
                                else
                                {
                                    if (!info.ImageList.Images.ContainsKey("unselectableDoNotExport"))
                                    {
                                        info.ImageList.Images.Add("unselectableDoNotExport", Resources.UnselectableDoNotExport);
                                    }
                                    info.ImageIndex = info.ImageList.Images.IndexOfKey("unselectableDoNotExport");
                                }
                            }
                        }
                    }
                }

                base.GetInfo(item, info);
            }
        }
    }
}
