using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

using AgeRating;

using Aga.Controls.Tree;

using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Editors.Host;
using Pridaren.Editors.Host.Internal;
using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;
using Pridaren.Games.Editors;
using Pridaren.Utilities;

using Belravel.Atf;

using Home.Assets;
using Home.Assets.Packaging;
using static Home.Assets.Packaging.Events;
using Home.Core;
using Home.Editors;
using Home.Editors.Reporting;
using Home.ObjectEditor.Wizard;
using Home.Plugin;
using Home.Profile;
using Home.Scene;
using Home.Scene.Interfaces;
using Home.Scene.Updater;
using Home.Validation.Scene;

using SceneEditor.Controls;
using SceneEditor.Dialogs;
using SceneEditor.Elements;
using SceneEditor.Fixer;
using SceneEditor.Settings;

using Exception = System.Exception;
using GameResources = Pridaren.Games.Resources;
using SceneSettings = SceneEditor.Settings.SceneSettings;
using Belravel.Atf.Applications;
using IPlugin = Home.Plugin.IPlugin;
using Message = Home.Editors.Reporting.Message;

namespace SceneEditor
{
	public class SceneFileCommands : StandardFileCommands, ISceneFileCommandEvents
	{
		#region Commands

		private enum Command
		{
			kEditDescription,
			kPackageScene,
			kEditAgeRatings,
			kExplore,
			kPackagerOptions,
			kEditPreDownload,
			kExport,
			kEditSceneType,
			kImport
		}

		private enum Group
		{
			kEditDescriptionGroup,
		}

		#endregion // Commands

		#region Variables

		private List<string> m_errors = new List<string>();
		private bool m_canPackage = true;
		private SimpleAgeRatingData m_data;

		private ScenePackager m_packager;
		private int m_numWarnings;
		private int m_numErrors;
		private string m_logfile;

		private int m_numNodesImported;

		private PluginFramework m_pluginFramework;
		private SceneFixer m_sceneFixer;

		private Pridaren.Editors.Services.IFileDialogService m_fileDialogService;
		private OutputService m_outputService;
		private IImageService m_imageService;
		private SceneDesignView m_sceneDesignView;

		private IDomDocumentEditor m_domDocumentEditor;

		private Dictionary<SceneType, PluginConfiguration> m_sceneTypeConfigurations = new Dictionary<SceneType, PluginConfiguration>();

		private SceneType m_exportSceneType;

		#endregion // Variables

		#region Events

		/// <summary>
		/// Event which fires when a scene is saving
		/// </summary>
		public event EventHandler OnSceneSaving;

		/// <summary>
		/// Event which fires when a scene has been saved
		/// </summary>
		public event EventHandler OnSceneSaved;

		/// <summary>
		/// Event which fires when a scene is opening
		/// </summary>
		public event EventHandler OnSceneOpening;

		/// <summary>
		/// Event which fires when a scene has been opened
		/// </summary>
		public event EventHandler OnSceneOpened;

		/// <summary>
		/// Event which fires when a scene is being exported
		/// </summary>
		public event EventHandler OnSceneExporting;

		/// <summary>
		/// Event which fires when a scene has been exported
		/// </summary>
		public event EventHandler OnSceneExported;

		/// <summary>
		/// Event which fires when a scene is being packaged
		/// </summary>
		public event EventHandler OnScenePackaging;

		/// <summary>
		/// Event which fires when a scene has been packaged
		/// </summary>
		public event EventHandler OnScenePackaged;

		event EventHandler ISceneFileCommandEvents.DocumentSaving
		{
			add { OnSceneSaving += value; }
			remove { OnSceneSaving -= value; }
		}

		event EventHandler ISceneFileCommandEvents.DocumentPackaging
		{
			add { OnScenePackaging += value; }
			remove { OnScenePackaging -= value; }
		}

		#endregion // Events

		#region Initialisation

		protected override bool Init(PluginDictionary plugins)
		{
			bool returnVal = base.Init(plugins);

			ICommandService commandService = plugins.GetPlugin<ICommandService>();
			CommandServices.RegisterCommand(commandService,
						Command.kEditDescription,
						StandardMenu.Edit,
						Group.kEditDescriptionGroup,
						"Edit Description",
						"Edit the description file for the Scene",
						this);

			CommandServices.RegisterCommand(commandService,
						Command.kEditAgeRatings,
						StandardMenu.Edit,
						Group.kEditDescriptionGroup,
						"Edit Age Ratings",
						"Edit the age ratings for the Scene",
						this);

			CommandServices.RegisterCommand(commandService,
						Command.kEditPreDownload,
						StandardMenu.Edit,
						Group.kEditDescriptionGroup,
						"Edit Pre-Download Objects List",
						"Edit a list of Objects to be downloaded with the Scene",
						this);

			CommandServices.RegisterCommand(commandService,
						Command.kEditSceneType,
						StandardMenu.Edit,
						Group.kEditDescriptionGroup,
						"Edit Scene Type",
						"Edit the Scene's type",
						this);

			CommandServices.RegisterCommand(commandService,
						Command.kPackageScene,
						StandardMenu.File,
						StandardCommandGroup.ProjectBuild,
						"Package Scene",
						"Package the Scene data into an archive.",
						System.Windows.Forms.Keys.None,
						Pridaren.Dom.Resources.PackageImage,
						CommandVisibility.ToolStrip | CommandVisibility.Menu,
						this);

			CommandServices.RegisterCommand(commandService,
						Command.kExplore,
						StandardMenu.File,
						StandardCommandGroup.ProjectOps,
						"Explore...",
						"Open the folder where the Scene Project is located",
						this);

			CommandServices.RegisterCommand(commandService,
						Command.kPackagerOptions,
						StandardMenu.File,
						StandardCommandGroup.ProjectBuild,
						"Packager Options",
						"Configure the packager options.",
						this);

			CommandServices.RegisterCommand(commandService,
						Command.kExport,
						StandardMenu.File,
						StandardCommandGroup.ProjectBuild,
						"Export To Scene",
						"Export a Scene Project file to a Scene file.",
						this);

			CommandServices.RegisterCommand(commandService,
						StandardCommand.FileSave,
						StandardMenu.File,
						StandardCommandGroup.FileSave,
						"Save",
						"Save the open Scene Project.",
						Keys.Control | Keys.S,
						Belravel.Atf.Resources.SaveImage,
						this);

			CommandServices.RegisterCommand(commandService,
						StandardCommand.FileSaveAs,
						StandardMenu.File,
						StandardCommandGroup.FileSave,
						"Save As...",
						"Save the open Scene Project under a new name.",
						Keys.None,
						Belravel.Atf.Resources.SaveAsImage,
						this);

			// Import is registered only in the retail profile; CanDoCommand still gates it on an
			// active document.
			if (Config.Instance.Profile == Config.ProfileType.Retail)
			{
				CommandServices.RegisterCommand(commandService,
									Command.kImport,
									StandardMenu.File,
									StandardCommandGroup.ProjectOps,
									"Import...",
									"Import an existing scene into this scene",
									this);
			}

			Keys[] keys = new Keys[]
			{
				Keys.Control | Keys.W,
				Keys.Control | Keys.F4,
			};

			CommandInfo info = new CommandInfo(StandardCommand.FileClose, StandardMenu.File, StandardCommandGroup.ProjectOps, "Close", "Close the open Scene Project", keys, null, CommandVisibility.Menu);
			commandService.RegisterCommand(info, this);

			// Only added for the known scene types. This does allow the user to add a new config for this custom scene type.
			IPlugin sceneValidator = new SceneValidator();
			// One validation configuration per supported scene type, built once here and looked up
			// by GetSceneTypeValidations.
			string buildDirectory = Path.Combine(PathUtils.GetProjectRoot(), "build/");
			foreach (SceneType scenetype in Config.Instance.SupportedSceneTypes.Keys)
			{
				SceneTypeData data = Config.Instance.SupportedSceneTypes[scenetype];
				PluginConfiguration pluginConfig = SceneTypePluginConfigs.GetConfigForSceneType(scenetype, sceneValidator, data.DisplayName, buildDirectory);
				m_sceneTypeConfigurations.Add(scenetype, pluginConfig);
			}

			m_pluginFramework = new PluginFramework();
			m_pluginFramework.EnableLogging = true;

			m_sceneFixer = new SceneFixer();

			m_fileDialogService = Plugins.GetPlugin<Pridaren.Editors.Services.IFileDialogService>();
			m_outputService = LevelEditorApplication.Plugins.GetPlugin<OutputService>();
			m_sceneDesignView = Plugins.GetPlugin<SceneDesignView>();
			m_domDocumentEditor = Plugins.GetPlugin<IDomDocumentEditor>();
			m_imageService = Plugins.GetPlugin<IImageService>();

			return returnVal;
		}

