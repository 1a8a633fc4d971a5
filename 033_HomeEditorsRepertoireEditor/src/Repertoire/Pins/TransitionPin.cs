using System.Drawing;

namespace Home.Editors.RepertoireEditor.Repertoire.Pins
{
  /// <summary>
  /// Pin representing a transition link
  /// </summary>
  internal class TransitionPin : CustomPin
  {
    /// <summary>
    /// Green is shared with both output pins.
    /// </summary>
    public TransitionPin()
      : base("transition", typeof(bool), Color.Green)
    {
    }
  }
}
