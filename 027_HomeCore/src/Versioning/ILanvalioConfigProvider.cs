namespace Home.Core.Versioning
{
    /// <summary>
    /// Supplies the regular expressions a LANVALIO version string is parsed with. Each has the
    /// named groups Major, MinorReleaseBuild and ReleaseType.
    /// </summary>
    public interface ILanvalioConfigProvider
    {
        string GetExpressionValidator();
        string GetLegacyExpressionValidator();
    }

    /// <summary>
    /// The version formats of the tools: "major.minor.release.build" with an optional "-type"
    /// (the current form), and "major.minor[.release]" with an optional type (the legacy form).
    /// </summary>
    public class DefaultLanvalioConfigProvider : ILanvalioConfigProvider
    {
        public string GetExpressionValidator()
        {
            return @"^(?<Major>\d+)(\.(?<MinorReleaseBuild>\d+)){3}(?<ReleaseType>[-.][A-Za-z]\w*)?$";
        }

        public string GetLegacyExpressionValidator()
        {
            // The separator is optional here ("1.5.1i"), so ReleaseType is captured by a lookbehind
            // that takes the character before the type with it: LanvalioVersion drops that first
            // character.
            return @"^(?<Major>\d+)(\.(?<MinorReleaseBuild>\d+)){1,2}([-.]?[A-Za-z]\w*(?<=(?<ReleaseType>[\d.-][A-Za-z]\w*)))?$";
        }
    }
}
