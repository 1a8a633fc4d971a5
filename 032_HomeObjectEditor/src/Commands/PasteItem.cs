using System;
using Pridaren.Dom.Editors;
using Belravel.Atf.Applications;
using Aga.Controls.Tree;
using Home.Object;
using Home.Editors.Reporting;
using Belravel.Atf;

namespace Home.ObjectEditor.Commands
{
	/// <summary>Command for pasting a given Home.Object.IParentable object</summary>
	internal class PasteItem : ObjectEditorCommand
	{
		private IParentable m_selected;
		private IParentable m_copied;

		/// <summary>Property to get/set the m_copied.</summary>
		public IParentable Copied
		{
			get { return m_copied; }
		}

		/// <summary>Constructor</summary>
		/// <param name="selected">IParentable defining selected</param>
		/// <param name="copied">IParentable defining copied</param>
		public PasteItem(IParentable selected, IParentable copied)
			: base(ApplicationLocalisation.Instance.GetPhrase("PasteItem"))
		{
			m_selected = selected;
			m_copied = copied;
		}

		/// <summary>Protected method to do the command. In this
		/// case we're going to paste a given IParenable object.</summary>
		public override void Do()
		{
			// get the ObjectEditor
			ObjectDocumentEditor editor = ObjectEditorApplication.Editor;
			IObjectDef pasted = Home.Object.Utilities.GetParentObject(m_selected);

			#region if pasting a component
			// if we're pasting a component...
			if (m_copied is ObjectComponent)
			{
				// add the component or catch an error
				try
				{
					if (pasted != null)
						pasted.AddExistingComponent(m_copied as ObjectComponent);
					else
						editor.LastSelectedObject.AddExistingComponent(m_copied as ObjectComponent);

					editor.TreeLister.RefreshNodes();
					m_success = true;
				}
				catch (ObjEdMultipleComponentException e)
				{
					Error.Show(e.Message);
					return;
				}
			}
			#endregion

			#region if pasting localisation
			// This is a plain if, not else-if, so a component that was pasted still falls into the
			// else-if chain below; none of those branches match a component.
			if (m_copied is ObjectLocalisedItem)
			{
				// add the localisation or catch an error
				try
				{
					if (pasted != null)
						pasted.AddLocalisedItem(m_copied as ObjectLocalisedItem);
					else
						editor.LastSelectedObject.AddLocalisedItem(m_copied as ObjectLocalisedItem);

					editor.TreeLister.RefreshNodes();
					m_success = true;
				}
				catch (ObjEdObjectAlreadyExistsException)
				{
					// if it already exists...
					uint i = 1;
					bool added = false;

					// clone the copied
					ObjectLocalisedItem theCopied = (ObjectLocalisedItem)m_copied;
					ObjectLocalisedItem theClone = ((IObjectClonable)m_copied).Clone((IObjectDef)m_copied.Parent) as ObjectLocalisedItem;
					do
					{
						try
						{
							// increment & attempt to insert a unique item
							theClone.SetReference(theCopied.Reference, theCopied.Reference + i++);

							if (pasted != null)
								pasted.AddLocalisedItem(theClone);
							else
								editor.LastSelectedObject.AddLocalisedItem(theClone);

							editor.TreeLister.RefreshNodes();
							m_copied = theClone;
							added = true;
						}
						catch (ObjEdObjectAlreadyExistsException)
						{
							// thrown, try again with a new unique name
						}
					} while (!added);

					m_success = true;
				}
			}
			#endregion

			#region if pasting an ObjectBag
			else if (m_copied is ObjectBag)
			{
				// Bags and lists are pasted only into a component, bag or list. For any other
				// target nothing happens and m_success stays unchanged.
				if (m_selected != null && (m_selected is ObjectComponent || m_selected is ObjectBag || m_selected is ObjectList))
				{
					// add the bag
					if (pasted != null)
						m_copied = pasted.AddExistingObjectBag(m_copied as ObjectBag, m_selected);
					else
						m_copied = editor.LastSelectedObject.AddExistingObjectBag(m_copied as ObjectBag, m_selected);

					editor.TreeLister.RefreshNodes();
					m_success = true;
					return;
				}
			}
			#endregion

			#region if pasting an ObjectList
			else if (m_copied is ObjectList)
			{
				if (m_selected != null && (m_selected is ObjectComponent || m_selected is ObjectBag || m_selected is ObjectList))
				{
					// add the list
					if (pasted != null)
						m_copied = pasted.AddExistingObjectList(m_copied as ObjectList, m_selected);
					else
						m_copied = editor.LastSelectedObject.AddExistingObjectList(m_copied as ObjectList, m_selected);

					editor.TreeLister.RefreshNodes();
					m_success = true;
					return;
				}
			}
			#endregion

			#region if pasting an ObjectResource
			else if (m_copied is ObjectResource)
			{
				try
				{
					if (pasted != null)
						pasted.AddLocalResource(m_copied as ObjectLocalResource);
					else
						editor.LastSelectedObject.AddLocalResource(m_copied as ObjectLocalResource);

					editor.TreeLister.RefreshNodes();
					m_success = true;
				}
				catch (ObjEdMultipleResourceException)
				{
					// if it already exists...
					uint i = 1;
					bool added = false;

					// clone the copied
					ObjectLocalResource theCopied = (ObjectLocalResource)m_copied;
					ObjectLocalResource theClone = ((IObjectClonable)m_copied).Clone((IObjectDef)m_copied.Parent) as ObjectLocalResource;

					do 
					{
						try
						{
							// increment & attempt to insert a unique item
							theClone.Name = theCopied.Name + i++;

							if (pasted != null)
								pasted.AddLocalResource(theClone);
							else
								editor.LastSelectedObject.AddLocalResource(theClone);

                            editor.TreeLister.RefreshNodes();
							m_copied = theClone;
							added = true;
						}
						catch (ObjEdMultipleResourceException)
						{
							// thrown, try again with a new unique name
						}
					} while (!added && i <= 100);		// 100 at max

					// Set even when no name was free. Undo would then remove m_copied, which was
					// never added.
					m_success = true;

					// out of unique names suggests something went quite wrong, tell the user
					if (!added)
						Error.Show("Could not paste resource");
				}
			}
			#endregion
		}

		/// <summary>Protected method to undo the command. In this
		/// case we're going to remove a given IParenable object from the ObjectEditor.</summary>
		public override void Undo()
        {
			// Undo removes m_copied. The localisation, resource, bag and list branches replace it
			// with the item that was actually added.
			ObjectEditorApplication.Editor.RemoveItem(m_copied);
            m_success = false;
        }
	}
}
