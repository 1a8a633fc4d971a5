namespace SceneEditor
{
    /// <summary>
    /// Camera element that clears its type and period on attach when neither it nor its parent is
    /// locked.
    /// </summary>
    public class HomeCamera : Home.Scene.Interfaces.GameObject, Pridaren.Dom.IHierarchical
    {
        /// <summary>
        /// The Type of this DomObject </summary>
        [Pridaren.Dom.DomComplexType("cameraType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static Pridaren.Dom.DomComplexType Type;

        /// <summary>
        /// Called after the interface is attached to its internal DomObject.</summary>
        protected override void OnAfterAttach()
        {
            // A camera will have its internal parameters over-written through dirty-overriding from its tools.
            // To avoid this we set its type and period to be null -  and only for top-level elements!
            if (IsLocked == false &&
                InternalObject.Parent != null &&
                InternalObject.Parent.CreateInterface<Pridaren.Dom.Editors.ILockable>() != null &&
                InternalObject.Parent.CreateInterface<Pridaren.Dom.Editors.ILockable>().IsLocked == false)
            {
                // Nulling these keeps tool-driven overrides from writing over the camera's own
                // parameters.
                InternalObject.SetAttribute("type", null);
                InternalObject.SetAttribute("period", null);
            }

            base.OnAfterAttach();
        }
    }
}
