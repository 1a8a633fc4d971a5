/*
 * A DOM interface for a sit-down game made of seat and camera child elements. The first time
 * CanAttach succeeds, it locks X and Z translation, so the whole group moves only along Y. Through
 * IHierarchical it lists its children as all seats followed by all cameras.
 */
using System;
using System.Collections.Generic;
using Pridaren.Dom;
using Pridaren.Games.Editors;
using Home.Scene.Interfaces;

namespace SceneEditor
{
    public class SitDownGame : DomObjectInterface, IHierarchical
    {
        #region Schema Declaration

        [DomComplexType("sitDownGameType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;

        [DomMetaElement("seat", "sitDownGameType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaElement SeatElement;

        [DomMetaElement("camera", "sitDownGameType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaElement CameraElement;

        #endregion

        /// <summary>
        /// Makes the axis locking happen only once per instance.
        /// </summary>
        private bool m_initialised = false;

        protected override bool CanAttach(DomObject domObject)
        {
            bool result = base.CanAttach(domObject);

            if (result && !m_initialised)
            {
                ILockableAxis lockableAxis = InternalObject.CreateInterface<ILockableAxis>();
                lockableAxis.LockAxis(Axis.X, TransformType.Translation);
                lockableAxis.LockAxis(Axis.Z, TransformType.Translation);

                m_initialised = true;
            }
            return result;
        }

        IEnumerable<DomObject> IHierarchical.GetChildren()
        {
            List<DomObject> children = new List<DomObject>();
            // Seats are added before cameras, so consumers of the hierarchy see that order.
            children.AddRange(InternalObject.GetChildren(SeatElement));
            children.AddRange(InternalObject.GetChildren(CameraElement));

            return children;
        }
    }
}
