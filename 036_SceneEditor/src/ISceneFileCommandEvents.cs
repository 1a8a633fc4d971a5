using System;

namespace SceneEditor {
    /// <summary>
    /// Defines additional scene file related events.
    /// </summary>
    public interface ISceneFileCommandEvents {
        /// <summary>
        /// Called when document saving has completed (used for saving new documents)
        /// </summary>
        event EventHandler DocumentSaving;

        /// <summary>
        /// Called when document packaging is completed
        /// </summary>
        event EventHandler DocumentPackaging;
    }
}
