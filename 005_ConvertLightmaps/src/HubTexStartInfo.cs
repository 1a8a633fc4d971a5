/*
 * Carries every setting for one HubTex run: Program fills the scene-wide fields once from the
 * command line, and RunTasks overwrites lightmapFormat and the three map names before each task.
 */
namespace ConvertLightmaps
{
    class HubTexStartInfo
    {
        public const string constantFlags = " -format dxtl -fill on -quiet on -maxMipLevel -1 -ps3_gamma on";

        public string sceneFolder = "";
        public string sceneName = "";
        public float brightness;
        public float contrast = 1.0f;
        public float gamma = 2.2f;
        public bool testDate = true;
        public string occlusionMap = "";
        public string bakeMap = "";
        public string rnmMap = "";
        public float texelsize;
        public LightmapType lightmapFormat;
        public int crunchQualityLevel = 100;
        public float crunchTexelsizeLimit = -1f;
        public bool crunchDebug = false;
    }
}