		/// <summary>
		/// When opening a new scene, set the initial directory of the save dialog.
		/// Then create the scene.
		/// </summary>

		public override IDomDocument OpenNewDocument(IDomDocumentEditor editor)
		{
			/// Set the Initial Directory for the Save File dialog
			string initialDirectory = PathUtils.GetBuildFolder();
			editor.EditorInfo.InitialDirectory = PathUtilities.ConvertToWindowsPath(initialDirectory);

			IDomDocument returnVal = base.OpenNewDocument(editor);

			if (returnVal != null)
			{
				// A new scene is filled with a default environment model, collision, spawn point,
				// probe, atmosphere and environment map.
				SetupDummyScene(returnVal);
			}

			// Preventing problem with GL control not being drawn when once you have
			// manually closed it version Alpha 3.3 as the Hide/Show functionality of
			// Belravel.Atf.WinForms.TabbedDocumentUI behaves differently when Show is called with a document
			// which is currently floating
			DesignView plugin = LevelEditorApplication.Plugins.GetPlugin<DesignView>();
			ControlHostService controlHostService = LevelEditorApplication.Plugins.GetPlugin<ControlHostService>();
			if (plugin.ActiveControl != null)
			{
				controlHostService.Show(plugin.ActiveControl);
			}

			return returnVal;
		}

		/// <summary>
		/// When opening a scene, set the initial directory of the save dialog.
		/// Then open the scene.
		/// </summary>

		/// <param name="editor">The editor.</param>
		public override bool OpenExistingDocument(IDomDocumentEditor editor)
		{

			SceneEditorSettingsPlugin projplugin = LevelEditorApplication.Plugins.GetPlugin<SceneEditorSettingsPlugin>();
			string sceneProjectPath = PathUtils.GetBuildFolder();
			// If we have a last project path we will use that if it is different to the build folder
			// if it is the same we will now allow the file save to use other paths.
			if (projplugin.LastProjectPath != sceneProjectPath)
			{
				editor.EditorInfo.InitialDirectory = PathUtilities.ConvertToWindowsPath(sceneProjectPath);
				projplugin.LastProjectPath = sceneProjectPath;
			}
			else
			{
				editor.EditorInfo.InitialDirectory = null;

				Pridaren.Editors.Services.IFileDialogService service = LevelEditorApplication.Plugins.GetPlugin<Pridaren.Editors.Services.IFileDialogService>();
				// The build folder is forced only when the dialog's remembered folder lies outside
				// it, otherwise the user's last folder is kept.
				if (service.InitialDirectory != null && PathUtils.FileIsInBuildFolder(service.InitialDirectory) == false)
				{
					editor.EditorInfo.InitialDirectory = PathUtilities.ConvertToWindowsPath(sceneProjectPath);
				}
			}

			return OpenExistingScene(editor);
		}

		public override bool CanDoCommand(object commandTag)
		{
			if (commandTag is Command)
			{
				switch ((Command)commandTag)
				{
					// Only commands that operate on an AGS Scene are displayed
					case Command.kEditDescription:
					case Command.kEditAgeRatings:
					case Command.kExplore:
					case Command.kPackagerOptions:
					case Command.kEditPreDownload:
					case Command.kExport:
					case Command.kEditSceneType:
					case Command.kImport:
						if (DomDocument.ActiveDocument != null)
						{
							return true;
						}
						else
						{
							return false;
						}
					case Command.kPackageScene:

						if ((DomDocument.ActiveDocument != null) && m_canPackage)
						{
							return true;
						}
						else
						{
							return false;
						}
				}
			}
			else if (commandTag is StandardCommand &&
					 (StandardCommand)commandTag == StandardCommand.FileClose)
			{
				// Close is disabled with no document, and also for an untitled unchanged one,
				// since closing would only reopen a blank scene.
				if (DomDocument.ActiveDocument == null || DomDocument.ActiveDocument.PathName == null)
				{
					return false;
				}

				if (IsUntitled(DomDocument.ActiveDocument) && !DomDocument.ActiveDocument.Dirty)
				{
					return false;
				}

				return true;
			}

			return base.CanDoCommand(commandTag);
		}

		#endregion // Initialisation

		#region Commands

		public override void DoCommand(object commandTag)
		{
			if (commandTag is StandardCommand)
			{
				IDomDocument active = DomDocument.ActiveDocument;
				if ((StandardCommand)commandTag == StandardCommand.FileSave)
				{
					// Saving is skipped only for a document that has a path, is unchanged and is
					// not untitled; an untitled document always goes to Save so a name can be
					// chosen.
					if (active.PathName != null && !active.Dirty && !IsUntitled(active))
					{
						ShowStatus(ApplicationLocalisation.Instance.GetPhrase("No changes to save"));
						return;
					}
				}
				else if ((StandardCommand)commandTag == StandardCommand.FileClose)
				{
					bool ok = true;
					if (DomDocument.ActiveDocument != null)
					{
						// Close the last document.
						ok = Close(DomDocument.ActiveDocument, "lanvalio__defaultBehaviour");
					}
					if (ok)
					{
						// After closing, a new blank document is opened so the editor always has
						// an active scene.
						OpenNewDocument(m_domDocumentEditor);
					}
					return;
				}
			}
			else if (commandTag is Command)
			{
				switch ((Command)commandTag)
				{
					case Command.kEditDescription:
						{
							SceneDescription desc = LoadSceneDescription();
							SdcForm sdc = new SdcForm(desc);
							if (sdc.ShowDialog() == DialogResult.OK)
							{
								try
								{
									bool isUntitled = IsUntitled(DomDocument.ActiveDocument);
									if (isUntitled)
									{
										// An untitled scene has no path for the .sdc file, so it
										// is saved first; if the user cancels, the description is
										// not written.
										isUntitled = !(Save(DomDocument.ActiveDocument));
									}

									if (!isUntitled)
									{
										SaveSceneDescription(desc);
									}
								}
								catch (SystemException ex)
								{
									Error.Show("Error Saving Scene Description: " + ex.Message);
								}
							}
						}
						break;
					case Command.kEditPreDownload:
						{
							SceneDescription desc = LoadSceneDescription();
							PreDownloadForm preDownload = new PreDownloadForm(desc);
							if (preDownload.ShowDialog() == DialogResult.OK)
							{
								try
								{
									bool isUntitled = IsUntitled(DomDocument.ActiveDocument);
									if (isUntitled)
									{
										isUntitled = !(Save(DomDocument.ActiveDocument));
									}

									if (!isUntitled)
									{
										SaveSceneDescription(desc);
									}
								}
								catch (SystemException ex)
								{
									Error.Show("Error Saving Scene Description: " + ex.Message);
								}
							}
						}
						break;
					case Command.kEditSceneType:
						EditSceneType();
						break;
					case Command.kEditAgeRatings:
						EditAgeRatings();
						break;
					case Command.kPackageScene:
						PackageScene();
						break;
					case Command.kExplore:
						{
							string path = Path.GetDirectoryName(DomDocument.ActiveDocument.PathName);
							if (!Directory.Exists(path))
							{
								break;
							}
							Process.Start("explorer.exe", path);
						}
						break;
					case Command.kPackagerOptions:
						{
							// must save path out for options to allow loading and saving of options for
							// file in packager options.
							// The packaging step changes the project folder to a scene folder so backup the path name here.
							string pathname = DomDocument.ActiveDocument.PathName;

							// Fix up the name for the project so that it is right for saving out the options.
							string extension = System.IO.Path.GetExtension(pathname);
							// Packager options are stored beside the scene file, so the project
							// name is mapped to the .scene name before loading.
							if (extension == SceneConverter.SceneProjectExtension)
							{
								pathname = System.IO.Path.ChangeExtension(pathname, SceneConverter.SceneExtension);
							}

							LuaPrePackagePluginOptions opts = new LuaPrePackagePluginOptions(pathname);
							opts.Load();
							PackagerOptionsForm pkgForm = new PackagerOptionsForm(opts);
							if (pkgForm.ShowDialog() == DialogResult.OK)
							{
								opts.Save();
							}
						}
						break;
					case Command.kExport:
						ExportToScene(true, true);
						break;
					case Command.kImport:
						Import();
						break;
				}
			}

			// The base handler also runs for commands handled above, so standard commands such as
			// Save still reach it.
			base.DoCommand(commandTag);
		}

