/*
 * Binds the sound-related schema types of the scene to DOM interface classes: banks, emitters,
 * portals, sound URI assets, zones, subzones and sphere point sounds. Each static DomComplexType,
 * DomMetaElement or DomMetaAttribute field is tied by its attribute to a type, element or
 * attribute name in a schema namespace. Most classes report "Audio Mode" as the only mode they
 * show in. SoundEmitter re-applies its float defaults on attach, SoundZone keeps a subzone child
 * and a sound_type matching its sound, and SpherePointSound exposes a single emitter child.
 */
using System.Linq;
using System;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Rendering;
using Belravel.Atf.VectorMath;
using Pridaren.Games;
using RenderObject=Pridaren.Dom.Rendering.RenderObject;
using Pridaren.Games.Editors;
using Pridaren.Games.Viewers;
using Belravel.Atf.Rendering;
using Belravel.Atf.Rendering.OpenGL;
using SceneEditor.Modes;
using Pridaren.Editors.Plugins;
using System.Collections.Generic;
using Home.Scene.Interfaces;
using Home.Assets;
using Pridaren.Dom.Internal;
using Asset = Home.Scene.Interfaces.Asset;

namespace SceneEditor.Sound
{
    /// <summary>
    /// Base class for soundbank document type.
    /// </summary>
    public class SoundBank : DomObjectInterface, IVisibleInMode
    {
        /// <summary>
        /// The getter is fixed and the setter discards its value, so every soundbank reports Audio
        /// Mode whatever is assigned.
        /// </summary>
        public string VisibleInMode
        {
            get
            {
                return "Audio Mode";
            }
            set
            {
            }
        }

