/*
 * Exposes a scene folder DOM node as a typed object that holds game objects, nested folders and
 * folder references. Its child lists and bounding-box child are read straight from the underlying
 * DomObject through the static meta members bound by the Dom attributes. Changing the export
 * attribute is pushed down to each exportable child in OnAttributeChanged. The lock state can come
 * from a folder reference that points at this folder. Bounds are either computed from boundable
 * children or stored in a separate boundingBox child element.
 */
using System;
using System.Collections.Generic;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.VectorMath;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Rendering;
using Pridaren.Editors;
using Pridaren.Editors.Services;
using Pridaren.Games.Editors;
using Pridaren.Games.Viewers;

namespace Home.Scene.Interfaces
{
    public class GameObjectFolder : DomObjectInterface, IGameObjectFolder, IExportable
    {
        /// <summary>
        /// Schema type and meta members, filled in from the "gap" schema by the Dom attribute
        /// binding; every accessor below reads through them.
        /// </summary>
        [DomComplexType("gameObjectFolderType", "gap", Mandatory = true)]
        public static DomComplexType Type;

        [DomMetaAttribute("name", "gameObjectFolderType", "gap")]
        static DomMetaAttribute NameAttribute;

        [DomMetaAttribute("visible", "gameObjectFolderType", "gap")]
        internal static DomMetaAttribute VisibilityAttribute;

        [DomMetaAttribute("locked", "gameObjectFolderType", "gap")]
        internal static DomMetaAttribute _LockedAttribute;

        [DomMetaElement("gameObject", "gameObjectFolderType", "gap")] 
        internal static DomMetaElement GameObjectElement;

        [DomMetaElement("folder", "gameObjectFolderType", "gap")] 
        internal static DomMetaElement FolderElement;

        [DomMetaElement("folderRef", "gameObjectFolderType", "gap")] 
        internal static DomMetaElement FolderRefElement;

        [DomMetaElement("boundingBox", "gameObjectFolderType", "gap")]
        internal static DomMetaElement BoundingBoxElement;

        [DomMetaAttributeAttribute("export", "gameObjectFolderType", "gap")]
        internal static DomMetaAttribute ExportAttribute;


        #region DomNodeInterface overrides

        /// <summary>
        /// Makes a newly attached folder visible unless its document already set a visibility
        /// value.
        /// </summary>
        protected override void OnAfterAttach()
        {
            InternalObject.SetAttributeIfDefault(VisibilityAttribute, true);
        }

        /// <summary>
        /// When the export flag changes, each direct child that supports IExportable gets the same
        /// flag. Child folders are themselves IExportable, so the state can travel further down
        /// through this same handler.
        /// </summary>
        protected override void OnAttributeChanged(Pridaren.Dom.AttributeEventArgs e)
        {
            if (e.MetaAttribute.Name == ExportAttribute.Name)
            {
                // Parsing the value's text accepts either a boxed bool or the strings
                // "true"/"false"; any other text throws FormatException.
                bool newState = bool.Parse(e.NewValue.ToString());
                foreach(DomObject dObj in InternalObject.Children)
                {
                    IExportable exportable = dObj.CreateInterface<IExportable>();
                    if (exportable != null)
                        exportable.IsExported = newState;
                }
            }
            // The base handler still runs for every attribute, including export.
            base.OnAttributeChanged(e);
        }
#endregion /* DomNodeInterface Overrides */


        #region IGameObjectFolder Implementation

        public string Name
        {
            // The "as" cast yields null if the stored name is not a string.
            get { return InternalObject.GetAttribute(NameAttribute) as String; }
            set { InternalObject.SetAttribute(NameAttribute, value); }
        }

        public IList<IGameObject> GameObjects
        {
            get { return GetChildren<IGameObject>(GameObjectElement); }
        }

        public IList<IGameObjectFolder> GameObjectFolders
        {
            get { return GetChildren<IGameObjectFolder>(FolderElement); }
        }

        /// <summary>
        /// Explicit IInstanceFolder members reuse the gameObject and folder elements, so instances
        /// and folders are the same nodes as GameObjects and GameObjectFolders, seen through other
        /// interfaces.
        /// </summary>
        IList<IInstantiable> IInstanceFolder.Instances
        {
            get { return GetChildren<IInstantiable>(GameObjectElement); }
        }
        public IInstanceFolder CreateFolder()
        {
            return CreateChild<IInstanceFolder>(FolderElement);
        }
        IList<IInstanceFolder> IInstanceFolder.Folders
        {
            get { return GetChildren<IInstanceFolder>(FolderElement); }
        }
        public IInstanceFolderRef CreateFolderRef()
        {
            return CreateChild<IInstanceFolderRef>(FolderRefElement);
        }

        public IList<IInstanceFolderRef> FolderRefs
        {
            get { return GetChildren<IInstanceFolderRef>(FolderRefElement); }
        }

