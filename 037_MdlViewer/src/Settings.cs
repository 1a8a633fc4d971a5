/*
 * Holds process-wide viewer state as public static fields: the loaded model, skeleton, particle,
 * texture and view objects, plus rendering options and model statistics. Any code can read or
 * overwrite these fields, and each value lasts until it is reassigned.
 */
using System.Drawing;
using OpenTK.Graphics;

public class Settings
{
    public static bool doSkinning = false;
    public static Home.Model.Load.ModelData m_modelData;
    public static MdlViewer.SkeletonData m_skeletonData;
    public static MdlViewer.ParticlePhysics m_particlePhysics;
    public static MdlViewer.TextureManager m_textureManager;
    public static string m_curPathname;

    public static float CameraFov = 90f;
    public static bool lighting = true;
    public static bool wireframe = false;

    /// <summary>
    /// The three-argument FromArgb gives a fully opaque colour.
    /// </summary>
    public static Color backgroundColour = Color.FromArgb(212, 238, 251);
    public static Color ambientColour = Color.FromArgb(46, 46, 50);
    public static Color lightColour = Color.FromArgb(255, 253, 230);

    /// <summary>
    /// These statistics keep their language defaults of zero, null or false until they are
    /// assigned.
    /// </summary>
    public static long fileSize;
    public static string modelVersion;
    public static int numMeshes;
    public static int numMaterials;
    public static int numTriangles;
    public static int numVertices;
    public static bool overrideColour;
    public static bool overrideNormal;
    public static bool overrideSpecular;
    public static int uvSet;

    public static MdlViewer.GLView glView;

    public static string TexFolderBase = "";
}
