using System.Drawing;

namespace Home.Editors.RepertoireEditor.Repertoire.Pins
{
  /// <summary>
  /// Pin representing an emote group list link
  /// </summary>
  internal class EmoteGroupListPin : CustomPin
  {
    /// <summary>
    /// Keep this name apart from "emote_group", which is a similar pen key.
    /// </summary>
    public EmoteGroupListPin()
      : base("emote_group_list", typeof(bool), Color.BlueViolet)
    {
    }
  }
}
