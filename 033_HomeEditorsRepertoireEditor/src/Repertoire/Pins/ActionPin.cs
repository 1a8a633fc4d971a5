using System.Drawing;

namespace Home.Editors.RepertoireEditor.Repertoire.Pins
{
  /// <summary>
  /// Pin representing an action link
  /// </summary>
  internal class ActionPin : CustomPin
  {
    /// <summary>
    /// Shares the blue colour with EventPin, so only the names tell them apart.
    /// </summary>
    public ActionPin()
      : base("action", typeof(bool), Color.Blue)
    {
    }
  }
}
