using System;
using Pridaren.Games.Editors;
using Pridaren.Games.Viewers;
using Belravel.Atf.Rendering;
using Belravel.Atf.Rendering.OpenGL;
using SceneEditor;
using LanvalioApi.Core.Maths;
using Home.Scripting.Attributes;

namespace LanvalioApi.SceneEditor.Camera
{
    /// <summary>
    /// Subclass of Camera representing the camera used in the scene editor.
    /// </summary>
    [LanvalioClassDoc("SceneCamera", "The SceneCamera class represents the perspective camera that is used to navigate the scene in the editor. You may use this class to retrieve position and look at point data.")]
    [LanvalioSeeAlso(new Type[] { typeof(Camera), typeof(CameraManager) })]
    [LanvalioAuthor("camera_author@studio.example")]
    [LanvalioTest("Tests/Camera_test.py")]
    [LANVALIOLibrary("Camera")]
    [LanvalioExample("Examples/camera_example.py")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    public class SceneCamera:Camera
    {
       /// <summary>
       /// Object that allows us to frame selected nodes in the scene editor.
       /// </summary>
        private ShowCommands m_showCommands;

       /// <summary>
       /// Constructor for the camera.
       /// </summary>
        internal SceneCamera(Belravel.Atf.Rendering.Camera camera, ShowCommands commands):base(camera)
        {
            // May be null; ZoomToSelection then does nothing.
            m_showCommands = commands;
        }

       /// <summary>
        /// How large is allowed to zoom into the object viewed.
       /// </summary>
        private static int m_zoomLimit = 300;

        /// <summary>
        /// Zoom the scene editor viewport to whatever the user has selected in the scene editor.
        /// </summary>
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioVersion("1.55")]
        [LanvalioAuthor("camera_author@studio.example")]
        [LanvalioMethodDoc("ZoomToSelection", "Zooms the editor camera to the current selection in the Scene Editor")]

        public void ZoomToSelection()
        {
            // Without the show commands plugin there is nothing to frame with, so the call is
            // silently a no-op rather than an error.
            if (m_showCommands != null)
            {
                // The fixed limit of 300 is passed to every fit, so the zoom limit cannot be
                // changed per call from scripts.
                m_showCommands.FitSelection(m_zoomLimit);
            }
        }
    }
}
