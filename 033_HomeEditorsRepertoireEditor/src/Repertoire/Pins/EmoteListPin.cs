using System.Drawing;

namespace Home.Editors.RepertoireEditor.Repertoire.Pins
{
  /// <summary>
  /// Pin representing an emote list link
  /// </summary>
  internal class EmoteListPin : CustomPin
  {
    /// <summary>
    /// The name "emote_list" is the key for its orange red pen.
    /// </summary>
    public EmoteListPin()
      : base("emote_list", typeof(bool), Color.OrangeRed)
    {
    }
  }
}
