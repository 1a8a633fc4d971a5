/*
 * Exposes a game-object group DOM node with a name, lock and visibility attributes, and a list of
 * game objects. Inserting or removing a child attaches or detaches that child's renderable node
 * under the group's own renderable node, so the render transform hierarchy follows the DOM.
 */
using System;
using System.Collections.Generic;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Rendering;
using Pridaren.Editors;
using Pridaren.Editors.Services;
using Pridaren.Games.Editors;
using Pridaren.Games.Viewers;

namespace Home.Scene.Interfaces
{
    public class GameObjectGroup : DomObjectInterface, IGameObjectGroup
    {
        [DomComplexType("gameObjectGroupType", "gap", Mandatory = true)]
        public static DomComplexType Type;

        [DomMetaAttribute("name", "gameObjectGroupType", "gap")]
        private static DomMetaAttribute NameAttribute;

        [DomMetaAttribute("visible", "gameObjectGroupType", "gap")]
        internal static DomMetaAttribute VisibilityAttribute;

        [DomMetaAttribute("locked", "gameObjectGroupType", "gap")]
        internal static DomMetaAttribute _LockedAttribute;

        [DomMetaElement("gameObject", "gameObjectGroupType", "gap")]
        internal static DomMetaElement GameObjectElement;

        public string Name
        {
            get { return InternalObject.GetAttribute(NameAttribute) as String; }
            set { InternalObject.SetAttribute(NameAttribute, value); }
        }

        /// <summary>
        /// A new empty list is returned on every call.
        /// </summary>
        public IEnumerable<IDomObjectReference> ObjectRefs
        {
            get { return new List<IDomObjectReference>(); }
        }

        public IList<IConstraint> Constraints
        {
            // Looks up constraints by the element name "constraints" rather than through a bound
            // meta element.
            get { return GetChildren<IConstraint>("constraints"); }
        }

        /// <summary>
        /// Every child counts as renderable, whatever its type.
        /// </summary>
        public bool IsRenderableChild(DomObject child)
        {
            return true;
        }

        public IList<IGameObject> GameObjects
        {
            get { return GetChildren<IGameObject>(GameObjectElement); }
        }

        /// <summary>
        /// Only gameObject children take part in the hierarchy; constraints are not listed.
        /// </summary>
        public override IEnumerable<DomObject> GetChildren()
        {
            List<DomObject> children = new List<DomObject>();
            children.AddRange(InternalObject.GetChildren(GameObjectElement));

            return children;
        }
        public bool IsLocked 
        {
            get { return (bool)InternalObject.GetAttribute(_LockedAttribute); }
            set { InternalObject.SetAttribute(_LockedAttribute, value);  }
        }

        public DomMetaAttribute LockedAttribute
        {
            get { return _LockedAttribute; }
        }

        public void GetInfo(ItemInfo info)
        {
            if (IsLocked)
            {
                info.StateImageIndex = info.ImageList.Images.IndexOfKey(StandardIcon.Lock);
            }
        }

        /// <summary>
        /// Children without an IRenderableNode interface are left out of the transform hierarchy.
        /// </summary>
        protected override void OnChildInserted(ChildEventArgs e)
        {
            IRenderableNode childRes = e.NewChild.CreateInterface<IRenderableNode>();
            if (childRes != null)
                TransformUtils.AddChild(As<IRenderableNode>(), childRes);
        }

        /// <summary>
        /// Takes the node from e.NewChild and detaches it from the group's renderable node through
        /// TransformUtils.
        /// </summary>
        protected override void OnChildRemoved(ChildEventArgs e)
        {
            IRenderableNode childRes = e.NewChild.CreateInterface<IRenderableNode>();
            if (childRes != null)
                TransformUtils.RemoveChild(As<IRenderableNode>(), childRes);
        }
    }
}
