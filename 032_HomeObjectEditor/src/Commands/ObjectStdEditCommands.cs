using System;
using System.Collections.Generic;
using Belravel.Atf.Dom;
using Belravel.Atf.Applications;
using System.Windows.Forms;
using Pridaren.Dom.Editors;
using StandardEditCommands = Pridaren.Dom.Editors.StandardEditCommands;
using Belravel.Atf;
using Home.Object;
using Aga.Controls.Tree;
using Home.Assets;


namespace Home.ObjectEditor.Commands
{
	// based on StandardEditCommands class

	/// <summary>
	/// Provides standard edit commands: Undo, Redo, Cut, Copy, Paste, Delete.</summary>
	public class ObjectStdEditCommands : StandardEditCommands
	{
		/// <summary>
		/// Constructor</summary>
		public ObjectStdEditCommands()
		{
		}

		/// <summary>
		/// Determines whether a command is available and if so, updates its text and whether 
		/// it is checked. For a list of available commands, see StandardEditCommands.
		/// Can extend the list of commands in another Command Set by overridding
		/// UpdateCommand and calling it for other commands.</summary>
		/// <param name="commandTag">Command to consider updating</param>
		/// <param name="state">Object for command update parameters and results</param>
		/// <param name="editor">Object used to operate on a document</param>
		protected override void UpdateCommand(object commandTag, CommandState state, DomEditor editor)
		{
			if (commandTag is StandardCommand)
			{
				StandardCommand command = (StandardCommand)commandTag;
				if (command == StandardCommand.EditUndo)
				{
					// The label comes from the queue's UndoName, so the menu reads, for example,
					// "Undo Paste Item".
					state.Text = ApplicationLocalisation.Instance.GetPhrase("Undo") + " " + editor.Context.CommandQueue.UndoName;
					return;
				}
				else if (command == StandardCommand.EditRedo)
				{
					state.Text = ApplicationLocalisation.Instance.GetPhrase("Redo") + " " + editor.Context.CommandQueue.RedoName;
					return;
				}
			}

			// All other commands, and the tags that are not StandardCommand, fall through to the
			// base handling.
			base.UpdateCommand(commandTag, state, editor);
		}

		/// <summary>
		/// Perform some operation after a command has been done</summary>
		/// <param name="commandTag">the command that was carried out</param>
		/// <param name="editor">the DomEditor that was used to operate on a document</param>
		protected override void DoAfterCommand(object commandTag, DomEditor editor)
		{
		}

		/// <summary>
		/// Perform the given command in the context of the document associated with the editor.
		/// If doing is false, called by CanDoCommand, which indicates whether command can be done</summary>
		/// <param name="commandTag">Command to do or if doing is false, indicating which command to test</param>
		/// <param name="editor">Object used to operate on a document</param>
		/// <param name="doing">True if should do command. False if should not do command to ignore doing, but still return whether command can be done</param>
		/// <returns>True if able to do the given command</returns>
		protected override bool DoCommand(object commandTag, DomEditor editor, bool doing)
		{
			bool canDo = false;

			ObjectDocumentEditor objEditor = (ObjectDocumentEditor)editor;
			// With no object selected, every command is disabled, including Undo and Redo.
			if (objEditor.LastSelectedObject == null)
			{
				return false;
			}

			// The cast throws if a tag that is not a StandardCommand reaches this method.
			switch ((StandardCommand)commandTag)
			{
				case StandardCommand.EditUndo:
				{
					canDo = editor.Context.CommandQueue.CanUndo;
					if (canDo)
					{
						if (doing)
						{
							editor.Context.CommandQueue.Undo();
						}
					}
					break;
				}
				case StandardCommand.EditRedo:
				{
					canDo = editor.Context.CommandQueue.CanRedo;
					if (canDo)
					{
						if (doing)
						{
							editor.Context.CommandQueue.Redo();
						}
					}
					break;
				}
				case StandardCommand.EditCut:
				{
					// Cut is Copy followed by Delete without confirmation; the && stops the delete
					// when the copy is refused. When doing, a failed delete still leaves the copy
					// in place.
					if (DoCopy(doing) && DoDelete(doing, false))
					{
						canDo = true;
					}
					break;
				}
				case StandardCommand.EditDelete:
				{
					canDo = DoDelete(doing, true);
					break;
				}
				case StandardCommand.EditCopy:
				{
					canDo = DoCopy(doing);
					break;
				}
				case StandardCommand.EditPaste:
				{
					canDo = DoPaste(doing);
					break;
				}
			}
			return canDo;
		}


