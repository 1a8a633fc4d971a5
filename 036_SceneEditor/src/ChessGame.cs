/*
 * Sets up a chess game node for exactly two players: on attach, the minimum, maximum and slot
 * counts become 2 unless already set.
 */
using System;

using Pridaren.Dom;
using SceneEditor;

namespace SceneEditor
{
    public class ChessGame : HubGame
    {
        [DomComplexType("chessGameType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;

        protected override void OnAfterAttach()
        {
            InternalObject.SetAttributeIfDefault(MinPlayers, 2);
            InternalObject.SetAttributeIfDefault(MaxPlayers, 2);
            InternalObject.SetAttributeIfDefault(NumPlayerSlots, 2);
        }
    }
}
