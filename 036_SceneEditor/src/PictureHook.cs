/*
 * Gives a picture hook a camera child when it is attached, and folds that child's bounds into its
 * own box. On attach with no camera child, one is created, named "Camera" if its name is still
 * default, and placed at a fixed translation and rotation. GetChildren exposes the camera
 * children, and CalculateBoundingBox extends the base box by each child's box after transforming
 * it by this object's Transform.
 */
using System.Collections.Generic;
using Home.Scene.Interfaces;
using Belravel.Atf.VectorMath;
using Pridaren.Dom;
using Pridaren.Games.Viewers;

namespace SceneEditor
{
    /// <summary>
    /// Picture hook with an attached camera child
    /// </summary>
    public class PictureHook : GameObject, IHierarchical
    {
        [DomComplexType("pictureHookType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;

        [DomMetaElement("camera", "pictureHookType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaElement CameraElement;

        protected override void OnAfterAttach()
        {
            if (InternalObject.GetChild(CameraElement) == null)
            {
                DomObject camera = InternalObject.GetOrCreateChild(CameraElement);
                DomMetaAttribute nameAttribute = camera.Type.GetAttribute("name");
                camera.SetAttributeIfDefault(nameAttribute, "Camera");
                // The camera is placed only when its name is not at the default after the fill and
                // the hook is not locked; otherwise it keeps whatever transform it was created
                // with.
                if (!camera.IsAttributeSetToDefault(nameAttribute) && !IsLocked)
                {
                    GameObject cameraObject = camera.CreateInterface<GameObject>();
                    cameraObject.Translation = new Vec3F(4f, 0f, 2.5f);
                    cameraObject.Rotation = new Vec3F(0f, 1.047f, 0f);
                }
            }
            base.OnAfterAttach();
        }

        public override IEnumerable<DomObject> GetChildren()
        {
            var children = new List<DomObject>();
            children.AddRange(InternalObject.GetChildren(CameraElement));
            return children;
        }

        public override Box BoundingBox
        {
            // The box is recomputed on every read instead of being stored, so it follows any
            // change to the camera child.
            get { return CalculateBoundingBox(); }
        }

        public override Box CalculateBoundingBox()
        {
            Box box = base.CalculateBoundingBox();
            foreach (DomObject child in GetChildren())
            {
                // Children that give no IBoundable are skipped, so the result is the base box
                // extended only by children that can report bounds.
                IBoundable boundable = child.CreateInterface<IBoundable>();
                if (boundable != null)
                {
                    Box childBox = boundable.CalculateBoundingBox();
                    // Each child box is transformed by this object's Transform before it extends
                    // the base box.
                    childBox.Transform(Transform);
                    box.Extend(childBox);
                }
            }
            return box;
        }
    }
}
