/*
 * Contract for a named sound that may be flagged hidden.
 */
namespace Home.Scene.Interfaces.Sound.SCREAM
{
    public interface ISound
    {
        bool Hidden { get; }
        string Name { get; }

    }
}