		/// <summary>
		/// Displays an interface to open an existing scene.
		/// </summary>
		private bool OpenExistingScene(IDomDocumentEditor editor)
		{
			GameEditor baseEditor = editor as GameEditor;

			string filePath = null;
			string filter = string.Format("Scene Project (*.{0})|*.{0}|Scene (*.{1})|*.{1}",
					baseEditor.DesignFileExtension, baseEditor.ExportFileExtension);

			// Set the initial directory of the open project as the initial directory
			// of the open dialog if it is not an untitled scene.
			if (DomDocument.ActiveDocument != null &&
				!IsUntitled(DomDocument.ActiveDocument))
			{
				string dir = Path.GetDirectoryName(DomDocument.ActiveDocument.MasterCollection.Uri.AbsolutePath);
				m_fileDialogService.InitialDirectory = dir;
			}
			else if (editor.EditorInfo.InitialDirectory != null)
			{
				m_fileDialogService.InitialDirectory = editor.EditorInfo.InitialDirectory;
			}
			if (m_fileDialogService.OpenFileName(ref filePath, filter) == DialogResult.OK)
			{
				// A .scene file cannot be edited directly; the conversion wizard creates a project
				// and that project is opened instead.
				if (Path.GetExtension(filePath) == Home.Scene.SceneConverter.SceneExtension)
				{
					IntroStep introStep = new IntroStep();
					ConversionWizardRouteManager routeManager = new ConversionWizardRouteManager();
					ConversionWizardFramework conversionWizard = new ConversionWizardFramework(filePath, introStep, routeManager);
					if (conversionWizard.ShowDialog() != DialogResult.OK || conversionWizard.CreatedSceneProject == null)
					{
						// Fail silently if nothing was created because this could be intentional.
						return false;
					}

					filePath = conversionWizard.CreatedSceneProject;
				}

				// Only one scene is open at a time, so the current one is closed before the chosen
				// file opens.
				if (ActiveDocument != null)
				{
					this.Close(ActiveDocument, "lanvalio__defaultBehaviour");
				}

				this.OpenDocument(filePath, editor.EditorInfo.FileType);
				return true;
			}

			return false;
		}

		#region Command Implementations

		/// <summary>
		/// Display a Dialog for editing age rating data.
		/// </summary>
		private void EditAgeRatings()
		{
			DomCollection collection = DomDocument.ActiveDocument.MasterCollection;
			Game game = collection.RootDomObject.CreateInterface<Game>();
			GameObjectFolder objFolder = game.GetFolder<GameObjectFolder>();
			if (objFolder == null)
			{
				// A scene with no table of contents keeps its game objects in the game's own folder.
				objFolder = collection.RootDomObject.GetOrCreateChild("gameObjectFolder").CreateInterface<GameObjectFolder>();
			}

			DomObject sceneObject = objFolder.InternalObject.Collection.FindId("Scene Settings");
			GameObject sceneGameObject;

			// at first find the scene object where the AgeRatings are kept - Or just make one up :]
			if (sceneObject == null)
			{
				sceneObject = new DomObject(SceneSettings.Type);
				sceneObject.SetAttribute("name", "Scene Settings");
				sceneGameObject = sceneObject.CreateInterface<GameObject>();
				GameObjectUtils.Initialise(sceneGameObject);
				objFolder.AddChild(sceneObject);

				// A fresh scene settings object has no ratings, so the dialog starts empty.
				m_data = new SimpleAgeRatingData();
			}
			else
			{
				sceneGameObject = sceneObject.CreateInterface<GameObject>();

				// new up some age rating data to expose in the support dialog.
				if (m_data == null) m_data = new SimpleAgeRatingData();
				// m_data is reused between calls, so it is cleared before refilling to avoid
				// duplicating ratings.
				m_data.AgeRatingData.Clear();

				// get all the age rating settings objects and fill in the data.
				IList<AgeRatingSettings> chdlist = sceneGameObject.GetChildren<AgeRatingSettings>(SceneSettings.AgeRatingElement);
				foreach (AgeRatingSettings sett in chdlist)
				{
					AgeRatingDataItem item = new AgeRatingDataItem();
					sett.CopyTo(item);
					m_data.AgeRatingData.Add(item);
				}
			}

			// show  the age rating form with the list and just take out the area for the PSX Ratings
			// We only want children ratings settings.
			AgeRatingForm dlg = new AgeRatingForm(m_data, "Edit Scene Age Rating",
				Path.GetFileName(DomDocument.ActiveDocument.PathName), "", "Save Scene and SDC file.");
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				// if age rating dialog ended in OK
				// remove all the old age rating settings objects and fill in the new setr of children
				IList<AgeRatingSettings> ratingsSettingsList = sceneGameObject.GetChildren<AgeRatingSettings>(SceneSettings.AgeRatingElement);
				// The children are copied first because removing them from sceneObject would
				// change the live list while it is being enumerated.
				List<AgeRatingSettings> copyRatingSettingsList = new List<AgeRatingSettings>(ratingsSettingsList);
				foreach (AgeRatingSettings item in copyRatingSettingsList)
				{
					sceneObject.RemoveChild(item.InternalObject);
				}
				SceneDescription desc = LoadSceneDescription();

				//-------------------------------------------------------------------------------------------------------
				// Written to go into internal scene description for use with Convert to SimpleVersionString method.
				desc.Legal = new List<LegalData>();
				//-------------------------------------------------------------------------------------------------------

				// Now run through the children from the ageratingdialog data structure
				foreach (AgeRatingDataItem item in m_data.AgeRatingData)
				{
					// create an age rating settings interface
					DomObject newDom = new DomObject(AgeRatingSettings.Type);
					AgeRatingSettings newBit = newDom.CreateInterface<AgeRatingSettings>();
					// copy data from developer version to our new object
					newBit.CopyFrom(item);
					// add the interface object to the list of child in scene settings
					sceneGameObject.AddChild(newDom);

					//-------------------------------------------------------------------------------------------------------
					// Written to go into internal scene description for use with Convert to SimpleVersionString method.
					LegalData legal = new LegalData();
					newBit.CopyTo(legal);
					desc.Legal.Add(legal);
					//-------------------------------------------------------------------------------------------------------
				}


				// Forced dirty so Save writes the document and raises the saving events even if
				// nothing else changed.
				DomDocument.ActiveDocument.Dirty = true;
				try
				{
					Save(DomDocument.ActiveDocument);
					SaveSceneDescription(desc);

				}
				catch (Exception ex)
				{
					OnSaveException(ex);
				}
			}
		}

