using Pridaren.Dom;

namespace SceneEditor.Graphics
{
    /// <summary>
    /// A game object that places a model: its geometry element references the model's asset.
    /// </summary>
    public class Model : DomObjectInterface
    {
        [DomComplexType("modelType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;

        [DomMetaElement("geometry", "modelType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaElement GeometryElement;
    }

    /// <summary>
    /// A game object that the game itself drives (spawn points, triggers and other entities).
    /// </summary>
    public class Entity : DomObjectInterface
    {
        [DomComplexType("entityType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;
    }

    /// <summary>
    /// A light placed in the scene.
    /// </summary>
    public class Light : DomObjectInterface
    {
        [DomComplexType("lightType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;
    }
}
