// Stand-in for the outside Pridaren framework: the names of the game editors' images, as the image
// service knows them. Written from this project's callers.
namespace Pridaren.Games
{
    /// <summary>
    /// Image names of the game object tree.
    /// </summary>
    public static class Resources
    {
        public const string GameObjectFolderImage = "GameObjectFolderImage";
        public const string GameObjectImage = "GameObjectImage";
        public const string GroupImage = "GroupImage";
    }
}
