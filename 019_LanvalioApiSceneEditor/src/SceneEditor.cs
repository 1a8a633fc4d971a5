using System;
using LanvalioApi.Data;
using Pridaren.Dom;
using SceneEditor;
using Pridaren.Dom.Rendering;
using Pridaren.Dom.Editors;
using Home.Scripting.Attributes;
using LanvalioApi.Data.Scene;

namespace LanvalioApi.SceneEditor
{
    /// <summary>The root class for access to the Scene Editor isolation.</summary>
    [LanvalioVersion("1.60")]
    [LanvalioAuthor("dev_one@tools.example")]
	[LanvalioAccess(LanvalioAccessType.External)]
    [LanvalioExample("Examples/scene_editor_example.py")]
    [LANVALIOLibrary("SceneEditor")]
    [LanvalioClassDoc("SceneEditor", "Provides access to core functionality of the Scene Editor, such as getting the currently open scene.")]
    [LanvalioSeeAlso(typeof(HomeScene))]
    public static class SceneEditor
    {
        #region SceneAction

        /// <summary>Delegate called when a scene is saved or packaged, used by the OnSaving and OnPackaging events</summary>
        [LanvalioDelegateDoc("SceneAction", "Delegate called when a scene is saved or packaged, used by the OnSaving and OnPackaging events")]
        [LanvalioVersion("1.55")]
        [LanvalioAccess(LanvalioAccessType.External)]
        public delegate void SceneAction([LanvalioParameterDoc("sceneProject", "The scene which the action is being performed on")]HomeScene sceneProject);

        #endregion

        #region Internal Members

		/// <summary>
		/// Invocation lists behind OnSaving and OnPackaging; null until a script subscribes, so the
		/// handlers test them before calling.
		/// </summary>
		private static SceneAction m_saving;
		private static SceneAction m_packaging;

		/// <summary>
		/// Runs once, on first use of any member, so saving and packaging are only forwarded after
		/// a script has touched this class. The plugin result is used without a null check, so a
		/// missing ISceneFileCommandEvents plugin makes the type initializer throw.
		/// </summary>
		static SceneEditor()
		{
			ISceneFileCommandEvents commandEvents = LevelEditorApplication.Plugins.GetPlugin<ISceneFileCommandEvents>();
            commandEvents.DocumentPackaging += commandEvents_DocumentPackaging;
            commandEvents.DocumentSaving += commandEvents_DocumentSaving;
		}

        /// <summary>
        /// Called when a scene in the Scene Editor is being saved.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The EventArgs</param>
        private static void commandEvents_DocumentSaving(object sender, EventArgs e)
        {
            // Only SceneDocument senders are forwarded; any other sender is dropped silently.
            var doc = sender as SceneDocument;
            if (doc == null)
                return;

            // The wrapper is built only when someone is listening, so an unsubscribed save
            // allocates no HomeScene.
            if (m_saving != null)
            {
                // Each event gets a fresh HomeScene around the same document, so handlers should
                // not rely on getting the same wrapper instance across events.
                var item = new HomeScene(doc);
                m_saving(item);
            }
        }

        /// <summary>
        /// Called when a scene in the Scene Editor is being packaged.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The EventArgs</param>
        private static void commandEvents_DocumentPackaging(object sender, EventArgs e)
        {
            // Same sender filter as saving: non-SceneDocument senders are ignored.
            var doc = sender as SceneDocument;
            if (doc == null)
                return;

            // Skips building the wrapper when no packaging handler is attached.
            if (m_packaging != null)
            {
                var item = new HomeScene(doc);
                m_packaging(item);
            }
        }

        #endregion
        
		/// <summary>Event called when a scene is being saved in the Scene Editor</summary>
		[LanvalioVersion("1.55")]
		[LanvalioAccess(LanvalioAccessType.External)]
		[LanvalioEventDoc("OnSaving", "Event called when a scene is being saved in the Scene Editor")]
		public static event SceneAction OnSaving { add { m_saving += value; } remove { m_saving -= value; } }

		/// <summary>Event called when a scene is being packaged in the Scene Editor</summary>
		[LanvalioVersion("1.55")]
		[LanvalioAccess(LanvalioAccessType.External)]
		[LanvalioEventDoc("OnPackaging", "Event called when a scene is being packaged in the Scene Editor")]
		public static event SceneAction OnPackaging { add { m_packaging += value; } remove { m_packaging -= value; } }

		/// <summary>Gets the current open scene in the Scene Editor or None if no scene is open</summary>
        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.External)]
        [LanvalioPropertyDoc("CurrentScene", "Gets the current open scene in the Scene Editor or None if no scene is open")]
        public static HomeScene CurrentScene
        {
            // A new HomeScene is created on every read, so two reads give different wrappers over
            // one document.
            get
            {
                // An active document of another kind is treated the same as no open scene and
                // yields null.
                var scene = DomDocument.ActiveDocument as SceneDocument;
                if (scene == null)
                    return null;

                return new HomeScene(scene);
            }
        }

        /// <summary>Exports the current scene open in the Scene Editor generating a (.scene) file</summary>
        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.External)]
        [LanvalioMethodDoc("Export", "Exports the current scene open in the Scene Editor generating a (.scene) file")]
        [return: LanvalioReturnValueDoc("string", "Returns true if the Export succeeded")]
        public static bool Export([LanvalioParameterDoc("validate", "Whether to validate the exported scene")]bool validate)
        {
            // Used without a null check; if the SceneFileCommands plugin is absent this throws
            // instead of returning false.
            var fileCommands = LevelEditorApplication.Plugins.GetPlugin<SceneFileCommands>();
            // The first argument is always false here; only validation is exposed to scripts, and
            // the call's result is returned unchanged.
            return fileCommands.ExportToScene(false, validate);
        }

	}

}
