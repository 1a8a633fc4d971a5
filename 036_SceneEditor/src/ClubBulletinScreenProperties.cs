/*
 * Custom property set that attaches to a DOM object only when the base check passes and the
 * object's type is ClubBulletinScreen.Type or a type derived from it. It sets up no dependencies.
 */
using System;
using Home.Editors.PropertyEditing;
using Pridaren.Dom;
using Pridaren.Dom.Editors;

namespace SceneEditor
{
    [DomObjectInterface(Stateless = true)]
    public class ClubBulletinScreenProperties : CustomProperties
    {
        protected override void SetUpDependencies()
        {
        }

        private void SetUpTriggerRadiusDependencies()
        {
        }

        protected override bool CanAttach(DomObject domObject)
        {
            if (base.CanAttach(domObject))
            {
                if (ClubBulletinScreen.Type.IsAssignableFrom(domObject.Type))
                {
                    // Works out which properties are enabled for this object at attach time,
                    // before accepting it.
                    DetermineEnabledProperties(domObject);
                    return true;
                }
            }

            return false;
        }
    }
}
