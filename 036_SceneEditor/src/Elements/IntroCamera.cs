using System.Collections.Generic;

namespace SceneEditor.Elements
{
    /// <summary>
    /// The camera type definition </summary>
    public class IntroCamera : Pridaren.Dom.DomObjectInterface, Pridaren.Dom.IHierarchical
    {
        #region Interface
        #region complex type

        /// <summary>
        /// The Type of this DomObject </summary>
        [Pridaren.Dom.DomComplexType("introCameraType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static Pridaren.Dom.DomComplexType Type;

        #endregion
        #region meta attributes
        #endregion
        #region meta elements

        /// <summary>
        /// The start camera element </summary>
        [Pridaren.Dom.DomMetaElement("start_camera", "introCameraType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static Pridaren.Dom.DomMetaElement StartCameraElement;

        /// <summary>
        /// The end camera element </summary>
        [Pridaren.Dom.DomMetaElement("end_camera", "introCameraType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static Pridaren.Dom.DomMetaElement EndCameraElement;
        #endregion

        #endregion

        #region IHierarchical

        /// <summary>
        /// Return a list of Children (used by the HierarchicalTypeDescriptorAdapter) </summary>
        /// <returns>List of DomObjects</returns>
        IEnumerable<Pridaren.Dom.DomObject> Pridaren.Dom.IHierarchical.GetChildren()
        {
            // Start cameras come before end cameras in the hierarchy.
            List<Pridaren.Dom.DomObject> childs = new List<Pridaren.Dom.DomObject>();
            childs.AddRange(InternalObject.GetChildren(StartCameraElement));
            childs.AddRange(InternalObject.GetChildren(EndCameraElement));

            return childs;
        }
        #endregion

    }
}
