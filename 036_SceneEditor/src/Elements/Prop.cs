/*
 * Presents a prop's geometry and collision children as one child list for hierarchy views, and
 * reacts when a child is inserted. If the new child can be viewed as an ObjectRef, the object it
 * references is flagged as scripted when it is a ScriptedAsset. AddChild and CanAddChild only pass
 * through to the base class.
 */
using System.Collections.Generic;
using Home.Scene.Interfaces;
using Pridaren.Dom;

namespace SceneEditor.Elements
{
    /// <summary>
    /// Prop made of geometry and collision references
    /// </summary>
    public class Prop : DomObjectInterface, IHierarchical
    {
        [DomComplexType("propType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;

        [DomMetaElement("geometry", "propType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaElement GeometryElement;

        [DomMetaElement("collision", "propType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaElement CollisionElement;

        public override void AddChild(DomObject child)
        {
            base.AddChild(child);
        }

        public override bool CanAddChild(DomObject child)
        {
            return base.CanAddChild(child);
        }

        public override IEnumerable<DomObject> GetChildren()
        {
            var children = new List<DomObject>();
            // Geometry children are added first and collision children after them, so the list
            // groups by element rather than by insertion order across both lists.
            children.AddRange(InternalObject.GetChildren(GeometryElement));
            children.AddRange(InternalObject.GetChildren(CollisionElement));
            return children;
        }

        protected override void OnChildInserted(ChildEventArgs e)
        {
            if (e.NewChild.CanCreateInterface<ObjectRef>())
            {
                ObjectRef objectRef = e.NewChild.CreateInterface<ObjectRef>();
                IDomObjectInterface referenced = objectRef.Reference;
                if (referenced.Is<ScriptedAsset>())
                {
                    ScriptedAsset scriptedAsset = referenced.As<ScriptedAsset>();
                    // The flag is set before base.OnChildInserted runs at the end of this method,
                    // so base handling already sees the referenced asset marked as scripted.
                    scriptedAsset.IsScripted = true;
                }
            }
            base.OnChildInserted(e);
        }
    }
}
