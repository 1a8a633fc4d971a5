using System;
using System.Collections.Generic;
using Belravel.Atf.Applications;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Internal;
using Pridaren.Editors;
using Pridaren.Editors.Commands;

namespace Home.Scene.Interfaces
{
    /// <summary>
    /// Class to support prefab overrides.
    /// </summary>
    public class PrefabOverride : DomObjectInterface,
        IPrefabOverride,
		IHierarchical,
        IListable,
        ISlotHandler,
        IReferenceOwner
	{
        #region Type and Elements
        /// <summary>
        /// Type description for prefab overrides
        /// </summary>
        [DomComplexType("prefabOverrideType", "gap", Mandatory = true)]
        public static DomComplexType Type;

        /// <summary>
        /// Overrides of nested prefabs
        /// </summary>
        [DomMetaElement("subOverride", "prefabOverrideType", "gap")]
        internal static DomMetaElement SubOverrideElement;

        /// <summary>
        /// Overridden object data
        /// </summary>
        [DomMetaElement("overrideData", "prefabOverrideType", "gap")]
        internal static DomMetaElement OverrideDataElement;

        /// <summary>
        /// Prefab(s) referenced from
        /// </summary>
        [DomMetaAttribute("prefab", "prefabOverrideType", "gap")]
        internal static DomMetaAttribute PrefabAttribute;
        #endregion

        /// <summary>
        /// This routine is called after the owner object is attached to the owner DOM.
        /// It is used to add listeners to the prefab.
        /// </summary>
        protected override void OnAfterAttach()
        {
            // Prefab is read back from the stored reference, so this runs only when the attribute
            // already holds a resolvable prefab, for example after loading or pasting.
            IPrefab prefab = Prefab;
            if (prefab != null)
            {
                // Listening to the prefab lets this override hear when children are added to or
                // removed from the template, which drives UpdateSubHierarchy.
                prefab.InternalObject.AddListener(InternalObject);
            }
        }

        #region IPrefabOverride Members
        /// <summary>
		/// Prefab that the PrefabOverride is based on 
		/// </summary>
        public IPrefab Prefab
        {
            get
            {
                // With the attribute absent (a new override), the cast yields null and so does the getter.
                DomUri uriPrefab = InternalObject.GetAttribute(PrefabAttribute) as DomUri;
                DomObject dataPrefab = uriPrefab != null ? uriPrefab.Resolve() : null;
                if (dataPrefab != null)
                {
                    // A reference that does not resolve gives null rather than an error, so
                    // callers must handle a prefab that was deleted.
                    return dataPrefab.CreateInterface<IPrefab>();
                }

                return null;
            }

            set
            {
                // The setter does not remove the listener or the sub-overrides left by an earlier
                // prefab, so it is meant to be set once on a fresh override.
                DomUri uriValue = new DomUri(value.InternalObject);
                InternalObject.SetAttribute(PrefabAttribute, uriValue);
                value.InternalObject.AddListener(InternalObject);

                // Each nested prefab gets its own child override, and setting its Prefab recurses,
                // so the whole nested tree is mirrored in one assignment.
                foreach (IPrefab prefab in value.Children)
                {
                    // CreateChild builds the child only; the AddChild call below is what attaches
                    // it under this override.
                    PrefabOverride subOverride = CreateChild<PrefabOverride>(SubOverrideElement);
                    subOverride.Prefab = prefab;
                    InternalObject.AddChild(SubOverrideElement, subOverride.InternalObject);
                }
            }
        }

        /// <summary>
        /// Children if this is a nested prefab
        /// </summary>
        public IList<IPrefabOverride> Children 
        { 
            get 
            { 
                return GetChildren<IPrefabOverride>(SubOverrideElement);
            }
        }

        /// <summary>
        /// Get the overridden object data
        /// </summary>
        /// <param name="create">If true object data is created if it does not exist</param>
        /// <returns></returns>
        public DomObject GetOverride(bool create)
        {
            // Returns null when nothing is overridden yet and create is false, so read-only
            // callers must handle a missing override.
            DomObject objectDataOverride = InternalObject.GetChild(OverrideDataElement);
            if (objectDataOverride == null)
            {
                if (create)
                {
                    // The override data takes the prefab's own type, so it can hold exactly the
                    // elements that the template defines.
                    objectDataOverride = new DomObject(Prefab.InternalObject.Type);
                    InternalObject.AddChild(OverrideDataElement, objectDataOverride);
                    // The override data is listened to as well, so references added to it reach
                    // OnChildInserted and raise hierarchy events.
                    objectDataOverride.AddListener(InternalObject);
                }
            }

            return objectDataOverride;
        }
        #endregion

        #region IHierarchical Members
        /// <summary>
        /// Gets a collection of DomObject children of this object
        /// </summary>
        /// <returns>The collection of DomObject children of this object</returns>
        public override IEnumerable<DomObject> GetChildren()
        {
            List<DomObject> children = new List<DomObject>();
            // Sub-overrides come first and the effective object references follow; event code
            // builds its old and new lists from this same order.
            children.AddRange(InternalObject.GetChildren(SubOverrideElement));
            children.AddRange(GetObjectRefs());
            return children;
        }
        #endregion

        #region IListable Members
        /// <summary>
        /// Gets the item's display name and other attributes
        /// </summary>
        /// <param name="info">Item's display info</param>
        public void GetInfo(ItemInfo info)
        {
            // Throws if the prefab reference no longer resolves, because Prefab is null then.
            info.Label = Prefab.Name;
        }
        #endregion

        #region ISlotHandler Members
        /// <summary>
        /// Gets a collection of slots that the owning object supports
        /// </summary>
        /// <returns>Collection of slots</returns>
        public IEnumerable<ObjectSlot> GetSlots()
        {
            List<ObjectSlot> slots = new List<ObjectSlot>();

            // Unlike GetObjectRefs, this does not check for a missing prefab, so a dangling
            // reference throws here.
            DomObject overriddenObj = Prefab.InternalObject;
            DomObject objectDataOverride = InternalObject.GetChild(OverrideDataElement);

            // We support slots whose child elements contain references
            // First, check the elements of the overridden object type. Then check the element name against the override data to see if there's an existing slot.  
            // If it's full, use the next level of override up,
            DomMetaElement[] elements = overriddenObj.Type.Children;
            foreach (DomMetaElement element in elements)
            {
                // Only elements whose type derives from ObjectRef become slots; all other template
                // elements are ignored.
                if (ObjectRef.Type.IsAssignableFrom(element.Type))
                {
                    DomObject parent = overriddenObj;
                    // Once the override has any item for an element, it replaces the template's
                    // items for that element entirely; the two lists are not merged.
                    if (objectDataOverride != null && objectDataOverride.GetChildren(element).Count > 0)
                    {
                        parent = objectDataOverride;
                    }

                    // A slot is offered only while its effective owner has room. For example, with
                    // MaxOccurs 2 and two references in the override, no slot is returned.
                    if (parent.GetChildren(element).Count < element.MaxOccurs)
                    {
                        slots.Add(new ObjectSlot(parent, element));
                    }
                }
            }

            return slots;
        }

        /// <summary>
        /// Determines whether the object has the specified slot
        /// </summary>
        /// <param name="slot">Slot to test</param>
        /// <param name="domObject">Object to name the test for slot application</param>
        /// <returns>True if the object has that slot</returns>
        public bool CanAddSlot(ObjectSlot slot, DomObject domObject)
        {
            return slot.CanAdd(domObject);
        }

        /// <summary>
        /// Adds the object to the slot, if allowed
        /// </summary>
        /// <param name="slot">Slot to add to</param>
        /// <param name="domObject">Object to add to the slot</param>
        public void AddSlot(ObjectSlot slot, DomObject domObject)
        {
            // A slot owned by the template must not change the shared prefab, so the add is
            // redirected into this instance's override data.
            if (slot.Owner == Prefab.InternalObject)
            {
                // Need to add an override, duplicate the element in override data and replace the references
                DomObject overrideObject = GetOverride(true);
                slot.Add(overrideObject, domObject);
            }
            else
            {
                slot.Add(domObject);
            }
        }
        #endregion

        #region IReferenceOwner Members
        /// <summary>
        /// Returns true iff the object allows the specified reference to be reparented to the new
        /// domObject.
        /// </summary>
        /// <param name="reference">Object to be reparented</param>
        /// <param name="domObject">Reference's new parent</param>
        /// <returns>True if the new parent is allowed</returns>
        public bool CanReplace(IDomObjectReference reference, DomObject domObject)
        {
            return reference.CanReference(domObject);
        }

        /// <summary>
        /// Performs the reparenting given by CanReplace
        /// </summary>
        /// <param name="reference">Reference to reparent</param>
        /// <param name="domObject">New parents</param>
        public void Replace(IDomObjectReference reference, DomObject domObject)
        {
            // The reference's meta element name is used to find the matching element, by name, in
            // the override data type.
            string name = ((DomMetaRef)reference.InternalObject.MetaElement).Name;

            DomObject objectDataOverride = InternalObject.GetChild(OverrideDataElement);
            if (objectDataOverride != null)
            {
                // An existing override already holds the reference being replaced, so it is
                // removed before the new one is added to avoid a duplicate.
                objectDataOverride.RemoveChild(reference.InternalObject);
            }
            else
            {
                // With no override yet, the reference lives on the template and is left there; the
                // new override item then shadows it, as GetObjectRefs shows.
                objectDataOverride = GetOverride(true);
            }

            DomMetaElement element = objectDataOverride.Type.GetChild(name);
            ObjectSlot newSlot = new ObjectSlot(objectDataOverride, element);
            newSlot.Add(domObject);
        }
        #endregion
        
        #region IReferenceOwner Members

        /// <summary>
        /// Gets the collection of references held by this object
        /// </summary>
        public IEnumerable<DomMetaAttribute> References
        {
            get 
            {
                return new DomMetaAttribute[] { PrefabAttribute };
            }
        }

        /// <summary>
        /// Gets whether the reference is resolved on Dom load
        /// </summary>
        /// <param name="uriMeta">Reference to check</param>
        /// <returns>True iff the object should be resolved on load</returns>
        public bool ResolveOnLoad(DomMetaAttribute uriMeta)
        {
            // The prefab reference is never resolved at load; Prefab resolves it each time it is
            // read instead.
            return false;
        }

        /// <summary>
        /// Called when a referenced object is removed
        /// </summary>
        /// <param name="uriMeta">Reference being removed</param>
        public void OnReferenceTargetRemoved(DomMetaAttribute uriMeta)
        {
            // When the template is deleted, the whole enclosing prefab instance is removed, but
            // only if this override sits directly under an instance that itself has a parent.
            if (uriMeta == PrefabAttribute &&
                InternalObject.Parent.CanCreateInterface<PrefabInstance>() &&
                InternalObject.Parent.Parent != null)
            {
                InternalObject.Parent.Parent.RemoveChild(InternalObject.Parent);
            }
        }
        #endregion


        #region DomObjectInterface Members

        /// <summary>
        /// Called when a sub child is inserted
        /// </summary>
        /// <param name="e">A DomNodeEventArgs that contains the event data</param>
        protected override void OnChildInserted(ChildEventArgs e)
        {
            if (e.NewChild.CanCreateInterface<IDomObjectReference>())
            {
                RaiseAddReferenceEvent(e.NewChild.CreateInterface<IDomObjectReference>());
            }
            else if (e.NewChild.CanCreateInterface<IPrefab>() && !CommandQueue.IsUndoingOrRedoing)
            {
                UpdateSubHierarchy();
            }
            else if (e.NewChild.CanCreateInterface<PrefabOverride>())
            {
                RaiseHierarchyChangedEvent();
            }
        }

        /// <summary>
        /// Called when a sub child is removed
        /// </summary>
        /// <param name="e">A DomNodeEventArgs that contains the event data</param>
        protected override void OnChildRemoved(ChildEventArgs e)
        {
            // The removed child is read from NewChild, the same property that OnChildInserted
            // uses.
            if (e.NewChild.CanCreateInterface<IDomObjectReference>())
            {
                RaiseRemoveReferenceEvent(e.NewChild.CreateInterface<IDomObjectReference>());
            }
            else if (e.NewChild.CanCreateInterface<IPrefab>() && !CommandQueue.IsUndoingOrRedoing)
            {
                UpdateSubHierarchy();
                RaiseHierarchyChangedEvent();
            }
        }
        #endregion

        #region Prefab override methods
        /// <summary>
        /// Gets all DOM object children in this hierarchy
        /// </summary>
        /// <returns>All DOM object children in this hierarchy</returns>
        public List<DomObject> GetAllReferences()
        {
            // Recurses through every nested sub-override, so the list holds the effective
            // references of the whole tree, starting with this level's own.
            List<DomObject> children = new List<DomObject>();
            children.AddRange(GetObjectRefs());

            foreach (DomObject subChild in InternalObject.GetChildren(SubOverrideElement))
            {
                PrefabOverride overrideData = subChild.CreateInterface<PrefabOverride>();
                children.AddRange(overrideData.GetAllReferences());
            }
            
            return children;
        }

        /// <summary>
        /// Finds the sub override data for a sub prefab
        /// </summary>
        /// <param name="prefab">Sub prefab</param>
        /// <returns>Sub override data</returns>
        private DomObject FindSubOverride(IPrefab prefab)
        {
            DomObject subOverride = null;
            foreach (DomObject subChild in InternalObject.GetChildren(SubOverrideElement))
            {
                PrefabOverride overrideData = subChild.CreateInterface<PrefabOverride>();
                // Matching compares IPrefab references, so it relies on CreateInterface returning
                // the same interface object for the same DomObject.
                if (overrideData.Prefab == prefab)
                {
                    subOverride = subChild;
                    break;
                }
            }

            return subOverride;
        }

        /// <summary>
        /// Updates the sub representation of the prefab
        /// </summary>
        private void UpdateSubHierarchy()
        {
            IPrefab prefab = Prefab;
            List<DomObject> prevSubPrefabs = new List<DomObject>();
            // This starts as every existing sub-override. Matched ones are removed from it, and
            // whatever is left belongs to prefabs that no longer exist.
            prevSubPrefabs.AddRange(InternalObject.GetChildren(SubOverrideElement));

            foreach (IPrefab subPrefab in prefab.Children)
            {
                DomObject subOverride = FindSubOverride(subPrefab);
                if (subOverride == null)
                {
                    // New prefab, create the hierarchy
                    PrefabOverride newSubOverride = CreateChild<PrefabOverride>(SubOverrideElement);
                    newSubOverride.Prefab = subPrefab;
                    InternalObject.AddChild(SubOverrideElement, newSubOverride.InternalObject);
                }
                else
                {
                    // Already existing prefab
                    prevSubPrefabs.Remove(subOverride);
                }
            }

            // Prune any old prefabs
            foreach (DomObject prevSub in prevSubPrefabs)
            {
                // Pruning works on the children list that GetChildren returns, not through
                // RemoveChild.
                InternalObject.GetChildren(SubOverrideElement).Remove(prevSub);
            }
        }

        /// <summary>
        /// Retrieves all object references for this prefab
        /// </summary>
        /// <returns></returns>
        private List<DomObject> GetObjectRefs()
        {
            List<DomObject> objects = new List<DomObject>();

            // A missing or unresolved prefab gives an empty list instead of throwing, so hierarchy
            // queries still work on broken references.
            if (Prefab != null)
            {
                DomObject overriddenObj = Prefab.InternalObject;
                DomObject objectDataOverride = InternalObject.GetChild(OverrideDataElement);
                DomMetaElement[] elements = overriddenObj.Type.Children;
                foreach (DomMetaElement element in elements)
                {
                    if (ObjectRef.Type.IsAssignableFrom(element.Type))
                    {
                        // For each element, override items win when there are any; otherwise the
                        // template's items show through.
                        if (objectDataOverride != null && objectDataOverride.GetChildren(element).Count > 0)
                        {
                            objects.AddRange(objectDataOverride.GetChildren(element));
                        }
                        else
                        {
                            objects.AddRange(overriddenObj.GetChildren(element));
                        }
                    }
                }
            }

            return objects;
        }

        /// <summary>
        /// Raises the hierarchy changed event.
        /// </summary>
        private void RaiseHierarchyChangedEvent()
        {
            List<DomObject> leaves = new List<DomObject>();
            // The same empty list is passed as both old and new, which only signals that the
            // hierarchy changed without giving any details.
            DomLogicalHierarchyEventArgs args = new DomLogicalHierarchyEventArgs(InternalObject, leaves, leaves);
            DomLogicalHierarchy.RaiseLogicalHierarchyChanged(args);

            // Also raise to prefab instance, if there is one.
            DomObject prefabInstance = GetPrefabInstance();
            if (prefabInstance != null)
            {
                DomLogicalHierarchyEventArgs parentArgs = new DomLogicalHierarchyEventArgs(prefabInstance, leaves, leaves);
                DomLogicalHierarchy.RaiseLogicalHierarchyChanged(parentArgs);
            }
        }

        /// <summary>
        /// Raises the add reference event.
        /// </summary>
        /// <param name="newRef">The new ref.</param>
        private void RaiseAddReferenceEvent(IDomObjectReference newRef)
        {
            List<DomObject> oldHier = new List<DomObject>();
            oldHier.AddRange(GetChildren());

            List<DomObject> newHier = new List<DomObject>();
            newHier.AddRange(oldHier);
            // This runs after the insert, so GetChildren already includes the new reference;
            // removing it rebuilds the earlier state, which is passed as the old list.
            newHier.Remove(newRef.InternalObject);

            DomLogicalHierarchyEventArgs args = new DomLogicalHierarchyEventArgs(InternalObject, newHier, oldHier);
            DomLogicalHierarchy.RaiseLogicalHierarchyChanged(args);

            // Also raise to prefab instance, if there is one.
            DomObject prefabInstance = GetPrefabInstance();
            if (prefabInstance != null)
            {
                DomLogicalHierarchyEventArgs parentArgs = new DomLogicalHierarchyEventArgs(prefabInstance, newHier, oldHier);
                DomLogicalHierarchy.RaiseLogicalHierarchyChanged(parentArgs);
            }
        }

        /// <summary>
        /// Raises the remove reference event.
        /// </summary>
        /// <param name="newRef">The new ref.</param>
        private void RaiseRemoveReferenceEvent(IDomObjectReference newRef)
        {
            List<DomObject> oldHier = new List<DomObject>();
            oldHier.AddRange(GetChildren());

            List<DomObject> newHier = new List<DomObject>();
            newHier.AddRange(oldHier);
            // This runs after the removal, so GetChildren no longer includes the removed reference;
            // adding it back to oldHier rebuilds the earlier state. The lists are passed in
            // reverse order compared with the add event.
            newHier.Remove(newRef.InternalObject);
            if (!oldHier.Contains(newRef.InternalObject))
            {
                oldHier.Add(newRef.InternalObject);
            }

            DomLogicalHierarchyEventArgs args = new DomLogicalHierarchyEventArgs(InternalObject, oldHier, newHier);
            DomLogicalHierarchy.RaiseLogicalHierarchyChanged(args);

            // Also raise to prefab instance, if there is one.
            DomObject prefabInstance = GetPrefabInstance();
            if (prefabInstance != null)
            {
                DomLogicalHierarchyEventArgs parentArgs = new DomLogicalHierarchyEventArgs(prefabInstance, oldHier, newHier);
                DomLogicalHierarchy.RaiseLogicalHierarchyChanged(parentArgs);
            }
        }

        /// <summary>
        /// Gets the prefab instance.
        /// </summary>
        /// <returns></returns>
        private DomObject GetPrefabInstance()
        {
            // Returns the nearest ancestor that can act as a PrefabInstance, or null when there is
            // none.
            DomObject prefabInstance = null;
            DomObject parent = InternalObject.Parent;
            while (parent != null)
            {
                if (parent.CanCreateInterface<PrefabInstance>())
                {
                    prefabInstance = parent;
                    break;
                }

                parent = parent.Parent;
            }
            return prefabInstance;
        }
        #endregion
    }
}
