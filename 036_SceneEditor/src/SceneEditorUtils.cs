/*
 * Finds the scripted assets in a document whose script type matches a given string.
 */
using System;
using System.Collections.Generic;

using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Belravel.Atf.Adaptation;

using SceneEditor.Elements;

namespace SceneEditor
{
    public static class SceneEditorUtils
    {
        /// <summary>
        /// Searches the document's master collection for objects of ScriptedAsset.Type and keeps
        /// those whose ScriptType equals scriptType exactly, case-sensitively. Returns an empty
        /// list when nothing matches.
        /// </summary>
        public static List<ScriptedAsset> GetScriptedAssets(IDomDocument sceneDocument, String scriptType)
        {
            List<ScriptedAsset> result = new List<ScriptedAsset>();
            DomCollection collection = sceneDocument.MasterCollection;
            IList<DomObject> scriptedAssets = collection.FindType(ScriptedAsset.Type);
            foreach (DomObject domObject in scriptedAssets)
            {
                // Objects that cannot be adapted to ScriptedAsset are skipped rather than
                // throwing.
                if (domObject.CanCreateInterface<ScriptedAsset>())
                {
                    ScriptedAsset scriptedAsset = domObject.CreateInterface<ScriptedAsset>();
                    if (scriptedAsset.ScriptType == scriptType)
                        result.Add(scriptedAsset);
                }
            }
            return result;
        }
    }
}
