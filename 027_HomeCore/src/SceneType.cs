namespace Home.Core
{
    /// <summary>
    /// The kinds of scene the client supports. HomeToolsConfig.xml names them by these member
    /// names (SupportedSceneTypes/Type/Name).
    /// </summary>
    /// <remarks>
    /// Callers written against other versions spell some members differently; they are aliases of
    /// the same values: PublicSpace = Public, PersonalSpace = Personal, PrivateArea = Personal,
    /// ClubHouse = Clubhouse = Club, Game16Space = Game16, Game32Space = Game32,
    /// Game60Space = Game60, VideoSpace = Movie = Video, PersonalVideoSpace = PersonalVideo.
    /// </remarks>
    public enum SceneType
    {
        Public,
        Personal,
        Club,
        Game16,
        Game32,
        Game60,
        Video,
        PublicNoVideo,
        PersonalVideo,
        PersonalNoVideo,
        ArcadeSpace,

        PublicSpace = Public,
        PersonalSpace = Personal,
        PrivateArea = Personal,
        ClubHouse = Club,
        Clubhouse = Club,
        Game16Space = Game16,
        Game32Space = Game32,
        Game60Space = Game60,
        VideoSpace = Video,
        Movie = Video,
        PersonalVideoSpace = PersonalVideo,
    }
}
