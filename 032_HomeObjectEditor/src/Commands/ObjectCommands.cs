using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using AgeRating;
using Home.Core;
using Home.Core.Target;
using Home.Editors.Interfaces;
using Home.Object;
using Home.Object.AgeRating;
using Home.Object.Controls.Heat;
using Home.Plugin;
using IPlugin = Home.Plugin.IPlugin;
using Home.Validation.Object;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Editors.Commands;
using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls;

namespace Home.ObjectEditor.Commands
{
    public class ObjectCommands : CommandPlugin, ICommandListenable
    {
        private CommandListener m_commandListener = new CommandListener();
        private IOutputWriter m_IOutputWriter;
        private LaunchOptionsForm m_launchOptionsForm = new LaunchOptionsForm(false, false);
        private ObjectUpdater m_objectUpdater = new ObjectUpdater();
        private LocalisationExportCommandClient m_localisationExport;
        private PluginFramework m_framework;
        private PluginConfiguration m_configuration;

        #region Constants

        private enum Menu
        {
            kObjectMenu
        }

        private enum MenuGroup
        {
            kThumbnailGroup,
            kComponentGroup,
            kResourceGroup,
            kLocalisationGroup,
            kListGroup,
            kPreviewGroup,
            kDatabaseGroup
        }

        public enum Command
        {
            kEditThumbnails,
            kEditAgeRatings,
            kEditRepertoires,
            kAddComponent,
            kDeleteComponent,
            kAddLocalResource,
            kAddResourceOverride,
            kDeleteResource,
            kAddLocalisationItem,
            kDeleteLocalisationItem,
            kAddListItem,
            kDeleteListItem,
            kValidateOnPS3,
            kViewOnPS3,
            kLaunchOptions,
            kUpdateObject,
            kUpdateAllObjects,
            kUpdateHeat,
            kEditMemorySlots,
            kRebuildDatabase
        }

        #endregion

