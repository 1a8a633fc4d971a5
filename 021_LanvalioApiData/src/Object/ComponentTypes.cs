using Home.Scripting.Attributes;

namespace LanvalioApi.Data.Object
{
    /// <summary>
    /// A list of all object component types.
    /// </summary>
    [LANVALIOLibrary("Object")]
    [LanvalioClassDoc("ComponentTypes", "Lists all of the object component types")]
    [LanvalioVersion("1.60")]
    [LanvalioSeeAlso(
        typeof(HomeObject),
        typeof(ObjectComponent))]
    [LanvalioRemark(RemarkSeverity.Information,
        "Each type is used to look up a specific component in the Components dictionary accessed through " +
        "an Object's Components property")]
    [LanvalioAuthor("author@company.example")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    public class ComponentTypes
    {
        /// <summary>
        /// Every member is static, so an instance adds nothing; the public constructor is still
        /// there so the class can be created.
        /// </summary>
        public ComponentTypes()
        {
        }

        /// <summary>
        /// Active component type.
        /// </summary>
        [LanvalioFieldDoc("Active", "The active component type")]
        public static string Active = "active";

        /// <summary>
        /// ArcadeGame component type.
        /// </summary>
        [LanvalioFieldDoc("ArcadeGame", "The arcade_game component type")]
        public static string ArcadeGame = "arcade_game";

        /// <summary>
        /// Clothing component type.
        /// </summary>
        [LanvalioFieldDoc("Clothing", "The clothing component type")]
        public static string Clothing = "clothing";

        /// <summary>
        /// EmbeddedObject component type.
        /// </summary>
        [LanvalioFieldDoc("EmbeddedObject", "The embedded_object component type")]
        public static string EmbeddedObject = "embedded_object";

        /// <summary>
        /// Furniture component type.
        /// </summary>
        [LanvalioFieldDoc("Furniture", "The furniture component type")]
        public static string Furniture = "furniture";

        /// <summary>
        /// GameLaunch component type.
        /// </summary>
        [LanvalioFieldDoc("GameLaunch", "The game_launch component type")]
        public static string GameLaunch = "game_launch";

        /// <summary>
        /// Header component type.
        /// </summary>
        [LanvalioFieldDoc("Header", "The header component type")]
        public static string Header = "header";

        /// <summary>
        /// MiniGame component type.
        /// </summary>
        [LanvalioFieldDoc("MiniGame", "The mini_game component type")]
        public static string MiniGame = "mini_game";

        /// <summary>
        /// Portable component type.
        /// </summary>
        [LanvalioFieldDoc("Portable", "The portable component type")]
        public static string Portable = "portable";

        /// <summary>
        /// Targetable component type.
        /// </summary>
        [LanvalioFieldDoc("Targetable", "The targetable component type")]
        public static string Targetable = "targetable";

        /// <summary>
        /// LuaEnvironment component type.
        /// </summary>
        [LanvalioFieldDoc("LuaEnvironment", "The lua_environment component type")]
        public static string LuaEnvironment = "lua_environment";

        /// <summary>
        /// Entity component type.
        /// </summary>
        [LanvalioFieldDoc("Entity", "The entity component type")]
        public static string Entity = "entity";

        /// <summary>
        /// Particle component type.
        /// </summary>
        [LanvalioFieldDoc("Particles", "The particle component type")]
        public static string Particles = "particle";

        /// <summary>
        /// Network component type.
        /// </summary>
        [LanvalioFieldDoc("Network", "The network component type")]
        public static string Network = "network";

        /// <summary>
        /// EventTimer component type.
        /// </summary>
        [LanvalioFieldDoc("EventTimer", "The event_timer component type")]
        public static string EventTimer = "event_timer";

        /// <summary>
        /// Osd component type.
        /// </summary>
        [LanvalioFieldDoc("Osd", "The osd component type")]
        public static string Osd = "osd";

        /// <summary>
        /// Pad component type.
        /// </summary>
        [LanvalioFieldDoc("Pad", "The pad component type")]
        public static string Pad = "pad";

        /// <summary>
        /// Renderer component type.
        /// </summary>
        [LanvalioFieldDoc("Renderer", "The renderer component type")]
        public static string Renderer = "renderer";

        /// <summary>
        /// Screen component type.
        /// </summary>
        [LanvalioFieldDoc("Screen", "The screen component type")]
        public static string Screen = "screen";

        /// <summary>
        /// Camera component type.
        /// </summary>
        [LanvalioFieldDoc("Camera", "The camera component type")]
        public static string Camera = "camera";

        /// <summary>
        /// System component type.
        /// </summary>
        [LanvalioFieldDoc("System", "The system component type")]
        public static string System = "system";

        /// <summary>
        /// GameLaunchProperties component type.
        /// </summary>
        [LanvalioFieldDoc("GameLaunchProperties", "The game_launch_properties component type")]
        public static string GameLaunchProperties = "game_launch_properties";

        /// <summary>
        /// Lightcomponent type.
        /// </summary>
        [LanvalioFieldDoc("Light", "The light component type")]
        public static string Light = "light";

        /// <summary>
        /// Repertoirecomponent type.
        /// </summary>
        [LanvalioFieldDoc("Repertoire", "The repertoire component type")]
        public static string Repertoire = "repertoire";

        /// <summary>
        /// Game spawnercomponent type.
        /// </summary>
        [LanvalioFieldDoc("GameSpawner", "The game_spawner component type")]
        public static string GameSpawner = "game_spawner";

        /// <summary>
        /// Realtime gameComponent type.
        /// </summary>
        [LanvalioFieldDoc("RealTimeGame", "The realtime_game component type")]
        public static string RealTimeGame = "realtime_game";

        /// <summary>
        /// Group doorcomponent type.
        /// </summary>
        [LanvalioFieldDoc("GroupDoor", "The group_door component type")]
        public static string GroupDoor = "group_door";

        /// <summary>
        /// Resource pack component type.
        /// </summary>
        [LanvalioFieldDoc("ResourcePack", "The resource_pack component type")]
        public static string ResourcePack = "resource_pack";

        /// <summary>
        /// Memory slots component type.
        /// </summary>
        [LanvalioFieldDoc("MemorySlots", "The memory_slots component type")]
        public static string MemorySlots = "memory_slots";

        /// <summary>
        /// Scene transition component type.
        /// </summary>
        [LanvalioFieldDoc("SceneTransition", "The scene_transition component type")]
        public static string SceneTransition = "scene_transition";
    }
}
