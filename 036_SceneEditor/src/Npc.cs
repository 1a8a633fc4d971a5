/*
 * Exposes an NPC's speech children as its hierarchy children. It also gives each newly inserted
 * speech child an index attribute taken from how many speech children exist.
 */
using System.Collections.Generic;
using Pridaren.Dom;

namespace SceneEditor
{
    /// <summary>
    /// Non-player character element holding indexed dialogue children
    /// </summary>
    public class Npc : DomObjectInterface, IHierarchical
    {
        [DomComplexType("npcType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;

        [DomMetaElement("speech", "npcType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaElement DialogueElement;

        public override IEnumerable<DomObject> GetChildren()
        {
            var children = new List<DomObject>();
            children.AddRange(InternalObject.GetChildren(DialogueElement));
            return children;
        }

        protected override void OnChildInserted(ChildEventArgs e)
        {
            // Only children whose type equals the speech element's type get an index; any other
            // inserted child is left as it is.
            if (e.NewChild.Type == DialogueElement.Type)
            {
                var dialogues = new List<DomObject>();
                dialogues.AddRange(InternalObject.GetChildren(DialogueElement));
                // The index is the speech child count minus one, so with three speech children the
                // new one gets 2. That equals its position only if it was appended last.
                int index = dialogues.Count - 1;
                e.NewChild.SetAttribute("index", index);
            }
        }
    }
}
