using System;
using System.Collections.Generic;

using Pridaren.Dom;
using Pridaren.Dom.Editors;

namespace SceneEditor
{
    /// <summary>
    /// The Camera type definition </summary>
    public class HomeCameraLookAt : DomObjectInterface, IHierarchical
    {

        #region Interface
        #region complex type

        /// <summary>
        /// The Type of this DomObject </summary>
        [DomComplexType("cameraLookAtType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;

        #endregion
        #region meta elements

        /// <summary>
        /// The Path Element </summary>
        [DomMetaElement("path", "cameraLookAtType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaElement PathElement;
        #endregion

        #endregion

        #region IHierarchical

        /// <summary>
        /// Return a list of Children (used by the HierarchicalTypeDescriptorAdapter)</summary>
        IEnumerable<DomObject> IHierarchical.GetChildren()
        {
            // Only path children are exposed to the hierarchy view.
            List<DomObject> childs = new List<DomObject>();
            childs.AddRange(InternalObject.GetChildren(PathElement));

            return childs;
        }

        /// <summary>
        /// Called when [value changed].
        /// This function will reset the origin point to 0,0,0 and insuring this value can not be changed
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnValueChanged(Pridaren.Dom.ValueEventArgs e)
        {
            // Forces both the path translation and the origin point back to 0,0,0 whenever either
            // one changes.
            float[] valLookAtTranslation = new float[3] { 0.0f, 0.0f, 0.0f };
            DomObject domPath = InternalObject.GetChild(PathElement);
            if (e.DomObject.MetaElement.Name == "translate")
            {
                float[] trans = e.DomObject.Value as float[];
                // Writing the value back only when it differs avoids raising another change event
                // for a value that is already zero.
                if (trans[0] != valLookAtTranslation[0] ||
                    trans[1] != valLookAtTranslation[1] ||
                    trans[2] != valLookAtTranslation[2])
                {
                    e.DomObject.Value = valLookAtTranslation;
                }
            }

            // m_originPoint stays null until a path child has been inserted.
            if (e.DomObject == m_originPoint)
            {
                DomObject point = e.DomObject;
                float[] val = point.Value as float[];
                if (val[0] != valLookAtTranslation[0] || val[1] != valLookAtTranslation[1] || val[2] != valLookAtTranslation[2])
                {
                    point.Value = valLookAtTranslation;
                }
            }
            base.OnValueChanged(e);
        }

        /// <summary>
        /// Called when [child inserted] (used for easier ways to get when a child is inserted as we use interfaces)</summary>
        /// <param name="e">Contains information about the new child.</param>
        protected override void OnChildInserted(ChildEventArgs e)
        {
            if (e.NewChild.MetaElement == PathElement)
            {
                float[] valLookAtTranslation = new float[3] { 0.0f, 0.0f, 0.0f };
                DomObject pathObject = e.NewChild;
                // The path, its translate and the origin point forward their changes here, so that
                // OnValueChanged can reset them.
                pathObject.AddListener(this.InternalObject);
                DomObject lookAtTranslate = e.NewChild.GetChild("translate");
                lookAtTranslate.Value = valLookAtTranslation;
                lookAtTranslate.AddListener(this.InternalObject);

                //Setup the origin
                List<DomObject> pointsList = new List<DomObject>();
                pointsList.AddRange(e.NewChild.GetChildren("point"));
                // Assumes the path has at least one "point" child; the first one serves as the
                // origin.
                DomObject lookAtPoint = pointsList[0].GetChild("position");
                lookAtPoint.Value = valLookAtTranslation;
                lookAtPoint.AddListener(this.InternalObject);
                m_originPoint = lookAtPoint;
            }
            base.OnChildInserted(e);
        }

        private DomObject m_originPoint = null;


        #endregion

    }
}
