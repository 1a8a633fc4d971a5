// Stand-in for the outside Pridaren framework: DomLogicalHierarchy, the parent and child relation the editors show (which may differ from the DOM's). Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pridaren.Dom.Editors
{
    public class DomLogicalHierarchyEventArgs : EventArgs
    {
        public DomLogicalHierarchyEventArgs(DomObject domObject, IEnumerable<DomObject> newHierarchy, IEnumerable<DomObject> oldHierarchy)
        {
            DomObject = domObject;
            NewHierarchy = newHierarchy;
            OldHierarchy = oldHierarchy;
        }

        public DomObject DomObject { get; private set; }
        public IEnumerable<DomObject> NewHierarchy { get; private set; }
        public IEnumerable<DomObject> OldHierarchy { get; private set; }
    }

    /// <summary>
    /// The children the editors show under an object: its IHierarchical's when it has one, else
    /// its DOM children.
    /// </summary>
    public static class DomLogicalHierarchy
    {
        public static event EventHandler<DomLogicalHierarchyEventArgs> LogicalHierarchyChanged;

        public static IEnumerable<DomObject> GetChildren(DomObject parent)
        {
            IHierarchical hierarchical = parent.CreateInterface<IHierarchical>();
            return hierarchical != null ? hierarchical.GetChildren() : parent.Children;
        }

        public static bool CanAddChild(DomObject parent, DomObject child)
        {
            IHierarchical hierarchical = parent.CreateInterface<IHierarchical>();
            if (hierarchical != null)
            {
                return hierarchical.CanAddChild(child);
            }
            foreach (DomMetaElement element in parent.Type.Children)
            {
                if (element.Type != null && element.Type.IsAssignableFrom(child.Type))
                {
                    return true;
                }
            }
            return false;
        }

        public static void AddChild(DomObject parent, DomObject child)
        {
            IHierarchical hierarchical = parent.CreateInterface<IHierarchical>();
            if (hierarchical != null)
            {
                hierarchical.AddChild(child);
            }
            else
            {
                parent.AddChild(child);
            }
        }

        /// <summary>
        /// Where new children put at an object go: into it when it is a folder of instances, else
        /// beside it; failing that, the nearest of the parents that can hold them all, else the
        /// first object of the tree, level by level from the root, that can; null when none can.
        /// </summary>
        public static DomObject FindParent(DomObject target, IList<DomObject> children)
        {
            DomObject start = target.Parent == null || target.CanCreateInterface<IInstanceFolder>() ? target : target.Parent;
            DomObject root = start;
            for (DomObject parent = start; parent != null; parent = parent.Parent)
            {
                if (children.All(child => CanAddChild(parent, child)))
                {
                    return parent;
                }
                root = parent;
            }
            Queue<DomObject> level = new Queue<DomObject>(GetChildren(root));
            while (level.Count > 0)
            {
                DomObject parent = level.Dequeue();
                if (children.All(child => CanAddChild(parent, child)))
                {
                    return parent;
                }
                foreach (DomObject child in GetChildren(parent))
                {
                    level.Enqueue(child);
                }
            }
            return null;
        }

        public static void RaiseLogicalHierarchyChanged(DomLogicalHierarchyEventArgs e)
        {
            if (LogicalHierarchyChanged != null)
            {
                LogicalHierarchyChanged(null, e);
            }
        }
    }
}
