using System.Drawing;

namespace Home.Editors.RepertoireEditor.Repertoire.Pins
{
  /// <summary>
  /// Pin representing an emote region link
  /// </summary>
  internal class EmoteRegionPin : CustomPin
  {
    /// <summary>
    /// The name holds an underscore and has to stay unique among the pens.
    /// </summary>
    public EmoteRegionPin()
      : base("emote_region", typeof(bool), Color.DarkTurquoise)
    {
    }
  }
}