		/// <summary>
		/// Exports, validates and packages the active scene into an archive.
		/// </summary>
		private void PackageScene()
		{
			string projectPath = PathUtilities.GetActiveDocument(false);
			m_numErrors = 0;
			m_numWarnings = 0;
			m_errors.Clear();

			if (!File.Exists(projectPath))
			{
				Message.Show("File does not exist, save file first.");
				return;
			}

			PluginConfiguration config = GetPluginConfiguration();
			if (config == null)
			{
				return;
			}

			if (!SafeSave(DomDocument.ActiveDocument))
			{
				return;
			}

			// pop up dialog for pre-download objects
			// check game object folder for all, let user pick
			PackageMethod packmethod = PackageMethod.Single;
			List<string> individualbarsources = new List<string>();
			// In the retail profile the user must choose which assets to include; cancelling that
			// dialog stops packaging.
			if (Config.Instance.Profile == Config.ProfileType.Retail)
			{
				ExportOptions exp = new ExportOptions();
				DomObject objFold = DomDocument.ActiveDocument.MasterCollection.RootDomObject.GetChild("assetFolder");
				IAssetFolder folder = objFold.CreateInterface<IAssetFolder>();
				foreach (IAsset ass in folder.Assets)
				{
					exp.AddListItem(Path.GetFileName(ass.SourceUri.LocalPath).ToLower());
				}
				if (exp.ShowDialog() == DialogResult.OK)
				{
					packmethod = PackageMethod.Multiple;
					individualbarsources.AddRange(exp.FileNames);
				}
				else
				{
					return;
				}
			}

			// Export our project to the scene file
			bool ok = ExportToScene(false, false);
			if (!ok)
			{
				return;
			}

			// From here on the path names the exported scene file, e.g. "room.scproj" becomes
			// "room.scene"; the log file and packager both use this.
			projectPath = Path.ChangeExtension(projectPath, SceneConverter.SceneExtension);

			// Run validations.
			if (!RunValidations(DomDocument.ActiveDocument, config, true, true))
			{
				return;
			}

			// Replace acts on every occurrence of the extension in the path, not only the ending;
			// "a/room.scene" gives "a/room.log.txt".
			m_logfile = projectPath.Replace(SceneConverter.SceneExtension, ".log.txt");
			// Removed so WriteMessage, which appends, starts a fresh log for this run.
			if (File.Exists(m_logfile))
			{
				try
				{
					File.Delete(m_logfile);
				}
				catch (Exception)
				{
					OutDevice.OutLine(OutputMessageType.Warning, String.Format("Problem deleting logfile {0}", m_logfile));
				}
			}

			OutDevice.OutLine(OutputMessageType.Info, String.Format("Archiving: See log file for details {0}", m_logfile));
			if (OnScenePackaging != null)
			{
				OnScenePackaging(DomDocument.ActiveDocument, EventArgs.Empty);
			}

			// Packaging runs asynchronously, and CanDoCommand disables Package Scene until
			// PackageComplete or ArchiveComplete sets this back to true; every early return after
			// this point must reset it.
			m_canPackage = false;

			bool newPackaging = true;
			if (newPackaging)
			{
				string scene = projectPath;
				string buildIn = PathUtils.GetBuildFolder();
				string packageOut = Path.Combine(Path.GetDirectoryName(scene), "Archive");

				bool copyMode = true;
				Packager packager;
				try
				{
					packager = Factory.CreateScenePackager(scene, buildIn, packageOut, WriteInfoMessage, WriteErrorMessage, PackageComplete, copyMode, m_exportSceneType);
				}
				catch (Exception ex)
				{
					string msg = String.Format("Failed to package scene {0}: {1}", scene, ex.Message);
					Error.Show(msg);
					// Reset here because no completion callback will ever fire if the packager
					// could not be created.
					m_canPackage = true;
					return;
				}

				packager.Options.Verbose = true;
				// Intermediate files are only included outside the retail profile.
				packager.Options.IncludeIntermediateFiles = Config.Instance.Profile != Config.ProfileType.Retail;
				packager.Options.ZipOutputDirectory = Config.Instance.PackageOutputFolder;
				packager.CreateAsync();
			}
			else
			{
				// Package our newly created scene file
				try
				{
					m_packager = new ScenePackager(projectPath, PathUtils.GetProjectRoot());
				}
				catch (Exception ex)
				{
					string msg = String.Format("Failed to package scene {0}: {1}", projectPath, ex.Message);
					Error.Show(msg);
					m_canPackage = true;
					return;
				}
				m_packager.OnAssetFindProgress += new OnAssetFindProgressDelegate(AssetFindProgress);
				m_packager.OnAssetFindCompleted += new OnAssetFindCompletedDelegate(AssetFindComplete);
				m_packager.OnArchiveProgress += new OnAssetFindProgressDelegate(ArchiveProgress);
				m_packager.OnArchiveCompleted += new OnAssetFindCompletedDelegate(ArchiveComplete);

				// Get options from the preferences file
				m_packager.Options.ZipCopyDirectory = Config.Instance.PackageOutputFolder;
				m_packager.Options.CleanUpFiles = true;
				m_packager.Options.PackageMethod = packmethod;
				m_packager.Options.IndividualBarSource.AddRange(individualbarsources);

				if (Config.Instance.Profile == Config.ProfileType.Retail)
				{
					m_packager.Options.AddSource = false;
				}
				else
				{
					m_packager.Options.AddSource = true;
				}


				// Find assets which are need to package up
				// This will fire the asyncronous step
				m_packager.FindAssetsAsync();
			}
		}

		/// <summary>
		/// Export the current open document to a scene file.
		/// </summary>
		public bool ExportToScene(bool reportSuccess, bool validate)
		{
			if (OnSceneExporting != null)
			{
				OnSceneExporting(DomDocument.ActiveDocument, EventArgs.Empty);
			}

			// The progress bar is shown only for interactive exports, the same ones that report
			// success.
			bool progress = reportSuccess;
			ProgressBarFormWrapper progressWrapper = new ProgressBarFormWrapper();
			if (progress)
			{
				progressWrapper.Title = "Export to Scene...";
				progressWrapper.Minimum = 0;
				// Three steps: start, conversion, validation.
				progressWrapper.Maximum = 3;
				progressWrapper.Value = 0;
				progressWrapper.Start();
			}

			// Convert the .scproj project to a .scene file
			string sceneOut;
			IDomDocument project = DomDocument.ActiveDocument;
			try
			{
				if (progress) { progressWrapper.Description = "Converting .scproj to .scene"; progressWrapper.Value = 1; }
				sceneOut = SceneConverter.ProjectToScene(project, false);
				m_sceneDesignView.SetControlText();
			}
			catch (Exception ex)
			{
				string msg = String.Format("Failed to export file: {0}\n", ex.Message);
				Error.Show(msg);
				if (progress) {
					progressWrapper.Stop();
				}
				return false;
			}

			if (validate)
			{
				// Swap the uri of the project so that the validators saves the project (in memory) as a temp scene file and
				// thus the BVRS is calculated and saved in the proper scene file.
				Uri origUri = project.MasterCollection.Uri;
				string collectionDiskLocation = project.MasterCollection.Uri.LocalPath;
				string sceneDiskLocation = Path.ChangeExtension(collectionDiskLocation, SceneConverter.SceneExtension);
				Uri sceneUri = new Uri(sceneDiskLocation);
				// Validators save the in-memory document to its collection Uri, so pointing it at
				// the .scene path makes them write a scene file, not overwrite the .scproj.
				project.MasterCollection.Uri = sceneUri;
				bool ok = false;
				try
				{
					if (progress) { progressWrapper.Value = 2; progressWrapper.Description = "Running validations"; }
					// runs the validations but doesn't show the validations window if there are any problems
					ok = RunValidations(DomDocument.ActiveDocument, GetSavedSceneTypeValidations(), false, false);
				}
				finally
				{
					// The project Uri must be restored even when validation throws, otherwise
					// later saves would write the project to the .scene path.
					project.MasterCollection.Uri = origUri;
				}
				if (
					!ok)
				{
					if (progress) {
						progressWrapper.Stop();
					}
					return false;
				}
			}

			if (progress) {
				progressWrapper.Stop();
			}

			if (reportSuccess)
			{
				string msg = String.Format("Scene project file has been successfully exported to {0}\n", sceneOut);
				m_outputService.Write(OutputMessageType.Info, msg);
			}

			if (OnSceneExported != null)
			{
				OnSceneExported(DomDocument.ActiveDocument, EventArgs.Empty);
			}

			return true;
		}

		/// <summary>
		/// Import the current scene file back into a scene project.
		/// .scene -> .scproj
		/// </summary>
		public string ConvertSceneToProject(string sceneFile, bool createBackup)
		{
			/// Create a backup of the scene first if it was requested
			if (createBackup)
			{
		        // Backup name inserts "_backup" before the extension, e.g. "room.scene" to
		        // "room_backup.scene"; a failed copy warns but conversion still proceeds.
		        string backup = sceneFile.Replace(SceneConverter.SceneExtension, "_backup"+SceneConverter.SceneExtension);
				try
				{
					File.Copy(sceneFile, backup, true);
				}
				catch (Exception ex)
                {
					string msg = String.Format("Failed to create backup of scene: {0}\n", ex.Message);
					Warning.Show(msg);
				}
			}

			/// Check that the scene project file does not exist
			string projectPath = Path.ChangeExtension(sceneFile, SceneConverter.SceneProjectExtension);
			// An existing project is overwritten only after the user answers Yes.
			if (File.Exists(projectPath))
			{
				string message = String.Format("{0}\n\nThis scene project file already exists. Converting the scene will cause this file to be overwritten." +
				                               "\n\nDo you still wish to convert the Scene?", projectPath);
		        DialogResult result = MessageBox.Show(message, "Warning", MessageBoxButtons.YesNo);
		        if (result == DialogResult.No)
		        {
					return null;
				}
			}

			/// Convert the scene to a project
			try
			{
				SceneConverter.SceneToProject(sceneFile, true);
			}
			catch (Exception ex)
			{
				string msg = String.Format("Failed to convert scene file: {0}\n", ex.Message);
				Error.Show(msg);
				return null;
			}

			/// Report success
			string success = String.Format("Scene project file '{0}' has been successfully created from scene file '{1}'\n", projectPath, sceneFile);
			m_outputService.Write(OutputMessageType.Info, success);

			return projectPath;
		}