		/// <summary>
		/// Returns only one kind of selection, checked in the order components, localisation, bags,
		/// lists, resources, metadata. Returns null, not an empty list, when nothing is selected.
		/// </summary>
		private List<IParentable> HasSelection(ObjectDocumentEditor objEditor)
		{
			List<IParentable> selected = new List<IParentable>();
			if (objEditor.SelectedComponents.Count != 0)
			{
				selected.AddRange(objEditor.SelectedComponents.ToArray());
				return selected;
			}
			else if (objEditor.SelectedLocalisationItems.Count != 0)
			{
				selected.AddRange(objEditor.SelectedLocalisationItems.ToArray());
				return selected;
			}
			else if (objEditor.SelectedObjectBags.Count != 0)
			{
				selected.AddRange(objEditor.SelectedObjectBags.ToArray());
				return selected;
			}
			else if (objEditor.SelectedObjectLists.Count != 0)
			{
				selected.AddRange(objEditor.SelectedObjectLists.ToArray());
				return selected;
			}
			else if (objEditor.SelectedResources.Count != 0)
			{
				selected.AddRange(objEditor.SelectedResources.ToArray());
				return selected;
			}
			else if (objEditor.SelectedMetadata.Count != 0)
			{
				selected.AddRange(objEditor.SelectedMetadata.ToArray());
				return selected;
			}

			return null;
		}

		private bool CanPasteWithSelectedObject(IParentable selected, IParentable copied)
		{
			// Components, bags and lists can take any of those three as a paste target. Localised
			// items and resources can only take their own kind.
			if (selected is ObjectComponent || selected is ObjectBag || selected is ObjectList)
			{
				if (copied is ObjectComponent || copied is ObjectBag || copied is ObjectList)	// paste an object bag every time
				{
					return true;
				}
			}
			else if ((selected is ObjectLocalisedItem) && (copied is ObjectLocalisedItem))
			{
				return true;
			}
			else if ((selected is ObjectResource) && (copied is ObjectResource))
			{
				return true;
			}

			return false;
		}

