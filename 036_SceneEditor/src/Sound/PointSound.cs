/*
 * Defines DOM adapters for point sound objects in the scene editor. The base PointSound fills in
 * schema defaults for its own attributes after attach, keeps sound_type in step with the sound
 * asset, reports no children and refuses to delete any sound emitter child. The cone, cube and
 * cylinder variants replace child listing: each GetChildren call gets or creates one emitter
 * element and gives it a default name, and the cylinder also tilts its object the first time.
 * Because CanAttach calls the virtual GetChildren, those emitters exist before base.CanAttach
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Belravel.Atf;
using Home.Assets;
using Home.Scene.Interfaces;
using Pridaren.Dom;
using SceneEditor.Internal;

namespace SceneEditor.Sound
{
    public class PointSound : DomObjectInterface, IHierarchical, IVisibleInMode, IProtectedChildren
    {
        /// <summary>
        /// DOM Type.</summary>
        [DomComplexTypeAttribute("pointSoundType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;

        /// <summary>
        /// An attribute on this type.</summary>
        [DomMetaAttributeAttribute("falloff_start", "pointSoundType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaAttribute FallOffStart;

        /// <summary>
        /// An attribute on this type.</summary>
        [DomMetaAttributeAttribute("falloff_end", "pointSoundType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaAttribute FallOffEnd;

        /// <summary>
        /// Element for the emitter child of a plain point sound. The shaped subclasses hide it with
        /// their own Emitter fields, so inside their GetChildren the name Emitter binds to the
        /// subclass element, not to this one.
        /// </summary>
        [DomMetaElementAttribute("default_emitter", "pointSoundType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaElement Emitter;


        /// <summary>
        /// The GetChildren result is discarded. The call matters for the shaped subclasses, whose
        /// override creates and names the emitter child as a side effect. For a plain PointSound it
        /// returns an empty array and changes nothing.
        /// </summary>
        protected override bool CanAttach(Pridaren.Dom.DomObject domObject)
        {
            //child collection has to be preserved b/c children need to be recalculated 
            GetChildren();
            return base.CanAttach(domObject);
        }

        protected override void OnAfterAttach()
        {
            // RenderPointSound.CanAttach also assigns this property, and its Render compares the
            // value with the current mode's name.
            m_visibleInMode = "";
            foreach (var attribute in InternalObject.Type.Attributes)
            {
                // Only attributes added beyond the GameObject type are touched. Each one's own
                // DefaultValue is passed to SetAttributeIfDefault, and attributes inherited from
                // GameObject are left to the base class.
                if (!GameObject.Type.Attributes.Contains(attribute))
                    InternalObject.SetAttributeIfDefault(attribute, attribute.DefaultValue);
            }
            base.OnAfterAttach();
        }

        public override IEnumerable<DomObject> GetChildren()
        {
            // A plain point sound exposes no children to the hierarchy, even though its type
            // declares a default_emitter element.
            return new DomObject[] {};
        }
        
        /// <summary>
        /// Method for updating what sound_type is set to according to the current sound asset
        /// </summary>
        protected override void OnAttributeChanged(Pridaren.Dom.AttributeEventArgs e)
        {
            // Changing the sound asset also rewrites sound_type with the root type that BankLister
            // reports for the new value. The value is converted with ToString; a null new value
            // clears sound_type.
            if (e.MetaAttribute.Name == "sound")
            {
                BankLister bankLister = LevelEditorApplication.Plugins.GetPlugin<BankLister>();
                string root = e.NewValue == null ? null : bankLister.GetRootType(e.NewValue.ToString());
                InternalObject.SetAttribute("sound_type", root);
            }
            base.OnAttributeChanged(e);
        }


        #region IVisible Member

        /// <summary>
        /// Name of the editor mode this object is drawn in; it is empty after a base attach.
        /// </summary>
        string m_visibleInMode;
        public string VisibleInMode
        {
            get { return m_visibleInMode;}
            set { m_visibleInMode = value;}
        }

        #endregion
        #region IProtectedChildren Members

        public bool CanDeleteChild(DomObject child)
        {
            // IsAssignableFrom makes this refuse emitter subtypes as well as SoundEmitter itself;
            // every other child may be deleted.
            if (SoundEmitter.Type.IsAssignableFrom(child.Type))
                return false;
            return true;
        }

        #endregion
    }
    public class ConePointSound : PointSound
    {
        /// <summary>
        /// DOM Type.</summary>
        [DomComplexTypeAttribute("conePointSoundType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        new public static DomComplexType Type;

        [DomMetaElementAttribute("emitter", "conePointSoundType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        new public static DomMetaElement Emitter;


        /// <summary>
        /// Overrides without calling base.OnAfterAttach, so for this type neither the attribute
        /// default pass nor the reset of VisibleInMode runs. The cube and cylinder do the same.
        /// </summary>
        protected override void OnAfterAttach()
        {
            //No automatic creation of the sound emitter
        }
        public override IEnumerable<DomObject> GetChildren()
        {
             var children = new List<DomObject>();

             // Runs on every hierarchy query and from CanAttach, so it has to tolerate repeats.
             // GetOrCreateChild reuses an existing emitter, and the name is written only while it
             // still holds its default, so a user-chosen name survives.
             DomObject emitter = InternalObject.GetOrCreateChild(Emitter);
             emitter.SetAttributeIfDefault(emitter.Type.GetAttribute("name"), "Emitter");
             children.Add(emitter);

            return children;
        }
    
    }
    public class CubePointSound : PointSound
    {
        /// <summary>
        /// DOM Type.</summary>
        [DomComplexTypeAttribute("cubePointSoundType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        new public static DomComplexType Type;

        [DomMetaElementAttribute("emitter", "cubePointSoundType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        new public static DomMetaElement Emitter;


        protected override void OnAfterAttach()
        {
            //No automatic creation of the sound emitter
        }
        public override IEnumerable<DomObject> GetChildren()
        {
            var children = new List<DomObject>();

            // Same get-or-create pattern as the cone; the returned list holds exactly this one
            // emitter.
            DomObject emitter = InternalObject.GetOrCreateChild(Emitter);
            emitter.SetAttributeIfDefault(emitter.Type.GetAttribute("name"), "Emitter");
            children.Add(emitter);

            return children;
        }
    }
    public class CylinderPointSound : PointSound
    {
        /// <summary>
        /// DOM Type.</summary>
        [DomComplexTypeAttribute("cylinderPointSoundType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        new public static DomComplexType Type;

        [DomMetaElementAttribute("emitter", "cylinderPointSoundType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        new public static DomMetaElement Emitter;

        protected override void OnAfterAttach()
        {
            //No automatic creation of the sound emitter
        }
        public override IEnumerable<DomObject> GetChildren()
        {
            var children = new List<DomObject>();

            DomObject emitter = InternalObject.GetOrCreateChild(Emitter);
            DomMetaAttribute name = emitter.Type.GetAttribute("name");
            // Runs only while the name still holds its default, which is the case for a newly
            // created emitter. Once the emitter is named, later calls skip both steps, so a
            // rotation the user sets afterwards is kept.
            if (emitter.IsAttributeSetToDefault(name))
            {
                emitter.SetAttributeIfDefault(name, "Emitter");
                //by default the cylinder point-sound isn't 'up'
                GameObject extInt = InternalObject.CreateInterface<GameObject>();
                // Rotates the sound object itself, not the emitter, by -π/2 about X, which is -90
                // degrees.
                extInt.Rotation = new Belravel.Atf.VectorMath.Vec3F(-(float)Math.PI/2, 0, 0);
            }
            children.Add(emitter);

            return children;
        }
    }
}
