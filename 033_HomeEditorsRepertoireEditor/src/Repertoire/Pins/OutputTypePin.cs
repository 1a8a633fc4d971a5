using System.Drawing;

namespace Home.Editors.RepertoireEditor.Repertoire.Pins
{
  /// <summary>
  /// Pin representing a output type link
  /// </summary>
  internal class OutputTypePin : CustomPin
  {
    /// <summary>
    /// Registered as the Output pin of the locomotion list and drawn in green.
    /// </summary>
    public OutputTypePin()
      : base("outputType", typeof(bool), Color.Green)
    {
    }
  }
}
