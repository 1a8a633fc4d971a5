/*
 * Registers and carries out the object editor's File menu, toolbar and keyboard commands. These
 * cover project commands handed to the container view, opening, saving, deleting and exploring
 * objects, a creation wizard, source-control actions and packaging. CanDoCommand enables each
 * command from the selection, project state, files on disk, source-control status or the packaging
 * busy flag, and DoCommand routes the tag to a private helper or to the base StandardFileCommands.
 * Package saves changed open documents, runs the validation plugins, shows the results and then
 * queues one archive build per open document. Those builds run one after another: StartNextArchive
 * starts each and ArchiveCompleted finishes it, and the two share counters, message lists and the
 * saved validation results.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;

using System.Windows.Forms;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;

using Pridaren.Dom.Editors;
using Pridaren.Dom;
using Pridaren.Editors.Plugins;

using Home.Core;
using Home.Object;
using Home.Object.Controls;
using Home.Editors;
using Home.Editors.Reporting;
using Message = Home.Editors.Reporting.Message;
using IPlugin = Home.Plugin.IPlugin;
using DomDocument = Pridaren.Dom.DomDocument;
using Home.Plugin;

using Home.Assets;
using Home.Assets.Packaging;
using static Home.Assets.Packaging.Events;
using Home.Localisation;
using Belravel.Atf.Controls.PropertyEditing;

namespace Home.ObjectEditor.Commands
{
	/// <summary>
	/// Provides commands to manipulate Object documents
	/// </summary>
	public class ObjectEditorFileCommands : StandardFileCommands
	{
		/// <summary>
		/// Set only by RunWizard, so that WizardComplete forwards the created object to the
		/// container view. It is cleared again once the wizard finishes, so a wizard later run from
		/// the menu does not forward.
		/// </summary>
		bool m_fromProjectView;

		/// <summary>
		/// Document editor plugin that OpenObject uses to create the collection for an object's
		/// editor file and to open it as a document.
		/// </summary>
		private ObjectDocumentEditor m_editor;
		/// <summary>
		/// Asset-finding packager whose events are routed to FindAssetsProgress,
		/// FindAssetsCompleted, ArchiveProgress and ArchiveCompleted; FindAssetsCompleted asks it
		/// to write the archive.
		/// </summary>
		private ObjectPackager m_packager;
		/// <summary>
		/// Validation results for the object whose archive is being built. Package overwrites this
		/// for each object it validates and StartNextArchive sets it from the queue, and
		/// ArchiveCompleted reads the warnings and errors of its first result.
		/// </summary>
		private PluginResultsSet savedResults;
		/// <summary>
		/// Output window writer taken from the plugins in Init; every command writes its progress,
		/// errors and source-control log lines here.
		/// </summary>
		private IOutputWriter m_output;
		/// <summary>
		/// Archive warning and error counts, raised by ArchiveProgress and ArchiveError. When
		/// either is above zero, ArchiveCompleted treats the build as failed.
		/// </summary>
		private int m_archiveWarnings;
		private int m_archiveErrors;
		/// <summary>
		/// Text of each archive error and warning, listed again by ArchiveCompleted in the summary;
		/// the lists are created in Init and cleared per archive.
		/// </summary>
		private List<string> m_errorMessages;
		private List<string> m_warningMessages;
		/// <summary>
		/// True from the start of an archive until the last queued archive completes. While set,
		/// CanDoCommand disables Package Object, and Package does not start the queue itself.
		/// </summary>
		private bool m_packaging;
		/// <summary>
		/// Object whose archive is currently building. ArchiveCompleted uses it to locate the
		/// Archive folder to delete and as the sender of OnObjectPackaged; it stays null until the
		/// first StartNextArchive.
		/// </summary>
		private IObjectDef m_packagingObject;
		// Archives waiting their turn, with the object and its validation results: one is built
		// at a time, as the counters, messages and the fields above are for one archive.
		private Queue<Tuple<IObjectDef, Packager, PluginResultsSet>> m_pendingArchives = new Queue<Tuple<IObjectDef, Packager, PluginResultsSet>>();
		/// <summary>
		/// Validation configuration built once in Init and assigned to the plugin framework before
		/// every run, both in Package and in RunValidation.
		/// </summary>
		private PluginConfiguration m_exportConfig;
		/// <summary>
		/// Plugin framework shared by Package and RunValidation; each caller sets its input path,
		/// log file and configuration again before running, so one run's settings never carry over.
		/// </summary>
		private PluginFramework m_pluginFramework;

		/// <summary>
		/// Create a new Object from the Wizard
		/// </summary>
		public void RunWizard()
		{
			// Set before going through DoCommand so that the OnWizardComplete handler knows this
			// run came from the project view; the menu command reaches the wizard without setting
			// it.
			m_fromProjectView = true;
			DoCommand(Command.kRunWizard);
		}

		/// <summary>
		/// Open the packager
		/// </summary>
		public void RunPackager()
		{
			// Goes through DoCommand, which first maps every selected object to its file list and
			// then calls Package.
			DoCommand(Command.kExport);
		}

		#region Events

		/// <summary>
		/// Event handler fired when the create wizard has completed
		/// </summary>
		/// <param name="uuid">The UUID of the created object definition</param>
		/// <param name="title">The human-readable name of the object</param>
		public delegate void OnWizardCompleteHandler(Home.Object.Uuid uuid, string title);
		/// <summary>
		/// Subscribed to WizardComplete in Init and raised by RunNewObjectWizard with the new
		/// object's uuid and display title.
		/// </summary>
		private event OnWizardCompleteHandler OnWizardComplete;

		#endregion

		#region command enum

		/// <summary>
		/// Command enum
		/// </summary>
		internal enum Command
		{
			// core
			kNewProject = 0,
			kLoadProject,
			kSaveProject,
			kSaveAsProject,
			kCloseProject,
			// menu items
			kOpenObject,
			kDeleteObject,
			kExplore,
			kExport,
			// source control
			kCheckOut,
			kCheckIn,
			kSourceControlAdd,
			kRefreshStatus,

			kPackagerOptions,
			kRunWizard,

		}
		
        #endregion

		#region protected

		/// <summary>
		/// Collects the editor and output plugins, hooks the wizard event, registers every command
		/// with this instance as the client and builds the validation plugin setup. It returns
		/// whatever base.Init returned.
		/// </summary>
		protected override bool Init(PluginDictionary plugins)
		{
			m_editor = plugins.GetPlugin<ObjectDocumentEditor>();
			m_output = plugins.GetPlugin<IOutputWriter>();
			OnWizardComplete += WizardComplete;
			AutoNewDocument = false;

			// The message lists are created here because Package, StartNextArchive and the archive
			// handlers clear or append to them without a null check.
			m_errorMessages = new List<string>();
			m_warningMessages = new List<string>();
		
			// The base result is kept and only returned at the end, so the commands below are
			// registered even if the base reports failure.
			bool result = base.Init(plugins);      
			// Each registration below passes this object as client, so the command service asks
			// CanDoCommand and DoCommand here for every one of these tags.
			ICommandService commandService = plugins.GetPlugin<ICommandService>();

			// File commands
			CommandServices.RegisterCommand(
				 commandService,
				 Command.kNewProject,
				 StandardMenu.File,
				 StandardCommandGroup.FileSave,
				 "New Project...", "Create a new project",
				 Keys.None, Pridaren.Dom.Resources.ProjectNewImage,
				 CommandVisibility.Menu,
				 this);

			// Registered without an image or visibility argument, unlike New Project, which passes
			// an image and menu-only visibility explicitly.
			CommandServices.RegisterCommand(
				 commandService,
				 Command.kLoadProject,
				 StandardMenu.File,
				 StandardCommandGroup.FileSave,
				 "Open Project...", "Open a project",
				 this);

			CommandServices.RegisterCommand(
				 commandService,
				 Command.kSaveProject,
				 StandardMenu.File,
				 StandardCommandGroup.FileRecentlyUsed,
				 "Save Project", "Save the current project",
				 this);

			CommandServices.RegisterCommand(
				 commandService,
				 Command.kSaveAsProject,
				 StandardMenu.File,
				 StandardCommandGroup.FileRecentlyUsed,
				 "Save Project As...", "Save the current project under a new name.",
				 this);

			CommandServices.RegisterCommand(
				 commandService,
				 Command.kCloseProject,
				 StandardMenu.File,
				 StandardCommandGroup.FileRecentlyUsed,
				 "Close Project", "Close the open Project",
				 this);

			CommandServices.RegisterCommand(
				 commandService,
				 Command.kExplore,
				 StandardMenu.File,
				 StandardCommandGroup.FileExit,
				 "Explore...", "Open the object folder in an explorer window",
				 this);			

			CommandServices.RegisterCommand(
				 commandService,
				 Command.kDeleteObject,
				 StandardMenu.File,
				 StandardCommandGroup.FileExit,
				 "Delete Object", "Delete the open object",
				 Keys.None, Pridaren.Dom.Resources.DeleteItemImage,
				 CommandVisibility.Menu | CommandVisibility.Toolbar,
				 this);

			// Close Object has two shortcuts, Ctrl+W and Ctrl+F4. It is therefore built as a
			// CommandInfo holding the key array and registered directly, since the helper calls
			// here each pass a single Keys value.
			Keys[] keyBinding = new Keys[] { Keys.W | Keys.Control, Keys.F4 | Keys.Control };
			CommandInfo closeObjectCommandInfo = new CommandInfo(StandardCommand.FileClose,
				StandardMenu.File,
				StandardCommandGroup.FileExit,
				"Close Object",
				"Close the open Object",
				keyBinding
				,
				null,
				CommandVisibility.Menu);
			commandService.RegisterCommand(closeObjectCommandInfo, this);	

			// Packaging and its options sit in the File menu's EditUndo group, apart from the save
			// and exit groups used above.
			CommandServices.RegisterCommand(
				 commandService,
				 Command.kExport,
				 StandardMenu.File,
				 StandardCommandGroup.EditUndo,
				 "Package Object", "Package the object and resources into an archive",
				 Keys.None, Pridaren.Dom.Resources.PackageImage,
				 CommandVisibility.Menu | CommandVisibility.Toolbar,
				 this);

			CommandServices.RegisterCommand(
				 commandService,
				 Command.kPackagerOptions,
				 StandardMenu.File,
				 StandardCommandGroup.EditUndo,
				 "Packager Options...", "Configure the packager options.",
				 this);

			// The wizard is placed in the FileNew group and is always enabled by CanDoCommand.
			CommandServices.RegisterCommand(commandService, Command.kRunWizard, StandardMenu.File, StandardCommandGroup.FileNew,
				"New Object Wizard ...", "Run the object creation wizard.", this);

            // Keyboard commands
			CommandServices.RegisterCommand(
				commandService,
				StandardCommand.FileSave,
				StandardMenu.File,
				StandardCommandGroup.FileOther,
				"Save Object", "Save the open Object.",
				Keys.Control | Keys.S, Belravel.Atf.Resources.SaveImage,
				this);

			CommandServices.RegisterCommand(
				commandService,
				StandardCommand.FileSaveAs,
				StandardMenu.File,
				StandardCommandGroup.FileOther,
				"Save Object As...", "Save the open Object under a new name.",
				Keys.None, Belravel.Atf.Resources.SaveAsImage,
				this);

			CommandServices.RegisterCommand(
				 commandService,
				 StandardCommand.FileSaveAll,
				 StandardMenu.File,
				 StandardCommandGroup.FileOther,
				 "Save All Objects", "Save all open Objects.",
				 Keys.Shift | Keys.Control | Keys.S, Belravel.Atf.Resources.SaveAllImage,
				 this);

			// Source control commands
			if( Config.Instance.SourceControl != Config.SourceControlType.None )
			{
				// The source-control items are registered only when a source-control type is
				// configured. CanDoCommand still checks that the source-control service exists
				// before enabling them.
				RegisterSourceControlCommands(commandService);
			}

			// Validation and Export Plugin settings
			//Currently validation only
			m_pluginFramework = new PluginFramework();
			// With logging on, each run writes to a log file that the callers place, as
			// ValidationsFilename, in the directory Path.GetDirectoryName returns for the object's
			// path.
			m_pluginFramework.EnableLogging = true;

			// Setup Validation and Export plugins and specify
			// objects/components to look for

			// Validation plugins
			m_exportConfig = new PluginConfiguration();
			// The object validator is the only plugin added. It is registered for its own
			// component keys and writes into the build folder under the project root.
			IPlugin objectValidator = new Home.Validation.Object.ObjectValidator();
			string dir = Path.Combine(PathUtils.GetProjectRoot(), "build");
			m_exportConfig.Add(objectValidator, objectValidator.ComponentKeys, dir);

			return result;
		}

		/// <summary>
		/// Passes the created object's uuid, as text, and its title to the container view only when
		/// the wizard was started through RunWizard. The flag is cleared whatever the case.
		/// </summary>
		public void WizardComplete(Home.Object.Uuid uuid, string title)
		{
			if (m_fromProjectView)
			{
				ObjectEditorApplication.Editor.ContainerView.RunWizardComplete(uuid.ToString(), title);
			}

			m_fromProjectView = false;
		}

		/// <summary>
		/// Queries if the commandTag is available
		/// </summary>
		/// <param name="commandTag">Command tag</param>
		/// <returns>True iff we can do command even with the given reason</returns>

		public override bool CanDoCommand(object commandTag)
		{
			// The file list of the last selected object is worked out once and reused by the three
			// source-control branches below, which ask for the status of each file.
			Uri[] filelist = ObjectManager.GetObjectFilelist(ObjectEditorApplication.Editor.LastSelectedObject);
			if (commandTag is Command)
			{
				if ((Command)commandTag == Command.kOpenObject)
				{
					return true;
				}
				else if ((Command)commandTag == Command.kDeleteObject)
				{
					// Deleting needs a selected object whose editor file already exists on disk,
					// so an object never saved cannot be deleted from here.
					return ((ObjectEditorApplication.Editor.LastSelectedObject != null)
						&& DoesObjectExistOnDisk(ObjectEditorApplication.Editor.LastSelectedObject));
				}
				else if ((Command)commandTag == Command.kExplore)
				{
					return ObjectEditorApplication.Editor.LastSelectedObject != null;
				}
				else if ((Command)commandTag == Command.kExport)
				{
					// Packaging is disabled while an archive build is running or queued, so a
					// second Package cannot add archives to a queue in progress.
					return ((ObjectEditorApplication.Editor.LastSelectedObject != null) && !m_packaging)
						&& DoesObjectExistOnDisk(ObjectEditorApplication.Editor.LastSelectedObject);
				}
				else if ((Command)commandTag == Command.kRunWizard)
				{
					return true;
				}
				else if ((Command)commandTag == Command.kNewProject)
				{
					return true;
				}
				else if ((Command)commandTag == Command.kLoadProject)
				{
					return true;
				}
				else if ((Command)commandTag == Command.kSaveProject)
				{
					// The three project commands (save, save as and close) are enabled only while
					// the container view reports a loaded project.
					if (!ObjectEditorApplication.Editor.ContainerView.ProjectLoaded)
					{
						return false;
					}
					else
					{
						return true;
					}
				}
				else if ((Command)commandTag == Command.kSaveAsProject)
				{
					if (!ObjectEditorApplication.Editor.ContainerView.ProjectLoaded)
					{
						return false;
					}
					else
					{
						return true;
					}
				}
				else if ((Command)commandTag == Command.kCloseProject)
				{
					if (!ObjectEditorApplication.Editor.ContainerView.ProjectLoaded)
					{
						return false;
					}
					else
					{
						return true;
					}
				}
				else if ((Command)commandTag == Command.kPackagerOptions)
				{
					return ObjectEditorApplication.Editor.LastSelectedObject != null;
				}
				else if ((Command)commandTag == Command.kSourceControlAdd)
				{
					// The service can be missing even when the commands were registered; every
					// source-control branch returns false in that case.
					if (ObjectManager.Instance.SourceControlService == null)
					{
						return false;
					}

					SourceControlStatus[] status = ObjectManager.Instance.SourceControlService.GetStatus(filelist);
					// Add is enabled if at least one file is NotControlled. For example, statuses
					// {CheckedIn, NotControlled} give true, while an empty status array gives
					// false.
					foreach (SourceControlStatus s in status)
					{
						if (s == SourceControlStatus.NotControlled)
						{
							return true;
						}
					}

					return false;
				}
				else if ((Command)commandTag == Command.kCheckIn)
				{
					if (ObjectManager.Instance.SourceControlService == null)
					{
						return false;
					}

					SourceControlStatus[] status = ObjectManager.Instance.SourceControlService.GetStatus(filelist);

					// Check-in is enabled if any file is Addded or CheckedOut, which matches the
					// files DoCommand collects for the check-in.
					foreach (SourceControlStatus s in status)
					{
						if (s == SourceControlStatus.Addded || s == SourceControlStatus.CheckedOut)
						{
							return true;
						}
					}

					return false;
				}
				else if ((Command)commandTag == Command.kCheckOut)
				{
					if (ObjectManager.Instance.SourceControlService == null)
					{
						return false;
					}

					SourceControlStatus[] status = ObjectManager.Instance.SourceControlService.GetStatus(filelist);

					// Check-out is enabled if any file is CheckedIn, which matches the files
					// DoCommand checks out one by one.
					foreach (SourceControlStatus s in status)
					{
						if (s == SourceControlStatus.CheckedIn)
						{
							return true;
						}
					}
					return false;
				}
				else if((Command)commandTag == Command.kRefreshStatus)
				{
					return ObjectEditorApplication.Editor.LastSelectedObject != null;
				}
			}
			else if (commandTag is StandardCommand)
			{
				if ((StandardCommand)commandTag == StandardCommand.FileSave)
				{
					// Saving needs exactly one selected object, and the dirty flag is read from
					// LastSelectedObject rather than from the selection list.
					return ((ObjectEditorApplication.Editor.SelectedObjects.Count == 1) && (ObjectEditorApplication.Editor.LastSelectedObject.Dirty));
				}
				else if ((StandardCommand)commandTag == StandardCommand.FileSaveAs)
				{
					// Save As needs exactly one selected object whose editor file is already on
					// disk, because SaveForm writes a copy of an existing object.
					return ((ObjectEditorApplication.Editor.SelectedObjects.Count == 1) && (DoesObjectExistOnDisk(ObjectEditorApplication.Editor.SelectedObjects[0])));
				}
				else if ((StandardCommand)commandTag == StandardCommand.FileClose)
				{
					// Close is enabled only when at least one object is selected and every
					// selected one is on disk. For example, three selected with one never saved
					// gives false.
					if (ObjectEditorApplication.Editor.SelectedObjects.Count > 0)
					{
						foreach (IObjectDef o in ObjectEditorApplication.Editor.SelectedObjects)
						{
							if (!DoesObjectExistOnDisk(o))
							{
								return false;
							}
						}
						return true;
					}
					return false;
				}
			}
			// StandardCommand tags not handled above, such as Save All, and any other tag types
			// fall to the base class; every Command value is answered above.
			return base.CanDoCommand(commandTag);
		}

		/// <summary>
		/// Does command
		/// </summary>
		/// <param name="commandTag">Command tag</param>
		public override void DoCommand(object commandTag)
		{
			// Every selected object is mapped to its file list before dispatch. Dictionary.Add
			// throws on a repeated key, so each selected object must appear only once in the
			// selection.
			Dictionary<IObjectDef, Uri[]> selectedObjectsAndFilelists = new Dictionary<IObjectDef, Uri[]>();
			
			foreach (IObjectDef o in ObjectEditorApplication.Editor.SelectedObjects)
			{
				Uri[] filelist = ObjectManager.GetObjectFilelist(o);
				selectedObjectsAndFilelists.Add(o,filelist);
				
			}
			if( commandTag is Command )
			{
				if ((Command)commandTag == Command.kDeleteObject)
				{
					
					// Only the first deletion shows the confirmation, so one Yes covers every
					// selected object. Declining stops the loop before anything is deleted.
					bool promptmsg = true;
					foreach (IObjectDef o in selectedObjectsAndFilelists.Keys)
					{
						Uri[] filelist = selectedObjectsAndFilelists[o];

						bool cancelled = DoDeleteObject(o, filelist, promptmsg);
						if (cancelled)
						{
							break;
						}

						// DoDeleteObject returns false both after a deletion and after a failed or
						// blocked one, so the browser item is removed in every case except a
						// declined prompt.
						ObjectEditorApplication.Editor.ObjectBrowser.RemoveItem(o.Uuid.ToString());
						
						promptmsg = false;
					}
				}
				else if ((Command)commandTag == Command.kExplore)
				{
					Explore();
				}
				else if ((Command)commandTag == Command.kRunWizard)
				{
					RunNewObjectWizard();
				}
				else if ((Command)commandTag == Command.kNewProject)
				{
					ObjectEditorApplication.Editor.ContainerView.New();
					
				}
				else if ((Command)commandTag == Command.kLoadProject)
				{
					ObjectEditorApplication.Editor.ContainerView.LoadProject();
				}
				else if ((Command)commandTag == Command.kSaveProject)
				{
					ObjectEditorApplication.Editor.ContainerView.Save();
				}
				else if ((Command)commandTag == Command.kSaveAsProject)
				{
					ObjectEditorApplication.Editor.ContainerView.SaveAs();
				}
				else if ((Command)commandTag == Command.kCloseProject)
				{
					ObjectEditorApplication.Editor.ContainerView.CloseProject();
				}
				else if ((Command)commandTag == Command.kPackagerOptions)
				{
					DisplayPackagerOptions();
				}
				else if ((Command)commandTag == Command.kExport)
				{
					Package();
				}
				// Source control commands
				else if ((Command)commandTag == Command.kSourceControlAdd)
				{
					foreach (IObjectDef o in selectedObjectsAndFilelists.Keys)
					{
						Uri[] filelist = selectedObjectsAndFilelists[o];
						
						SourceControlStatus[] status = ObjectManager.Instance.SourceControlService.GetStatus(filelist);

						// status[i] is paired with filelist[i], so GetStatus is relied on to
						// return one status per file, in the same order.
						for(int i = 0; i < status.Length; ++i)
						{
							// only add files not under source control
							if(status[i] == SourceControlStatus.NotControlled)
							{
								ObjectManager.Instance.SourceControlService.Add(filelist[i]);
								// print out list in log
								m_output.Write(OutputMessageType.Info, ApplicationLocalisation.Instance.GetPhrase("Add to source control") + " " + filelist[i] + "\n");
							}
						}
					}
				}
				else if ((Command)commandTag == Command.kCheckIn)
				{
					foreach (IObjectDef o in selectedObjectsAndFilelists.Keys)
					{
						Uri[] filelist = selectedObjectsAndFilelists[o];

						SourceControlStatus[] status = ObjectManager.Instance.SourceControlService.GetStatus(filelist);

						// Files for each object are collected and checked in with a single CheckIn
						// call, whose message holds the object's header name and uuid.
						List<Uri> action = new List<Uri>();
						for (int i = 0; i < status.Length; ++i)
						{
							if (status[i] == SourceControlStatus.Addded || status[i] == SourceControlStatus.CheckedOut)
							{
								action.Add(filelist[i]);
							}
						}

						// The name comes from the "name" data of the object's "header" component,
						// the same value SaveAs uses to find the localised item.
						string objectName = o.GetComponent("header").GetData("name").ToString();
						string message = "[ObjectEditor] - Edit \"" + objectName + "\" - " + o.Uuid.ToString();

						ObjectManager.Instance.SourceControlService.CheckIn(action, message);
						m_output.Write(OutputMessageType.Info, ApplicationLocalisation.Instance.GetPhrase("Check In") +" "+ message + "\n");
					}
				}
				else if ((Command)commandTag == Command.kCheckOut)
				{
					foreach (IObjectDef o in selectedObjectsAndFilelists.Keys)
					{
						Uri[] filelist = selectedObjectsAndFilelists[o];

						SourceControlStatus[] status = ObjectManager.Instance.SourceControlService.GetStatus(filelist);
						for (int i = 0; i < status.Length; ++i)
						{
							// Only CheckedIn files are checked out, each one separately, and each
							// is logged by its local path.
							if (status[i] == SourceControlStatus.CheckedIn)
							{
								ObjectManager.Instance.SourceControlService.CheckOut(filelist[i]);
								m_output.Write(OutputMessageType.Info, ApplicationLocalisation.Instance.GetPhrase("Check Out") +" "+ filelist[i].LocalPath + "\n");
							}
						}
					}
				}
				else if ((Command)commandTag == Command.kRefreshStatus)
				{
					foreach (IObjectDef o in selectedObjectsAndFilelists.Keys)
					{
						Uri[] filelist = selectedObjectsAndFilelists[o];
						// The whole file list of each object is refreshed in one call; nothing is
						// written to the output.
						ObjectManager.Instance.SourceControlService.RefreshStatus(filelist);
					}
				}
				
			}
			else if (commandTag is StandardCommand)
			{
				switch ((StandardCommand)commandTag)
				{
					case StandardCommand.FileClose:
						// The browser's uuid list and list-view selection are both cleared before
						// closing, so no selection is left pointing at closed objects.
						ObjectEditorApplication.Editor.ObjectBrowser.SelectedUuids.Clear();
						ObjectEditorApplication.Editor.ObjectBrowser.BrowserList.SelectedItems.Clear();
						ObjectEditorApplication.Editor.CloseAllOpenObjects(); 
						return;
					case StandardCommand.FileSaveAs:
						// After Save As, the editor and the object browser are refreshed so the
						// new copy appears straight away.
						SaveAs();
						ObjectEditorApplication.Editor.Refresh();
						ObjectEditorApplication.Editor.ObjectBrowser.RefreshSync();
						return;
					case StandardCommand.FileSaveAll:
						// Save All uses the base SaveAll and returns without the FileSave browser
						// refresh below.
						SaveAll();
						return;
				}
			}
			else if (commandTag is StandardFileCommands.FileCommandTag)
			{
				FileCommandTag tag = commandTag as FileCommandTag;
				if (tag.Command == StandardFileCommands.Command.OpenExisting)
				{
					// All objects are closed first so that only the newly opened document stays
					// open. BindOpenObjects then refreshes the settings for it.
					ObjectEditorApplication.Editor.CloseAllOpenObjects();
					// Load the new document
					OpenExistingDocument(tag.Editor);
					// Refresh all the settings for the open objects
					ObjectEditorApplication.Editor.BindOpenObjects();
					return;
				}
				else if (tag.Command == StandardFileCommands.Command.New)
				{
					// The last selected object is remembered before closing. If no new document is
					// created and that object's folder still exists, it is reopened so the editor
					// is not left empty.
					IObjectDef lastSelectedObject = ObjectEditorApplication.Editor.LastSelectedObject;
					ObjectEditorApplication.Editor.CloseAllOpenObjects();
					// Create a new object document
					IDomDocument document = OpenNewDocument(tag.Editor);
					if (document == null && lastSelectedObject != null && lastSelectedObject.Uri != null && Directory.Exists(lastSelectedObject.Uri.LocalPath))
						OpenObject(lastSelectedObject.Uuid);
					// Refresh all the settings for the open objects
					ObjectEditorApplication.Editor.BindOpenObjects();
					return;
				}
			}
			// Tags not handled above fall to the base class. After a FileSave, the browser items
			// for the selected uuids are refreshed to show the saved state.
			base.DoCommand(commandTag);
			if( commandTag is StandardCommand && (StandardCommand)commandTag == StandardCommand.FileSave )
				ObjectEditorApplication.Editor.ObjectBrowser.RefreshSelectedItems(ObjectEditorApplication.Editor.ObjectBrowser.SelectedUuids);

			// Give an unsaved new document the editor file name
			foreach (IDomDocument document in DomDocument.OpenDocuments)
			{
				// Only the first open document without a path name is changed: its URI gets the
				// editor file name resolved against it, and the browser selection is cleared. The
				// URI resolution follows the usual System.Uri rule, so a base ending in "/" gains
				// the file name, while one that does not lose their last segment.
				if (document.PathName == null)
				{
					ObjectEditorApplication.Editor.ObjectBrowser.SelectedUuids.Clear();
					document.MasterCollection.Uri = new Uri(document.MasterCollection.Uri, ObjectManager.EditorFilename);
					break;
				}
			}	   

		}

		/// <summary>
		/// Queries whether the document identified by the string is untitled
		/// </summary>
		/// <param name="document">document</param>
		/// <returns>True iff the document is untitled</returns>
		public override bool IsUntitled(Pridaren.Editors.Services.IDocument document)
		{
			// Every document is reported as titled, so the base never treats an object document as
			// untitled.
			return false;
		}

		#endregion // protected
        
		#region overridden 

		/// <summary>
		/// Opens an existing document, overridden to use the right location
		/// </summary>
		/// <param name="editor">The document editor to show the project items for</param>
		public override bool OpenExistingDocument(IDomDocumentEditor editor)
		{
			// If a settings plugin is present and its last project path differs from the build
			// folder, the open dialog starts in the build folder and that path is recorded. When
			// the paths already match, the initial directory is left unchanged.
			ObjectEditorSettingsPlugin settingsPlugin = base.Plugins.GetPlugin<ObjectEditorSettingsPlugin>();
			string buildPath = PathUtils.GetBuildFolder();
			if (settingsPlugin != null && settingsPlugin.LastProjectPath != buildPath)
			{
				editor.EditorInfo.InitialDirectory = PathUtils.ToWindowsPath(buildPath);
				settingsPlugin.LastProjectPath = buildPath;
			}

			bool wasOpened = base.OpenExistingDocument(editor);

			if (wasOpened)
			{
				// After a successful open, the forced initial directory is cleared so later
				// dialogs go back to the editor's default.
				editor.EditorInfo.InitialDirectory = null;
			}

			return wasOpened;
		}

		/// <summary>
		/// Triggers the OnObjectOpening event. Returning false from this method will prevent the document from being opened.
		/// </summary>
		/// <param name="filePath">The document file path</param>
		protected override bool OnDocumentLoading(string filePath)
		{
			// The uuid is taken from the file path turned into a URI and is passed as the event
			// sender. The event cannot cancel the load, because the return value is always the
			// base's.
			if (OnObjectOpening != null)
			{
				Uri objectUri = new Uri(filePath);
				Uuid uuid = ObjectManager.GetUuidFromObjectUri(objectUri);
				OnObjectOpening(uuid, EventArgs.Empty);
			}

			return base.OnDocumentLoading(filePath);
		}

		/// <summary>
		/// Triggers the OnObjectOpened event.
		/// </summary>
		/// <param name="document">The loaded document</param>
		protected override void OnDocumentLoaded(IDomDocument document)
		{
			// Exceptions thrown by OnObjectOpened handlers go to OnOpenException instead of
			// stopping the load. The base hook runs whether or not the document is an
			// ObjectDocument.
			if (OnObjectOpened != null)
			{
				ObjectDocument objDocument = document as ObjectDocument;
				if (objDocument != null)
				{
					try
					{
						OnObjectOpened(objDocument.Object, EventArgs.Empty);
					}
					catch (Exception x)
					{
						OnOpenException(x);
					}
				}
			}
			base.OnDocumentLoaded(document);
		}


		/// <summary>
		/// Saves the specified document, overridden to call the object save event first
		/// </summary>
		/// <param name="document">The document to save</param>
		/// <returns>True iff the save was successful.</returns>
		public override bool Save(IDomDocument document)
		{
			// A document whose URI yields no uuid is refused at once: no save event is raised and
			// nothing is written.
			Uuid uuid = ObjectManager.GetUuidFromObjectUri(document.MasterCollection.Uri);

			if (uuid == null)
			{
				return false;
			}

			if( OnObjectSaving != null )
			{
				ObjectDocument objDocument = document as ObjectDocument;
				if( objDocument != null )
					OnObjectSaving(objDocument.Object, EventArgs.Empty);
			}

			// The object model is written through the object manager first, and the base then
			// saves the document itself. OnObjectSaving has already run, so its handlers can
			// change the object before the write.
			IObjectDef obj = ObjectManager.Instance.GetObject(uuid);

			obj.Write();
			Plugins.GetPlugin<IOutputWriter>().Write(OutputMessageType.Info,"Object(s) saved, to locate the object(s), please use the search\r\n");

			bool result = base.Save(document);
			if (result)
			{
				// Validation runs only after a successful base save and only while m_runvalidation
				// is set. Package clears the flag during its saves and runs validation itself;
				// this path validates the last selected object.
				if (m_runvalidation)
				{
					RunValidation();
				}
			}

			// OnObjectSaved is raised only when the base save succeeded and the document is an
			// ObjectDocument.
			if (result && OnObjectSaved != null)
			{
				ObjectDocument objDocument = document as ObjectDocument;
				if (objDocument != null)
					OnObjectSaved(objDocument.Object, EventArgs.Empty);
			}

			return result;
		}

		/// <summary>
		/// Overridden to handle exceptions better
		/// </summary>
		/// <param name="ex">The thrown exception</param>
		protected override void OnSaveException(Exception ex)
		{
			// Exceptions the scripting service recognises are handled by it; all others get the
			// base save-error handling.
			ScriptingUnhandledExceptionService service = Plugins.GetPlugin<ScriptingUnhandledExceptionService>();
			if (service != null && service.IsScriptingException(ex))
			{
				service.HandleException(ex);
			}
			else
			{
				base.OnSaveException(ex);
			}
		}

		/// <summary>
		/// Works like OnSaveException for open errors, including those that OnDocumentLoaded
		/// catches from OnObjectOpened handlers.
		/// </summary>
		protected override void OnOpenException(Exception ex)
		{
			ScriptingUnhandledExceptionService service = Plugins.GetPlugin<ScriptingUnhandledExceptionService>();
			if (service != null && service.IsScriptingException(ex))
			{
				service.HandleException(ex);
			}
			else
			{
				base.OnOpenException(ex);
			}
		}
		// --- End of Virtual Methods--- //

		#endregion

		#region private
        
		#region packager

		private void Package()
		{
			// Validation results are keyed "name (uuid)", for example "Lamp (uuid)". The same key
			// is rebuilt below to find each object's results when its archive is queued.
			Dictionary<string, PluginResultsSet> objectValidationResults = new Dictionary<string, PluginResultsSet>();
			
			foreach (ObjectDocument open_doc in OpenDocuments)
			{
				// save the object if any changes are detected
				if( open_doc.Object.Dirty
					|| open_doc.Object.LanvalioVersion != Config.Instance.LanvalioVersion
					|| open_doc.Object.Odc.LanvalioVersion != Config.Instance.LanvalioVersion)
				{
					// Validation is turned off for this save because Package runs its own
					// validation next and keeps the results. The finally block turns it back on
					// even when the save throws, and a failed save stops the whole packaging
					// before anything is queued.
					m_runvalidation = false;
					try
					{
						Save(open_doc);
					}
					catch (Exception x)
					{
						OnSaveException(x);
						return;
					}
					finally
					{
						m_runvalidation = true;
					}
				}

				// The input path, log file and configuration are set again for each document,
				// since the framework is shared with RunValidation.
				m_pluginFramework.InputPath = open_doc.Object.Uri.LocalPath;
				m_pluginFramework.LogFile = Path.Combine(
					Path.GetDirectoryName(m_pluginFramework.InputPath),
					ObjectManager.ValidationsFilename);
				m_pluginFramework.Configuration = m_exportConfig;
				//Run the validation plugins and store the results
				PluginResultsSet results = null;
				try
				{
					// A plugin exception is shown and logged, and it ends Package at once, so no
					// document is archived.
					results = m_pluginFramework.ProcessPlugins();
				}
				catch (Exception packagerError)
				{
					Error.Show(packagerError.Message);
					m_output.Write(OutputMessageType.Error, packagerError.Message);
					return;
				}

				string humanReadableName = ObjectManager.Instance.GetObjectName(open_doc.Object.Uuid);
				string key = string.Format("{0} ({1})", humanReadableName, open_doc.Object.Uuid.ToString());
				// The results of the last validated document stay here only until StartNextArchive
				// sets the results of the archive actually being built.
				savedResults = results;
				objectValidationResults.Add(key, results);

				//Output the validation results to the output window
				ObjectValidation.OutputResults(m_output, results);
			}
			//Display the validation results
			PluginFramework temp = null;
			// The framework is passed to DisplayResults only when exactly one object was
			// validated; with two or more it gets null. If DisplayResults returns false, nothing
			// is queued.
			if (objectValidationResults.Count == 1)
			{
				temp = m_pluginFramework;
			}
			if (!ObjectValidation.DisplayResults(objectValidationResults, temp, true))
				return;

			// The second pass goes over the same open documents, so each one validated above gets
			// an archive queued.
			foreach (ObjectDocument open_doc in OpenDocuments)
			{
				if (OnObjectPackaging != null)
				{
					OnObjectPackaging(open_doc.Object, EventArgs.Empty);
				}

				// Browser updates stay disabled until ArchiveCompleted re-enables them, which
				// happens after the last asynchronous build has finished.
				ObjectEditorApplication.Editor.ObjectBrowser.DisableUpdates();

				// The counters and message lists are reset for each object packaged (and again as
				// each waiting archive starts), so ArchiveCompleted reports one archive at a time.
				m_archiveErrors = 0;
				m_archiveWarnings = 0;
				m_errorMessages.Clear();
				m_warningMessages.Clear();

				string objectroot = open_doc.Object.Uri.LocalPath;
				string resroot = ObjectManager.ResourceRoot;
				string schemapath = ObjectManager.SchemaFolder; 

				if(true)
				{
					// The packager reads the object's editor file and uses the build folder as its
					// target. Its zip path is an Archive entry inside the object's folder, which
					// is also the folder ArchiveCompleted deletes after a failure.
					string editorpath = Path.Combine(open_doc.Object.Uri.LocalPath, ObjectManager.EditorFilename);
					string targetdir = PathUtils.GetBuildFolder();
					const string ext = "Archive";
					string zipFilePath = Path.Combine(open_doc.Object.Uri.LocalPath, ext);
					bool treeBuild = true;

					// The archive reports progress, errors and completion through ArchiveProgress,
					// ArchiveError and ArchiveCompleted, which keep their state in this instance's
					// shared fields.
					Packager archive = Factory.CreateObjectPackager(editorpath, targetdir, zipFilePath, new ProgressHandler(ArchiveProgress), new ProgressHandler(ArchiveError), new CompletedHandler(ArchiveCompleted), treeBuild);

					archive.Options.Verbose = true;

					// Temporary to emulate existing behaviour
					archive.Options.IncludeIntermediateFiles = true;

					// The finished zip goes to the package output folder from the configuration.
					archive.Options.ZipOutputDirectory = Home.Core.Config.Instance.PackageOutputFolder;

					// Started in turn by StartNextArchive, below or when the archive before it
					// has completed.
					string key = string.Format("{0} ({1})", ObjectManager.Instance.GetObjectName(open_doc.Object.Uuid), open_doc.Object.Uuid.ToString());
					// The key is rebuilt in the same format as in the first loop. If GetObjectName
					// returned a different name now, the dictionary lookup would throw
					// KeyNotFoundException.
					m_pendingArchives.Enqueue(Tuple.Create(open_doc.Object, archive, objectValidationResults[key]));
				}
				else
				{
					m_packager = new ObjectPackager(objectroot, resroot, schemapath);

					m_packager.OnAssetFindProgress += FindAssetsProgress;
					m_packager.OnAssetFindCompleted += FindAssetsCompleted;
					m_packager.OnArchiveProgress += ArchiveProgress;
					m_packager.OnArchiveCompleted += ArchiveCompleted;

					m_packager.Options.ZipCopyDirectory = Config.Instance.PackageOutputFolder;

					m_packager.Options.CleanUpFiles = false;

					// Do not add source to trial builds
					if (Home.Core.Config.Instance.Profile == Home.Core.Config.ProfileType.Trial)
					{
						m_packager.Options.AddSource = false;
					}

					m_packaging = true;
					m_packager.FindAssetsAsync();
				}
			}

			// The first archive is started only when none is running. Later ones are started by
			// ArchiveCompleted, so the builds run strictly in turn.
			if (!m_packaging && m_pendingArchives.Count > 0)
			{
				StartNextArchive();
			}
		}

		/// <summary>
		/// Starts the first waiting archive, with the counters and messages reset for it.
		/// </summary>
		private void StartNextArchive()
		{
			// Dequeue throws on an empty queue, so both callers check Count first. The counters,
			// message lists, current object and results are all set before CreateAsync, so the
			// handlers record against the right archive.
			Tuple<IObjectDef, Packager, PluginResultsSet> next = m_pendingArchives.Dequeue();
			m_archiveErrors = 0;
			m_archiveWarnings = 0;
			m_errorMessages.Clear();
			m_warningMessages.Clear();
			m_packagingObject = next.Item1;
			savedResults = next.Item3;
			m_packaging = true;
			next.Item2.CreateAsync();
		}
		#endregion

		#region source control 

		/// <summary>
		/// The four source-control items all sit in the File menu's exit group, with menu text
		/// built from the localised "Source Control" phrase and the item name; only Refresh Status
		/// has a shortcut (F5).
		/// </summary>
		private void RegisterSourceControlCommands(ICommandService commandService)
		{
			CommandServices.RegisterCommand(
				commandService,
				Command.kSourceControlAdd,
				StandardMenu.File,
				StandardCommandGroup.FileExit,
				ApplicationLocalisation.Instance.GetPhrase("Source Control") + "/Add Object", "Add all object files to Source Control",
				Keys.None, Images.SourceControlAdd,
				CommandVisibility.Menu | CommandVisibility.Toolbar,
				this);

			CommandServices.RegisterCommand(
				commandService,
				Command.kCheckOut,
				StandardMenu.File,
				StandardCommandGroup.FileExit,
				ApplicationLocalisation.Instance.GetPhrase("Source Control") + "/Check Out","Check out all object files",
				Keys.None, Images.SourceControlCheckOut,
				CommandVisibility.Menu | CommandVisibility.Toolbar,
				this);

			CommandServices.RegisterCommand(
				commandService,
				Command.kCheckIn,
				StandardMenu.File,
				StandardCommandGroup.FileExit,
				ApplicationLocalisation.Instance.GetPhrase("Source Control") + "/Check In", "Check in all checked out object files for the selected object",
				Keys.None, Images.SourceControlCheckIn,
				CommandVisibility.Menu | CommandVisibility.Toolbar,
				this);

			CommandServices.RegisterCommand(
				commandService,
				Command.kRefreshStatus,
				StandardMenu.File,
				StandardCommandGroup.FileExit,
				ApplicationLocalisation.Instance.GetPhrase("Source Control") + "/Refresh Status", "Refresh Source Control status for object",
				Keys.F5, Images.SourceControlRefresh,
				CommandVisibility.Menu | CommandVisibility.Toolbar,
				this);
		}
		#endregion // source control

		/// <summary>
		/// Resolves the editor file name against the object's URI and checks the file exists. An
		/// object whose editor file was never written counts as not on disk.
		/// </summary>
		private bool DoesObjectExistOnDisk(IObjectDef o)
		{
			Uri ObjectDefFile = new Uri(o.Uri, ObjectManager.EditorFilename);
			if (File.Exists(ObjectDefFile.LocalPath))
			{
				return true;
			}
			return false;
		}

		#region file menu

		// File menu commands
		private void SaveAs()
		{
			// Writes the last selected object under the uuid picked in the form, then renames the
			// copy. A write failure is shown and leaves everything else unchanged.
			SaveAsForm form = new SaveAsForm(ObjectEditorApplication.Editor.LastSelectedObject);
			if (form.ShowDialog() == DialogResult.OK)
			{
				if (form.SelectedUuid != null)
				{
					try
					{
						ObjectEditorApplication.Editor.LastSelectedObject.WriteAs(form.SelectedUuid);
					}
					catch (Exception ex)
					{
						Error.Show("Error saving: " + ex.Message);
						return;
					}

					IObjectDef newObject = ObjectManager.Instance.GetObject(form.SelectedUuid);
					ObjectComponent header = newObject.GetComponent("header");
					// The localised item is looked up by the header's "name" data, which acts as
					// its key here. When no item matches, the copy keeps its old localised names.
					ObjectLocalisedItem localisedItem = newObject.GetLocalisedItem(header.GetData("name").ToString());
					if (localisedItem != null)
					{
						// Only the current culture gets the new name; every other supported
						// language is set to an empty phrase. With en-GB and fr-FR supported and
						// en-GB current, fr-FR becomes "".
						foreach (string culture in Config.Instance.SupportedLanguages)
						{
							if (culture == Config.Instance.CurrentCulture.Name)
							{
								localisedItem.SetLocalisedPhrase(culture, form.NewName);
							}
							else
							{
								localisedItem.SetLocalisedPhrase(culture, "");
							}
						}
					}
					// The copy is written again to keep the new names, validated if enabled, and
					// then selected in the refreshed browser.
					newObject.Write();
					if (m_runvalidation)
					{
						RunValidation(newObject);
					}
					ObjectEditorApplication.Editor.ObjectBrowser.RefreshSync();
					ObjectEditorApplication.Editor.ObjectBrowser.SelectedUuid = newObject.Uuid;
				}
			}
		}
		
		#endregion // file menu

		/// <summary>
		/// Validates whichever object was last selected.
		/// </summary>
		private void RunValidation()
		{
			RunValidation(ObjectEditorApplication.Editor.LastSelectedObject);
		}
		/// <summary>
		/// Points the shared framework at the object's folder and log file and runs validation
		/// under the same "name (uuid)" key format that Package uses.
		/// </summary>
		private void RunValidation(Home.Object.IObjectDef objectDef)
		{
			m_pluginFramework.InputPath = objectDef.Uri.LocalPath;
			m_pluginFramework.LogFile = Path.Combine(
				Path.GetDirectoryName(m_pluginFramework.InputPath),
				ObjectManager.ValidationsFilename);
			m_pluginFramework.Configuration = m_exportConfig;

			//Run validation plugins, store and display the results
			string humanReadableName = ObjectManager.Instance.GetObjectName(objectDef.Uuid);
			string key = string.Format("{0} ({1})", humanReadableName, objectDef.Uuid.ToString());
			ObjectValidation.Run(m_pluginFramework, key, m_output, false, false);
		}

		/// <summary>
		/// Returns true only when the user declines the prompt, which makes DoCommand stop
		/// deleting; every other path, including failed or blocked deletion, returns false. The
		/// uuid, folder and name are read first because the object is gone by the time they are
		/// reported.
		/// </summary>
		private bool DoDeleteObject(IObjectDef objectToDelete, Uri[] filelist, bool promptBeforeDelete)
		{
			Uuid uuid = objectToDelete.Uuid;
			string folderPath = objectToDelete.Uri.LocalPath;
			string objectName = objectToDelete.GetName(Config.Instance.CurrentCulture.Name);

			if (promptBeforeDelete)
			{
				string messageConfirm = "";

				string source_control_chek = ApplicationLocalisation.Instance.GetPhrase("This will remove objects from source control.");
				string messageAreYouSure = ApplicationLocalisation.Instance.GetPhrase("Are you sure you want to delete the selected object(s)? This operation cannot be undone.");
			
				// The Trial profile shows an extra line about source-control removal before the
				// confirmation question.
				if (Config.Instance.Profile == Config.ProfileType.Trial)
				{
					messageConfirm = string.Format("{0}\n{1}", source_control_chek,messageAreYouSure);
				}
				else
				{
					messageConfirm = string.Format("{0}", messageAreYouSure);
				}

				// Any answer other than Yes counts as cancelling.
				DialogResult dialogResult = Warning.Show(messageConfirm,"", MessageBoxButtons.YesNo);
				if (dialogResult != DialogResult.Yes)
				{
					return true;
				}
			}

			bool success = false;
			bool deleted = false;
			if (ObjectManager.Instance.SourceControlService != null)
			{
				success = true;
				SourceControlStatus[] status = ObjectManager.Instance.SourceControlService.GetStatus(filelist);
				
				for (int i = 0; i < status.Length; ++i)
				{
					// Refresh status if necessary
					if (status[i] == SourceControlStatus.Unknown)
					{
						ObjectManager.Instance.SourceControlService.RefreshStatus(filelist);
						status = ObjectManager.Instance.SourceControlService.GetStatus(filelist);
					}

					// Any file that is Addded or CheckedOut blocks the deletion. The loop keeps
					// going so that every such file is shown and logged.
					if ((status[i] == SourceControlStatus.Addded) || (status[i] == SourceControlStatus.CheckedOut))
					{
						string notCheckedInMessage = ApplicationLocalisation.Instance.GetPhrase("Cannot delete object, some files not checked in: ");
						string message = notCheckedInMessage + filelist[i];
						Message.Show(message);
						m_output.Write(OutputMessageType.Error, message + "\n");
						success = false;
					}
				}

				// Delete files from source control
				if (success)
				{
					// Safely close the object in the editor
					ObjectDocument doc = ObjectEditorApplication.Editor.GetDocumentForObject(objectToDelete);
					// Dirty is cleared before closing so the document closes without being treated
					// as having unsaved changes.
					doc.Dirty = false;
					ObjectEditorApplication.Editor.CloseObjectDocument(doc);

					// CheckedIn files are deleted in source control and collected for a single
					// check-in, and NotControlled files are deleted from disk. Files with other
					// statuses are left alone.
					List<Uri> action = new List<Uri>();
					for (int i = 0; i < status.Length; ++i)
					{
						if (status[i] == SourceControlStatus.CheckedIn)
						{
							ObjectManager.Instance.SourceControlService.Delete(filelist[i]);
							action.Add(filelist[i]);
							
							string successDeleteMessage = ApplicationLocalisation.Instance.GetPhrase("Successfully deleted file: ");
							m_output.Write(OutputMessageType.Info,successDeleteMessage + filelist[i].LocalPath + "\n");
						}
						// files not under source control are deleted from disk
						else if (status[i] == SourceControlStatus.NotControlled)
						{
							try
							{
								File.Delete(filelist[i].LocalPath);
								string successDeleteMessage = ApplicationLocalisation.Instance.GetPhrase("Successfully deleted file: ");
								m_output.Write(OutputMessageType.Info, successDeleteMessage + filelist[i].LocalPath + "\n");
							}
							catch (Exception x)
							{
								Error.Show(x.Message);
								m_output.Write(OutputMessageType.Error, x.Message);
								string failedDeleteMessage = ApplicationLocalisation.Instance.GetPhrase("Cannot delete file: ");
								m_output.Write(OutputMessageType.Info, failedDeleteMessage + filelist[i].LocalPath + "\n");
							}
						}
					}
					
					// The collected deletions are checked in with one message naming the object
					// and its uuid.
					ObjectManager.Instance.SourceControlService.CheckIn(action, "[ObjectEditor] - Deleted Object \"" + objectName + "\" : " + uuid.ToString());

					try
					{
						// Only UnauthorizedAccessException is caught here and logged; any other
						// exception from DeleteObject leaves this method.
						ObjectManager.Instance.DeleteObject(uuid);
						deleted = true;
					}
					catch (UnauthorizedAccessException x)
					{
						string accessdenied = ApplicationLocalisation.Instance.GetPhrase("AccessDenied");
						string msg = string.Format("{0} : {1}\n", accessdenied, x.Message);
						m_output.Write(OutputMessageType.Error, msg);
					}
				}
			}
			else
			{
				// Without source control, the document is closed and the object deleted directly,
				// and any exception is shown and logged.
				success = true;
				ObjectDocument doc = ObjectEditorApplication.Editor.GetDocumentForObject(objectToDelete);
				ObjectEditorApplication.Editor.CloseObjectDocument(doc);
				try
				{
					ObjectManager.Instance.DeleteObject(uuid);
					deleted = true;
				}

				catch (Exception x)
				{
					Error.Show(x.Message);
					m_output.Write(OutputMessageType.Error, x.Message + "\n");
				}
			}

			// success is false only when files that were not checked in blocked the deletion. In
			// that case nothing more is reported and the browser is not refreshed.
			if (success)
			{
				if (deleted)
				{
					m_output.Write(OutputMessageType.Info, string.Format("{0} '{1}' {2}\n",  ApplicationLocalisation.Instance.GetPhrase("ObjectDeleted"), objectName, uuid.ToString()));

					// Report a folder that is left behind
					if( Directory.Exists(folderPath) )
					{
						string cannotdelete = ApplicationLocalisation.Instance.GetPhrase("Cannot delete directory: ");
						m_output.Write(OutputMessageType.Warning, cannotdelete + folderPath + "\n");
					}
				}
				else
				{
					Error.Show(ApplicationLocalisation.Instance.GetPhrase("ErrorsDeletingObject"));
					m_output.Write(OutputMessageType.Error, ApplicationLocalisation.Instance.GetPhrase("ErrorsDeletingObject")+"\n");
				}

				ObjectEditorApplication.Editor.ObjectBrowser.Refresh();
			}
			return false;
		}

		// File - Explore Object
		private void Explore()
		{
			// By default, Explorer opens the object's folder.
			string path = ObjectEditorApplication.Editor.LastSelectedObject.Uri.LocalPath;

			if( ObjectEditorApplication.Editor.SelectedResources.Count > 0 && ObjectEditorApplication.Editor.SelectedResources[0] is ObjectLocalResource )
			{
				ObjectLocalResource resource = ObjectEditorApplication.Editor.SelectedResources[0] as ObjectLocalResource;
				// When the first selected resource is a local resource, Explorer gets "/select,"
				// with the resource's Windows path instead, so it opens the containing folder with
				// that file highlighted.
				path = String.Format("/select, \"{0}\"", PathUtils.ToWindowsPath(resource.FullFilePath));
			}

			Process.Start("explorer.exe", path);
		}

		#region RunNewObjectWizard
		// End of File menu commands

		/// <summary>
		/// Runs the object creation wizard and opens the created object
		/// </summary>
		private void RunNewObjectWizard()
		{
			// Create a new object
			Home.ObjectEditor.Wizard.SelectionStep selectionStep = new Home.ObjectEditor.Wizard.SelectionStep(null);

			// The wizard starts from a selection step with no preset value, and the route manager
			// decides the steps that follow.
			Home.ObjectEditor.Wizard.TemplateWizardRouteManager routeManager = new Home.ObjectEditor.Wizard.TemplateWizardRouteManager();
			Home.ObjectEditor.Wizard.TemplateWizardFramework wizardFramework = new Home.ObjectEditor.Wizard.TemplateWizardFramework(selectionStep, routeManager);

			if (wizardFramework.ShowDialog() == DialogResult.OK)
			{
				// On OK, the creation is logged, all objects are closed and only the new object is
				// opened and bound.
				string objectName = ObjectManager.Instance.GetObjectName(wizardFramework.CreatedObject.Uuid);
				string message = String.Format("Created new '{0}' object: '{1}'", wizardFramework.TemplateDisplayName, objectName);
				IOutputWriter outputWriter = ObjectEditorApplication.Editor.Plugins.GetPlugin<IOutputWriter>();
				outputWriter.Write(OutputMessageType.Info, message + "\n");

				// Close all open object, load the newly created one
				ObjectEditorApplication.Editor.CloseAllOpenObjects();
				// The object is opened through the ObjectEditorFileCommands plugin looked up from
				// the plugin set.
				ObjectEditorFileCommands wizardCommands = Plugins.GetPlugin<ObjectEditorFileCommands>();
				wizardCommands.OpenObject(wizardFramework.CreatedObject.Uuid);
				ObjectEditorApplication.Editor.BindOpenObjects();

				string objectTitle = wizardFramework.CreatedObject.GetName(Config.Instance.CurrentCulture.Name);
				if (string.IsNullOrEmpty(objectTitle))
				{
					// When the current culture has no name for the object, the en-GB name is used
					// for the title.
					objectTitle = wizardFramework.CreatedObject.GetName("en-GB");
				}

				if (OnWizardComplete != null)
				{
					OnWizardComplete(wizardFramework.CreatedObject.Uuid, objectTitle);
				}
			}

			// The flag is cleared whatever the dialog result, so a cancelled wizard also resets
			// it.
			m_fromProjectView = false;
		}
		#endregion

		#region Packager
		private void DisplayPackagerOptions()
		{
			// The options are loaded for the editor files of every selected object. The form only
			// edits them, and options.Save persists them when the form returns OK.
			List<string> objectList = new List<string>();
			foreach (IObjectDef selectedObject in ObjectEditorApplication.Editor.SelectedObjects)
			{
				string objectPath = Path.Combine(selectedObject.Uri.LocalPath, ObjectManager.EditorFilename);
				objectList.Add(objectPath);
			}

			LuaPrePackagePluginOptions options = new LuaPrePackagePluginOptions(objectList);
			options.Load();

			// The form shouldn't be able to persist the options, that's what this does
			PackagerOptionsForm form = new PackagerOptionsForm(options);
			if (form.ShowDialog() == DialogResult.OK)
			{
				options.Save();
			}
		}
		#endregion

		public void OpenObject(Uuid uuid)
		{
			Uri uri = ObjectManager.Instance.CreateObjectUri(uuid);
			// The editor file is resolved against the object's URI. A missing file raises
			// FileNotFoundException with the localised message and the path.
			Uri documentFile = new Uri(uri, "editor.oxml"); 

			if (!File.Exists(documentFile.LocalPath))
			{
				throw new FileNotFoundException(ApplicationLocalisation.Instance.GetPhrase("ErrorFileNotFound")+documentFile.LocalPath);
			}

			// The loading hook is raised only for its OnObjectOpening event; its return value is
			// ignored here, so the open always goes ahead.
			OnDocumentLoading(documentFile.AbsolutePath);

			// When CreateCollection returns null, nothing is opened and no error is raised.
			DomCollection collection = m_editor.CreateCollection(documentFile, false);
			if (collection != null)
			{
				IDomDocument document = null;
				try
				{
					// If opening fails, the collection just created is removed from its repository
					// before the exception is thrown again, so it does not stay registered.
					document = m_editor.OpenDocument(collection, true);
				}
				catch (Exception ex)
				{
		            // The error occured when the Document was being opened, remove the collection
					if (collection.Repository.Contains(collection))
						collection.Repository.Remove(collection);
		            throw ex;
				}
				if (document != null)
				{
					// OnDocumentLoaded, with its OnObjectOpened event, runs only when a document
					// was actually returned.
					OnDocumentLoaded(document);
				}
			}
		}

		#region Packager progress method handlers
		protected void FindAssetsProgress(string msg)
		{
			IOutputWriter writer = ObjectEditorApplication.Editor.Plugins.GetPlugin<IOutputWriter>();
			writer.Write(OutputMessageType.Info, msg + "\n");
		}

		protected void FindAssetsCompleted()
		{
			
			// The Archive folder is under the last selected object's folder; it is created when
			// missing before the packager writes the archive into it.
			string archivedir = PathUtils.Simplify(Path.Combine(ObjectEditorApplication.Editor.LastSelectedObject.Uri.LocalPath, "Archive/"));
			
			// ensure destination path exists
			if (!Directory.Exists(archivedir))
			{
				Directory.CreateDirectory(archivedir);
			}
			
			// create the archive file and write assets into it.
			m_packager.WriteArchiveAsync(archivedir);
		}

		protected void ArchiveError(string msg)
		{
			IOutputWriter writer = ObjectEditorApplication.Editor.Plugins.GetPlugin<IOutputWriter>();
			writer.Write(OutputMessageType.Error, msg + "\n");
			// Every reported error is counted, which makes ArchiveCompleted treat the build as
			// failed.
			m_errorMessages.Add(msg);
			++m_archiveErrors;
		}

		protected void ArchiveProgress(string msg)
		{
			IOutputWriter writer = ObjectEditorApplication.Editor.Plugins.GetPlugin<IOutputWriter>();
			// The prefixes are matched without regard to case. "ERROR: missing file" counts as an
			// error, "Warning: large" counts as a warning, and anything else is only written as
			// info.
			if( msg.ToLower().StartsWith("error:") )
			{
				writer.Write(OutputMessageType.Error, msg + "\n");
				m_errorMessages.Add(msg);
				++m_archiveErrors;
				return;
			}
			else if( msg.ToLower().StartsWith("warning:") )
			{
				writer.Write(OutputMessageType.Warning, msg + "\n");
				m_warningMessages.Add(msg);
				++m_archiveWarnings;
				return;
			}

			writer.Write(OutputMessageType.Info, msg + "\n");
		}
		protected void ArchiveCompleted()
		{
			IOutputWriter writer = ObjectEditorApplication.Editor.Plugins.GetPlugin<IOutputWriter>();

			// Reads the first validation result set of the object being packaged, so this handler
			// assumes Package ran validation before archiving started.
			int warnings = savedResults.Results[0].Warnings.Count;
			int errors = savedResults.Results[0].Errors.Count;

			// Any archive error or warning, even a warning alone, marks the build as failed. For
			// example, 0 errors and 2 warnings give an error-coloured "0 errors" line, a "2
			// warnings" line, both warnings, the Archive folder deleted and the not-built message.
			if( m_archiveErrors > 0 || m_archiveWarnings > 0 )
			{
				// We are using the messages from the Archive because at this point they are iincorporated 
				// into a checksum so they can't be edited.
				writer.Write(OutputMessageType.Error, String.Format("*** Archive Complete with {0} errors.\n", m_errorMessages.Count));
				if (m_warningMessages.Count > 0)
				{
					writer.Write(OutputMessageType.Warning, String.Format("*** Archive Complete with {0} warnings.\n", m_warningMessages.Count));
				}
				foreach (string warning in m_warningMessages)
				{
					writer.Write(OutputMessageType.Warning, warning + "\n");
				}
				foreach (string error in m_errorMessages)
				{
					writer.Write(OutputMessageType.Error, error + "\n");
				}

				// Try to clean up the archive build
				Uri objecturi = ObjectEditorApplication.Editor.LastSelectedObject.Uri;

				// Prefer the object that was being packaged
				if (m_packagingObject != null)
				{
					objecturi = m_packagingObject.Uri;
				}

				try
				{
					string archivedir = PathUtils.Simplify(Path.Combine(objecturi.LocalPath, "Archive/"));
					PathUtils.DeleteDirectory(archivedir, true);
				}
				catch (IOException)
				{
				}

				string message = String.Format("There were errors the archive was not built.\n");
				writer.Write(OutputMessageType.Error, message);
			}
			else
			{
				// On success, the summary is written as info and OnObjectPackaged is raised with
				// the packaged object as sender.
				writer.Write(OutputMessageType.Info, String.Format("*** Archive Complete with {0} errors.\n", m_errorMessages.Count));
				if (OnObjectPackaged != null)
				{
					OnObjectPackaged(m_packagingObject, EventArgs.Empty);
				}
			}

			// The validation warnings and errors kept for this archive are written after the
			// archive summary, whether the build succeeded or failed.
			foreach (PluginMessage warning in savedResults.Results[0].Warnings)
			{
				writer.Write(OutputMessageType.Warning, warning.Message + "\n");
			}

			foreach (PluginMessage error in savedResults.Results[0].Errors)
			{
				writer.Write(OutputMessageType.Error, error.Message + "\n");
			}

			// The next waiting archive starts now; after the last, this clears the busy flag that
			// keeps Package Object disabled in CanDoCommand, and re-enables browser updates that
			// Package disabled before the archives started.
			if (m_pendingArchives.Count > 0)
			{
				StartNextArchive();
				return;
			}
			m_packaging = false;
			ObjectEditorApplication.Editor.ObjectBrowser.EnableUpdates();
		}

		#endregion

		#endregion // private
        #region Events
		/// <summary>
		/// Event raised just before a document is saved. This is independent of whether the document has been modified.
		/// </summary>
		public event EventHandler OnObjectSaving;

		/// <summary>
		/// Event raised after a document has been successfully saved.
		/// </summary>
		public event EventHandler OnObjectSaved;

		/// <summary>
		/// Event raised just before a document is opened. This can be triggered by the create template, external commands or an existing object.
		/// </summary>
		public event EventHandler OnObjectOpening;

		/// <summary>
		/// Event raised after a document has been successfully opened.
		/// </summary>
		public event EventHandler OnObjectOpened;

		/// <summary>
		/// Event raised just before an object is packaged
		/// </summary>
		public event EventHandler OnObjectPackaging;
		
		/// <summary>
		/// Event raised just after an object has been packaged
		/// </summary>
		public event EventHandler OnObjectPackaged;
        #endregion

		// enable/disable validation
		private bool m_runvalidation = true;

	}
}
