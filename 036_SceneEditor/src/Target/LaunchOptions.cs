/*
 * Declares two option classes with no members, one internal and one public.
 */
namespace SceneEditor.Target
{
    internal class LaunchOptions
    {
    }

    public class SceneOptions
    {
    }
}