        protected override bool Init(PluginDictionary plugins)
        {
            if (base.Init(plugins))
            {
                // Get Output writer
                m_IOutputWriter = plugins.GetPlugin<IOutputWriter>();

                // Integrate our commands into standard menu commands.
                ICommandService commandService = plugins.GetPlugin<ICommandService>();
                CommandServices.RegisterMenu(commandService, Menu.kObjectMenu, "&Object", "Object Menu");

                // Create sub-classes for specialised commands
                m_localisationExport = new LocalisationExportCommandClient();

                // Retrieve the localisation instance
                ApplicationLocalisation localisation = ApplicationLocalisation.Instance;

                CommandServices.RegisterCommand(commandService,
                        Command.kEditThumbnails,
                        Menu.kObjectMenu,
                        MenuGroup.kThumbnailGroup,
                        localisation.GetPhrase("EditThumbnails"),
                            localisation.GetPhrase("EditThumbnailsDesc"),
                        Keys.None, null, CommandVisibility.Menu | CommandVisibility.Toolbar, this);

                CommandServices.RegisterCommand(commandService,
                        Command.kEditAgeRatings,
                        Menu.kObjectMenu,
                        MenuGroup.kThumbnailGroup,
                        localisation.GetPhrase("EditAgeRatings"),
                            localisation.GetPhrase("EditAgeRatingsDesc"),
                        Keys.None, null, CommandVisibility.Menu | CommandVisibility.Toolbar, this);

                CommandServices.RegisterCommand(commandService,
                        Command.kUpdateHeat,
                        Menu.kObjectMenu,
                        MenuGroup.kThumbnailGroup,
                        localisation.GetPhrase("UpdateHeat"),
                            localisation.GetPhrase("UpdateHeatDesc"),
                        Keys.None, null, CommandVisibility.Menu | CommandVisibility.Toolbar, this);

                CommandServices.RegisterCommand(commandService,
                        Command.kRebuildDatabase,
                        Menu.kObjectMenu,
                        MenuGroup.kDatabaseGroup,
                        localisation.GetPhrase("RebuildDatabase"),
                            localisation.GetPhrase("RebuildDatabase"),
                        Keys.None, null, CommandVisibility.Menu, this);

                CommandServices.RegisterCommand(commandService,
                        Command.kAddComponent,
                        Menu.kObjectMenu,
                        MenuGroup.kComponentGroup,
                        localisation.GetPhrase("AddComponent"),
                        localisation.GetPhrase("AddComponentDescription"),
                        Keys.None, null, CommandVisibility.Menu | CommandVisibility.Toolbar, this);

                CommandServices.RegisterCommand(commandService,
                        Command.kDeleteComponent,
                        Menu.kObjectMenu,
                        MenuGroup.kComponentGroup,
                        localisation.GetPhrase("DeleteComponent"),
                        localisation.GetPhrase("DeleteComponentDescription"),
                        Keys.Delete, null, CommandVisibility.Menu, this);

                CommandServices.RegisterCommand(commandService,
                        Command.kAddLocalResource,
                        Menu.kObjectMenu,
                        MenuGroup.kResourceGroup,
                        localisation.GetPhrase("AddLocalResource"),
                        localisation.GetPhrase("AddLocalResourceDescription"),
                        Keys.None, null, CommandVisibility.Menu | CommandVisibility.Toolbar, this);

                CommandServices.RegisterCommand(commandService,
                        Command.kAddResourceOverride,
                        Menu.kObjectMenu,
                        MenuGroup.kResourceGroup,
                        localisation.GetPhrase("AddResourceOverride"),
                        localisation.GetPhrase("AddResourceOverrideDesc"),
                        Keys.None, null, CommandVisibility.Menu, this);

                CommandServices.RegisterCommand(commandService,
                        Command.kDeleteResource,
                        Menu.kObjectMenu,
                        MenuGroup.kResourceGroup,
                        localisation.GetPhrase("DeleteResource"),
                        localisation.GetPhrase("DeleteResourceDescription"),
                        Keys.Delete, null, CommandVisibility.Menu, this);

                CommandServices.RegisterCommand(commandService,
                        Command.kEditRepertoires,
                        Menu.kObjectMenu,
                        MenuGroup.kResourceGroup,
                        localisation.GetPhrase("EditRepertoires"),
                        localisation.GetPhrase("EditRepertoiresDescription"),
                        Keys.None, Images.EditRepertoires, CommandVisibility.Menu | CommandVisibility.Toolbar, this);

                CommandServices.RegisterCommand(commandService,
                        Command.kAddListItem,
                        Menu.kObjectMenu,
                        MenuGroup.kListGroup,
                        localisation.GetPhrase("AddListItemFull"),
                        localisation.GetPhrase("AddListItemDescription"),
                        Keys.None, null, CommandVisibility.Menu, this);

                CommandServices.RegisterCommand(commandService,
                        Command.kDeleteListItem,
                        Menu.kObjectMenu,
                        MenuGroup.kListGroup,
                        localisation.GetPhrase("DeleteListItemFull"),
                        localisation.GetPhrase("DeleteListItemDescription"),
                        Keys.Delete, null, CommandVisibility.Menu, this);

                CommandServices.RegisterCommand(commandService,
                        Command.kValidateOnPS3,
                        Menu.kObjectMenu,
                        MenuGroup.kPreviewGroup,
                        localisation.GetPhrase("ValidateOnPS3"),
                        localisation.GetPhrase("ValidateOnPS3Description"),
                        Keys.None, Images.ValidateOnPs3, CommandVisibility.Menu | CommandVisibility.Toolbar, this);

                CommandServices.RegisterCommand(commandService,
                        Command.kViewOnPS3,
                        Menu.kObjectMenu,
                        MenuGroup.kPreviewGroup,
                        localisation.GetPhrase("PreviewOnPS3"),
                        localisation.GetPhrase("PreviewOnPS3Description"),
                        Keys.None, Images.PreviewOnPs3, CommandVisibility.Menu | CommandVisibility.Toolbar, this);

                CommandServices.RegisterCommand(commandService,
                        Command.kLaunchOptions,
                        Menu.kObjectMenu,
                        MenuGroup.kPreviewGroup,
                        localisation.GetPhrase("LaunchOptions"),
                        localisation.GetPhrase("LaunchOptionsDescription"),
                        Keys.None, null, CommandVisibility.Menu, this);

                CommandServices.RegisterCommand(commandService,
                    LocalisationExportCommandClient.Command.kImportLocalisation,
                    Menu.kObjectMenu,
                    MenuGroup.kLocalisationGroup,
                    localisation.GetPhrase("Import Localisation"),
                    localisation.GetPhrase("Import Localisation data for this object"),
                    Keys.None, Images.ImportLocalisation, CommandVisibility.Menu | CommandVisibility.Toolbar, m_localisationExport);

                CommandServices.RegisterCommand(commandService,
                    LocalisationExportCommandClient.Command.kImportAllLocalisation,
                    Menu.kObjectMenu,
                    MenuGroup.kLocalisationGroup,
                    localisation.GetPhrase("Import All Localisation"),
                    localisation.GetPhrase("Import Localisation for all objects in the object folder"),
                    Keys.None, Images.ImportAllLocalisation, CommandVisibility.Menu | CommandVisibility.Toolbar, m_localisationExport);

                CommandServices.RegisterCommand(commandService,
                        Command.kUpdateObject,
                        Menu.kObjectMenu,
                        MenuGroup.kResourceGroup,
                        (ApplicationLocalisation.Instance.GetPhrase("Update") + "/"
                            + ApplicationLocalisation.Instance.GetPhrase("UpdateObject")),
                        ApplicationLocalisation.Instance.GetPhrase("UpdateObjectDescription"),
                        Keys.None, null, CommandVisibility.Menu, this);

                CommandServices.RegisterCommand(commandService,
                        Command.kUpdateAllObjects,
                        Menu.kObjectMenu,
                        MenuGroup.kResourceGroup,
                        (ApplicationLocalisation.Instance.GetPhrase("Update") + "/"
                            + ApplicationLocalisation.Instance.GetPhrase("UpdateAllObjects")),
                        ApplicationLocalisation.Instance.GetPhrase("UpdateAllObjectsDescription"),
                            Keys.None, null, CommandVisibility.Menu, this);

                CommandServices.RegisterCommand(commandService,
                        Command.kEditMemorySlots,
                        Menu.kObjectMenu,
                        MenuGroup.kListGroup,
                        "Edit Memory Slots",
                        "Edit custom memory slots for the selected object",
                        Keys.None, null, CommandVisibility.Menu, this);

                m_framework = new PluginFramework();
                m_framework.EnableLogging = true;

                m_configuration = new PluginConfiguration();
                IPlugin plugin = new ObjectValidator();
                string outputPath = Path.Combine(PathUtils.GetProjectRoot(), "build");
                m_configuration.Add(plugin, plugin.ComponentKeys, outputPath);
                return true;
            }
            else
            {
                return false;
            }
        }

