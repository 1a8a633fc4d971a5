/*
 * Exposes a scene-editor DOM object's "action" and "shape" attributes as strings, and gives it the
 * "box" shape when it attaches without one. When the shape attribute changes, it adjusts which
 * transformations the object's renderable node allows. It then clears and re-adds the property
 * editor's current selection. RenderActionTrigger reads Shape to pick the outline it draws.
 */
using System;
using System.Collections.Generic;

using Pridaren.Dom;
using Pridaren.Dom.Rendering;
using Belravel.Atf.VectorMath;
using Belravel.Atf.Rendering;

namespace SceneEditor.Elements
{
    public class ActionTrigger : DomObjectInterface
    {
        //<action_trigger action="action1" shape="point|sphere|cuboid|cylinder" .../>

        #region Meta data
        [DomComplexType("actionTriggerType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;

        // Metadata
        [DomMetaAttribute("action", "actionTriggerType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaAttribute ActionAttribute;

        [DomMetaAttribute("shape", "actionTriggerType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaAttribute ShapeAttribute;

        #endregion

        #region CanAttach override

        protected override bool CanAttach(DomObject domObject)
        {
            // A newly attached trigger with no shape yet is given the "box" shape; a stored shape
            // is kept.
            object shape = base.InternalObject.GetAttribute("shape");
            if (shape == null || shape.ToString().Length == 0)
                base.InternalObject.SetAttribute("shape", "box");

            return base.CanAttach(domObject);
        }

        #endregion

        protected override void OnAttributeChanged(AttributeEventArgs e)
        {
            // Only a change to the shape attribute does anything; changes to any other attribute
            // are ignored.
            if (e.MetaAttribute.Name == "shape")
            {
                var node = InternalObject.CreateInterface<Pridaren.Games.Viewers.IRenderableNode>();
                // A sphere loses rotation and gains scale, and its scale is made uniform by
                // copying X to every axis, so (2, 3, 4) becomes (2, 2, 2).
                if (e.NewValue.ToString() == "sphere")
                {
                    node.TransformationType &= ~TransformationTypes.Rotation;
                    node.TransformationType |= TransformationTypes.Scale;

                    float scale = node.Scale.X;
                    node.Scale = new Vec3F(scale, scale, scale);
                }
                else
                {
                    // Any other shape value gets rotation back and loses scale; the current Scale
                    // value is left unchanged.
                    node.TransformationType |= TransformationTypes.Rotation;
                    node.TransformationType &= ~TransformationTypes.Scale;
                }
                // refresh to force resetting transformation type
                var propEditor = LevelEditorApplication.Plugins.GetPlugin<Pridaren.Dom.Editors.DomPropertyEditor>();
                var ctx = propEditor.Context;

                var selection = ctx.Selection;
                // The paths are copied out first because Clear empties the selection; adding each
                // one back restores the same selection and forces the refresh noted above.
                Belravel.Atf.Path<DomObject>[] paths = new Belravel.Atf.Path<DomObject>[selection.Count];
                selection.CopyTo(paths, 0);

                selection.Clear();

                foreach (var path in paths)
                {
                    selection.Add(path);
                }
            }
        }

        public string Shape
        {
            // ToString is called on the stored attribute, so a null attribute throws here; the
            // default set in CanAttach is what keeps shape set on an attached trigger.
            get { return InternalObject.GetAttribute("shape").ToString(); }
        }
        

        public string Action
        {
            get { return InternalObject.GetAttribute("action").ToString(); }
        }
    }
}
