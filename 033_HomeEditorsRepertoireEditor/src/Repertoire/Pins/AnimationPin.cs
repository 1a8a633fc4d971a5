using System.Drawing;

namespace Home.Editors.RepertoireEditor.Repertoire.Pins
{
  /// <summary>
  /// Pin representing an animation link
  /// </summary>
  internal class AnimationPin : CustomPin
  {
    /// <summary>
    /// Used for the animation output that only exists for backwards compatibility.
    /// </summary>
    public AnimationPin()
      : base("animation", typeof(bool), Color.DarkMagenta)
    {
    }
  }
}