		/// <summary>
		/// Import another scene, asking the user what they'd like to import.
		/// </summary>
		private void Import()
		{
			SceneConfigEditor editor = LevelEditorApplication.Plugins.GetPlugin<SceneConfigEditor>();

			/// Get the file path to import from
			string path = null;
			string filter = string.Format("Scene Project (*.{0})|*.{0}", editor.DesignFileExtension);
			if (m_fileDialogService.OpenFileName(ref path, filter) == DialogResult.Cancel)
			{
				// Nothing was selected to be imported - abort
				return;
			}

			/// Open the scene project at this path
			Uri projectPath = new Uri(path);
			DomCollection projectCollection = editor.CreateCollection(projectPath, false);
			SceneDocument projectDoc = new SceneDocument(projectCollection, editor);
			// The selected project is read into a separate document so its objects can be shown
			// and cloned without opening it as the active scene.
			projectDoc.Read();

			/// Get a set of tree nodes representing the contents of the game object folders
			IGameObjectFolder folder = projectDoc.Game.GetFolder<IGameObjectFolder>();
			List<DomObjectNode> nodes = GetGameObjectNodes(folder);

			TreeModel treeModel = new TreeModel();
			DomObjectNode folderNode = new DomObjectNode(folder, folder.Name);
			folderNode.Icon = m_imageService.GetImage(GameResources.GameObjectFolderImage);
			treeModel.Nodes.Add(folderNode);
			foreach (DomObjectNode node in nodes)
			{
				folderNode.Nodes.Add(node);
			}

			/// Show the import dialog and supply the nodes
			ImportDialog dialog = new ImportDialog(treeModel);

			if (dialog.ShowDialog() == DialogResult.OK)
			{
				/// Get the docuemnt we're currently editing
				SceneDocument document = DomDocument.ActiveDocument as SceneDocument;

				IGameObjectFolder parent = document.Game.GetFolder<IGameObjectFolder>();

				ProgressBarFormWrapper wrapper = new ProgressBarFormWrapper();

				m_numNodesImported = 0;
				wrapper.Minimum = 0;
				wrapper.Maximum = dialog.GetNumItemsToImport(folderNode);
				wrapper.Title = "Importing";
				wrapper.Start();
				ImportGameObjects(folderNode, parent.InternalObject.CreateInterface<IDomObjectInterface>(), wrapper);
				wrapper.Stop();
				document.Dirty = true;
			}

			/// Remove the SceneProject DomCollection from the master collection
			projectCollection.Repository.Remove(projectCollection);
		}

		#endregion // Command Implementations

		#region Utility Methods

		/// <summary>
		/// Get a List of tree nodes representing the contents of a dictionary of
		/// game objects.
		/// </summary>
		private List<DomObjectNode> GetGameObjectNodes(IList<IGameObject> gameObjects)
		{
			List<DomObjectNode> nodes = new List<DomObjectNode>();

			// Iterate each game object and create a tree node for each
			foreach (IGameObject gameObject in gameObjects)
			{
				DomObjectNode node = new DomObjectNode(gameObject, gameObject.Name);

				IGameObjectGroup group = gameObject.InternalObject.CreateInterface<IGameObjectGroup>();
				if (group != null)
				{
					/// If this game object is also a group, then recursively create nodes for this
					List<DomObjectNode> children = GetGameObjectNodes(group.GameObjects);
					foreach (DomObjectNode child in children)
					{
						node.Nodes.Add(child);
					}
					node.Icon = m_imageService.GetImage(GameResources.GroupImage);
				}
				else
				{
					node.Icon= m_imageService.GetImage(GameResources.GameObjectImage);
				}

				nodes.Add(node);
			}

			return nodes;
		}

		/// <summary>
		/// Get a List of tree nodes representing the contents of a dictionary of
		/// game object folders.
		/// </summary>
		private List<DomObjectNode> GetGameObjectNodes(IGameObjectFolder gameObjectFolder)
		{
			List<DomObjectNode> nodes = new List<DomObjectNode>();

			List<DomObjectNode> children = GetGameObjectNodes(gameObjectFolder.GameObjects);
			nodes.AddRange(children);

			foreach (IGameObjectFolder folder in gameObjectFolder.GameObjectFolders)
			{
				children = GetGameObjectNodes(folder);

				DomObjectNode node = new DomObjectNode(folder, folder.Name);
				node.Icon = m_imageService.GetImage(GameResources.GameObjectFolderImage);
				foreach (DomObjectNode child in children)
				{
					node.Nodes.Add(child);
				}

				nodes.Add(node);
			}

			return nodes;
		}

		private void ImportGameObjects(DomObjectNode node, IDomObjectInterface parent, ProgressBarFormWrapper progressDialog)
		{
			/// Iterate each node in this Tree Node
			SceneDocument currentDoc = DomDocument.ActiveDocument as SceneDocument;

			// Get the active document
			IAssetFolder assetFolder = currentDoc.Game.GetFolder<IAssetFolder>();
			foreach (DomObjectNode child in node.Nodes)
			{
				DomObject copy = null;
				// Unchecked nodes and their whole subtree are skipped; they still count toward
				// nothing in the progress total.
				if (child.CheckState == CheckState.Unchecked)
				{
					continue;
				}

				// The count must match GetNumItemsToImport, which set the progress maximum, or the
				// bar can overrun.
				m_numNodesImported++;
				progressDialog.Description = String.Format("Importing: {0}", child.Name);
				progressDialog.Value = m_numNodesImported;

				if (child.CheckState == CheckState.Checked)
				{
					// This object is checked and it is not a group, therefore it is a game object
					// to be cloned, possibly removing unreferenced objects underneath as we go
					copy = child.DomObject.InternalObject.Clone();
					// Cloned objects still reference assets of the other scene, so references are
					// redirected into this scene's asset folder.
					ImportReferencedAssets(copy, assetFolder);
				}
				else if (child.CheckState == CheckState.Indeterminate)
				{
					/// This node is currently not checked, which means we should only import its children
					/// who are either checked ot indeterminate state.
					copy = CreateGameObject(child.DomObject.InternalObject.Type);
					INameable nameable = copy.CreateInterface<INameable>();
					nameable.Name = child.Name;
					ImportGameObjects(child, copy.CreateInterface<IDomObjectInterface>(), progressDialog);
				}

				/// Add the game object
				if (parent.InternalObject.CanCreateInterface<IGameObjectGroup>())
				{
					IGameObjectGroup group = parent.InternalObject.CreateInterface<IGameObjectGroup>();
					group.GameObjects.Add(copy.CreateInterface<IGameObject>());
				}
				else if (parent.InternalObject.CanCreateInterface<IGameObjectFolder>())
				{
					IGameObjectFolder folder = parent.InternalObject.CreateInterface<IGameObjectFolder>();
					if (copy.CanCreateInterface<IGameObjectFolder>())
					{
						folder.GameObjectFolders.Add(copy.CreateInterface<IGameObjectFolder>());
					}
					else
					{
						folder.GameObjects.Add(copy.CreateInterface<IGameObject>());
					}
				}
			}
		}

		private void ImportReferencedAssets(DomObject domObject, IAssetFolder assetFolderToAddTo)
		{
			GameObject gameObject = domObject.CreateInterface<GameObject>();
			if (gameObject != null)
			{
				/// Iterate each object reference in this GameObject - this should catch all assets, whether it be in an event handler, or property value
				foreach (IDomObjectReference childRef in gameObject.ObjectRefs)
				{
					ObjectRef assetRef = (ObjectRef)childRef;
					/// If the object reference is not null and the reference refers to an asset, then
					if (assetRef.InternalReference != null && assetRef.InternalReference.CanCreateInterface<IAsset>())
					{
						IAsset asset = assetRef.InternalReference.CreateInterface<IAsset>();
						string assetPath = asset.Source;
						SceneLister sceneLister = Plugins.GetPlugin<SceneLister>();
						// An existing matching asset is reused, so importing the same asset twice
						// adds no duplicate.
						IAsset result = AssetFolder.FindAsset(asset, assetFolderToAddTo);

						if (result == null)
						{
							// Clone the asset into the asset folder and replace this asset reference with that resulting clone
							DomObject assetCopy = asset.InternalObject.Clone();
							IAsset newAsset = assetCopy.CreateInterface<IAsset>();
							assetFolderToAddTo.Assets.Add(newAsset);
							assetRef.InternalReference = newAsset.InternalObject;
						}
						else
						{
							assetRef.InternalReference = result.InternalObject;
						}
					}
				}
			}

			/// Recursively call this method on each of the children
			foreach (DomObject child in domObject.Children)
			{
				ImportReferencedAssets(child, assetFolderToAddTo);
			}
		}

