using System;
using LanvalioApi.Data;
using SceneEditor.Controls;
using Home;
using LanvalioApi.SceneEditor;
using Pridaren.Dom;
using System.ComponentModel;
using System.Windows.Forms;
using Home.Scripting;
using Home.Scripting.Attributes;
using LanvalioApi.Data.Scene;
using Pridaren.Dom.Editors;
using SceneEditor;

namespace LanvalioApi.SceneEditor.Selection
{
    /// <summary>Provides events and data relating to the current selection in the Scene Editor</summary>
    [LANVALIOLibrary("Selection")]
    [LanvalioTest("Selection_test.py")]
    [LanvalioAccess(LanvalioAccessType.External)]
    [LanvalioAuthor("dev_one@tools.example")]
    [LanvalioVersion("1.55")]
    [LanvalioExample("selection_example.py")]
    [LanvalioClassDoc("SelectionManager", "Provides events and data relating to the current selection in the Scene Editor")]
    public static class SelectionManager
    {
        #region Internal Members

        /// <summary>
        /// Stays null when the SceneDesignView plugin is absent, and then SelectionChanged never
        /// fires.
        /// </summary>
        private static SceneDesignView m_sceneDesignView;

        static SelectionManager()
        {
            
            // Looked up once, in the type initializer, so a view registered later is never hooked.
            m_sceneDesignView = LevelEditorApplication.Plugins.GetPlugin<SceneDesignView>();
            if (m_sceneDesignView != null)
            {
                // The subscription is never removed, so this static class keeps the view's handler
                // for the process lifetime.
                m_sceneDesignView.ObjectSelectionChanged += View_Selection_Changed;
            }
        }

        /// <summary>
        /// Called when the current selection in the Scene Editor is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">None</param>
        static void View_Selection_Changed(object sender, EventArgs e)
        {
            // Subscribers are optional; the null test avoids calling an empty delegate.
            if (SelectionChanged != null)
            {
                // The sender is always null and the args empty: listeners learn only that the
                // selection changed and must query it themselves.
                SelectionChanged(null,EventArgs.Empty);
            }
        }

        #endregion

        /// <summary>Event triggered when the current selection in the Scene Editor changes</summary>
        [LanvalioVersion("1.55")]
        [LanvalioAccess(LanvalioAccessType.External)]
        [LanvalioEventDoc("SelectionChanged", "Event triggered when the current selection in the Scene Editor changes")]
        public static event EventHandler<EventArgs> SelectionChanged;

       
    }

}
