using System.Drawing;

namespace Home.Editors.RepertoireEditor.Repertoire.Pins
{
  /// <summary>
  /// Pin representing a state link
  /// </summary>
  internal class StatePin : CustomPin
  {
    /// <summary>
    /// Serves as the input pin of the locomotion state.
    /// </summary>
    public StatePin()
      : base("state", typeof(bool), Color.Red)
    {
    }
  }
}
