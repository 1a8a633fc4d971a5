namespace Home.Editors.RepertoireEditor.ObjectEditor.ObjectWizard
{
    /// <summary>
    /// Enumeration of supported object archetypes.
    /// </summary>
    public enum SupportedObjectType
    {
        /// <summary>
        /// An unsupported object typre.
        /// </summary>
        Unsupported,
        /// <summary>
        /// A mini-game.
        /// </summary>
        MiniGame,
        /// <summary>
        /// A full body suit.
        /// </summary>
        FullBodySuit,
        /// <summary>
        /// A real-time-game
        /// </summary>
        RealTimeGame,
        /// <summary>
        /// An object acting as a locomotion tember.
        /// </summary>
        LocomotionItem,
        /// <summary>
        /// An object acting as a animation resource pack member.
        /// </summary>
        AnimationResourcePack
    }
}
