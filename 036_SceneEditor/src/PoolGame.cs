/*
 * On attach, sets a pool game's minimum players, maximum players and player slot count to 2, each
 * only if it still holds its default value.
 */
using Pridaren.Dom;

namespace SceneEditor
{
    /// <summary>
    /// Two player pool hub game
    /// </summary>
    public class PoolGame : HubGame
    {
        /// <summary>
        /// The new modifier hides HubGame.Type, so this class binds its own complex type.
        /// </summary>
        [DomComplexType("poolGameType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static new DomComplexType Type;

        protected override void OnAfterAttach()
        {
            InternalObject.SetAttributeIfDefault(HubGame.MinPlayers, 2);
            InternalObject.SetAttributeIfDefault(HubGame.MaxPlayers, 2);
            InternalObject.SetAttributeIfDefault(HubGame.NumPlayerSlots, 2);
        }
    }
}