        #region CommandPlugin Methods

        public override bool CanDoCommand(object commandTag)
        {
            if (commandTag is Command)
            {
                Command command = (Command) commandTag;
                bool canDo = CanDoCommandInternal(commandTag);
                m_commandListener.NotifyCanDo(command, canDo);
                return canDo;
            }
            return false;
        }

        // CanDoCommand should do what we'd expect - test whether the command tag provided
        // can perform its job.
        private bool CanDoCommandInternal(object commandTag)
        {
            if (commandTag is Command)
            {
                if (ObjectEditorApplication.Editor.LastSelectedObject != null)
                {
                    // Thumbnail editor
                    if ((Command) commandTag == Command.kEditThumbnails)
                    {
                        return true;
                    }

                    // Age rating editor
                    if ((Command)commandTag == Command.kEditAgeRatings)
                    {
                        return true;
                    }

                    // Heat editor
                    if ((Command)commandTag == Command.kUpdateHeat)
                    {
                        if (ObjectEditorApplication.Editor.SelectedObjects.Count > 1)
                        {
                            return false;
                        }

                        ObjectComponent header = ObjectEditorApplication.Editor.LastSelectedObject.GetComponent("active");

                        return (header != null);
                    }

                    // Memory slot editor
                    if ((Command)commandTag == Command.kEditMemorySlots)
                    {
                        ObjectComponent memorySlotsComponent = ObjectEditorApplication.Editor.LastSelectedObject.GetComponent("memory_slots");
                        if (memorySlotsComponent != null)
                        {
                            return true;
                        }
                        return false;
                    }

                    // Repertoire editor only for clothes items, locomotion items, avatar anim packs, realtime games
                    if ((Command)commandTag == Command.kEditRepertoires)
                    {
                        // SC-1901
                        if (Config.Instance.Profile == Config.ProfileType.Release)
                        {
                            return true;
                        }

                        // SC-1454
                        if (ObjectEditorApplication.Editor.LastSelectedObject.GetComponent("header") != null)
                        {
                            string type = ObjectEditorApplication.Editor.LastSelectedObject.GetComponent("header").GetData("template").ToString();
                            if (!string.IsNullOrEmpty(type))
                            {
                                // SC-1908
                                if (string.Compare(type, "avatar_anim_pack", true) == 0 || string.Compare(type, "locomotion_item", true) == 0 || string.Compare(type, "locomotion_item_basic", true) == 0)
                                {
                                    return true;
                                }
                            }
                        }

                        ObjectComponent comp = ObjectEditorApplication.Editor.LastSelectedObject.GetComponent("realtime_game");
                        if (comp != null)
                        {
                            return true;
                        }

                        comp = ObjectEditorApplication.Editor.LastSelectedObject.GetComponent("mini_game");
                        if (comp != null)
                        {
                            return true;
                        }

                        comp = ObjectEditorApplication.Editor.LastSelectedObject.GetComponent("clothing");
                        if (comp != null)
                        {
                            string type = comp.GetData("type") as string;
                            if (type != null)
                            {
                                return type.Equals("fullbodysuit", StringComparison.InvariantCultureIgnoreCase);
                            }
                        }
                        // player object needs repertoires as NPCs must have a player object with name+appearance to spawn in a level
                        bool isPlayerObject = (ObjectEditorApplication.Editor.LastSelectedObject.GetComponent("header") != null) &&
                                              (ObjectEditorApplication.Editor.LastSelectedObject.GetComponent("lua_environment") != null) &&
                                              (ObjectEditorApplication.Editor.LastSelectedObject.GetComponent("embedded_object") != null);
                        if (isPlayerObject) // SDE proxy requires that the embodiment has a repertoire or it cannot lookup the properties of the named object
                        {
                            return true;
                        }
                        return false;
                    }

                    // Add component
                    if ((Command) commandTag == Command.kAddComponent)
                    {
                        return true;
                    }

                    // kDeleteComponent
                    if ((Command) commandTag == Command.kDeleteComponent)
                    {
                        if (ObjectEditorApplication.Editor.SelectedComponents.Count > 0)
                        {
                            foreach (ObjectComponent comp in ObjectEditorApplication.Editor.SelectedComponents)
                            {
                                if (!ObjectEditorApplication.Editor.SelectedObjects[0].CanRemoveComponent(comp))
                                {
                                    return false;
                                }
                            }

                            return true;
                        }
                        return false;
                    }

                    // kAddLocalResource
                    if ((Command) commandTag == Command.kAddLocalResource)
                    {
                        return true;
                    }

                    if ((Command) commandTag == Command.kAddResourceOverride)
                    {
                        if (ObjectEditorApplication.Editor.SelectedResources.Count > 0)
                        {
                            foreach (ObjectResource res in ObjectEditorApplication.Editor.SelectedResources)
                            {
                                if (res.IsReadOnly)
                                {
                                    return false;
                                }
                            }
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                
                    if ((Command) commandTag == Command.kDeleteResource)
                    {
                        if (ObjectEditorApplication.Editor.SelectedResources.Count > 0)
                        {
                            foreach (ObjectResource res in ObjectEditorApplication.Editor.SelectedResources)
                            {
                                IObjectDef parentDef = (IObjectDef)res.Parent;
                                if (!parentDef.CanRemoveResource(res))
                                {
                                    return false;
                                }
                            }
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }

                    if ((Command)commandTag == Command.kAddLocalisationItem)
                    {
                        return true;
                    }

                    if ((Command)commandTag == Command.kDeleteLocalisationItem)
                    {
                        return ((ObjectEditorApplication.Editor.SelectedLocalisationItems.Count != 0) && (ObjectEditorApplication.Editor.SelectedObjects.Count == 1));
                    }

                    if ((Command)commandTag == Command.kAddListItem)
                    {
                        foreach (ObjectList list in ObjectEditorApplication.Editor.SelectedObjectLists)
                        {
                            if (list.IsReadOnly)
                            {
                                return false;
                            }

                            if (list.Parent is ObjectBag)
                            {
                                if (((ObjectBag)list.Parent).Annotations.IsReadOnly(list.Name))
                                {
                                    return false;
                                }
                            }
                        }
                        return !(ObjectEditorApplication.Editor.SelectedObjectLists.Count == 0);
                    }

                    if ((Command)commandTag == Command.kDeleteListItem)
                    {
                        if(ObjectEditorApplication.Editor.SelectedObjectLists.Count != 0) // check for readonly lists
                        {
                            foreach(ObjectList lst in ObjectEditorApplication.Editor.SelectedObjectLists)
                            {
                                if(! (lst.Parent is ObjectList))
                                {
                                    return false;
                                }
                                if(lst.IsReadOnly)
                                {
                                    return false;
                                }
                            }
                            return true;
                        }
                        else
                        {
                            if (ObjectEditorApplication.Editor.SelectedObjectBags.Count != 0) // check for readonly bags
                            {
                                foreach(ObjectBag bag in ObjectEditorApplication.Editor.SelectedObjectBags)
                                {
                                    if(! (bag.Parent is ObjectList))
                                    {
                                        return false;
                                    }
                                    if(bag.IsReadOnly)
                                    {
                                        return false;
                                    }
                                }
                                return true;
                            }
                        }
                        return false;
                    }

                    if ((Command) commandTag == Command.kValidateOnPS3)
                    {
                        return (ObjectEditorApplication.Editor.SelectedObjects.Count == 1);
                    }

                    if ((Command)commandTag == Command.kViewOnPS3)
                    {
                        return (ObjectEditorApplication.Editor.SelectedObjects.Count == 1);
                    }

                    if ((Command)commandTag == Command.kLaunchOptions)
                    {
                        return true;
                    }

                    if ((Command) commandTag == Command.kUpdateObject) // Single update
                    {
                        return (ObjectEditorApplication.Editor.SelectedObjects.Count == 1);
                    }
                }

                if ((Command) commandTag == Command.kUpdateAllObjects)
				{
					return true;
				}

                if ((Command)commandTag == Command.kRebuildDatabase)
                {
                    if (ObjectManager.ObjectService.IsInitalizing) // don't want user interrupting initalises
                    {
                        return false;
                    }

                    return true;
                }
            }

            return false;
        }

        public override void DoCommand(object commandTag)
        {
            try
            {
                if ((Command)commandTag == Command.kEditThumbnails)
                {
                    // For each selected object, pass an ObjectItem into our new form.
                    List<Odc> odcs = new List<Odc>();
                    foreach (IObjectDef obj in ObjectEditorApplication.Editor.SelectedObjects)
                    {
                        Odc odc = ObjectManager.GetOdc(obj.Uuid);
                        odcs.Add(odc);
                    }

                    // Spawn our new form.
                    ThumbnailResults results = new ThumbnailResults(odcs);
                    ThumbnailForm form = new ThumbnailForm(ThumbnailForm.GameObjectType.kObject, results, Config.Instance.SupportedLanguages);
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        // Update current language if changed (All OBJs are a special case, it's all languages).
                        string language = form.SelectedLanguage;
                        foreach (Odc odc in odcs)
                        {
                            if (form.ApplyToAllLanguages)
                            {
                                foreach (OdcData odcData in odc.OdcData)
                                {
                                    if (results.GetSmallImagePath(language) != null) { odcData.SmallImage = results.GetSmallImagePath(language); }
                                    if (results.GetLargeImagePath(language) != null) { odcData.LargeImage = results.GetLargeImagePath(language); }
                                    if (results.GetMakerImagePath(language) != null) { odcData.MakerImage = results.GetMakerImagePath(language); }
                                    odc.Dirty = true;
                                }
                            }
                            else
                            {
                                OdcData odcData = odc.GetLanguageData(language);
                                if (odcData != null)
                                {
                                    if (results.GetSmallImagePath(odcData.Language) != null) { odcData.SmallImage = results.GetSmallImagePath(odcData.Language); }
                                    if (results.GetLargeImagePath(odcData.Language) != null) { odcData.LargeImage = results.GetLargeImagePath(odcData.Language); }
                                    if (results.GetMakerImagePath(odcData.Language) != null) { odcData.MakerImage = results.GetMakerImagePath(odcData.Language); }
                                    odc.Dirty = true;
                                }
                            }
                        }
                    }

                    ObjectEditorApplication.Editor.Refresh();
                }
                else if ((Command)commandTag == Command.kEditAgeRatings)
                {
                    // Get the application localisation
                    ApplicationLocalisation localisation = ApplicationLocalisation.Instance;
                    List<IObjectDef> selectedObjects = ObjectEditorApplication.Editor.SelectedObjects;
                    List<ObjectComponent> objectHeaders = new List<ObjectComponent>();
                    Dictionary<string, IAgeRatingData> ARFormBaseSettings = new Dictionary<string, IAgeRatingData>();

                    // Generate a list of object headers and a dictonary of other object ARs for
                    // the AR form to use, these are used to figure out the IAM unsurpassed impact
                    foreach (IObjectDef io in selectedObjects)
                    {
                        ObjectComponent tempOH = io.GetComponent("header");
                        objectHeaders.Add(tempOH);

                        SimpleAgeRatingData tempAR = new SimpleAgeRatingData();
                        Converters.ObjectHeaderToAgeRatingData(tempOH, tempAR);

                        string tempObjectName = ObjectManager.Instance.GetObjectName(io.Uuid);
                        string tempKey = string.Format("{0} ({1})", tempObjectName, io.Uuid);
                        ARFormBaseSettings.Add(tempKey, tempAR);
                    }

                    // Generate a AR data set to fire into the form, creating one for the original
                    // data as well so we can compare later to find out the number of items it had
                    SimpleAgeRatingData formAR = new SimpleAgeRatingData();
                    Converters.ObjectHeaderToAgeRatingData(objectHeaders, formAR);

                    SimpleAgeRatingData formARoriginal = new SimpleAgeRatingData();
                    formARoriginal.AgeRatingData.AddRange(formAR.AgeRatingData);

                    // Generate a title for the form
                    string objectName = string.Empty;
                    string uuidString = string.Empty;
                    
                    if (selectedObjects.Count > 1)
                    {
                        objectName = "Multiple Objects";
                    }
                    else
                    {
                        ObjectLocalisedItem ageRatingData = selectedObjects[0].GetLocalisedItem(objectHeaders[0].GetData("name").ToString());
                        objectName = (ageRatingData != null) ? ageRatingData.GetLocalisedPhrase(localisation.Localisation.CurrentLanguage) : objectHeaders[0].GetData("name").ToString();
                        uuidString = selectedObjects[0].Uuid.ToString();
                    }

                    // Create the form
                    AgeRatingForm form = new AgeRatingForm(formAR, ARFormBaseSettings, localisation.GetPhrase("Object Age Rating"), objectName, uuidString, localisation.GetPhrase("Save Object and Odc file"));
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        // this might need optimising to be faster when loading and transferring the data at some point.
                        foreach (IObjectDef io in selectedObjects)
                        {
                            ObjectComponent newOH = io.GetComponent("header");
                            io.Odc.Dirty = true;

                            // transfer the data from the form back over the object
                            Converters.AgeRatingDataToObjectHeader(formAR, formARoriginal, newOH);

                            // save and validate the object
                            io.Write();
                            ValidateObject(io);
                        }
                    }
                    ObjectEditorApplication.Editor.Refresh();
                }
                else if ((Command)commandTag == Command.kUpdateHeat)
                {
                    IObjectDef obj = ObjectEditorApplication.Editor.LastSelectedObject;
                    Odc odc = ObjectManager.GetOdc(obj.Uuid);
                    HeatControl heatForm = new HeatControl(odc);
                    if (heatForm.ShowDialog() == DialogResult.OK)
                    {
                        obj.Odc.Dirty = true;
                    }
                    ObjectEditorApplication.Editor.Refresh();
                }
                else if ( (Command)commandTag == Command.kEditMemorySlots)
                {
                    IObjectDef obj = ObjectEditorApplication.Editor.LastSelectedObject;
                    if (obj != null)
                    {
                        ObjectComponent memorySlotsComponent = obj.GetComponent("memory_slots");
                        ObjectList memorySlotsList = (ObjectList)memorySlotsComponent.GetData("slots");

                        EditMemorySlots command = new EditMemorySlots(memorySlotsList);
                        command.Do();

                        ObjectEditorApplication.Editor.Refresh();
                    }
                }
                else if ((Command) commandTag == Command.kEditRepertoires)
                {
                    IObjectDef obj = ObjectEditorApplication.Editor.LastSelectedObject;

                    if (obj != null)
                    {
                        if (obj.Dirty)
                        {
                            var result = MessageBox.Show("The object you wish to edit must be saved before launching the repertoire editor, would you like to save now?",
                                "Repertoire editor launch warning", MessageBoxButtons.YesNo);
                            if (result == DialogResult.No)
                            {
                                return;
                            }
                            obj.Write();
                        }

                        string path = Platform.GetNativeBinFolder();
                        string uuid = obj.Uuid.ToString();
                        Directory.SetCurrentDirectory(path);

                        var settingsPlugin = ObjectEditorApplication.Editor.Plugins.GetPlugin<ObjectEditorSettingsPlugin>();
                        if (settingsPlugin.ShowConcurrentObjectEditWarning)
                        {
                            var warningDialog = new ErrorDialog();
                            warningDialog.Text = "Launching Repertoire Editor";
                            warningDialog.Message = "Now saving and closing object in Object Editor - to prevent conflicts, do not edit objects in different tools at once";
                            warningDialog.ShowDialog();

                            // update preferences
                            settingsPlugin.ShowConcurrentObjectEditWarning = !warningDialog.SuppressMessage;
                        }

                        ObjectEditorApplication.Editor.ObjectBrowser.SelectedUuids.Clear();
                        ObjectEditorApplication.Editor.ObjectBrowser.BrowserList.SelectedItems.Clear();
                        ObjectEditorApplication.Editor.CloseAllOpenObjects();

                        string repertoireEditorPath = Path.Combine(path, "RepertoireEditor.exe");
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
                            {
                                FileName = repertoireEditorPath,
                                Arguments = string.Format("-ObjectUuid {0}", uuid)
                            });
                    }

                    ObjectEditorApplication.Editor.Refresh();
                }
                // Datasource stuff
                else if ((Command)commandTag == Command.kAddComponent)
                {
                    AddComponent command = new AddComponent(ObjectEditorApplication.Editor.SelectedObjects);
                    command.Do();

                    if (command.Success)
                    {
                        ObjectEditorApplication.Editor.Context.CommandQueue.Add(command);
                    }
                }
                else if ((Command)commandTag == Command.kDeleteComponent)
                {
                    ObjectStdEditCommands commandPlugin = ObjectEditorApplication.Editor.Plugins.GetPlugin<ObjectStdEditCommands>();
                    (commandPlugin as ICommandClient).DoCommand(StandardCommand.EditDelete);
                }
                // Datasource stuff
                else if ((Command)commandTag == Command.kAddLocalResource)
                {
                    AddLocalResource command = new AddLocalResource(ObjectEditorApplication.Editor.SelectedObjects, m_IOutputWriter);
                    command.Do();

                    if (command.Success)
                    {
                        ObjectEditorApplication.Editor.Context.CommandQueue.Add(command);
                    }
                }
                else if ((Command)commandTag == Command.kAddResourceOverride)
				{
					// Create a AddResourceOverride command with the selected resource.
					// If the command is successful, add it to the command queue.
					AddResourceOverride command = new AddResourceOverride(ObjectEditorApplication.Editor.SelectedResources[0]);
					command.Do();
					if (command.Success)
					{
						ObjectEditorApplication.Editor.Context.CommandQueue.Add(command);
					}
				}
                else if ((Command)commandTag == Command.kDeleteResource)
                {
                    ObjectStdEditCommands commandPlugin = ObjectEditorApplication.Editor.Plugins.GetPlugin<ObjectStdEditCommands>();
                    (commandPlugin as ICommandClient).DoCommand(StandardCommand.EditDelete);
                }
                else if ((Command)commandTag == Command.kAddLocalisationItem)
                {
                    AddLocalisationItem command = new AddLocalisationItem(ObjectEditorApplication.Editor.LastSelectedObject);
                    command.Do();

                    if (command.Success)
                    {
                        ObjectEditorApplication.Editor.Context.CommandQueue.Add(command);
                    }
                }
                else if ((Command)commandTag == Command.kDeleteLocalisationItem)
                {
                    ObjectStdEditCommands commandPlugin = ObjectEditorApplication.Editor.Plugins.GetPlugin<ObjectStdEditCommands>();
                    (commandPlugin as ICommandClient).DoCommand(StandardCommand.EditDelete);
                }
                else if ((Command)commandTag == Command.kAddListItem)
                {
                    AddListItem command = new AddListItem(ObjectEditorApplication.Editor.SelectedObjects, ObjectEditorApplication.Editor.SelectedObjectLists);
                    command.Do();

                    if (command.Success)
                    {
                        ObjectEditorApplication.Editor.Context.CommandQueue.Add(command);
                    }
                }
                else if ((Command)commandTag == Command.kDeleteListItem)
                {
                    ObjectStdEditCommands commandPlugin = ObjectEditorApplication.Editor.Plugins.GetPlugin<ObjectStdEditCommands>();
                    (commandPlugin as ICommandClient).DoCommand(StandardCommand.EditDelete);
                }
                else if ((Command)commandTag == Command.kValidateOnPS3)
                {
                    string validationError = ApplicationLocalisation.Instance.GetPhrase("PS3ValidationError");
                    if (ValidateObject(ObjectEditorApplication.Editor.LastSelectedObject))
                    {
                        string message = "Object has one or more errors, please fix before continuing";
                        MessageBox.Show(message, validationError);
                        return;
                    }

                    string parameters = "";

                    // add the object uuid
                    const string objectString = " --object ";
                    string param = objectString + ObjectEditorApplication.Editor.LastSelectedObject.Uuid.ToString();

                    string context = GetObjectContext(ObjectEditorApplication.Editor.LastSelectedObject);
                    const string contextString = @"--context ";
                    const string rigString = @" --rig ";

                    string temp = context;
                    if (temp != "")
                    {
                        temp = contextString + temp;
                    }
                    else
                    {
                        string message = ApplicationLocalisation.Instance.GetPhrase("CannotValidateNonFurntitureClothingWarning");
                        MessageBox.Show(message, validationError);
                        return;
                    }

                    // disable active objects
                    if ( (ObjectEditorApplication.Editor.LastSelectedObject.Components != null) && ObjectEditorApplication.Editor.LastSelectedObject.Components.ContainsKey("active") )
                    {
                        string message = ApplicationLocalisation.Instance.GetPhrase("CannotValidateActiveWarning");
                        MessageBox.Show(message, validationError);
                        return;
                    }

                    // add the rig bag if the object is clothing
                    if (context == "clothing")
                    {
                        temp += rigString + ObjectEditorApplication.Editor.LastSelectedObject.Metadata.GetData("rigs");
                    }

                    // add both parameters together
                    parameters += param + " " + temp;


                    try
                    {
                        var ps3 = new Ps3(parameters);
                        ps3.Launch();
                    }
                    catch (InvalidOperationException)
                    {
                        Home.Editors.Reporting.Error.Show("Could not find SN installation.", validationError);
                    }

                    ObjectEditorApplication.Editor.Refresh();
                }
                else if ((Command)commandTag == Command.kLaunchOptions)
                {
                    // Make sure the if the form is hidden, that the default position is specified. Same function as in the ObjectEditor progar
                    m_launchOptionsForm.StartPosition = FormStartPosition.CenterParent;
                    m_launchOptionsForm.ShowDialog();
                }
                else if ((Command)commandTag == Command.kViewOnPS3)
                {
                    string viewerError = ApplicationLocalisation.Instance.GetPhrase("PS3ViewerError");
                    IObjectDef obj = ObjectEditorApplication.Editor.LastSelectedObject;
                    ObjectComponent furnitureModel = obj.GetComponent("furniture");
                    ObjectComponent clothingModel = obj.GetComponent("clothing");
                    ObjectComponent arcadeModel = obj.GetComponent("arcade_game");

                    // Object Model
                    if (furnitureModel != null)
                    {
                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                        const string lanvalioBrowserParameter = "--hdkbrowser";

                        string modelKey = (string)furnitureModel.GetData("model");
                        ObjectResource res = obj.GetResource(modelKey);

                        ObjectLocalResource lclRes = res as ObjectLocalResource;
                        if (null == lclRes)
                        {
                            return;
                        }
                        parameters.Add(lanvalioBrowserParameter, string.Format("\"{0}\"", lclRes.File));

                        try
                        {
                            var ps3 = new Ps3(parameters);
                            ps3.Launch();
                        }
                        catch (InvalidOperationException)
                        {
                            Home.Editors.Reporting.Error.Show("Could not find SN installation.", viewerError);
                        }
                    }
                    // Player Character Model
                    else if (clothingModel != null)
                    {
                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                        const string lanvalioCharacterParameter = "--characterviewer";

                        ObjectList lodModels = (ObjectList)clothingModel.GetData("models");
                        string modelKey = (string)((ObjectBag)((ObjectBag)lodModels[0])["lods"])["lod1"];
                        ObjectResource res = obj.GetResource(modelKey);

                        ObjectLocalResource lclRes = res as ObjectLocalResource;
                        if (null == lclRes)
                        {
                            return;
                        }
                        parameters.Add(lanvalioCharacterParameter, string.Format("\"{0}\"", lclRes.File));

                        try
                        {
                            var ps3 = new Ps3(parameters);
                            ps3.Launch();
                        }
                        catch (InvalidOperationException)
                        {
                            Home.Editors.Reporting.Error.Show("Could not find SN installation.", viewerError);
                        }
                    }
                    // Arcade Game
                    else if (arcadeModel != null)
                    {
                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                        const string lanvalioGamedevParameter = "--game";

                        parameters.Add(lanvalioGamedevParameter, obj.Uuid.ToString());
                        if (m_launchOptionsForm.EnableLuaDebugging)
                        {
                            // Adds the lua debugger parameters to the testkit arguments
                            string debuggerPath = PathUtils.GetNormalizedPath(PathUtils.GetProjectRoot() + @"Build/").TrimEnd(new char[] { '\\', '/' });
                            if (m_launchOptionsForm.RunOnTestkit)
                            {
                                parameters.Add("--luaprotocol", "tcp");
                                parameters.Add("--luaport", "11111");
                                parameters.Add("--luadebugger", string.Format("\"{0}\"", debuggerPath));
                            }
                            else
                            {
                                parameters.Add("--luaprotocol", "deci3");
                                parameters.Add("--luaport", "8530");
                                parameters.Add("--luadebugger", string.Format("\"{0}\"", debuggerPath));
                            }
                        }

                        try
                        {
                            var ps3 = new Ps3(parameters);
                            ps3.Launch();
                        }
                        catch (InvalidOperationException)
                        {
                            Home.Editors.Reporting.Error.Show("Could not find SN installation.", viewerError);
                        }
                    }
                    else
                    {
                        string message = ApplicationLocalisation.Instance.GetPhrase("CannotPreviewWarning");
                        MessageBox.Show(message, viewerError);
                    }
                }
                else if ((Command)commandTag == Command.kUpdateObject)
                {
                    m_objectUpdater.Update(ObjectEditorApplication.Editor.LastSelectedObject, true);
                }
                else if ((Command)commandTag == Command.kUpdateAllObjects)
				{
					m_objectUpdater.UpdateAll();
				}
                else if ((Command)commandTag == Command.kRebuildDatabase)
                {
                    if (!ObjectManager.ObjectService.IsInitalizing)
                    {
                        ObjectManager.ObjectService.AsynchronousInitalize();
                    }
                }
            }
            catch (SystemException e)
            {
                Home.Editors.Reporting.Error.Show(e.Message);
            }
        }

