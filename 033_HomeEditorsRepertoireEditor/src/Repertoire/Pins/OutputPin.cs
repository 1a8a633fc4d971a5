using System.Drawing;

namespace Home.Editors.RepertoireEditor.Repertoire.Pins
{
  /// <summary>
  /// Pin representing a output link
  /// </summary>
  internal class OutputPin : CustomPin
  {
    /// <summary>
    /// Green is shared with OutputTypePin and TransitionPin.
    /// </summary>
    public OutputPin()
      : base("output", typeof(bool), Color.Green)
    {
    }
  }
}
