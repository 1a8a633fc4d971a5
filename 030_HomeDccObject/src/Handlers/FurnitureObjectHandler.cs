using System.Collections.Generic;
using Home.Object;

namespace Home.Dcc.Object.Handlers
{
    /// <summary>
    /// Furniture objects: one asset may give several objects, each with its own model resource.
    /// </summary>
    public class FurnitureObjectHandler : ObjectHandler
    {
        protected override List<string> GetModelFiles(IObjectDef objectDef)
        {
            return SafeObjectAccess.SafeGetResources(objectDef.Uuid, "model");
        }

        public override ObjectType GetObjectType()
        {
            return ObjectType.Furniture;
        }
    }
}
