// The names of the repertoire editor's images, as ResourceUtil looks them up. No art ships with the
// first commit, so ResourceUtil hands out blank placeholders of the size asked for.
namespace Home.Editors.RepertoireEditor
{
    /// <summary>
    /// Lookup keys for images; each value is spelled the same as its field, so a key can be found
    /// by searching for either. Being static readonly rather than const, the strings are read at
    /// run time, so assemblies using them pick up a changed value without being rebuilt.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Kept in alphabetical order; Action, Behaviour, Emote, Transition and Tree each have a
        /// List name beside their Image name, while the others have only an Image name.
        /// </summary>
        public static readonly string ActionImage = "ActionImage";
        public static readonly string ActionList = "ActionList";
        public static readonly string AndImage = "AndImage";
        public static readonly string BehaviourImage = "BehaviourImage";
        public static readonly string BehaviourList = "BehaviourList";
        public static readonly string BlendAnimationImage = "BlendAnimationImage";
        public static readonly string ComparisonImage = "ComparisonImage";
        public static readonly string ConditionImage = "ConditionImage";
        public static readonly string EmoteImage = "EmoteImage";
        public static readonly string EmoteList = "EmoteList";
        public static readonly string ErrorImage = "ErrorImage";
        public static readonly string FatalErrorImage = "FatalErrorImage";
        public static readonly string InfoImage = "InfoImage";
        public static readonly string LeafImage = "LeafImage";
        public static readonly string LocomotionImage = "LocomotionImage";
        public static readonly string OrImage = "OrImage";
        public static readonly string OutputImage = "OutputImage";
        public static readonly string RegionImage = "RegionImage";
        public static readonly string RepertoireImage = "RepertoireImage";
        public static readonly string ResultImage = "ResultImage";
        public static readonly string SkeletalAnimationImage = "SkeletalAnimationImage";
        public static readonly string StateImage = "StateImage";
        public static readonly string TransitionImage = "TransitionImage";
        public static readonly string TransitionList = "TransitionList";
        public static readonly string TreeImage = "TreeImage";
        public static readonly string TreeList = "TreeList";
        public static readonly string WarningImage = "WarningImage";
    }
}
