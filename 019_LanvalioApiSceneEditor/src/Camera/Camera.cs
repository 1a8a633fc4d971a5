using System;
using LanvalioApi.Core.Maths;
using Home.Scripting.Attributes;

namespace LanvalioApi.SceneEditor.Camera
{
    /// <summary>
    /// Lanvalio class representing a camera.
    /// </summary>
    /// <seealso cref="LanvalioApi.SceneEditor.Camera.SceneCamera"/>
    /// <seealso cref="LanvalioApi.SceneEditor.Camera.CameraManager"/>
    [LanvalioClassDoc("Camera", "The Camera class is the basis for derived camera classes in the LanvalioApi such as SceneCamera.")]
    [LanvalioSeeAlso(new Type[] { typeof(CameraManager), typeof(SceneCamera) })]
    [LanvalioVersion("1.55")]
    [LanvalioAuthor("camera_author@studio.example")]
    [LanvalioTest("Tests/Camera_test.py")]
    [LANVALIOLibrary("Camera")]
    [LanvalioExample("Examples/camera_example.py")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    public abstract class Camera
    {
        /// <summary>
        /// Level editor camera being used
        /// </summary>
        internal Belravel.Atf.Rendering.Camera m_camera;

        /// <summary>
        /// Our internal reference to the position of the camera vector
        /// </summary>
        private LanvalioApi.Core.Maths.Vector3 m_cameraPos;

        /// <summary>
        /// Our internal reference to the look at vector
        /// </summary>
        private LanvalioApi.Core.Maths.Vector3 m_cameraLookAt;

        /// <summary>
        /// Constructor for the camera
        /// </summary>
        internal Camera(Belravel.Atf.Rendering.Camera camera)
        {
            // Subscribing here ties this wrapper's lifetime to the editor camera; the handler is
            // never removed, so the editor camera keeps this object reachable.
            this.m_camera = camera;
            this.m_camera.CameraChanged += InternalCameraChanged;
            // Snapshots are copied into our own Vector3 so scripts never hold the editor's Vec3F;
            // the getters refresh them before returning.
            this.m_cameraPos = new Vector3(this.m_camera.WorldEye.X, this.m_camera.WorldEye.Y, this.m_camera.WorldEye.Z);
            this.m_cameraLookAt = new Vector3(this.m_camera.LookAtPoint.X, this.m_camera.LookAtPoint.Y, this.m_camera.LookAtPoint.Z);
        }

        /// <summary>
        /// We check for an internal camera change and then inform the LANVALIO level
        /// </summary>
        internal void InternalCameraChanged(object sender, EventArgs e)
        {
            // Null means no script has subscribed yet; invoking a null event would throw.
            if (CameraChanged != null)
            {
                // The sender is passed as null, so script handlers cannot tell which camera
                // changed from the sender argument.
                CameraChanged(null, e);
            }
        }

        /// <summary>
       /// Event handler run when the camera is changed in the scene editor.
       /// </summary>
        [LanvalioEventDoc("CameraChanged", "Fired everytime the camera is modified in the scene editor")]
        [LanvalioVersion("1.55")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public event System.EventHandler<System.EventArgs> CameraChanged;

        /// <summary>
        /// The position vector of the camera.
        /// </summary>
        [LanvalioPropertyDoc("Position", "The position of the camera")]
        [LanvalioVersion("1.55")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public Vector3 Position
        {
            get
            {
                // The same cached Vector3 is refreshed and returned on every read, so a script
                // holding an earlier result sees it change on the next read.
                m_cameraPos.X = this.m_camera.WorldEye.X;
                m_cameraPos.Y = this.m_camera.WorldEye.Y;
                m_cameraPos.Z = this.m_camera.WorldEye.Z;
                return m_cameraPos;
            }
            set
            {
                // Only the eye position is passed, so the look-at point and up axis are left to
                // the editor camera's one-argument Set.
                this.m_camera.Set(new Belravel.Atf.VectorMath.Vec3F(value.X, value.Y, value.Z));
            }
        }
        /// <summary>
        /// The LookAt vector of the camera.
        /// </summary>
        [LanvalioPropertyDoc("LookAt", "The LookAt vector (direction) of the camera")]
        [LanvalioVersion("1.55")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public Vector3 LookAt
        {
            get
            {
                // As with Position, the cached instance is overwritten in place and the same
                // object is handed back.
                m_cameraLookAt.X = this.m_camera.LookAtPoint.X;
                m_cameraLookAt.Y = this.m_camera.LookAtPoint.Y;
                m_cameraLookAt.Z = this.m_camera.LookAtPoint.Z;
                return m_cameraLookAt;
            }
            set
            {
                // Keeps the current eye and forces world Y as up; a look-at point straight above
                // or below the eye makes the view direction parallel to up.
                this.m_camera.Set(this.m_camera.WorldEye, new Belravel.Atf.VectorMath.Vec3F(value.X, value.Y, value.Z), Belravel.Atf.VectorMath.Vec3F.YAxis);
            }
        }
    }
}