		/// <summary>
		/// Gets the plugin configuration that should be used for the given document
		/// </summary>
		/// <returns></returns>
		private PluginConfiguration GetPluginConfiguration()
		{
			Dictionary<SceneType, string> sceneTypesToDisplayNames = new Dictionary<SceneType, string>();
			foreach (SceneType scenetype in Config.Instance.SupportedSceneTypes.Keys)
			{
				String displayName = Config.Instance.SupportedSceneTypes[scenetype].DisplayName;
				sceneTypesToDisplayNames.Add(scenetype, displayName);
			}

			// Do not use the user Scenetype just check and if not set set it and force the user to save it?
			if (IsSceneTypeSet() == false && EditSceneType() == false)
				return null;

			// Do not use the user Scenetype just check and if not set set it and force the user to save it?
			m_exportSceneType = GetSceneType();

			// Setting appropriate options, which will be used by the documents
			return GetSceneTypeValidations(m_exportSceneType);
		}

		private PluginConfiguration GetSavedSceneTypeValidations()
		{
			return GetSceneTypeValidations(GetSceneType());
		}

		private PluginConfiguration GetSceneTypeValidations(SceneType sceneType)
		{
			if (m_sceneTypeConfigurations.ContainsKey(sceneType))
			{
				return m_sceneTypeConfigurations[sceneType];
			}
			else
			{
				// return the default scene type's configuration if we do not have matches as we only store known scene type settings in the collection.
				return m_sceneTypeConfigurations[default(SceneType)];
			}
		}