        /// <summary>
        /// Starts from a fresh Box and grows it by the bounds of each logical child that supports
        /// IBoundable; children without that interface are skipped. A folder with no boundable
        /// children returns the Box as constructed.
        /// </summary>
        public Box CalculateBoundingBox()
        {
            Box result = new Box();

            var all = DomLogicalHierarchy.GetChildren(InternalObject);
            foreach (DomObject child in all)
            {
                IBoundable boundable = child.CreateInterface<IBoundable>();
                if (boundable != null)
                    result.Extend(boundable.BoundingBox);
            }

            return result;
        }
        public Box BoundingBox
        {
            // Returns null when no boundingBox child exists yet; the setter creates that child on
            // first write.
            get 
            {
                DomObject envelope = InternalObject.GetChild(BoundingBoxElement);

                if (envelope != null)
                        return DomObjectUtil.GetBox(envelope);
                
                return  null;
            }

            set
            {
                DomObject envelope = InternalObject.GetOrCreateChild(BoundingBoxElement);
                DomObjectUtil.SetBox(envelope, value);
            }
        }

        /// <summary>
        /// Adds this folder's boundingBox child to the caller's constraint list, creating the child
        /// first if needed so there is always a node to bind.
        /// </summary>
        public void BindBoundingBox(IList<DomObject> constraints)
        {
            DomObject bounds = InternalObject.GetOrCreateChild(BoundingBoxElement);
            constraints.Add(bounds);
        }

        public void UnbindBoundingBox(IList<DomObject> constraints)
        {
            DomObject bounds = InternalObject.GetOrCreateChild(BoundingBoxElement);
            constraints.Remove(bounds);
        }

        /// <summary>
        /// Unlike BindBoundingBox, this binds the bounding boxes of the boundable children rather
        /// than the folder's own.
        /// </summary>
        public void BindInputDataSet(IList<DomObject> constraints)
        {
            var children = DomLogicalHierarchy.GetChildren(InternalObject);
            foreach (var childObject in children)
            {
                BindToConstraint(childObject, constraints);
            }
        }

        public bool Visible
        {
            // Direct cast: the stored value must be a bool, which OnAfterAttach helps ensure by
            // setting a default.
            get { return (bool)InternalObject.GetAttribute(VisibilityAttribute); }
            set { InternalObject.SetAttribute(VisibilityAttribute, value);  }
        }


        #endregion /* IGameObjectFolder Implementation */


        #region IHierarchical Overrides

        /// <summary>
        /// Children are listed in a fixed order: game objects, then folders, then folder
        /// references.
        /// </summary>
        public override IEnumerable<DomObject> GetChildren()
        {
            List<DomObject> children = new List<DomObject>();

            children.AddRange(InternalObject.GetChildren(GameObjectElement));
            children.AddRange(InternalObject.GetChildren(FolderElement));
            children.AddRange(InternalObject.GetChildren(FolderRefElement));

            return children;
        }

        /// <summary>
        /// Refuses children named by a "sceneeditor.exclude" annotation on this folder type. For
        /// example, an annotation with name "lightType" blocks a child of type lightType and also a
        /// child whose direct base type is lightType; only one level of base type is checked.
        /// </summary>
        public override bool CanAddChild(DomObject child)
        {
            IEnumerable<string> excludes = Type.FindAnnotations("sceneeditor.exclude", "name");
            foreach (string annotation in excludes)
            {
                if (annotation == child.Type.Name.Name || (child.Type.BaseType != null && annotation == child.Type.BaseType.Name.Name))
                    return false;
            }

            return base.CanAddChild(child);
        }

        #endregion /* IHierarchical Overrides */


        #region IListable Implementation

        /// <summary>
        /// A folder referenced from a FolderRef takes its lock state from the first such reference
        /// found, so locking the reference locks the folder. References whose parent is null are
        /// skipped, and the folder's own locked attribute is used only when none match.
        /// </summary>
        public bool IsLocked 
        {
            get
            {
                foreach (DomUri uri in InternalObject.GetReferences())
                {
                    if (uri.Parent == null)
                        continue;

                    var reference = uri.Parent.CreateInterface<FolderRef>();
                    if (reference != null)
                        return reference.As<ILockable>().IsLocked;
                }
                return (bool) InternalObject.GetAttribute(_LockedAttribute);
            }
            // The setter writes only the folder's own attribute, so a folder locked through a
            // reference still reads as locked after this is cleared.
            set
            {
                InternalObject.SetAttribute(_LockedAttribute, value);
            }
        }

        public DomMetaAttribute LockedAttribute
        {
            get { return _LockedAttribute; }
        }

        public bool IsExported
        {
            // When the stored value already equals the new one, the opposite value is written
            // first, so the final write is always a change from the stored value.
            set
            {
                if (IsExported == value)
                    InternalObject.SetAttribute(ExportAttribute, !value);
                InternalObject.SetAttribute(ExportAttribute, value);
            }
            get {
                var attrib = InternalObject.GetAttribute(ExportAttribute);
                return bool.Parse(attrib.ToString());
            }
        }

        /// <summary>
        /// Adds the lock icon to the item's state image while the folder reads as locked.
        /// </summary>
        public void GetInfo(ItemInfo info)
        {
            if (IsLocked)
            {
                info.StateImageIndex = info.ImageList.Images.IndexOfKey(StandardIcon.Lock);
            }
        }

        #endregion /* IListable Implementation */


        #region Helper functions

        /// <summary>
        /// Non-boundable objects are ignored, so mixed children can be passed in safely.
        /// </summary>
        private void BindToConstraint(DomObject obj, IList<DomObject> constraint)
        {
            IBoundable boundable = obj.CreateInterface<IBoundable>();
            if(boundable != null)
                boundable.BindBoundingBox(constraint);
        }
        
        #endregion /* Helper functions */
    }
}
