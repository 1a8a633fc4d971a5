namespace Home.Scene.Interfaces
{
    /// <summary>
    /// The other half of Game: the phrase table its folder names come from.
    /// </summary>
    public partial class Game
    {
        /// <summary>
        /// The scene model's shared phrase table (ApplicationLocalisation.Localisation).
        /// </summary>
        private static Home.Localisation.Localisation Localisation
        {
            get { return ApplicationLocalisation.Localisation; }
        }
    }
}
