using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using Belravel.Atf.Applications;
using Belravel.Atf.VectorMath;
using Pridaren.Dom;
using Pridaren.Games.Viewers;
using Home.Scene.Interfaces;


namespace SceneEditor
{
    /// <summary>
    /// HubGame scene node wrapper
    /// </summary>
    public class HubGame : Home.Scene.Interfaces.GameObject, IHierarchical
    {
        /// <summary>
        /// Each static field is bound by name to "hubGameType" in this schema namespace. Names must
        /// match the schema exactly.
        /// </summary>
        [DomComplexTypeAttribute("hubGameType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;

        [DomMetaElementAttribute("trigger", "hubGameType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaElement TriggerElement;

        [DomMetaAttributeAttribute("min_players", "hubGameType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaAttribute MinPlayers;

        [DomMetaAttributeAttribute("max_players", "hubGameType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaAttribute MaxPlayers;

        [DomMetaAttributeAttribute("num_player_slots", "hubGameType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaAttribute NumPlayerSlots;

        [DomMetaAttributeAttribute("used_for_game_launching", "hubGameType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaAttribute UsedForGameLaunching;

        /// <summary>
        /// Overridden method to support placing constraint on immediate children types and destination
        /// </summary>
        /// <param name="obj">DomObject to be check for constraints, mostly to make sure children type is proper</param>
        protected override bool CanAttach(DomObject obj)
        {
            // Make sure the trigger child exists and has a default name
            DomObject tdo = InternalObject.GetOrCreateChild(HubGame.TriggerElement);
            // Side effect: the trigger child is created even when base.CanAttach refuses. The name
            // is set only while still default, so a user's rename is kept.
            tdo.SetAttributeIfDefault(tdo.Type.GetAttribute("name"), "Trigger");

            return base.CanAttach(obj);
        }

        /// <summary>
        /// Overridden method to return proper children for the node
        /// </summary>
        public override IEnumerable<DomObject> GetChildren()
        {
            List<DomObject> lInternalObjects = new List<DomObject>();
            // Only the trigger child is exposed; any other children stay out of the hierarchy.
            // "trigger" must match TriggerElement's name.
            DomObject tdo = InternalObject.GetChild("trigger");
            if (tdo != null)
                lInternalObjects.Add(tdo);
                        
            // The list is empty until a trigger child exists.
            return lInternalObjects;
        }
    }
}
