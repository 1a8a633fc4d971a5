/*
 * Narrows the standard Copy, Cut and Delete commands during the availability check, which happens
 * when doing is false. Nothing is copied from the asset lister or from under a world node, and
 * nothing is deleted that is a game, a game's direct child or a child its parent protects. Cut
 * must pass both the copy and the delete check. Performing a command goes straight to the base
 * class. Pasted particle effect clones are tagged with an "editor" attribute before they are
 * inserted.
 */
using System;
using System.Collections.Generic;

using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;

using Pridaren.Dom.Editors;
using Pridaren.Dom;

using SceneEditor.Elements;
using SceneEditor.Internal;
using StandardEditCommands = Pridaren.Dom.Editors.StandardEditCommands;

namespace SceneEditor
{
    /// <summary>
    /// Restricts the standard clipboard commands (Copy, Cut and Delete) for scene objects
    /// and marks pasted particle effects as belonging to the scene editor.</summary>
    internal class SceneEditCommands : StandardEditCommands
    {
        protected override bool DoCommand(object commandTag, DomEditor editor, bool doing)
        {
            if (!doing)
            {
                // Only the enable check is narrowed here; a command that is actually run is not
                // checked again.
                switch ((StandardCommand)commandTag)
                {
                    case StandardCommand.Copy:
                        {
                            if (!CanCopy(editor))
                                return false;
                        } break;
                    case StandardCommand.Cut:
                        {
                            // Cut removes the source, so it must pass both the copy rule and the
                            // delete rule.
                            if (!CanCopy(editor))
                                return false;
                            if (!CanDelete(editor))
                                return false;
                        } break;
                    case StandardCommand.Delete:
                        {
                            if (!CanDelete(editor))
                                return false;
                        } break;
                }
            }
            // Commands that pass these checks, and every other tag, are then decided by the base
            // class.
            return base.DoCommand(commandTag, editor, doing);
        }


        protected override void OnPasting(ClipboardEventArgs e)
        {
            foreach (DomObject t in e.Clones)
            {
                // Only clones whose type is exactly ParticleEffect.Type get the attribute; other
                // pasted objects are left unchanged.
                if (t.Type == ParticleEffect.Type)
                {
                    t.SetAttribute("editor", "sceneeditor");
                }
            }
        }

        private bool CanDelete(DomEditor editor)
        {
            // Uses only the topmost selected objects, so a node selected together with its parent
            // is checked once, through the parent.
            IList<DomObject> selectedRoots = DomObject.GetRootDomObjects(editor.LogicalSelection);
            foreach (DomObject selected in selectedRoots)
            {
                // A game object and any direct child of a game can never be deleted.
                if (selected.CanCreateInterface<Pridaren.Games.Editors.IGame>() ||
                    (selected.Parent != null && selected.Parent.CanCreateInterface<Pridaren.Games.Editors.IGame>()))
                {
                    return false;
                }

                if (selected.Parent != null && selected.Parent.CanCreateInterface<IProtectedChildren>())
                {
                    // Any selected root whose parent protects it from deletion blocks the
                    // whole deletion.
                    if (!selected.Parent.CreateInterface<IProtectedChildren>().CanDeleteChild(selected))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false when the editor's runtime type is exactly AssetLister; a subclass of
        /// AssetLister is not caught by that test.
        /// </summary>
        private bool CanCopy(DomEditor editor)
        {
            //Can't copy anything out of an asset pane. GP-622
            if (editor.GetType() == typeof(AssetLister))
                return false;

            // Topmost selected objects only; each is checked together with its ancestors.
            IList<DomObject> selectedRoots = DomObject.GetRootDomObjects(editor.LogicalSelection);
            foreach (DomObject selected in selectedRoots)
            {
                // Walks from the selected object up to the root, so any object inside a world, or
                // the world itself, blocks the copy.
                for (DomObject obj = selected; obj != null; obj = obj.Parent)
                {
                    if (((Pridaren.Dom.Internal.DomType)obj.Type).Name.Name == "worldType")
                        return false;
                }
            }

            return true;
        }

    }
}
