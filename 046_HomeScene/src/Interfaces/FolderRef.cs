using Pridaren.Dom;
using System.Collections.Generic;
using Pridaren.Games.Viewers;
using Belravel.Atf.VectorMath;
using Pridaren.Dom.Editors;
using Pridaren.Games.Editors;
using Pridaren.Dom.Rendering;
namespace Home.Scene.Interfaces
{
    /// <summary>
    /// Implementation that wraps internal DomObject for complexType named 'folderRefType'
    /// </summary>
    public partial class FolderRef :
        DomObjectInterface, IInstanceFolderRef, IBoundable
    {
        /// <summary>
        /// Registrar for meta-data</summary>
        [DomComplexType("folderRefType", XmlNamespace.Gap, Mandatory=true)]
        public static DomComplexType Type;
        /// <summary>
        /// Meta-data accessor</summary>
        [DomMetaAttribute("name", "folderRefType", XmlNamespace.Gap)]
        internal static DomMetaAttribute NameAttribute;
        /// <summary>
        /// Meta-data accessor</summary>
        [DomMetaAttribute("visible", "folderRefType", XmlNamespace.Gap)]
        internal static DomMetaAttribute VisibilityAttribute;
        /// <summary>
        /// Meta-data accessor</summary>
        [DomMetaAttribute("locked", "folderRefType", XmlNamespace.Gap)]
        internal static DomMetaAttribute _LockedAttribute;
        /// <summary>
        /// Meta-data accessor</summary>
        [DomMetaAttribute("ref", "folderRefType", XmlNamespace.Gap)]
        internal static DomMetaAttribute RefAttribute;
        /// <summary>
        /// Meta-data accessor</summary>
        [DomMetaElement("boundingBox", "folderRefType", XmlNamespace.Gap)]
        internal static DomMetaElement BoundingBoxElement;

        /// <summary>Gets or sets 'name' attribute</summary>
        public string Name
        {
            get { return this.InternalObject.GetAttribute(NameAttribute) as string; }
            set { this.InternalObject.SetAttribute(NameAttribute, value); }
        }
        /// <summary>Gets or sets the reference to a foreign object</summary>
        public DomObject InternalReference
        {
            get
            {
                // get the object being referenced
                DomObject referencedObject = null;
                // The stored DomUri may still be unresolved; a null result here means no
                // reference, not an error.
                DomUri refUri = this.InternalObject.GetAttribute(RefAttribute) as DomUri;
                if (refUri != null)
                {
                    // ResolvedObject is checked first so an already resolved target is returned
                    // without touching the listener on every read.
                    if ((referencedObject = refUri.ResolvedObject) == null)  // not resolved
                    {
                        // Resolving on read only happens after Resolve() has been called at least
                        // once; before that, or after Unresolve(), an unresolved uri yields null.
                        if (m_resolved)
                        {
                            if ((referencedObject = refUri.Resolve()) != null)
                            {
                                // A newly resolved target gets this object added as its listener,
                                // and any listener on the previous target is removed first.
                                PropagateEvents();
                            }
                        }
                    }
                }
                return referencedObject;
            }

            set
            {
                // Setting the reference stores a new uri and moves the listener straight away,
                // without waiting for the next read.
                this.InternalObject.SetAttribute(RefAttribute, new DomUri(value));
                PropagateEvents();
            }
        }
        /// <summary>Gets or sets the reference to a foreign object</summary>
        public IInstanceFolder Reference
        {
            get
            {
                // get reference object
                IInstanceFolder referencedObject = null;
                DomObject child = InternalReference;
                if (child != null)
                {
                    // Returns null when the referenced object cannot be wrapped as an
                    // IInstanceFolder, for example when it is a whole game document.
                    referencedObject = child.CreateInterface<IInstanceFolder>();
                }
                return referencedObject;
            }

            set
            {
                // Throws on a null value because InternalObject is read from it.
                InternalReference = value.InternalObject;
            }
        }
        /// <summary>Resolves the uri reference</summary>
        public void Resolve()
        {
            // The flag is set before reading InternalReference so that the getter is allowed to
            // resolve the uri.
            m_resolved = true;
            DomObject child = InternalReference;
            if (child != null)
            {
                // When the target is a game document root, the reference is redirected to its game
                // object folder, so the link shows the folder's objects and not the whole
                // document.
                IGame g = child.CreateInterface<IGame>();
                if (g != null)
                {
                    IGameObjectFolder prefabFolder = g.GetFolder<IGameObjectFolder>();
                    // This set goes through OnAttributeChanged, which calls Resolve again while
                    // the flag is still true; the second pass finds a folder, not a game, so it
                    // stops there.
                    this.Reference = prefabFolder;
                }
                // Re-parenting makes the hierarchy pick up the children of the newly resolved
                // folder.
                Refresh();
            }
        }
        /// <summary>Unresolves the uri reference</summary>
        public void Unresolve()
        {
            // Clearing the flag first stops later reads of InternalReference from resolving the
            // uri again.
            m_resolved = false;
            DomUri refUri = this.InternalObject.GetAttribute(RefAttribute) as DomUri;
            if (refUri != null && refUri.ResolvedObject != null)
            {
                // Removing the target's whole collection from its repository unloads the linked
                // document; a target with no collection is left alone.
                DomCollection collection = refUri.ResolvedObject.Collection;
                if (collection != null)
                {
                    ((Pridaren.Dom.Internal.DomMetaRef)InternalObject.MetaElement).Mutable = true;
                    // The meta element is made mutable only around this removal and the re-parent,
                    // and is set back to immutable right after.
                    collection.Repository.Remove(collection);
                    Refresh();
                    ((Pridaren.Dom.Internal.DomMetaRef)InternalObject.MetaElement).Mutable = false;
                }
            }
        }
        #region IBoundable Members
        /// <summary>Calculates the bounding box from its contents (IBoundable).</summary>
        /// <returns>Calculated bounding box</returns>
        public Belravel.Atf.VectorMath.Box CalculateBoundingBox()
        {
            // An empty box is returned when the reference is unresolved or its folder has no
            // bounds.
            Box boundingBox = new Box();
            IInstanceFolder folder = this.Reference;
            if (folder != null)
            {
                IBoundable childBounds = folder.As<IBoundable>();
                if (childBounds != null)
                    boundingBox = childBounds.CalculateBoundingBox();
            }
            return boundingBox;
        }
        /// <summary>Gets or sets the bounding box</summary>
        public Belravel.Atf.VectorMath.Box BoundingBox
        {
            get
            {
                DomObject boundingBoxObject = this.InternalObject.GetChild(BoundingBoxElement);
                // Returns null instead of an empty box when no boundingBox child has been stored
                // yet.
                if (boundingBoxObject != null)
                    return DomObjectUtil.GetBox(boundingBoxObject);
                return null;
            }
            set
            {
                // The child element is created on first write, so setting a box always stores it.
                DomObject boundingBoxObject = this.InternalObject.GetOrCreateChild(BoundingBoxElement);
                DomObjectUtil.SetBox(boundingBoxObject, value);
            }
        }
        /// <summary>Binds the children to their constraint for updating</summary>
        /// <param name="constraints">Binding object</param>
        public void BindBoundingBox(IList<DomObject> constraints)
        {
            // GetOrCreateChild means binding creates the boundingBox child even if it was never
            // set.
            constraints.Add(this.InternalObject.GetOrCreateChild(BoundingBoxElement));
        }
        /// <summary>Unbinds the children prior to updating</summary>
        /// <param name="constraints">Binding object to remove</param>
        public void UnbindBoundingBox(IList<DomObject> constraints)
        {
            // Unbinding uses the same created child so Remove finds the same object that Bind
            // added.
            constraints.Remove(this.InternalObject.GetOrCreateChild(BoundingBoxElement));
        }
        #endregion

        #region IBoundable Members
        /// <summary>Binds the children to their constraint for updating</summary>
        /// <param name="constraints">Binding object</param>
        public void BindInputDataSet(IList<DomObject> constraints)
        {
            // Input data is bound from the referenced folder's contents; an unresolved reference
            // binds nothing.
            IInstanceFolder folder = this.Reference;
            if (folder != null)
            {
                IBoundable childBounds = folder.As<IBoundable>();
                if (childBounds != null)
                    childBounds.BindInputDataSet(constraints);
            }
        }
        #endregion

        /// <summary>Gets or sets visibility</summary>
        public bool Visible
        {
            // Casting straight to bool assumes the attribute always has a value; a missing value
            // would throw here.
            get { return (bool)this.InternalObject.GetAttribute(VisibilityAttribute); }
            set { this.InternalObject.SetAttribute(VisibilityAttribute, value); }
        }

        /// <summary>
        /// Gets the children of this logical hierarchy node</summary>
        /// <returns>IEnumerable containing this logical hierarchy's node children</returns>
        public override IEnumerable<DomObject> GetChildren()
        {
            IInstanceFolder folder = this.Reference;
            if (folder != null)
                return DomLogicalHierarchy.GetChildren(folder.InternalObject);
            // An unresolved reference shows as a node with no children and never returns null.
            return new DomObject[] { };
        }

        /// <summary>
        /// Determines if the node specified can be added as a child to this logical hierarchy's node</summary>
        /// <param name="child">Node to add</param>
        /// <returns>True iff the node can be added as a child</returns>
        public override bool CanAddChild(DomObject child)
        {
            IInstanceFolder folder = this.Reference;
            // Adding is refused while the reference is unresolved, because children go into the
            // linked folder, not into this node.
            return (folder != null && DomLogicalHierarchy.CanAddChild(folder.InternalObject, child));
        }

        /// <summary>
        /// Adds the node specified as a child of this logical hierarchy's node</summary>
        /// <param name="child">Node to add as child</param>
        public override void AddChild(DomObject child)
        {
            IInstanceFolder folder = this.Reference;
            // Does nothing when the reference is unresolved, matching CanAddChild returning false.
            if (folder != null)
                DomLogicalHierarchy.AddChild(folder.InternalObject, child);
        }

        /// <summary>Gets the file path to save/load this item.</summary>
        public System.Uri FilePath
        {
            get
            {
                System.Uri filePath = null;
                // if the document had been saved to disk
                if (Collection != null)
                    filePath = Collection.Uri;
                else // case when we're replacing a file or creating a new object.
                {
                    // get the reference object
                    DomUri refUri = this.InternalObject.GetAttribute(RefAttribute) as DomUri;
                    // A target that is resolved but has no collection lives only in memory, so
                    // there is no file path to return.
                    if (refUri.ResolvedObject != null && refUri.ResolvedObject.Collection == null)  // not resolved
                    {
                        return null;
                    }

                    // empty file path
                    if (refUri.InternalUri.OriginalString == string.Empty)
                    {
                        return null;
                    }

                    // Falls back to the stored uri itself while the target document is not loaded.
                    filePath = refUri.InternalUri;
                }

                return filePath;
            }
        }

        /// <summary>Gets the collection</summary>
        public DomCollection Collection
        {
            get
            {
                DomObject child = this.InternalReference;
                if (child != null)
                {
                    // This is the collection of the linked document, not the one that holds this
                    // reference.
                    return child.Collection;
                }
                return null;
            }
        }

        /// <summary>Gets or sets locked status</summary>
        public bool IsLocked
        {
            get { return (bool)this.InternalObject.GetAttribute(_LockedAttribute); }
            set { this.InternalObject.SetAttribute(_LockedAttribute, value); }
        }

        /// <summary>Gets the Lock Attribute</summary>
        public DomMetaAttribute LockedAttribute
        {
            get { return _LockedAttribute; }
        }

        /// <summary>
        /// Called when an attribute value has changed</summary>
        /// <param name="e">AttributeEventArgs</param>
        protected override void OnAttributeChanged(AttributeEventArgs e)
        {
            // Only changes to the "ref" attribute trigger re-resolving; name, visibility and lock
            // changes are ignored.
            if (((Pridaren.Dom.Internal.DomMetaRef)e.MetaAttribute).Name == "ref")
            {
                DomUri refUri = this.InternalObject.GetAttribute(e.MetaAttribute) as DomUri;
                // An empty uri or a reference that was never resolved is left unresolved, so
                // loading a document does not pull in linked files by itself.
                if ( refUri != null && refUri.InternalUri.OriginalString != string.Empty
                    && m_resolved)
                {
                    Resolve();
                }
            }
        }

        /// <summary>
        /// Force re-parent to this node to rebuild parent-child relationship.
        /// </summary>
        private void Refresh()
        {
            // A detached reference is not re-parented; its children are picked up when it is later
            // added.
            DomObject parent = this.InternalObject.Parent;
            if (parent != null)
            {
                ((Pridaren.Dom.Internal.DomMetaRef)this.InternalObject.MetaElement).Mutable = true;
                // The node is removed and added back so the logical hierarchy rebuilds its
                // children from the current target.
                parent.RemoveChild(this.InternalObject);
                DomLogicalHierarchy.AddChild(parent, this.InternalObject);
                ((Pridaren.Dom.Internal.DomMetaRef)this.InternalObject.MetaElement).Mutable = false;
            }
        }

        /// <summary>
        /// Propagate events
        /// </summary>
        private void PropagateEvents()
        {
            // The old target is always unhooked before a new one is hooked, so this object is
            // never listening on two folders at once.
            if (m_folder != null)
            {
                m_folder.InternalObject.RemoveListener(this.InternalObject);
                m_folder = null;
            }

            // Reading Reference may resolve the uri again; that is safe here because m_folder was
            // cleared above.
            IInstanceFolder folder = this.Reference;
            if (folder != null)
            {
                m_folder = folder;
                m_folder.InternalObject.AddListener(this.InternalObject);
            }

        }

        /// <summary>
        /// IDomObject folder targeted by this reference</summary>
        private IInstanceFolder m_folder;

        /// <summary>
        /// Status - if true this object has been attempted to be resolved</summary>
        private bool m_resolved = false;
    }
}