        #endregion

        #region Validation

        private bool ValidateObject(IObjectDef selectedObject)
        {
            m_framework.InputPath = selectedObject.Uri.LocalPath;
            m_framework.LogFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(m_framework.InputPath), ObjectManager.ValidationsFilename);
            m_framework.Configuration = m_configuration;

            // Get the object name, use object manager to remove any path data.
            string objectName = ObjectManager.Instance.GetObjectName(selectedObject.Uuid);
            string bannerText = string.Format("{0} ({1})", objectName, selectedObject.Uuid);

            return ObjectValidation.Run(m_framework, bannerText, Plugins.GetPlugin<IOutputWriter>(), false, false);
        }

        public static string GetObjectContext(IObjectDef objectDef)
        {
            if (objectDef.Components.ContainsKey("clothing"))
            {
                return "clothing";
            }

            if (objectDef.Components.ContainsKey("furniture"))
            {
                return "furniture";
            }

            return "";
        }

        #endregion

        #region ICommandClient Methods

        public override void UpdateCommand(object commandTag, CommandState state)
        {

            switch ((Command)commandTag)
            {
                    case Command.kAddListItem:
                    // Use list name in menu
                    if (ObjectEditorApplication.Editor.SelectedObjectLists.Count != 0)
                    {
                        ObjectList list = ObjectEditorApplication.Editor.SelectedObjectLists[0];
                        state.Text = ApplicationLocalisation.Instance.GetPhrase("AddListItem") + list.ChildName;
                    }
                    else
                    {
                        state.Text = ApplicationLocalisation.Instance.GetPhrase("AddListItemFull");
                    }
                    break;

                    case Command.kDeleteListItem:
                    // Use list name in menu
                    if (ObjectEditorApplication.Editor.SelectedObjectBags.Count != 0)
                    {
                        ObjectBag bag = ObjectEditorApplication.Editor.SelectedObjectBags[0];
                        state.Text = ApplicationLocalisation.Instance.GetPhrase("DeleteListItem") + bag.Name;
                    }
                    else
                    {
                        state.Text = ApplicationLocalisation.Instance.GetPhrase("DeleteListItemFull");
                    }
                    break;

                    case Command.kDeleteResource:
                    // Use resource name in menu
                    if (ObjectEditorApplication.Editor.SelectedResources != null)
                    {
                        // Check to see if an item is selected and its has overrides and it and its embedded non-read only and the active control is the Resource Override Control and an item selected
                        if ((ObjectEditorApplication.Editor.SelectedResources.Count != 0) &&
                            (ObjectEditorApplication.Editor.SelectedResources[0].HasOverrides) &&
                            (ObjectEditorControlHost.GetControl<ResourceOverrideControl>().OverrideListView.SelectedItems.Count > 0) &&
                            (ObjectEditorControlHost.ActiveOrLastActiveControl == ObjectEditorControlHost.GetControl<ResourceOverrideControl>()))
                        {
                            state.Text = ApplicationLocalisation.Instance.GetPhrase("DeleteResourceOverride");
                        }
                        else
                        {
                            // Default
                            state.Text = ApplicationLocalisation.Instance.GetPhrase("DeleteResource");
                        }
                    }
                    break;
            }

            m_commandListener.NotifyStateChanged((Command) commandTag, state);
        }

        #endregion

        #region ICommandListenable Members

        CommandListener ICommandListenable.CommandListener
        {
            get { return m_commandListener; }
        }

        #endregion
    }
}
