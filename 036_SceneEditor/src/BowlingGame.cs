using System;
using System.Collections.Generic;

using Pridaren.Dom;
using SceneEditor;

namespace SceneEditor
{
    public class BowlingGame : HubGame
    {
        [DomComplexType("bowlingGameType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;
        [DomMetaElement("seat", "bowlingGameType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaElement SeatElement;

        /// <summary>
        /// Ensures four seats named "Seat 0" to "Seat 3", unless a seat name was already set.
        /// Seats the game already has are kept; only the missing ones are added.
        /// </summary>
        protected override void OnAfterAttach()
        {
            IList<DomObject> seats = InternalObject.GetChildren(SeatElement);
            for (int i = 0; i < 4; ++i)
            {
                if (seats.Count <= i)
                    seats.Add(InternalObject.CreateChild(SeatElement));
                DomObject seat = seats[i];
                seat.SetAttributeIfDefault(seat.Type.GetAttribute("name"), "Seat " + i.ToString());
            }
            // Unlike the chess and draughts games, these are set unconditionally, so a bowling
            // game always attaches with 2 to 4 players and 4 slots, overwriting saved values.
            InternalObject.SetAttribute(MinPlayers, 2);
            InternalObject.SetAttribute(MaxPlayers, 4);
            InternalObject.SetAttribute(NumPlayerSlots, 4);
        }

        public override IEnumerable<DomObject> GetChildren()
        {
            List<DomObject> children = new List<DomObject>();
            children.AddRange(InternalObject.GetChildren(SeatElement));
            return children;
        }
    }

}
