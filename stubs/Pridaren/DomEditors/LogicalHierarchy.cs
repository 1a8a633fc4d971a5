// Stand-in for the outside Pridaren framework: DomLogicalHierarchy, the parent and child relation the editors show (which may differ from the DOM's). Written from this project's callers.
using System;
using System.Collections.Generic;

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

        public static void RaiseLogicalHierarchyChanged(DomLogicalHierarchyEventArgs e)
        {
            if (LogicalHierarchyChanged != null)
            {
                LogicalHierarchyChanged(null, e);
            }
        }
    }
}
