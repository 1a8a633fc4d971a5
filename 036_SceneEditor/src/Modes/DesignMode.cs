/*
 * Design mode fills the DOM palette with every complex type DomSchemaRegistry reports for
 * GameObject.Type when activated, and removes that set when deactivated. Both methods query the
 * registry afresh, so the two sets match as long as the schema does not change in between.
 */
using System;

using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using Belravel.Atf.Rendering;

using Pridaren.Dom;
using Pridaren.Dom.Editors;

using SceneEditor.Elements;
using SceneEditor.Graphics;
using SceneEditor.Settings;
using Home.Scene.Interfaces;
using Home.Scene;

namespace SceneEditor.Modes
{
    class DesignMode : SceneEditorMode
    {
        /// <summary>
        /// Sets only the description, so m_limitPalette, m_limitSelection and the type lists keep
        /// their defaults of false and null.
        /// </summary>
        public DesignMode(string name)
            : base(name)
        {
            Description = "Activate design mode";
        }

        public override void OnActivate()
        {
            #region Palette
            DomPalette paletteControl = LevelEditorApplication.Plugins.GetPlugin<DomPalette>();

            DomComplexType[] validGameObjectSubtypes = DomSchemaRegistry.GetComplexTypes(GameObject.Type);
            paletteControl.RegisterTypes(validGameObjectSubtypes);
            #endregion
        }

        public override void OnDeactivate()
        {
            #region Palette
            DomPalette paletteControl = LevelEditorApplication.Plugins.GetPlugin<DomPalette>();

            DomComplexType[] validGameObjectSubtypes = DomSchemaRegistry.GetComplexTypes(GameObject.Type);
            paletteControl.UnregisterTypes(validGameObjectSubtypes);
            #endregion
        }
    }
}
