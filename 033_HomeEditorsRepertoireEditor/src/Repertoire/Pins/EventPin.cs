using System.Drawing;

namespace Home.Editors.RepertoireEditor.Repertoire.Pins
{
  /// <summary>
  /// Pin representing a event link
  /// </summary>
  internal class EventPin : CustomPin
  {
    /// <summary>
    /// Shares blue with ActionPin, so the two cannot be told apart by colour.
    /// </summary>
    public EventPin()
      : base("event", typeof(bool), Color.Blue)
    {
    }
  }
}
