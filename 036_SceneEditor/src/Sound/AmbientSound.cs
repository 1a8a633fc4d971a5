using System;
using Pridaren.Dom;
using Pridaren.Dom.Rendering;

namespace SceneEditor.Sound
{
    public class AmbientSound : DomObjectInterface,
        IVisibleInMode
    {
        /// <summary>
        /// Attribute is provided to specify a custom SceneDomNode type that
        /// automatically creates a DomComplexType for this class and registers it
        /// with the Atf.Dom system if the Belravel.Atf.Dom.SceneDomTypeLibrary is being used
        /// </summary>
        [DomComplexType("ambientSoundType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;


        /// <summary>
        /// Adds no check of its own; any object the base class accepts can be attached.
        /// </summary>
        protected override bool CanAttach(DomObject domObject)
        {
            return base.CanAttach(domObject);
        }

        protected override void OnAttributeChanged(AttributeEventArgs e)
        {
            // Whenever the chosen sound changes, sound_type is rewritten to the top-level tree
            // category holding that value; it is set to null if no listed category contains it.
            if (e.MetaAttribute.Name == "ambient_sound")
            {
                BankLister plugin = LevelEditorApplication.Plugins.GetPlugin<BankLister>();
                string s = e.NewValue == null ? null : plugin.GetRootType(e.NewValue.ToString());

                InternalObject.SetAttribute("sound_type", s);
            }

            base.OnAttributeChanged(e);
        }
        #region IVisibleInMode members

        /// <summary>
        /// Fixed to "Audio Mode"; the setter ignores any value assigned to it.
        /// </summary>
        public string VisibleInMode
        {
            get { return "Audio Mode"; }
            set { /* can't change this property */ }
        }
        #endregion

  }
}
