using System.Drawing;

namespace Home.Editors.RepertoireEditor.Repertoire.Pins
{
  /// <summary>
  /// Pin representing a emote link
  /// </summary>
  internal class EmotePin : CustomPin
  {
    /// <summary>
    /// Uses the name "emote" as the key for its orchid pen.
    /// </summary>
    public EmotePin()
      : base("emote", typeof(bool), Color.DarkOrchid)
    {
    }
  }
}
