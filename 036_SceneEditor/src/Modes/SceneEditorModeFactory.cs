/*
 * "Audio Mode" yields an AudioMode; any other name, including an unknown one, yields a DesignMode
 * carrying that name.
 */
namespace SceneEditor.Modes
{
    public class SceneEditorModeFactory
    {
        public static SceneEditorMode CreateMode(string name)
        {
            switch( name )
            {
                case "Audio Mode":
                    return new AudioMode(name);
                default:
                    return new DesignMode(name);
            }
        }
    }
}