		private bool CanPasteWithSelectedCategory(IParentable selected, IParentable copied, ObjectDocumentEditor objEditor)
		{
			// Matches the tree node by its localised caption, so these checks depend on the
			// phrases "Components", "Resources" and "Localisation" staying in step with the tree
			// labels.
			Node selectedNode = objEditor.TreeLister.SelectedNode.Tag as Node;
			if (selectedNode != null)
			{
				if (selectedNode.Text.Equals(ApplicationLocalisation.Instance.GetPhrase("Components")))
				{
					if (copied is ObjectComponent)
					{
						return true;
					}
					else if (copied is ObjectBag)
					{
						return true;
					}
					else if (copied is ObjectList)
					{
						return true;
					}
				}
				else if (selectedNode.Text.Equals(ApplicationLocalisation.Instance.GetPhrase("Resources")))
				{
					if (copied is ObjectResource)
					{
						return true;
					}
				}
				else if (selectedNode.Text.Equals(ApplicationLocalisation.Instance.GetPhrase("Localisation")))
				{
					if (copied is ObjectLocalisedItem)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true if the selection can be copied. When doing, it fills either CopiedObjects
		/// or CopiedGridItem, and clears the other.
		/// </summary>
		private bool DoCopy(bool doing)
		{
			bool canDo = false;

			ObjectDocumentEditor objEditor = ObjectEditorApplication.Editor;

			if (doing)
			{
				// Cleared before the checks run, so a copy that is refused below still leaves the
				// earlier copied objects emptied.
				objEditor.CopiedObjects.Clear();
			}

			List<IParentable> selected = HasSelection(objEditor);
			if (selected != null)
			{
				foreach (IParentable parentable in selected)
				{
					// Metadata can only be copied as a property value from the grid. Any other
					// metadata copy rejects the whole selection.
					if (parentable is ObjectMetadata)
					{
						if (objEditor.SelectedGridItem != null && ObjectEditorControlHost.ActiveOrLastActiveControl == ObjectEditorControlHost.GetControl<PropertyContainer>())
						{
							// okay
						}
						else
						{
							return false;
						}
					}
					else if (parentable is ObjectBag || parentable is ObjectList)
					{
						// Bags, lists and localised items are refused here, yet
						// CanPasteWithSelectedObject accepts them as pasted items.
						return false;
					}
					else if (parentable is ObjectLocalisedItem)
					{
						return false;
					}
					// if there's a resource overrides item selected and the resource overrides control is ranked highest, disable copy
					else if (ObjectEditorControlHost.ActiveOrLastActiveControl == ObjectEditorControlHost.GetControl<ResourceOverrideControl>())
					{
						return false;
					}

					// The first item that passes enables the command. An item that fails later
					// still returns false.
					canDo = true;
					if (doing)
					{
						// if the selected grid item isn't null, and the property container is the active and highest ranking gui control, it's ok to treat the command as a property copy
						GridItem item = objEditor.SelectedGridItem;
						if (item != null && ObjectEditorControlHost.ActiveOrLastActiveControl == ObjectEditorControlHost.GetControl<PropertyContainer>())
						{
							if (item.Value != null)
							{
								objEditor.CopiedGridItem = item;
								string s = item.Value.ToString();
								// Empty strings are not put on the clipboard, but CopiedGridItem
								// is still set.
								if (s != "")
								{
									System.Windows.Forms.Clipboard.SetText(s);
								}
							}
						}
						// otherwise it involves an actual object copy
						else
						{
							// Clonable items are cloned when copied, so later edits to the source
							// do not change what gets pasted.
							if (parentable is IObjectClonable)
							{
								// Get the IObjectDef parent and pass it into the clone method to resolve path issues for the new object
								IObjectDef parent = Home.Object.Utilities.GetParentObject(parentable);

								if (parent != null)
									objEditor.CopiedObjects.Add(((IObjectClonable)parentable).Clone(parent));
								else
									objEditor.CopiedObjects.Add(((IObjectClonable)parentable).Clone(objEditor.LastSelectedObject));
							}
							else
							{
								objEditor.CopiedObjects.Add(parentable);
							}
							// the objected was copied, override the copied grid item to be empty as we're not doing a property copy
							objEditor.CopiedGridItem = null;
						}
					}
				}
			}

			return canDo;
		}

		/// <summary>
		/// Returns true if every selected item can be deleted. Resource-override and property
		/// deletes are queued one item at a time, and the other items go into a single DeleteItem.
		/// </summary>
		private bool DoDelete(bool doing, bool askIfSure)
		{
			bool canDo = false;

			ObjectDocumentEditor objEditor = ObjectEditorApplication.Editor;
			List<IParentable> selected = HasSelection(objEditor);

			// The out of bounds object is used so we know which objects have already been deleted
			// so that we don't try to delete them twice for multi-selects
			List<IParentable> outOfBoundsObjects = new List<IParentable>();
			if (selected != null)
			{
				foreach (IParentable parentable in selected)
				{
					// if the resource overrides is selected and the resource overrides control is ranked highest, it will handle resource deletes from here
					ResourceOverrideControl resOverControl = ObjectEditorControlHost.GetControl<ResourceOverrideControl>();

					// Takes only the first selected override, and casts the item to
					// ObjectLocalResource, so a selection of another type throws here.
					if (resOverControl.OverrideListView.SelectedItems.Count > 0 && 
						resOverControl == ObjectEditorControlHost.ActiveOrLastActiveControl)
					{
						canDo = true;

						if (doing)
						{
							DeleteResourceOverride command = new DeleteResourceOverride(((ObjectLocalResource)parentable),
								(ResourceOverride)resOverControl.OverrideListView.SelectedItems[0].Tag, askIfSure);
							command.Do();
							if (command.Success)
							{
								objEditor.Context.CommandQueue.Add(command);
							}
							// Tracked so the DeleteItem below does not delete this item as an
							// object as well.
							outOfBoundsObjects.Add(parentable);
						}
					}
					// if the selected grid item isn't null, and the property container is the highest ranking gui control, assume it's a property delete request
					else if (objEditor.SelectedGridItem != null && objEditor.SelectedGridItem.PropertyDescriptor != null
						&& !objEditor.SelectedGridItem.PropertyDescriptor.IsReadOnly &&
						ObjectEditorControlHost.ActiveOrLastActiveControl == ObjectEditorControlHost.GetControl<PropertyContainer>())
					{
						canDo = true;

						if (doing)
						{
							DeleteProperty command = new DeleteProperty(parentable, objEditor.SelectedGridItem.Label, objEditor.SelectedGridItem.Value);
							command.Do();
							if (command.Success)
							{
								objEditor.Context.CommandQueue.Add(command);
							}
							outOfBoundsObjects.Add(parentable);
						}
					}
						// okay, if we've managed to escape the checks above, we're definitley doing an object based delete
					else
					{
						// and, we'll be able to handle this command from the ObjectCommands backend. so, check whether it can do the command
						ObjectCommands objCmds = objEditor.Plugins.GetPlugin<ObjectCommands>();

						if (parentable is ObjectComponent)
						{
							canDo = objCmds.CanDoCommand(ObjectCommands.Command.kDeleteComponent);
						}
						else if (parentable is ObjectResource)
						{
							canDo = objCmds.CanDoCommand(ObjectCommands.Command.kDeleteResource);
						}
						else if (parentable is ObjectBag || parentable is ObjectList)
						{
							// A bag or list can be deleted only when it sits inside an ObjectList.
							canDo =
								(parentable is ObjectList && ((ObjectList)parentable).Parent is ObjectList) ||
								(parentable is ObjectBag && ((ObjectBag)parentable).Parent is ObjectList);
						}
						else if (parentable is ObjectMetadata)
						{
							return false;
						}

					}
					// if it can't do the command then bust out!
					if (!canDo)
					{
						return false;
					}

				}
			}
			// else do the object delete
			if (canDo)
			{
				if (doing)
				{
					// take the out of bounds object off the stack so we don't try to delete it
					List<IParentable> clonedOfSelected = new List<IParentable>(selected);
					foreach (IParentable parent in clonedOfSelected)
					{
						if (outOfBoundsObjects.Contains(parent))
						{
							selected.Remove(parent);
						}
					}
					// Runs even when every item was handled above, which makes selected empty.
					DeleteItem command = new DeleteItem(selected, askIfSure);
					command.Do();
					if (command.Success)
					{
						objEditor.Context.CommandQueue.Add(command);
					}
				}
			}
			return canDo;
		}
		/// <summary>
		/// Pastes every copied object into every selected item, one queued command per pair, so n
		/// targets times m copies gives n*m PasteItem commands.
		/// </summary>
		private bool DoPaste(bool doing)
		{
			bool canDo = false;
			ObjectDocumentEditor objEditor = ObjectEditorApplication.Editor;
			List<IParentable> selected = HasSelection(objEditor);

			// if there's no selection for some reason, we can't paste. so, why be here at all?
			if (selected == null)
			{
				return canDo;
			}

			foreach (IParentable parentable in selected)
			{
				if (objEditor.CopiedObjects.Count != 0) 
				{
					foreach (IParentable parentableCopied in objEditor.CopiedObjects)
					{
						// HasSelection never returns null entries, so the category branch is not
						// reached from this path.
						if (parentable != null)
						{
							canDo = CanPasteWithSelectedObject(parentable,parentableCopied);
						}
						else
						{
							canDo = CanPasteWithSelectedCategory(parentable, parentableCopied, objEditor);
						}

						// canDo ends up holding the result for the last pair only. An earlier pair
						// that failed does not disable Paste.
						if (canDo)
						{
							if (doing)
							{
								PasteItem command = new PasteItem(parentable, parentableCopied);
								command.Do();
								if (command.Success)
								{
									objEditor.Context.CommandQueue.Add(command);
								}
							}
						}
					}
				}
				// if the grid item is in the copy, it could be a property paste
				else if (objEditor.CopiedGridItem != null && objEditor.CopiedGridItemValue != null)
				{
					GridItem item = objEditor.SelectedGridItem;
					if (item != null)
					{
						canDo = true;
						if (doing)
						{
							PasteProperty command = new PasteProperty(parentable, objEditor.SelectedGridItem.Label, objEditor.SelectedGridItem.Value, objEditor.CopiedGridItemValue);
							command.Do();
							if (command.Success)
							{
								objEditor.Context.CommandQueue.Add(command);
							}
						}
					}
				}
			}
			return canDo;
		}
	}
}
