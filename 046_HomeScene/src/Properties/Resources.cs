namespace Home.Scene.Properties
{
    /// <summary>
    /// The scene model's resources: the phrase table its DOM types load into
    /// ApplicationLocalisation.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Phrase table: a PHRASE per key, with the key in LANG ID="REF".
        /// </summary>
        internal const string localisation =
@"<LOCALISATION>
  <PHRASE><LANG ID=""REF"">Scene</LANG><LANG ID=""en-US"">Scene</LANG></PHRASE>
  <PHRASE><LANG ID=""REF"">Game Document</LANG><LANG ID=""en-US"">Game Document</LANG></PHRASE>
  <PHRASE><LANG ID=""REF"">Game Objects</LANG><LANG ID=""en-US"">Game Objects</LANG></PHRASE>
  <PHRASE><LANG ID=""REF"">Assets</LANG><LANG ID=""en-US"">Assets</LANG></PHRASE>
  <PHRASE><LANG ID=""REF"">Prototypes</LANG><LANG ID=""en-US"">Prototypes</LANG></PHRASE>
  <PHRASE><LANG ID=""REF"">Layers</LANG><LANG ID=""en-US"">Layers</LANG></PHRASE>
  <PHRASE><LANG ID=""REF"">Bookmarks</LANG><LANG ID=""en-US"">Bookmarks</LANG></PHRASE>
  <PHRASE><LANG ID=""REF"">locator</LANG><LANG ID=""en-US""> locator</LANG></PHRASE>
  <PHRASE><LANG ID=""REF"">Invalid Object name</LANG><LANG ID=""en-US"">Invalid Object name</LANG></PHRASE>
  <PHRASE><LANG ID=""REF"">Game Object Translation</LANG><LANG ID=""en-US"">Game Object Translation</LANG></PHRASE>
  <PHRASE><LANG ID=""REF"">Game Object Rotation</LANG><LANG ID=""en-US"">Game Object Rotation</LANG></PHRASE>
  <PHRASE><LANG ID=""REF"">Game Object Scale</LANG><LANG ID=""en-US"">Game Object Scale</LANG></PHRASE>
  <PHRASE><LANG ID=""REF"">Transform</LANG><LANG ID=""en-US"">Transform</LANG></PHRASE>
  <PHRASE><LANG ID=""REF"">Translation</LANG><LANG ID=""en-US"">Translation</LANG></PHRASE>
  <PHRASE><LANG ID=""REF"">Rotation</LANG><LANG ID=""en-US"">Rotation</LANG></PHRASE>
  <PHRASE><LANG ID=""REF"">Scale</LANG><LANG ID=""en-US"">Scale</LANG></PHRASE>
  <PHRASE><LANG ID=""REF"">Pivots</LANG><LANG ID=""en-US"">Pivots</LANG></PHRASE>
  <PHRASE><LANG ID=""REF"">Rotate Pivot</LANG><LANG ID=""en-US"">Rotate Pivot</LANG></PHRASE>
  <PHRASE><LANG ID=""REF"">Scale Pivot</LANG><LANG ID=""en-US"">Scale Pivot</LANG></PHRASE>
</LOCALISATION>";
    }
}