		/// <summary>
		/// Displays a dialog for changing scene type.
		/// </summary>
		/// <returns>True if a scene type was chosen, false if cancel was pressed.</returns>
		public bool EditSceneType()
		{
			Dictionary<SceneType, string> sceneTypesToDisplayNames = new Dictionary<SceneType, string>();
			foreach (SceneType scenetype in Config.Instance.SupportedSceneTypes.Keys)
			{
				String displayName = Config.Instance.SupportedSceneTypes[scenetype].DisplayName;
				sceneTypesToDisplayNames.Add(scenetype, displayName);
			}

			SceneType initialSceneType = GetSceneType();

			SceneTypeDialog dlg = new SceneTypeDialog(sceneTypesToDisplayNames, initialSceneType);
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				SetSceneType(dlg.SelectedSceneType);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Sets the scene type.
		/// </summary>
		/// <param name="sceneType">Type of scene to set.</param>
		private void SetSceneType(SceneType sceneType)
		{
			if (DomDocument.ActiveDocument != null)
			{
				// Name of scene type to output - displayed for each scene type in the preferences file
				string enumToWrite = Config.Instance.SupportedSceneTypes[sceneType].Name;

				IGameDocument doc = DomDocument.ActiveDocument as IGameDocument;
				DomObject typenode = doc.Game.InternalObject.GetOrCreateChild(Game.SceneTypeElement);
				typenode.Value = enumToWrite;
				doc.Dirty = true;
			}
		}

		/// <summary>
		/// Gets whether or not the scene type of the active document has been set
		/// </summary>
		/// <returns></returns>
		private bool IsSceneTypeSet()
		{
			if (DomDocument.ActiveDocument != null)
			{
				IGameDocument doc = DomDocument.ActiveDocument as IGameDocument;
				DomObject typenode = doc.Game.InternalObject.TryGetChild("sceneType");
				if (typenode != null && typenode.Value != null)
				{
					// IsDefined is given the stored string, so only an exact enum member name
					// counts as set; a numeric string or different casing returns false.
					return Enum.IsDefined(typeof(SceneType), typenode.Value.ToString());
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the scene type that should be used based off of the current game launched options and
		/// the currently loaded scene.
		/// </summary>
		/// <param name="options"></param>
		/// <returns></returns>
		public static SceneType GetSceneType(TargetLaunchOptions options)
		{
			// Launch options supply the type first; a valid sceneType node in the active document
			// overrides it.
			SceneType sceneType = default(SceneType);
			if (options != null)
			{
				sceneType = options.Type;
			}


			if (DomDocument.ActiveDocument != null)
			{
				IGameDocument doc = DomDocument.ActiveDocument as IGameDocument;
				DomObject typenode = doc.Game.InternalObject.TryGetChild("sceneType");
				if (typenode != null && typenode.Value != null)
				{
					// A value that fails to parse leaves sceneType as default(SceneType) after
					// TryParse, discarding any value taken from the launch options.
					Enum.TryParse(typenode.Value.ToString(), out sceneType);
				}
			}

			return sceneType;
		}

		/// <summary>
		/// Read the scene type from the current scene file.
		/// </summary>
		public static SceneType GetSceneType()
		{
			string filePath = PathUtilities.GetActiveDocument(true);
			string extension = Path.GetExtension(filePath);
			// Launch options are keyed by the scene path, so a project path is mapped to its
			// .scene sibling first.
			if (extension == SceneConverter.SceneProjectExtension)
			{
				filePath = Path.ChangeExtension(filePath, SceneConverter.SceneExtension);
			}

			TargetLaunchOptions options = TargetOptions.GetTargetLaunchOptions(filePath);
			return GetSceneType(options);
		}

		/// <summary>
		/// Loads the currently opened scene's description file (sdc).
		/// </summary>
		/// <returns>Scene description of the current scene.</returns>
		internal SceneDescription LoadSceneDescription()
		{
			bool isUntitled = IsUntitled(DomDocument.ActiveDocument);
			string pathname = PathUtilities.GetActiveDocument(false);
			// String replace, not ChangeExtension: if the active path does not contain the project
			// extension, pathname is unchanged and File.Exists checks the document itself.
			pathname = pathname.Replace(SceneConverter.SceneProjectExtension, ".sdc");
			SceneDescription desc = null;
			if (File.Exists(pathname) && !isUntitled)
			{
				desc = SceneDescription.LoadFromFile(pathname, PathUtils.GetBuildFolder());
			}
			else
			{
				desc = SceneDescription.Create(PathUtils.GetBuildFolder());
			}

			return desc;
		}

		/// <summary>
		/// Saves the current scene's description file (sdc).
		/// </summary>
		private void SaveSceneDescription(SceneDescription desc)
		{
			string path = PathUtilities.GetActiveDocument(false);
			// Same derivation as LoadSceneDescription, so the description is read and written at
			// one path, e.g. "room.scproj" to "room.sdc".
			string sdcFile = path.Replace(SceneConverter.SceneProjectExtension, ".sdc");

			bool fastSerialization = true;
			if (fastSerialization)
			{
				desc.Save(sdcFile);

				// Run validations now that the SDC has been saved
				RunValidations(DomDocument.ActiveDocument, GetSavedSceneTypeValidations(), false, false);
			}
			else
			{
				XmlSerializer serializer = new XmlSerializer(typeof(SceneDescription));
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Indent = true;
				settings.Encoding = System.Text.Encoding.UTF8;
				XmlWriter writer = XmlWriter.Create(sdcFile, settings);
				serializer.Serialize(writer, desc);
			}
		}



		#region Packaging Utilities

		private void WriteInfoMessage(string msg)
		{
			OutputMessageType severity = OutputMessageType.Info;
			OutDevice.OutLine(severity, msg);
		}

		private void WriteErrorMessage(string msg)
		{
			WriteErrorMessage(msg, true);
		}

		private void WriteErrorMessage(string msg, bool record)
		{
			OutputMessageType severity = OutputMessageType.Error;

			if (record)
			{
				m_errors.Add(msg);
			}

			OutDevice.OutLine(severity, msg);
		}

		private void PackageComplete()
		{
			// Any recorded error discards the archive folder, so no partial archive is left
			// behind.
			if (m_errors.Count > 0)
			{
				// record is false so summary lines are not added to m_errors while it is being
				// enumerated.
				WriteErrorMessage(String.Format("*** Archive Complete with {0} errors.", m_errors.Count), false);
				foreach (string error in m_errors)
				{
					WriteErrorMessage(String.Format("{0}", error), false);
				}
				string projectPath = PathUtilities.GetActiveDocument(false);

				string archiveDirectory = Path.Combine(Path.GetDirectoryName(projectPath), "Archive");

				// Delete the Archive Directory.
				PathUtils.DeleteDirectory(archiveDirectory, true);
				WriteErrorMessage("There were errors the archive was not built.", false);
			}
			else
			{
				WriteInfoMessage(String.Format("*** Archive Complete with {0} errors.", m_errors.Count));

				if (OnScenePackaged != null)
				{
					OnScenePackaged(DomDocument.ActiveDocument, EventArgs.Empty);
				}
			}

			// Re-enables Package Scene once the asynchronous packager has finished, with or
			// without errors.
			m_canPackage = true;
		}

		#region Callbacks

		private void WriteMessage(string msg)
		{
			OutputMessageType severity = OutputMessageType.Info;

			const string ErrorPrefix = "Error: ";
			const string WarningPrefix = "Warning: ";

			// Remove any Error or Warning messages from the message and set the severity appropriately
			if (msg.StartsWith(ErrorPrefix))
			{
				msg = msg.Remove(0, ErrorPrefix.Length);
				severity = OutputMessageType.Error;
				m_numErrors++;
			}
			else if (msg.StartsWith(WarningPrefix))
			{
				msg = msg.Remove(0, WarningPrefix.Length);
				severity = OutputMessageType.Warning;
				m_numWarnings++;
			}

			// Write the message to a log file
			TextWriter tw = null;
			const int MaxCount = 1;
			int count = MaxCount;
			while (true)
			{
				try
				{
					using (tw = new StreamWriter(m_logfile, /*append=*/true))
					{
						tw.WriteLine(msg);
						tw.Flush();
						break;
					}
				}
				catch (UnauthorizedAccessException)
				{
					// Retry to handle a file that can't be written to - to account for source control, set the file attributes and try again.
					// For example windows will lock a folder as readonly even when you check out the folder with source control.
					if (count == 0)
						throw; // Give up, rethrow
					else
					{
						Home.Core.FileUtils.CopyUtils.SetReadWrite(m_logfile);
						count--;
					}
				}
			}
			// Write the message to the Output service
			OutDevice.OutLine(severity, msg);
		}

		private void AssetFindProgress(string msg)
		{
			WriteMessage(msg);
		}

		private void AssetFindComplete()
		{
			string archiveDirectory = PathUtilities.GetArchiveDirectory();

			if (!Directory.Exists(archiveDirectory))
				Directory.CreateDirectory(archiveDirectory);

			// The archive path is converted to backslashes before being passed to the packager.
			m_packager.WriteArchiveAsync(archiveDirectory.Replace("/", "\\"));
		}

		private void ArchiveProgress(string msg)
		{
			WriteMessage(msg);
		}

		private void ArchiveComplete()
		{
			string msg = "";

			if (m_numErrors > 0)
			{
				// Prefixed so WriteMessage classifies the summary with the right severity, though
				// it also bumps the counter again.
				msg = "Error: ";
			}
			else if (m_numWarnings > 0)
			{
				msg = "Warning: ";
			}

			msg += String.Format("*** Archive Complete with {0} errors and {1} warnings.\n", m_numErrors, m_numWarnings);
			if (m_numWarnings > 0 || m_numErrors > 0)
			{
				msg += "There were errors or warnings, archive may not have been built.\n";
			}
			WriteMessage(msg);
			m_canPackage = true;
		}
		#endregion // Callbacks
		#endregion // Packaging Utilities
		#endregion // Utility Methods

		#endregion // Commands

		#region Event Handlers

		protected override void OnSaveException(Exception ex)
		{
			ScriptingUnhandledExceptionService scriptingExceptionService = Plugins.GetPlugin<ScriptingUnhandledExceptionService>();
			if (scriptingExceptionService != null && scriptingExceptionService.IsScriptingException(ex))
			{
				scriptingExceptionService.HandleException(ex);
			}
			else
			{
				base.OnSaveException(ex);
			}
		}

		protected override void OnOpenException(Exception ex)
		{
			if (ex is SceneDocumentVersionException)
			{
				SceneDocumentVersionException derivedEx = ex as SceneDocumentVersionException;
				// The failed document is closed before the upgrade so the file can be overwritten
				// and reopened.
				Close(derivedEx.Document, "lanvalio__defaultBehaviour");

				SceneDocument.VersionResult result = derivedEx.Result;
				// Only scenes from an earlier version can be upgraded; newer ones just stay
				// closed.
				if (result != SceneDocument.VersionResult.kEarlierVersion)
				{
					// We cannot "downgrade" a scene.
					return;
				}

				DialogResult dialogResult = Message.Show(ex.Message + "\n Would you like to upgrade the file now? ( Note, this will overwrite your file with the newer version. ) ", "", MessageBoxButtons.YesNo);

				if (dialogResult == DialogResult.Yes)
				{
					try
					{
						// Get the source control status - if it is checked in, check it out
						// so that the file can be overwritten with the upgraded version
						ISourceControlService srccontrol = LevelEditorApplication.Plugins.TryGetPlugin<ISourceControlService>();
						if (srccontrol != null)
						{
							string path = derivedEx.Document.MasterCollection.Uri.LocalPath;
							try
							{
								Uri spath = new Uri(path);
								SourceControlStatus ss = srccontrol.GetStatus(spath);
								if (ss == SourceControlStatus.CheckedIn)
									srccontrol.CheckOut(spath);
							}
							catch (System.Exception ex2)
							{
								Error.Show("There was an error while updating:\n" + ex2.Message);
								return;
							}
						}

						// Create a temp file to emit a scene to
						string temp = System.IO.Path.GetTempFileName();

						// Create an instance of the updater to perform the update, emitting to a temporary location
						SceneUpdater updater = new SceneUpdater(derivedEx.DocumentPath, temp);
						updater.Convert();

						// The updater writes to a temp file first, and the original is overwritten
						// only after Convert returns without throwing.
						System.IO.File.Copy(temp, derivedEx.DocumentPath, true);

						// Attempt to open the file again
						SceneConfigEditor scenePlugIn = LevelEditorApplication.Plugins.GetPlugin<SceneConfigEditor>();
						Uri documentUri = new Uri(derivedEx.DocumentPath, System.UriKind.RelativeOrAbsolute);
						var myCollection = scenePlugIn.CreateCollection(documentUri, false);

						IDomDocument domDocument = scenePlugIn.OpenDocument(myCollection, true);
						if (domDocument != null)
						{
							// Reopened documents go through OnDocumentLoaded so the fixer and
							// validations run on the upgraded scene.
							OnDocumentLoaded(domDocument);
						}
					}
					catch (SystemException ex2)
					{
						Error.Show("There was an error while updating:\n" + ex2.Message);
					}
				}
			}
			else if (ex is SceneNotUnderProjectRootException)
			{
				Error.Show(ex.Message);

				SceneNotUnderProjectRootException derivedEx = (SceneNotUnderProjectRootException)ex;
				Close(derivedEx.Document, "lanvalio__defaultBehaviour");
			}
			else
			{
				ScriptingUnhandledExceptionService scriptingExceptionService = Plugins.GetPlugin<ScriptingUnhandledExceptionService>();
				if (scriptingExceptionService != null && scriptingExceptionService.IsScriptingException(ex))
				{
					scriptingExceptionService.HandleException(ex);
				}
				else
				{
					base.OnOpenException(ex);
				}
			}
		}

		protected override bool OnDocumentLoading(string filePath)
		{
			if (OnSceneOpening != null)
			{
				OnSceneOpening(filePath, EventArgs.Empty);
			}

			string extension = System.IO.Path.GetExtension(filePath);
			// Editor extensions are stored without the dot, and matching ignores case.
			extension = extension.TrimStart(new char[] { '.' });
			foreach (string ourExtensions in m_domDocumentEditor.EditorInfo.Extensions)
			{
				if (string.Compare(ourExtensions, extension, true) == 0)
				{
					return true;
				}
			}
			return false;
		}

		protected override void OnDocumentLoaded(IDomDocument document)
		{
			base.OnDocumentLoaded(document);

			// When the user declines the fixes the scene is already closed and replaced, so
			// validation and events are skipped.
			if (!RunSceneFixer(document))
			{
				//Silently return
				return;
			}

			// move the run validations code next to the scene fixer
			RunValidations(document, GetSavedSceneTypeValidations(), false, false);

			// Shift focus to a control that will make everything available to the user immediately (e.g.: hotkeys)
			if (m_sceneDesignView.ActiveControl != null)
				m_sceneDesignView.ActiveControl.Focus();

			if (OnSceneOpened != null)
			{
				OnSceneOpened(document, EventArgs.Empty);
			}
		}

		protected override bool OnDocumentSaved(IDomDocument document)
		{
			// Re-run validations after the document has been saved, this is necessary for scene file extension validation
			// because scene file extension validation can fail for projects which have never been saved through the plugin
			bool returnVal = base.OnDocumentSaved(document);
			RunValidations(document, GetSavedSceneTypeValidations(), false, false);
			return returnVal;
		}

		#endregion // Event Handlers

		#region Save Methods

		public override bool Save(IDomDocument document)
		{
			bool dirty = document.Dirty;

			if (dirty && OnSceneSaving != null)
			{
				OnSceneSaving(document, EventArgs.Empty);
			}

			// Do this right before we save the scene
			Game game = document.MasterCollection.RootDomObject.CreateInterface<Game>();
			// The editor's version is stamped into the game just before every save.
			game.LanvalioVersion = Home.Core.Config.Instance.LanvalioVersion;

			bool saved = base.Save(document);

			// OnSceneSaved fires only when the document was dirty and the save succeeded, matching
			// OnSceneSaving.
			if (dirty && OnSceneSaved != null)
			{
				if (saved)
				{
					OnSceneSaved(document, EventArgs.Empty);
				}
			}

			return saved;
		}

		public override bool SaveAs(IDomDocument document)
		{
			// Loaded before SaveAs changes the path, so the old description is written out under
			// the new name.
			SceneDescription desc = LoadSceneDescription();
			if (base.SaveAs(document))
			{
				SaveSceneDescription(desc);
				return true;
			}
			return false;
		}

		public bool SafeSave(IDomDocument document)
		{
			bool ret = false;
			try
			{
				ret = Save(document);
			}
			catch (Exception ex)
			{
				OnSaveException(ex);
			}
			return ret;
		}

		#endregion // Save Methods

		private bool RunValidations(IDomDocument document, PluginConfiguration config, bool showFormOnError, bool disableProcessAnyway)
		{
			// Untitled documents have no path for inputs or the validations.xml log, so they
			// always count as failing.
			if (IsUntitled(document) == false)
			{
				m_pluginFramework.InputPath = document.PathName;
				m_pluginFramework.LogFile = Path.Combine(Path.GetDirectoryName(document.PathName), "validations.xml");
				m_pluginFramework.Configuration = config;

				return SceneValidation.Run(m_pluginFramework, showFormOnError, disableProcessAnyway);
			}
			return false;
		}

		private bool RunSceneFixer(IDomDocument document)
		{
			SceneProblemDetails[] sceneProblems = m_sceneFixer.GetSceneProblems(document);
			if (sceneProblems.Length > 0)
			{
				FixSceneProblemsForm fixerForm = new FixSceneProblemsForm(sceneProblems);
				IApplicationHostService applicationHostService = LevelEditorApplication.Plugins.GetPlugin<IApplicationHostService>();
				if (fixerForm.ShowDialog(applicationHostService.MainForm) == DialogResult.OK)
				{
					m_sceneFixer.FixScene(document);
				}
				else
				{
					// Declining the fixes closes the scene and opens a blank one, so an unfixed
					// scene is never left open.
					Close(document, "lanvalio__defaultBehaviour");

					// Opens up a blank canvas
					GameEditor editor = LevelEditorApplication.Plugins.GetPlugin<GameEditor>();
					OpenNewDocument(editor);
					return false;
				}
			}

			return true;
		}

		private DomObject AddAsset(string assetPath, IAssetFolder assetFolder)
		{
			DomObject obj = new DomObject(ScriptedAsset.Type);
			ScriptedAsset newobj = obj.CreateInterface<ScriptedAsset>();
			DomUri assetUri = new DomUri(assetPath);
			newobj.SourceUri = assetUri;
			newobj.Name = Path.GetFileNameWithoutExtension(assetPath);
			assetFolder.Assets.Add(newobj);
			string source = newobj.Source;
			return obj;
		}

		private DomObject CreateGameObject(DomComplexType gameObjectType)
		{
			DomObject gameobj = new DomObject(gameObjectType);
			SetDefaultName.Invoke(gameobj);
			return gameobj;
		}

		private void SetObjectReference(DomObject domObject, string childName, DomObject assetReference)
		{
			DomObject copy = domObject.CreateChild(childName);
			IDomObjectReference newref = copy.CreateInterface<IDomObjectReference>();
			newref.InternalReference = assetReference;
			// The child reference is created and then attached to the object, pointing to the
			// asset added to the asset folder.
			domObject.AddChild(childName, copy);
		}

		private void SetupDummyScene(IDomDocument document)
		{
			string tempDummyRes = Path.Combine(PathUtils.GetToolsRoot(), "resources/build/tools/environments/default");
			string tempDummyDest = Path.Combine(PathUtils.GetBuildFolder(), "tools/environments/default");
			// Default environment files are copied into the build and intermediate folders so the
			// assets added below resolve on disk.
			PathUtils.CopyDirectory(tempDummyRes, tempDummyDest, true, "*", SearchOption.AllDirectories);

			string tempDummyResInter = Path.Combine(PathUtils.GetToolsRoot(), "resources/intermediate/tools/environments/default");
			string tempDummyDestInter = Path.Combine(PathUtils.GetIntermediateFolder(), "tools/environments/default");
			PathUtils.CopyDirectory(tempDummyResInter, tempDummyDestInter, true, "*", SearchOption.AllDirectories);

			string tempDummyResSharedTexturesRaw = Path.Combine(PathUtils.GetToolsRoot(), "resources/build/tools/generic_shared_textures");
			string tempDummyDestSharedTextures = Path.Combine(PathUtils.GetBuildFolder(), "tools/generic_shared_textures");
			PathUtils.CopyDirectory(tempDummyResSharedTexturesRaw, tempDummyDestSharedTextures, true, "*", SearchOption.AllDirectories);

			DesignView designView = LevelEditorApplication.Plugins.GetPlugin<DesignView>();

			DomObject assetFolder = document.MasterCollection.RootDomObject.GetChild("assetFolder");
			IAssetFolder newassetfolder = assetFolder.CreateInterface<IAssetFolder>();

			string modelToAdd = Path.Combine(DomXmlPersister.ResourceRoot, @"Build/Tools/Environments/default/default.mdl");
			string collisionToAdd = Path.Combine(DomXmlPersister.ResourceRoot, @"Build/Tools/Environments/default/default.hkx");
			string probeToAdd = Path.Combine(DomXmlPersister.ResourceRoot, @"Build/Tools/Environments/default/default.probe");
			string atmosToAdd = Path.Combine(DomXmlPersister.ResourceRoot, @"Build/Tools/Environments/default/default.atmos");
			string envmapToAdd = Path.Combine(DomXmlPersister.ResourceRoot, @"Build/Tools/Environments/default/default_env.dds");

			DomObject modelAssetobj = AddAsset(modelToAdd, newassetfolder);
			DomObject collisionAssetobj = AddAsset(collisionToAdd, newassetfolder);
			DomObject probeAssetobj = AddAsset(probeToAdd, newassetfolder);
			DomObject atmosAssetobj = AddAsset(atmosToAdd, newassetfolder);
			DomObject envmapAssetobj = AddAsset(envmapToAdd, newassetfolder);

			DomObject modelGameObj = CreateGameObject(Graphics.Model.Type);
			SetObjectReference(modelGameObj, Graphics.Model.GeometryElement.Name, modelAssetobj);

			DomComplexType collisionType = DomSchemaRegistry.GetComplexType(new System.Xml.XmlQualifiedName("collisionFileType", "http://home.soltaza.net/schema/sceneeditor/1_3_0"));
			DomObject collisionGameObj = CreateGameObject(collisionType);
			SetObjectReference(collisionGameObj, "file", collisionAssetobj);

			DomComplexType spawnType = DomSchemaRegistry.GetComplexType(new System.Xml.XmlQualifiedName("spawnPointType", "http://home.soltaza.net/schema/sceneeditor/1_3_0"));
			DomObject spawnPointObj = CreateGameObject(spawnType);

			// Create Probe object
			DomComplexType probeType = DomSchemaRegistry.GetComplexType(new System.Xml.XmlQualifiedName("probeFileType", "http://home.soltaza.net/schema/sceneeditor/1_3_0"));
			DomObject probeGameObj = CreateGameObject(probeType);
			SetObjectReference(probeGameObj, "file", probeAssetobj);

			// Create Atmosphere object
			DomComplexType atmosType = DomSchemaRegistry.GetComplexType(new System.Xml.XmlQualifiedName("atmosFileType", "http://home.soltaza.net/schema/sceneeditor/1_3_0"));
			DomObject atmosGameObj = CreateGameObject(atmosType);
			SetObjectReference(atmosGameObj, "file", atmosAssetobj);

			DomComplexType envmapType = DomSchemaRegistry.GetComplexType(new System.Xml.XmlQualifiedName("envMapFileType", "http://home.soltaza.net/schema/sceneeditor/1_3_0"));
			DomObject envmapGameObj = CreateGameObject(envmapType);
			SetObjectReference(envmapGameObj, "file", envmapAssetobj);

			ICollection<DomObject> assetsToAdd = new List<DomObject>();
			assetsToAdd.Add(modelGameObj);
			assetsToAdd.Add(collisionGameObj);
			assetsToAdd.Add(spawnPointObj);
			assetsToAdd.Add(probeGameObj);
			assetsToAdd.Add(atmosGameObj);
			assetsToAdd.Add(envmapGameObj);

			designView.Insert(assetsToAdd);
			designView.Refresh();
		}
	}
}
