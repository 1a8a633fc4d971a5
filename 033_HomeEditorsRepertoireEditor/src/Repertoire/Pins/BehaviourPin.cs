using System.Drawing;

namespace Home.Editors.RepertoireEditor.Repertoire.Pins
{
  /// <summary>
  /// Pin representing a behaviour link
  /// </summary>
  internal class BehaviourPin : CustomPin
  {
    /// <summary>
    /// Uses the name "behaviour" as the key for its orange pen.
    /// </summary>
    public BehaviourPin()
      : base("behaviour", typeof(bool), Color.Orange)
    {
    }
  }
}
