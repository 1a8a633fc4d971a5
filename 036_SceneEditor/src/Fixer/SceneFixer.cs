using System;
using System.Collections.Generic;
using Pridaren.Dom.Editors;

namespace SceneEditor.Fixer
{
    /// <summary>
    /// Fixes the minor problems that may exist in a scene

    ///   For example the a game object's embedded object parameters may have been updated

    /// </summary>
    public class SceneFixer
    {
        /// <summary>
        /// Every fixer contributes its problems to one shared map; the order in this list sets the
        /// order of generation.
        /// </summary>
        private List<Fixer> m_fixers; 
        
        private IDomDocument m_sceneDocument;

        /// <summary>
        /// Keyed by problem details by reference, since SceneProblemDetails does not override
        /// equality, so two identical messages never collide.
        /// </summary>
        private Dictionary<SceneProblemDetails, SceneFix> m_sceneProblemsAndFixes = new Dictionary<SceneProblemDetails, SceneFix>();

        /// <summary>
        /// Constructor
        /// </summary>
        public SceneFixer()
        {
            m_fixers = new List<Fixer>();
            SceneParametersFixer sceneParametersFixer = new SceneParametersFixer();
            m_fixers.Add(sceneParametersFixer);
        }

        /// <summary>
        /// Gets a list of all the problems that exist in the scene
        /// </summary>
        public SceneProblemDetails[] GetSceneProblems(IDomDocument sceneDocument)
        {
            // Always regenerates, replacing any cached result, and remembers this document so a
            // later FixScene on it can reuse the fixes.
            GenerateSceneProblemsAndFixes(sceneDocument);

            SceneProblemDetails[] problems = new SceneProblemDetails[m_sceneProblemsAndFixes.Count];
            m_sceneProblemsAndFixes.Keys.CopyTo(problems, 0);

            return problems;
        }

        /// <summary>
        /// Fixes the scene
        /// </summary>
        public void FixScene(IDomDocument sceneToFix)
        {
            // Fixes found by GetSceneProblems are reused only for the same document instance; a
            // different document, or an empty result, forces a fresh scan.
            if (!FixesAlreadyGenerated(sceneToFix))
            {
                GenerateSceneProblemsAndFixes(sceneToFix);
            }

            // Apply each fix to the scene
            foreach (SceneProblemDetails detail in m_sceneProblemsAndFixes.Keys)
            {
                // Each fix runs once, in dictionary enumeration order; a fix that throws leaves
                // the earlier fixes applied and the cache intact.
                m_sceneProblemsAndFixes[detail].ApplyFix();
            }

            // Marked dirty even when there was nothing to fix.
            sceneToFix.Dirty = true;
            // Cleared after applying so the same fixes are never applied twice; the next call
            // rescans.
            ClearCache();
        }

        /// <summary>
        /// Determines if the fixes are already generated for the given scene
        /// </summary>
        private bool FixesAlreadyGenerated(IDomDocument sceneDocument)
        {
            // Fixes are already generated if we have some and they are for this document
            if ((m_sceneProblemsAndFixes.Count == 0) || !ReferenceEquals(sceneDocument, m_sceneDocument))
            {
                // An empty cache is treated as not generated, so a clean scene is rescanned on
                // every FixScene call.
                return false;
            }

            return true;
        }

        private void GenerateSceneProblemsAndFixes(IDomDocument sceneToFix)
        {
            m_sceneDocument = sceneToFix;
            // The previous document's results are discarded before any fixer runs.
            m_sceneProblemsAndFixes.Clear();

            foreach (Fixer fixer in m_fixers)
            {
                Dictionary<SceneProblemDetails, SceneFix> fixesPerFixer = fixer.GetSceneProblemsAndFixes(sceneToFix.MasterCollection);
                foreach (KeyValuePair<SceneProblemDetails, SceneFix> pair in fixesPerFixer)
                {
                    // Add throws on a duplicate key, but each fixer creates new detail objects, so
                    // keys stay unique.
                    m_sceneProblemsAndFixes.Add(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// Clears the cache and any relevant information
        /// </summary>
        private void ClearCache()
        {
            m_sceneDocument = null;
            m_sceneProblemsAndFixes.Clear();
        }
    }
}
