/*
 * Audio editing mode. The constructor resolves two lists of schema type names in
 * LevelEditorApplication.SchemaNamespace into complex types and sorts each list by local name. It
 * also turns on palette and selection limiting with a single "Sound" category. Activation
 * registers the sound types with the DOM palette and restricts the scene lister's selectable
 * types; deactivation unregisters them and passes null to restore the default. Around each change
 * to the selectable list, it records which top-level tree nodes are expanded and reapplies that
 * state by position afterwards.
 */
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

using Belravel.Atf.Applications;
using Belravel.Atf.Controls;

using Pridaren.Dom;
using Pridaren.Dom.Editors;

namespace SceneEditor.Modes
{
    class AudioMode : SceneEditorMode
    {
        public AudioMode(string name)
            : base(name)
        {
            // Types offered in the palette while this mode is active.
            string[] paletteElnames = { "pointSoundType", "soundBankType", "ambientSoundType", 
                "spherePointSoundType", "cubePointSoundType", "conePointSoundType", "cylinderPointSoundType",
                "soundZone2Type", "soundPortalType"};

            // Selection covers more than the palette: the emitter types, subSoundZoneType and
            // videoScreenType can be picked in this mode but are not offered for creation.
            string[] selectableTypeNames = { "pointSoundType", "soundBankType", "ambientSoundType", "videoScreenType",
                "spherePointSoundType", "cubePointSoundType", "conePointSoundType", "cylinderPointSoundType",
                "soundZone2Type", "soundPortalType", "subSoundZoneType", "soundEmitterType", "cylinderEmitterType",
                "coneEmitterType", "cubeEmitterType", "sphereEmitterType"
                }; // camera and npcInstance are needed for audiobanks but not selection

            Description = "Activate audio mode";

            m_paletteTypes = new List<DomComplexType>();
            foreach (string typeName in paletteElnames)
            {
                DomComplexType type = DomSchemaRegistry.GetComplexType(new System.Xml.XmlQualifiedName(typeName, LevelEditorApplication.SchemaNamespace));
                m_paletteTypes.Add(type);
            }
            // Sorted by local name, for example ambientSoundType before conePointSoundType, so the
            // list is in alphabetical order before it is handed to the palette.
            m_paletteTypes.Sort(AlphaSortComplexTypeName);

            m_selectableTypes = new List<DomComplexType>();
            foreach (string typeName in selectableTypeNames)
            {
                DomComplexType type = DomSchemaRegistry.GetComplexType(new System.Xml.XmlQualifiedName(typeName, LevelEditorApplication.SchemaNamespace));
                m_selectableTypes.Add(type);
            }

            m_selectableTypes.Sort(AlphaSortComplexTypeName);

            m_categories = new string[] { "Sound" };

            m_limitPalette = true;
            m_limitSelection = true;

        }

        public override void OnActivate()
        {
            //
            // Determine palette filters based on the mode
            //

#region Palette
            DomPalette paletteControl = LevelEditorApplication.Plugins.GetPlugin<DomPalette>();
            
            paletteControl.RegisterTypes(m_paletteTypes);
#endregion

#region Scene Lister
            Controls.SceneLister sceneLister = LevelEditorApplication.Plugins.GetPlugin<Controls.SceneLister>();
            // Snapshot of expansion taken before SetSelectableList, so the open and closed
            // top-level nodes can be restored after the selectable list changes.
            BuildExpandedNodesList(sceneLister.TreeControl);

            sceneLister.SetSelectableList(m_selectableTypes.ToArray());

            ExpandNodes(sceneLister.TreeControl);
#endregion
        }

        public override void OnDeactivate()
        {
#region Palette
            DomPalette paletteControl = LevelEditorApplication.Plugins.GetPlugin<DomPalette>();

            paletteControl.UnregisterTypes(m_paletteTypes);
#endregion

#region Scene Lister
            Controls.SceneLister sceneLister = LevelEditorApplication.Plugins.GetPlugin<Controls.SceneLister>();

            BuildExpandedNodesList(sceneLister.TreeControl);
            
            // null to reset to default
            sceneLister.SetSelectableList(null);
            
            ExpandNodes(sceneLister.TreeControl);
#endregion


        }

        /// <summary>
        /// Records one flag per top-level node, in tree order; child nodes are not tracked.
        /// </summary>
        void BuildExpandedNodesList(TreeView tree)
        {
            m_expandedNodes.Clear();

            foreach (TreeNode node in tree.Nodes)
            {
                m_expandedNodes.Add(node.IsExpanded);
            }
        }

        void ExpandNodes(TreeView tree)
        {
            int treeIndex = 0;
            foreach (TreeNode node in tree.Nodes)
            {
                // If the tree now has more top-level nodes than were recorded, the extra ones are
                // left as they are; flags are matched by index, so node order must stay the same
                // across the change.
                if (treeIndex >= m_expandedNodes.Count)
                {
                    break;
                }
                if (m_expandedNodes[treeIndex]) node.Expand(); else node.Collapse();
                ++treeIndex;
            }
        }

        /// <summary>
        /// Compares the local part of each type's qualified name with string.CompareTo, which is
        /// culture-aware; the namespace takes no part.
        /// </summary>
        private int AlphaSortComplexTypeName(DomComplexType first, DomComplexType second)
        {
            return first.Name.Name.CompareTo(second.Name.Name);
        }

        private List<bool> m_expandedNodes = new List<bool>();
        
    }
}
