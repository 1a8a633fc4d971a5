using System.Drawing;

namespace Home.Editors.RepertoireEditor.Repertoire.Pins
{
  /// <summary>
  /// Pin representing a blend link
  /// </summary>
  internal class BlendPin : CustomPin
  {
    /// <summary>
    /// SeaShell is very pale, so these links show little contrast.
    /// </summary>
    public BlendPin()
      : base("blend", typeof(bool), Color.SeaShell)
    {
    }
  }
}
