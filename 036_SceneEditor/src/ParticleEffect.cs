/*
 * On attach, sets a particle effect's editor attribute to "sceneeditor" if it still holds its
 * default value, then lets base attach handling run.
 */
using Home.Scene.Interfaces;
using Pridaren.Dom;

namespace SceneEditor
{
    /// <summary>
    /// Particle effect placed in the scene
    /// </summary>
    public class ParticleEffect : GameObject, IHierarchical
    {
        [DomComplexType("ATGParticleEffectType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;

        [DomMetaAttributeAttribute("editor", "ATGParticleEffectType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaAttribute EditorAttribute;

        protected override void OnAfterAttach()
        {
            // This runs before base.OnAfterAttach, so base handling sees the filled editor value.
            InternalObject.SetAttributeIfDefault(EditorAttribute, "sceneeditor");
            base.OnAfterAttach();
        }
    }
}
