using System.Drawing;

namespace Home.Editors.RepertoireEditor.Repertoire.Pins
{
  /// <summary>
  /// Pin representing a locomotion link
  /// </summary>
  internal class LocomotionPin : CustomPin
  {
    /// <summary>
    /// The name "locomotion" is the pen key for the Locomotions output.
    /// </summary>
    public LocomotionPin()
      : base("locomotion", typeof(bool), Color.SlateBlue)
    {
    }
  }
}
