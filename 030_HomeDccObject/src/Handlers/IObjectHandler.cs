/*
 * Declares what a handler for one object type provides: the resources a scene uses, creating
 * objects by uuid, automatic updates and manual-update checks, finding an asset's objects, a
 * maximum object count and its type.
 */
namespace Home.Dcc.Object.Handlers
{
    public interface IObjectHandler
    {
        System.String[] GetResourcesUsed(SceneInfo sceneInfo);

        Home.Object.Uuid Create(Home.Object.Uuid uuid, SceneInfo sceneInfo);

        bool AutoUpdate(Home.Object.Uuid uuid, SceneInfo sceneInfo, out System.String whatChanged);

        bool NeedsManualUpdate(Home.Object.Uuid uuid, SceneInfo sceneInfo, out System.String why);

        System.Collections.Generic.List<Home.Object.Uuid> GetObjects(System.String assetFolder, System.String assetName);

        int GetMaxNumObjects();

        ObjectType GetObjectType();
    }
}
