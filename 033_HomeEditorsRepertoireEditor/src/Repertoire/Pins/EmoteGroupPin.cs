using System.Drawing;

namespace Home.Editors.RepertoireEditor.Repertoire.Pins
{
  /// <summary>
  /// Pin representing an emote group link
  /// </summary>
  internal class EmoteGroupPin : CustomPin
  {
    /// <summary>
    /// The name "emote_group" is the key for its chocolate pen.
    /// </summary>
    public EmoteGroupPin()
      : base("emote_group", typeof(bool), Color.Chocolate)
    {
    }
  }
}
