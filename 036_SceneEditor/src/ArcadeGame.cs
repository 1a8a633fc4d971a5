/*
 * Ties an arcade game node to its screen child. Attaching creates a named, positioned screen, and
 * adding or removing a screen_texture reference puts an asset's texture on that screen or restores
 * its former colour. The game attribute holds an object id, and gameName is derived from it in two
 * cases: when game changes, and whenever this node becomes selected once Initialise has subscribed
 * to the design view selection. Only screen children appear in the hierarchy, and screens and
 * triggers cannot be deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Belravel.Atf;
using Belravel.Atf.VectorMath;
using Belravel.Atf.Dom;

using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Games.Editors;

using Home.Editors.PropertyEditing;
using Home.Object;

using SceneEditor;
using SceneEditor.Elements;
using Home.Scene.Interfaces;

using Home.Validation.Scene;
using Pridaren.Dom.Rendering;
using ChildEventArgs = Pridaren.Dom.ChildEventArgs;
using AttributeEventArgs = Pridaren.Dom.AttributeEventArgs;

namespace SceneEditor
{
    public class ArcadeGame : HubGame, SceneEditor.Internal.IProtectedChildren, IInitialisable
    {
        [DomComplexType("arcadeGameType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;
        [DomMetaAttribute("game", "arcadeGameType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaAttribute GameAttribute;
        [DomMetaAttribute("gameName", "arcadeGameType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaAttribute GameNameAttribute;

        [DomMetaElement("screen", "arcadeGameType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaElement ScreenElement;
        [DomMetaElement("screen_texture", "arcadeGameType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomMetaElement ScreenTexture;

        /// <summary>
        /// Screen solid colour saved by assignTexture before it sets white, and written back by
        /// OnChildRemoved when the texture reference is removed; starts as opaque white.
        /// </summary>
        private Vec4F m_screenColour = new Vec4F(1.0f, 1.0f, 1.0f, 1.0f);

        #region Asset management

        public void assignTexture(DomObject texObj)
        {
            // Acts only on children that wrap an object reference whose target is an Asset; any
            // other child, or a reference resolving to null, leaves the screen unchanged.
            if(texObj.CanCreateInterface<ObjectRef>())
            {
                ObjectRef obj = texObj.CreateInterface<ObjectRef>();
                IDomObjectInterface foundObj = obj.Reference;
                if (foundObj != null && foundObj.Is<Asset>())
                {
                    Asset asset = foundObj.As<Asset>();
                    string assetString = asset.SourceUri.ToString();
                    // LocalPath turns the asset URI into the path form that SetTexture receives.
                    Uri assetUri = new Uri(assetString);

                    // Relies on the screen child existing, which CanAttach ensures through
                    // GetOrCreateChild.
                    DomObject screenObj = InternalObject.GetChild(ScreenElement);
                    RectangleRegion screen = screenObj.CreateInterface<RectangleRegion>();
                    RenderRectangleRegion renderScreen = screen.InternalObject.CreateInterface<RenderRectangleRegion>();
                    renderScreen.SetTexture(assetUri.LocalPath);
                    m_screenColour = renderScreen.SolidColor;
                    renderScreen.SolidColor = new Vec4F(1.0f, 1.0f, 1.0f, 1.0f);
                }
            }
        }
        #endregion

        #region IInitialisable implementation
        private bool m_initialised = false;
        public void Initialise()
        {
            // The flag limits the selection subscription to once per instance, so repeated calls
            // add no duplicate handlers; if the design view plugin is absent the flag is still set
            // and later calls do not subscribe.
            if (m_initialised == false)
            {
                DesignView dv = LevelEditorApplication.Plugins.GetPlugin<DesignView>();
                if (dv != null)
                {
                    dv.Context.Selection.Changed += ContextSelectionChanged;
                }

                m_initialised = true;
            }
        }

        #endregion

        protected override void OnAfterAttach()
        {
            base.OnAfterAttach();
        }
        protected override bool CanAttach(DomObject domObject)
        {
            // GetOrCreateChild makes this check also build the screen on first use. The defaults
            // below apply only while the screen name is still default, so they are written once
            // and later user edits are kept.
            DomObject screen = InternalObject.GetOrCreateChild(ScreenElement);
            DomMetaAttribute nameAttrib = screen.Type.GetAttribute("name");
            if (screen.IsAttributeSetToDefault(nameAttrib))
            {
                screen.SetAttributeIfDefault(nameAttrib, "Screen");
                //Set some defaults
                InternalObject.SetAttributeIfDefault(NumPlayerSlots, 1);
                GameObject gameObj = screen.CreateInterface<GameObject>();
                gameObj.Translation = new Vec3F(0.0f, 1.5f, 0.392f);
                gameObj.Rotation = new Vec3F(-1.439f, 0.0f, 0.005f);
                gameObj.Scale = new Vec3F(0.686f, 1.0f, 0.517f);
            }
            return base.CanAttach(domObject);
        }

        protected override void OnAttributeChanged(AttributeEventArgs e)
        {
            // Attributes are matched by name. Writing GameNameAttribute below raises this handler
            // again, but that name differs from GameAttribute, so the nested call goes straight to
            // base.
            if (e.MetaAttribute.Name == GameAttribute.Name)
            {
                if (Uuid.IsValid(e.NewValue.ToString()))
                {
                    Uuid guid = new Uuid(e.NewValue.ToString());
                    // Resolves the id to an object definition and reads the header component's
                    // name, which is also the key for a localised entry.
                    IObjectDef objDef = ObjectManager.Instance.GetObject(guid);
                    ObjectComponent header = objDef.GetComponent("header");
                    string name = header.GetData("name").ToString();

                    //Now lookup the name
                    ObjectLocalisedItem item = objDef.GetLocalisedItem(name);
                    // Without a localised entry the raw header name is shown; otherwise the phrase
                    // for the current application language is used.
                    if (item == null)
                    {
                        InternalObject.SetAttribute(GameNameAttribute, name);
                    }
                    else
                    {
                        string phrase = item.GetLocalisedPhrase(ApplicationLocalisation.Instance.Language);
                        InternalObject.SetAttribute(GameNameAttribute, phrase);
                    }
                }
                else
                {
                    // A value that is not a valid id clears the displayed game name.
                    InternalObject.SetAttribute(GameNameAttribute, string.Empty);
                }
            }

            base.OnAttributeChanged(e);
        }

        private void ContextSelectionChanged(object sender, EventArgs e)
        {
            Selection<Path<DomObject>> selection = null;

            // Events from any other sender leave selection null, so the handler does nothing.
            if (sender is Selection<Path<DomObject>>)
            {
                selection = sender as Selection<Path<DomObject>>;
            }

            if (InternalObject != null && selection != null)
            {
                bool containsThis = false;

                // Looks for a selected path ending at this node; the name is refreshed only when
                // one is found.
                foreach (Path<DomObject> path in selection)
                {
                    if (path.Last == InternalObject)
                    {
                        containsThis = true;
                        break;
                    }
                }

                if (containsThis)
                {
                    string guid = InternalObject.GetAttribute(GameAttribute).ToString();

                    // An empty game id leaves gameName as it is, whereas OnAttributeChanged clears
                    // it in that case.
                    if (!string.IsNullOrEmpty(guid))
                    {
                        //Try finding name
                        if (Uuid.IsValid(guid))
                        {
                            Uuid id = new Uuid(guid);
                            // The cache entry is cleared first, so the name is read afresh on each
                            // selection instead of reusing an earlier lookup.
                            ObjectManager.Instance.ClearCache(id);
                            string name = ObjectManager.Instance.GetObjectName(id);

                            if (name != null)
                            {
                                InternalObject.SetAttribute(GameNameAttribute, name);
                                return;
                            }
                        }

                        // Reached for an invalid id or when no name is found; either way the
                        // displayed name is cleared.
                        InternalObject.SetAttribute(GameNameAttribute, string.Empty);
                    }
                }
            }
        }

        protected override void OnChildInserted(ChildEventArgs e)
        {
            if (e.MetaElement.Name == ScreenTexture.Name) //Referencing .asset
            {
                assignTexture(e.NewChild);
            }

            base.OnChildInserted(e);
        }

        protected override void OnChildRemoved(ChildEventArgs e)
        {
            if (e.MetaElement.Name == ScreenTexture.Name) //Referencing .asset
            {
                DomObject screenObj = InternalObject.GetChild(ScreenElement);
                RectangleRegion screen = screenObj.CreateInterface<RectangleRegion>();
                RenderRectangleRegion renderScreen = screen.InternalObject.CreateInterface<RenderRectangleRegion>();
                // Restores the colour saved when the texture was assigned, then removes the
                // texture.
                renderScreen.SolidColor = m_screenColour;
                renderScreen.ClearTexture();
            }
            base.OnChildRemoved(e);
        }

        public override IEnumerable<DomObject> GetChildren()
        {
            // Builds a new list holding only screen children, so texture references and other
            // children stay out of the hierarchy; with no screens the list is empty.
            List<DomObject> children = new List<DomObject>();
            IList<DomObject> screenEffect = InternalObject.GetChildren(ScreenElement);
            if (screenEffect.Count > 0)
            {
                foreach(DomObject screenObj in screenEffect)
                {
                    children.Add(screenObj);
                }
            }
            return children;
        }
        /// <summary>
        /// Blocks deletion of screens and triggers, including subtypes because IsAssignableFrom is
        /// used; any other child may be deleted.
        /// </summary>
        public bool CanDeleteChild(DomObject o)
        {
            if (ScreenElement.Type.IsAssignableFrom(o.Type))
            {
                return false;
            }
            if (TriggerElement.Type.IsAssignableFrom(o.Type))
            {
                return false;
            }
            return true;
        }
    }
}
