using System.Drawing;

namespace Home.Editors.RepertoireEditor.Repertoire.Pins
{
  /// <summary>
  /// Pin representing a value link
  /// </summary>
  internal class ValuePin : CustomPin
  {
    /// <summary>
    /// The name "value" is the key for its slate grey pen.
    /// </summary>
    public ValuePin()
      : base("value", typeof(bool), Color.SlateGray)
    {
    }
  }
}
