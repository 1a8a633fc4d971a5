/*
 * Gives scripts one SceneCamera, built from the design view's active 3D canvas camera and the
 * ShowCommands plugin. The static constructor runs once, on first use of the class, so the wrapper
 * keeps the camera that was active at that moment.
 */
using System;
using Pridaren.Editors.Host.Internal;
using Pridaren.Games.Editors;
using Pridaren.Games.Viewers;
using Belravel.Atf.Applications;
using Belravel.Atf.Rendering.OpenGL;
using SceneEditor;
using Home.Scripting.Attributes;

namespace LanvalioApi.SceneEditor.Camera
{
    [LanvalioTest("Tests/Camera_test.py")]
    [LANVALIOLibrary("Camera")]
    [LanvalioClassDoc("CameraManager", "The CameraManager has access to Camera objects from the SceneEditor. Currently it provides access to the perspective camera that is used to navigate in the scene editor.")]
    [LanvalioAuthor("camera_author@studio.example")]
    [LanvalioVersion("1.55")]
    [LanvalioExample("Examples/camera_example.py")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LanvalioSeeAlso(new Type[] { typeof(Camera), typeof(SceneCamera) })]
    public static class CameraManager
    {
        private static SceneCamera s_sceneCamera;

        // Plugins are looked up on first access. If the active control is not a CanvasControl3D,
        // the cast throws, and the type initializer fails along with that first access.
        static CameraManager()
        {
            DesignView designView = LevelEditorApplication.Plugins.GetPlugin<DesignView>();
            ShowCommands showCommands = LevelEditorApplication.Plugins.GetPlugin<ShowCommands>();
            s_sceneCamera = new SceneCamera(((CanvasControl3D)designView.ActiveControl).Camera, showCommands);
        }

        [LanvalioPropertyDoc("SceneCamera", "The scene editor camera")]
        [LanvalioVersion("1.55")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public static SceneCamera SceneCamera
        {
            get { return CameraManager.s_sceneCamera; }
        }
    }
}