        [DomComplexType("soundBankType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;

        [DomMetaElement("file", "soundBankType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaElement FileElement;
    }

    class SoundBankItem : DomObjectInterface
    {
    }

    /// <summary>
    /// Base class for soundemitter type.
    /// </summary>
    public class SoundEmitter : DomObjectInterface, IVisibleInMode
    {
        public string VisibleInMode
        {
            get
            {
                return "Audio Mode";
            }
            set
            {
            }
        }

        [DomComplexType("soundEmitterType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;

        /// <summary>
        /// Walks from this object up through its parents, lifting the lock on each locked ILockable
        /// and recording it, then touches attributes, then locks the recorded ones again.
        /// </summary>
        protected override void OnAfterAttach()
        {
            List<ILockable> lockables = new List<ILockable>();
            DomObject p = InternalObject;
            while (p != null)
            {
                ILockable lockable = p.CreateInterface<ILockable>();
                if (lockable != null && lockable.IsLocked)
                {
                    lockables.Add(lockable);
                    lockable.InternalObject.SetAttribute(lockable.LockedAttribute, false);
                }
                p = p.Parent;
            }

            foreach (DomMetaAttribute attr in InternalObject.Type.Attributes)
            {
                // Attributes that belong to the GameObject type are left alone.
                if (!GameObject.Type.Attributes.Contains(attr))
                {
                    // Only float attributes still at their default are touched: with a default of
                    // 2.5, the value is set to 3.5 and then back to 2.5, so it ends where it began
                    // but has been written twice.
                    if (InternalObject.IsAttributeSetToDefault(attr) &&
                        attr.DefaultValue is float)
                    {
                        float f = (float)attr.DefaultValue;

                        InternalObject.SetAttribute(attr, f + 1.0f);
                        InternalObject.SetAttribute(attr, attr.DefaultValue);
                    }
                }
            }

            // Only objects that were locked before are locked again; ones that were already
            // unlocked stay so.
            foreach (ILockable lockable in lockables)
            {
                lockable.InternalObject.SetAttribute(lockable.LockedAttribute, true);
            }

            base.OnAfterAttach();
        }
    }

    /// <summary>
    /// Base class for soundportal type.
    /// </summary>
    public class SoundPortal : DomObjectInterface, IVisibleInMode
    {
        public string VisibleInMode
        {
            get
            {
                return "Audio Mode";
            }
            set
            {
            }
        }

        /// <summary>
        /// Reads and writes the Visible of the object's GameObject interface; RenderSoundPortal
        /// checks this before drawing.
        /// </summary>
        public bool Visible
        {
            get
            {
                return As<GameObject>().Visible;
            }
            set
            {
                As<GameObject>().Visible = value;
            }
        }

        [DomComplexType("soundPortalType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;
    }

    public class SoundUriAsset : Asset
    {
        [DomComplexType("soundUriAssetType", "gap")]
        public static DomComplexType Type;

        [DomMetaAttribute("uri", "soundUriAssetType", "gap")]
        public static DomMetaAttribute UriAssetAttribute;

        [DomMetaAttribute("sound_type", "soundUriAssetType", "gap")]
        public static DomMetaAttribute SoundTypeAttribute;

        public string Uri
        {
            get
            {
                // Read by attribute name; a value that is not a string yields null because of the
                // as cast.
                return this.InternalObject.GetAttribute("uri") as string;
            }

            set
            {
                this.InternalObject.SetAttribute("uri", value);
            }
        }

        public string SoundType
        {
            get
            {
                return this.InternalObject.GetAttribute("sound_type") as string;
            }

            set
            {
                this.InternalObject.SetAttribute("sound_type", value);
            }
        }

        public DomUri SourceUri 
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
    }

    /// <summary>
    /// Base class for subzone type.
    /// </summary>
    public class SubSoundZone : GameObject, IVisibleInMode
    {
        public string VisibleInMode
        {
            get
            {
                return "Audio Mode";
            }
            set
            {
            }
        }

        [DomComplexType("subSoundZoneType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;
    }

    /// <summary>
    /// Base class for soundzone type.
    /// </summary>
    public class SoundZone : GameObject, IHierarchical, IVisibleInMode
    {
        public string VisibleInMode
        {
            get
            {
                return "Audio Mode";
            }
            set
            {
            }
        }

        [DomComplexType("soundZone2Type", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;

        protected override void OnAfterAttach()
        {
            // Ensures a subzone child exists and names it Zone when its name is still the default,
            // so an existing name is kept.
            DomObject subzone = InternalObject.GetOrCreateChild("subzone");
            subzone.SetAttributeIfDefault(subzone.Type.GetAttribute("name"), "Zone");
            InternalObject.CreateInterface<IVisible>();
            IPlugin plugin = LevelEditorApplication.Plugins.GetPlugin<SceneEditorModePlugin>();

            base.OnAfterAttach();
        }

        protected override void OnChildInserted(ChildEventArgs e)
        {
            #region MetaRef
            if (((Pridaren.Dom.Internal.DomMetaRef)(e.NewChild.MetaElement)).Name == "subzone")
            {
                DisplayProxy display = e.NewChild.CreateInterface<DisplayProxy>();
                // A subzone inserted while the editor is in any mode other than Audio Mode has its
                // display hidden; in Audio Mode, or without a DisplayProxy, it is left unchanged.
                if (display != null && 
                    LevelEditorApplication.Plugins.GetPlugin<SceneEditorModePlugin>().CurrentMode.Name != "Audio Mode")
                {
                    display.Visible = false;
                }
            }
            #endregion

            base.OnChildInserted(e);
        }

        protected override void OnAttributeChanged(AttributeEventArgs e)
        {
            #region MetaRef
            // Changing "sound" sets "sound_type" to the root type of the new sound in the bank.
            // A null NewValue clears sound_type.
            if (((Pridaren.Dom.Internal.DomMetaRef)(e.MetaAttribute)).Name == "sound")
            {
                BankLister bankLister = LevelEditorApplication.Plugins.GetPlugin<BankLister>();

                // The new value's string form is the key passed to the bank lister.
                string soundType = e.NewValue == null ? null : bankLister.GetRootType(e.NewValue.ToString());
                InternalObject.SetAttribute("sound_type", soundType);
            }
            #endregion

            base.OnAttributeChanged(e);
        }

        /// <summary>
        /// Explicit implementation, so only callers going through IHierarchical see the subzone
        /// children as this zone's hierarchy.
        /// </summary>
        IEnumerable<DomObject> IHierarchical.GetChildren()
        {
            return InternalObject.GetChildren("subzone");
        }
    }

    /// <summary>
    /// Base class for spherepointsound type.
    /// </summary>
    public class SpherePointSound : PointSound
    {
        /// <summary>
        /// The empty body does not call base.OnAfterAttach, so PointSound's attach step does not
        /// run for this type.
        /// </summary>
        protected override void OnAfterAttach()
        {
        }

        /// <summary>
        /// Creates the emitter child on first call and names it Emitter if unnamed; the result
        /// always holds exactly that one child.
        /// </summary>
        public override IEnumerable<DomObject> GetChildren()
        {
            var emitter = InternalObject.GetOrCreateChild(Emitter);
            emitter.SetAttributeIfDefault(emitter.Type.GetAttribute("name"), "Emitter");
            return new DomObject[] { emitter };
        }

        [DomComplexType("spherePointSoundType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;

        [DomMetaElement("emitter", "spherePointSoundType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaElement Emitter;
    }
}
