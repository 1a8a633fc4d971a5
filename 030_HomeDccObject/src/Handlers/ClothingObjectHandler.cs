using System.Collections.Generic;
using Home.Object;

namespace Home.Dcc.Object.Handlers
{
    /// <summary>
    /// Clothing objects: tied to the asset by the model files of their three LODs.
    /// </summary>
    public class ClothingObjectHandler : ObjectHandler
    {
        protected override List<string> GetModelFiles(IObjectDef objectDef)
        {
            return SafeObjectAccess.SafeGetClothingObjectLodResources(objectDef.Uuid);
        }

        public override ObjectType GetObjectType()
        {
            return ObjectType.Clothing;
        }

        /// <summary>
        /// The resource name a generated texture map of a clothing material is stored under, made
        /// from the rig, the shader type, the shading group and the map name.
        /// </summary>
        public static string GetGeneratedTextureMapId(string rig, string shaderType, string shadingGroup, string mapName)
        {
            return string.Format("{0}_{1}_{2}_{3}", rig, shaderType, shadingGroup, mapName).ToLower();
        }
    }
}
