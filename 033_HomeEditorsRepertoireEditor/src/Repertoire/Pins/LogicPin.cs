using System.Drawing;

namespace Home.Editors.RepertoireEditor.Repertoire.Pins
{
  /// <summary>
  /// Pin representing a logic link
  /// </summary>
  internal class LogicPin : CustomPin
  {
    /// <summary>
    /// The name "logic" is the key for its brown pen.
    /// </summary>
    public LogicPin()
      : base("logic", typeof(bool), Color.Brown)
    {
    }
  }
}
