/*
 * Hosts the object editor's documents and panels. Init builds the tree lister, property grid,
 * resource override panel, 3D viewer and container view, and registers them through
 * ObjectEditorControlHost. PostInitialize then adds the object browser and overview and loads
 * templates. Selection changes in the browser drive the document lifecycle: documents for
 * deselected objects are closed, newly selected objects are opened, and the tree and grid are
 * bound to m_selectedObjects. OnDocumentOpened appends each opened object to that list and
 * CloseObjectDocument removes it. Viewer screenshots are saved as PNG thumbnails, and their
 * build-root-relative paths are written into each selected object's ODC data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Home.Editors.Viewer;
using Home.Editors.Viewer.Views;
using Home.Object;
using Home.Object.Controls.Browser;
using Home.Object.Templates;
using Home.Object.Templates.Exceptions;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.PropertyEditing;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Editors.Host.Internal;
using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;
using Pridaren.Utilities;
using IDocument = Pridaren.Editors.Services.IDocument;
using IDocumentService = Pridaren.Editors.Services.IDocumentService;
using Home.Core;
using Home.Project.View;
using Home.ObjectEditor.Commands;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

namespace Home.ObjectEditor
{
    public class ObjectDocumentEditor : DomDocumentEditor
    {
        /// <summary>
        /// This is the only extension listed in the editor info, so .oxml is the one file type this
        /// editor claims.
        /// </summary>
        public const string FileExtension = "oxml";  // Object XML

        /// <summary>
        /// The field is public and writable, and Namespace returns whatever value it holds at the
        /// time.
        /// </summary>
        static public string ms_objectNamespace = "http://home.soltaza.net/schema/object";
        static public string ms_objectCatalogueNamespace = "http://home.soltaza.net/schema/objectcatalogue";

        /// <summary>
        /// Describes the editor to the document framework: one extension, several documents open at
        /// once, and a localised file type name.
        /// </summary>
        public ObjectDocumentEditor()
        {
            m_editorInfo = new DocumentClientInfo();
            m_editorInfo.Extensions = new string[] { FileExtension };
            m_editorInfo.MultiDocument = true;
            m_editorInfo.NewIconName = StandardIcon.Document;
            m_editorInfo.OpenIconName = StandardIcon.Folder;
            m_editorInfo.FileType = ApplicationLocalisation.Instance.GetPhrase("Object");
        }

        override protected bool Init(PluginDictionary plugins)
        {
            // When the base initialisation fails, all setup is skipped and false is returned, and
            // every control field stays null.
            if (base.Init(plugins))
            {
                Repository.CollectionInserted += repository_CollectionInserted;
                m_propertyContainer = new PropertyContainer();
                m_propertyGrid = m_propertyContainer.Properties;
                m_treeViewHost = new ObjectTreeListerHost();
                m_treeView = m_treeViewHost.ObjectTreeLister;
                m_resourceOverrider = new ResourceOverrideControl();
                // Kept for PostInitialize, which registers the browser and overview directly with
                // this service.
                m_controlHostService = plugins.GetPlugin<IControlHostService>();

                // Initialise a control host that will let us show and hide windows
                ObjectEditorControlHost.Initialize(m_controlHostService, this);
                // Register the control hierarchy and add the three basic controls
                ObjectEditorControlHost.RegisterControl(m_treeViewHost, StandardControlGroup.Center);
                // The Initialize call above must come first, because it creates the table that
                // RegisterControl writes into. Registering alone leaves a control hidden until
                // ShowControl is called for its type.
                ObjectEditorControlHost.RegisterControl(m_resourceOverrider, StandardControlGroup.Left);
                ObjectEditorControlHost.RegisterControl(m_propertyContainer, StandardControlGroup.Left);

                // The viewer is created and registered before the container view, which is handed
                // this viewer below.
                m_viewer = new Viewer();
                // Handles a thumbnail request in which obj carries the format code: 1 means small,
                // 2 large and 3 publisher.
                m_viewer.SaveScreenshot += delegate(IDisplay display, object obj)
                    {
                        int format = Convert.ToInt32(obj);
                        // The {0} placeholder is filled with the format word. For example, with an
                        // object of uuid U selected and format 2 the suggested name is U_large;
                        // with nothing selected it is MyThumbnail_large.
                        string name = "MyThumbnail_{0}";
                        if (SelectedObjects.Count > 0)
                        {
                            name = SelectedObjects [0].Uuid + "_{0}";
                        }
                        // Any other format code leaves the placeholder in the name, and further
                        // down no image is written.
                        switch (format)
                        {
                            case 1:
                                name = string.Format(name, "small");
                                break;
                            case 2:
                                name = string.Format(name, "large");
                                break;
                            case 3:
                                name = string.Format(name, "publisher");
                                break;
                        }

                        var dialog = new SaveFileDialog();
                        dialog.Filter = @"Png Image|*.png";
                        dialog.Title = "Save Thumbnails from 3D View";
                        dialog.FileName = name;
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            string shortFilename = Path.GetFileNameWithoutExtension(dialog.FileName);
                            string dir = Path.GetDirectoryName(dialog.FileName);
                            // The image path is later stored relative to the build root, so
                            // folders outside it are refused before any file is written.
                            if (!Utilities.IsPathUnderBuildFolder(dir))
                            {
                                MessageBox.Show("Folder is not under build root", "Folder error");
                                return;
                            }
                            string filePath = dialog.FileName;
                            // Worked example, if BuildFolder were C:/Build: C:\Build\thumbs\a.png
                            // becomes C:/Build/thumbs/a.png, and the case-insensitive match
                            // removes C:/Build to leave /thumbs/a.png. The prefix then gives
                            // [BUILD_ROOT]/thumbs/a.png. BuildFolder is used as a regular
                            // expression pattern and has to match the forward-slash form for the
                            // prefix to be removed.
                            string relativeFilePath = filePath.Replace("\\", "/");
                            relativeFilePath = Regex.Replace(relativeFilePath, ObjectManager.BuildFolder, "", RegexOptions.IgnoreCase);
                            relativeFilePath = string.Format("{0}{1}", "[BUILD_ROOT]", relativeFilePath);
                            // The ODCs for the whole selection are gathered first and then
                            // updated, so every selected object receives the same image path.
                            List<Odc> updatedOdcs = new List<Odc>();
                            foreach (var objectDef in ObjectEditorApplication.Editor.SelectedObjects)
                            {
                                Odc odc = ObjectManager.GetOdc(objectDef.Uuid);
                                updatedOdcs.Add(odc);
                            }

                            foreach (var odc in updatedOdcs)
                            {
                                // For each ODC data entry, the screenshot is taken at the size for
                                // the format, saved to the chosen file and disposed, and the
                                // matching image field is set to the relative path. The file is
                                // therefore written once per entry, each time to the same path.
                                foreach (var odcData in odc.OdcData)
                                {
                                    switch (format)
                                    {
                                        case 1:
                                            Bitmap smallShot = display.TakeScreenshot(ThumbnailForm.ms_smallSize);
                                            smallShot.Save(filePath);
                                            smallShot.Dispose();
                                            odcData.SmallImage = relativeFilePath;
                                            break;
                                        case 2:
                                            Bitmap largeShot = display.TakeScreenshot(ThumbnailForm.ms_largeSize);
                                            largeShot.Save(filePath);
                                            largeShot.Dispose();
                                            odcData.LargeImage = relativeFilePath;
                                            break;
                                        case 3:
                                            Bitmap publisherShot = display.TakeScreenshot(ThumbnailForm.ms_makerSize);
                                            publisherShot.Save(filePath);
                                            publisherShot.Dispose();
                                            odcData.MakerImage = relativeFilePath;
                                            break;
                                    }

                                    // The ODC is flagged as changed for every entry, even when the
                                    // format code matched no case.
                                    odc.Dirty = true;
                                }
                            }
                        }
                    };
                ObjectEditorControlHost.RegisterControl(m_viewer, StandardControlGroup.Center);
                ObjectEditorControlHost.ShowControl<Viewer>();
                // Create the object manager
                if (ObjectManager.Instance == null)
                {
                    // The manager is created only when no instance exists yet; otherwise the
                    // existing one is reused.
                    ObjectManager.Create();
                }

                // Both warnings and the container view's output stream go to this output writer.
                IOutputWriter output = Plugins.GetPlugin<IOutputWriter>();
                m_containerView = new ContainerView();
                m_containerView.Viewer = m_viewer;
                m_containerView.Settings = Plugins.GetPlugin<ExternalProgramSettingsPlugin>();
                // Both the container view and, from PostInitialize, the object browser report
                // selection changes into OnBrowserSelectionChanged.
                m_containerView.EventBrowserSelectionChanged += OnBrowserSelectionChanged;
                m_containerView.EventWizardStart += m_ContainerView_OnWizardStart;
                m_containerView.EventPackageStart += m_ContainerView_OnPackage;
                // This needs m_treeView, which is assigned earlier in this method.
                m_containerView.EventResourceView += m_treeView.UpdatePropertyGridSelection;
                m_containerView.WriteWarning += delegate(string message)
                    {
                        output.Write(OutputMessageType.Warning, message + "\n");
                    };
                // The stream is built over the output writer, so text the container view writes to
                // OutputStream goes to the same output as the warnings.
                m_containerView.OutputStream = new PipeStream(output);
                ObjectEditorControlHost.RegisterControl(m_containerView, StandardControlGroup.Center);
                ObjectEditorControlHost.ShowControl<ContainerView>();
                ObjectEditorControlHost.ShowControl<ObjectTreeListerHost>();
                ObjectEditorControlHost.ShowControl<PropertyContainer>();

                // This must run after m_containerView and m_controlHostService are set, since
                // PostInitialize calls SetBrowserControl on the first and RegisterControl on the
                // second.
                PostInitialize();

                // Assigned only after the manager instance has been ensured to exist above.
                ObjectManager.Instance.SourceControlService = plugins.TryGetPlugin<ISourceControlService>();

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Forwards packaging completion to the container view. Packaging itself is started through
        /// m_ContainerView_OnPackage.
        /// </summary>
        public void commands_OnObjectPackaged(object sender, EventArgs e)
        {
            m_containerView.PackageComplete();
        }

        /// <summary>
        /// Looks up the file commands plugin on each request and hands the container view's package
        /// request to it. The wizard request below is handled the same way.
        /// </summary>
        void m_ContainerView_OnPackage(object sender, EventArgs e)
        {
            ObjectEditorFileCommands commands = Plugins.GetPlugin<ObjectEditorFileCommands>();
            commands.RunPackager();
        }

        void m_ContainerView_OnWizardStart(object sender, EventArgs e)
        {
            ObjectEditorFileCommands commands = Plugins.GetPlugin<ObjectEditorFileCommands>();
            commands.RunWizard();
        }

        // Groups together initialisation stuff that has to happen after the 
        // control host service has been loaded and set up
        public void PostInitialize()
        {
            // The browser is handed to the container view and also registered as a panel of its
            // own.
            m_objectBrowser = new ObjectBrowserControl();
            m_containerView.SetBrowserControl(m_objectBrowser);
            m_objectOverview = new ObjectOverview();
            m_objectBrowser.Name = ApplicationLocalisation.Instance.GetPhrase("ObjectBrowserName");
            m_objectOverview.Name = ApplicationLocalisation.Instance.GetPhrase("ObjectOverviewName");

            // These two controls are registered directly with the host service rather than through
            // ObjectEditorControlHost. Its ShowControl, HideControl and IsHidden calls therefore
            // do not track them.
            m_controlHostService.RegisterControl(m_objectBrowser, StandardControlGroup.Center, this);
            m_controlHostService.RegisterControl(m_objectOverview, StandardControlGroup.Right, this);
            m_objectBrowser.BrowserSelectionChanged += new EventHandler(OnBrowserSelectionChanged);
            // Load the templates
            try
            {
                TemplateManager.LoadTemplates();
            }
            catch (TemplateLoadException tle)
            {
                IOutputWriter ow = Plugins.GetPlugin<IOutputWriter>();
                // Each collected error is written as its own output line, and the failure does not
                // stop initialisation.
                foreach (TemplateLoadError error in tle.TemplateLoadErrors)
                {
                    ow.Write(OutputMessageType.Error, error.Message + "\n");
                }
            }
        }

        public void Refresh()
        {
            m_treeView.RefreshNodes();
            try
            {
                m_propertyGrid.Refresh();
            }
            // This seems to fire one in every four calls (weirdly it happens more without 
            // the hack to cause repaints when the drop down opens) so has to be handled
            catch
            {
            }

            // IsHidden stays true until ShowControl has been called for this type, so the panel is
            // refreshed only while it is on screen.
            if (!ObjectEditorControlHost.IsHidden<ResourceOverrideControl>())
            {
                ObjectEditorControlHost.GetControl<ResourceOverrideControl>().Refresh();
            }

            // With several objects selected the overview shows a combined state, with one it shows
            // that object by uuid, and with none it is cleared.
            if (SelectedObjects.Count > 1)
            {
                m_objectOverview.SetToMultipleObjects();
            }
            else if (SelectedObjects.Count == 1)
            {
                m_objectOverview.SetObject(SelectedObjects [0].Uuid);
            }
            else
            {
                m_objectOverview.SetObject(null);
            }
        }

        /// <summary>
        /// Closes the document of every selected object whose uuid is no longer selected in the
        /// browser.
        /// </summary>
        private void CloseDeselectedObjects()
        {
            // This works over a copy because CloseObjectDocument removes objects from
            // m_selectedObjects, the list SelectedObjects returns. Changing a list during its own
            // foreach would throw.
            List<IObjectDef> selected = new List<IObjectDef>(SelectedObjects);
            foreach (IObjectDef objectDef in selected)
            {
                if (!m_objectBrowser.SelectedUuids.Contains(objectDef.Uuid))
                {
                    ObjectDocument doc = null;
                    // Finds the open document by uuid; an object with no open document is skipped.
                    foreach (ObjectDocument object_doc in DomDocument.OpenDocuments)
                    {
                        if (object_doc.Object != null && object_doc.Object.Uuid == objectDef.Uuid)
                        {
                            doc = object_doc;
                            break;
                        }
                    }

                    if (doc != null)
                    {
                        CloseObjectDocument(doc);
                    }
                }
            }
        }

        private void OpenSelectedObjects()
        {
            ObjectEditorFileCommands fileCommands = Plugins.GetPlugin<ObjectEditorFileCommands>();
            // Each browser uuid not already in SelectedObjects is opened. For example, selecting A
            // and B while A is open opens only B.
            foreach (Uuid uuid in m_objectBrowser.SelectedUuids)
            {
                // We don't want to open an object that is already open
                // For example, this prevents users from opening an object multiple times from the object browser.
                bool alreadyOpenObject = false;
                foreach (IObjectDef objectDef in SelectedObjects)
                {
                    if (objectDef.Uuid.Equals(uuid))
                    {
                        alreadyOpenObject = true;
                        break;
                    }
                }
                if (!alreadyOpenObject)
                {
                    fileCommands.OpenObject(uuid);
                }
            }
        }

        /// <summary>
        /// Called when an object is selected in the explorer
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        public void OnBrowserSelectionChanged(object sender, EventArgs e)
        {
            // If some objects are selected, open them
            if (m_objectBrowser.SelectedUuids.Count > 0)
            {
                // The order matters. Deselected documents are closed first, so SelectedObjects
                // holds only still-selected objects when OpenSelectedObjects checks it. Binding
                // comes last so the tree sees the final set.
                try
                {
                    ClearViewer();
                    CloseDeselectedObjects();
                    OpenSelectedObjects();
                    BindOpenObjects();
                }
                catch (Exception ex)
                {
                    // An exception in any step is written to the output, and the steps after it
                    // are skipped.
                    IOutputWriter ow = Plugins.GetPlugin<IOutputWriter>();
                    ow.Write(OutputMessageType.Error, ex.Message + "\n");
                }
            }
            else
            {
                // An empty browser selection clears the viewer and closes every open document.
                ClearViewer();
                // Close any open files
                CloseAllOpenObjects();
            }
        }

        /// <summary>
        /// Remove the 3D object from the viewer
        /// </summary>
        public void ClearViewer()
        {
            // Does nothing before Init has created the viewer.
            if (m_viewer != null)
            {
                m_viewer.RemoveContent();
            }
        }

        /// <summary>
        /// Shows an item in the property grid, or clears the grid if the item is not supported
        /// </summary>
        /// <param name="item">Item to show</param>
        public void SelectItem(IParentable item)
        {
            // The types are tested in this order. Anything not listed, including null, clears the
            // grid.
            if (item is List<ObjectComponent>)
            {
                m_propertyGrid.SelectItems((List<ObjectComponent>)item);
            }
            else if (item is List<ObjectResource>)
            {
                m_propertyGrid.SelectItems((List<ObjectResource>)item);
            }
            else if (item is ObjectLocalisedItem)
            {
                m_propertyGrid.SelectItem((ObjectLocalisedItem)item);
            }
            else if (item is ObjectBag)
            {
                m_propertyGrid.SelectItem((ObjectBag)item);
            }
            else if (item is List<ObjectList>)
            {
                m_propertyGrid.SelectItems((List<ObjectList>)item);
            }
            else if (item is ObjectMetadata)
            {
                m_propertyGrid.SelectItem((ObjectMetadata)item);
            }
            else
            {
                m_propertyGrid.ClearSelection();
            }
        }

        public void RemoveItem(IParentable item)
        {
            // The same item is removed from every selected object. Items of types other than
            // component, localised item and resource stay in place, but the tree is still
            // refreshed.
            foreach (IObjectDef objectDef in SelectedObjects)
            {
                if (item is ObjectComponent)
                {
                    objectDef.RemoveComponent(item as ObjectComponent);
                }
                else if (item is ObjectLocalisedItem)
                {
                    objectDef.RemoveLocalisedItem(item as ObjectLocalisedItem);
                }
                else if (item is ObjectResource)
                {
                    objectDef.RemoveResource(item as ObjectResource);
                }
            }
            m_treeView.RefreshNodes();
        }

        /// <summary>
        /// Closes all open objects, usually during shut down
        /// </summary>
        public void CloseAllOpenObjects()
        {
            // Takes a snapshot of the open documents, so closing them cannot change the collection
            // being enumerated.
            IEnumerable<DomDocument> openDocuments = new List<DomDocument>(DomDocument.OpenDocuments);
            foreach (DomDocument document in openDocuments)
            {
                CloseObjectDocument(document);
            }
        }

        /// <summary>
        /// Closes the currently active object
        /// </summary>
        public bool CloseCurrentObject()
        {
            // Returns whatever CloseObjectDocument returns for the active document.
            return CloseObjectDocument(DomDocument.ActiveDocument);
        }

        /// <summary>
        /// Closes a particular document and writes the object file to disk if its dirty
        /// </summary>
        /// <param name="documentToClose">The DOM document to close</param>
        /// <returns>True if the document was closed</returns>
        public bool CloseObjectDocument(DomDocument documentToClose)
        {
            bool closed = false;
            ObjectDocument document = documentToClose as ObjectDocument;
            ObjectEditorFileCommands fileCommands = Plugins.GetPlugin<ObjectEditorFileCommands>();
            // A document with no object has nothing to close and counts as closed. In that case
            // the file commands are not called and the container view is not notified.
            if (document.Object == null)
            {
                return true;
            }
            Uuid closedUuid = document.Object.Uuid;
            // Close receives the document and the object's string form. If Close reports false,
            // the selection is left unchanged.
            closed = fileCommands.Close(documentToClose, document.Object.ToString());

            if (closed && document.Object != null)
            {
                // Undoes the Add made in OnDocumentOpened, keeping m_selectedObjects in step with
                // the closed documents.
                m_selectedObjects.Remove(document.Object);
                document.ResetCurrentObject();
            }

            // The uuid is taken before the close, so the container view is told only when the
            // close succeeded.
            if (closed)
            {
                OnObjectClosed(closedUuid);
            }
            return closed;
        }

        public override DocumentClientInfo EditorInfo
        {
            get { return m_editorInfo; }
        }

        /// <summary>
        /// Gets the document for an object
        /// </summary>
        /// <param name="objectDef">The object</param>
        /// <returns>The document</returns>
        public ObjectDocument GetDocumentForObject(IObjectDef objectDef)
        {
            // Searches linearly by uuid and returns null when the object has no open document.
            foreach (ObjectDocument doc in DomDocument.OpenDocuments)
            {
                if (doc.Object != null && doc.Object.Uuid == objectDef.Uuid)
                {
                    return doc;
                }
            }
            return null;
        }

        /// <summary>
        /// Return the last selected object
        /// </summary>
        /// <returns>The IObjectDef</returns>
        public IObjectDef LastSelectedObject
        {
            get
            {
                // OnDocumentOpened appends to the list, so the last entry is the most recently
                // opened object still in it. Returns null when the list is empty.
                if (m_selectedObjects.Count > 0)
                {
                    return m_selectedObjects [m_selectedObjects.Count - 1];
                }
                else
                {
                    return null;
                }
            }
        }

        public List<IObjectDef> SelectedObjects
        {
            get
            {
                // Returns the live list, so a caller that changes it changes the editor's
                // selection.
                return m_selectedObjects;
            }
        }

        public ObjectPropertyGrid PropertyGrid
        {
            get
            {
                return m_propertyGrid;
            }
        }

        public ObjectTreeLister TreeLister
        {
            get
            {
                return m_treeView;
            }
        }

        public ObjectTreeListerHost TreeListerHost
        {
            get
            {
                return m_treeViewHost;
            }
        }

        public ObjectBrowserControl ObjectBrowser
        {
            get
            {
                return m_objectBrowser;
            }
        }

        public ObjectOverview ObjectOverview
        {
            get
            {
                return m_objectOverview;
            }
        }

        public List<ObjectComponent> SelectedComponents
        {
            get
            {
                // These selection properties read straight through to the property grid; the
                // editor keeps no copy of its own.
                return m_propertyGrid.SelectedComponents;
            }
        }

        public List<ObjectResource> SelectedResources
        {
            get
            {
                return m_propertyGrid.SelectedResources;
            }
        }

        public List<ObjectLocalisedItem> SelectedLocalisationItems
        {
            get
            {
                return m_propertyGrid.SelectedLocalisedItems;
            }
        }

        public List<ObjectList> SelectedObjectLists
        {
            get
            {
                return m_propertyGrid.SelectedLists;
            }
        }
        public List<ObjectBag> SelectedObjectBags
        {
            get
            {
                return m_propertyGrid.SelectedBags;
            }
        }

        public List<ObjectMetadata> SelectedMetadata
        {
            get
            {
                return m_propertyGrid.SelectedMetadata;
            }
        }

        public List<IParentable> CopiedObjects
        {
            get
            {
                return m_propertyGrid.CopiedObjects;
            }
            set
            {
                m_propertyGrid.CopiedObjects = value;
            }
        }
        public GridItem SelectedGridItem
        {
            get
            {
                return m_propertyGrid.SelectedGridItem;
            }
            set
            {
                m_propertyGrid.SelectedGridItem = value;
            }
        }
        public GridItem CopiedGridItem
        {
            get
            {
                return m_propertyGrid.CopiedGridItem;
            }
            set
            {
                m_propertyGrid.CopiedGridItem = value;
                // The item's value is captured at the moment of copying and stored alongside the
                // item; setting null clears both.
                m_propertyGrid.CopiedGridItemValue = (value == null) ? null : value.Value;
            }
        }
        public object CopiedGridItemValue
        {
            get
            {
                return m_propertyGrid.CopiedGridItemValue;
            }
        }

        public static string Namespace
        {
            get
            {
                return ms_objectNamespace;
            }
        }

        // Called when the user clicks to create a new object
        public override DomCollection CreateCollection(Uri uri, bool isNew)
        {
            // For a new object, the object is created before the name dialog is shown. Cancelling
            // or entering an empty name returns null.
            if (isNew)
            {
                //First Create a New Object
                IObjectDef objectDef = ObjectManager.Instance.CreateObject();
                NewObjectForm theForm = new NewObjectForm();
                if (theForm.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }

                if (string.IsNullOrEmpty(theForm.NameValue))
                {
                    return null;
                }
                //Create Object
                string objName = theForm.NameValue;

                // The header data gets the entered name and a fixed description.
                ObjectManager.Instance.SetDefaultHeaderData(objectDef, objName, "Object Description");
                uri = new Uri(objectDef.Uri, "Untitled.oxml");
            }

            // Existing files reach this line with their own uri unchanged.
            return ObjectDocument.CreateCollection(uri);
        }

        // Called when the user clicks to create a new object
        protected override DomDocument CreateDocument(DomCollection collection)
        {
            // The document gets a reference to this editor.
            ObjectDocument document = new ObjectDocument(collection, this);

            return document;
        }

        /// <summary>
        /// Subscribed in Init, this forwards to the overridden handler, which does nothing.
        /// </summary>
        private void repository_CollectionInserted(object sender, CollectionEventArgs e)
        {
            OnCollectionInserted(sender, e);
        }

        /// <summary>
        /// Required by the base class but doesn't actually do anything.
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        protected override void OnCollectionInserted(object sender, CollectionEventArgs e)
        {
            // Do nothing
        }

        /// <summary>
        /// Called when an object is loaded that must be bound to the UI
        /// </summary>
        public void BindOpenObjects()
        {
            // The tree is bound to objects only when there are some, but the grid and localisation
            // settings are bound every time. With no selection the overview is left as it was.
            if (m_selectedObjects.Count > 0)
            {
                m_treeView.BindToObject(m_selectedObjects);
            }
            m_treeView.BindToPropertyGrid(m_propertyGrid);
            m_treeView.BindSettings(m_propertyContainer.ObjectLocalisationSettings);
            if (SelectedObjects.Count == 1)
            {
                m_objectOverview.SetObject(LastSelectedObject.Uuid);
            }
            else if (SelectedObjects.Count > 1)
            {
                m_objectOverview.SetToMultipleObjects();
            }
        }

        private void OnObjectUpdated(Uuid uuid)
        {
            m_containerView.OnObjectTemplateUpdated(uuid);
        }

        private void OnObjectClosed(Uuid uuid)
        {
            m_containerView.OnObjectClosed(uuid);
        }

        /// <summary>
        /// Intialisation to do when an object is opened
        /// </summary>
        /// <param name="document">The object document</param>
        /// <param name="read">True if its previously been loaded</param>
        protected override void OnDocumentOpened(DomDocument document, bool read)
        {
            // The uuid comes from the master collection's uri. In both failure cases below, the
            // document is closed before the exception is thrown so that it is not left open.
            Uuid uuid = ObjectManager.GetUuidFromObjectUri(document.MasterCollection.Uri);
            if (uuid == null)
            {
                CloseObjectDocument(document);
                throw new InvalidOperationException(ApplicationLocalisation.Instance.GetPhrase("ErrorLoadingObject") + uuid);
            }
            ObjectDocument od = document as ObjectDocument;
            if (od.Object == null)
            {
                CloseObjectDocument(document);
                throw new InvalidOperationException(ApplicationLocalisation.Instance.GetPhrase("ErrorLoadingObject") + uuid.ToString());
            }
            // Only objects that were created from a template which TemplateManager reports as out
            // of date are updated.
            if (od.Object.CreatedFromTemplate() && TemplateManager.RequiresUpdate(od.Object))
            {
                bool updated = false;
                try
                {
                    // An exception is reported and leaves updated false. The document then opens
                    // unchanged and is not marked dirty by the update.
                    updated = TemplateManager.UpdateObjectFromTemplate(od.Object);
                }
                catch (Exception ex)
                {
                    IOutputWriter ow = Plugins.GetPlugin<IOutputWriter>();
                    ow.Write(OutputMessageType.Error, "Update failed: " + ex.Message + "\n");
                }
                if (updated)
                {
                    Template template = TemplateManager.GetTemplate(od.Object);
                    string name = od.Object.GetName(Config.Instance.CurrentCulture.Name);
                    string message = string.Format("Updated object '{0}' to use template '{1}' version '{2}', save to commit changes", name, template.Name, template.TemplateVersion);
                    IOutputWriter ow = ObjectEditorApplication.Editor.Plugins.GetPlugin<IOutputWriter>();
                    ow.Write(OutputMessageType.Info, message + "\n");
                    document.Dirty = true; // an update triggers an unsaved change
                    // Lets the container view react to the template update for this uuid.
                    OnObjectUpdated(od.Object.Uuid);
                }
            }

            // The object is added after any template update, so the selection and
            // LastSelectedObject include it.
            m_selectedObjects.Add(od.Object);

            // A document that was not read from disk is marked dirty so it counts as unsaved.
            if (!read)
            {
                document.Dirty = true;
            }

            // The property container's Tag points at the most recently opened document.
            m_propertyContainer.Tag = document;

            IDocument oldActiveDocument = DomDocument.ActiveDocument;
            // Hack prevents the wrong tree view being bound to the editor
            IDocumentService dm = Plugins.TryGetPlugin<IDocumentService>();
            dm.ActiveDocument = DomDocument.ActiveDocument;
            // The base handler runs last, after the editor's own state above is in place.
            base.OnDocumentOpened(document, read);
        }

        /// <summary>
        /// Called when a document is closed
        /// </summary>
        /// <param name="document">The document being closed</param>
        protected override void OnDocumentClosed(DomDocument document)
        {
            // For any closed document, the grid selection, the resource override panel and the
            // tree binding are cleared. The object's cached data is then dropped by uuid when the
            // document has an object.
            m_propertyGrid.ClearSelection();
            m_resourceOverrider.Hide();
            m_treeView.ClearBinding();
            if (document is ObjectDocument)
            {
                ObjectDocument objectDocument = document as ObjectDocument;
                if (objectDocument.Object != null)
                {
                    ObjectManager.Instance.ClearCache(objectDocument.Object.Uuid);
                }
            }
            m_objectOverview.SetObject(null);
            // The base handler runs after the editor's own UI has been reset.
            base.OnDocumentClosed(document);
        }
        public ContainerView ContainerView
        {
            get { return m_containerView; }
        }

        public Viewer Viewer
        {
            get { return m_viewer; }
        }

        protected override Type DocumentType
        {
            get { return typeof(ObjectDocument); }
        }

        private Belravel.Atf.Applications.DocumentClientInfo m_editorInfo;
        private ObjectPropertyGrid m_propertyGrid;
        private PropertyContainer m_propertyContainer;

        private ObjectTreeListerHost m_treeViewHost;
        private ObjectTreeLister m_treeView;

        private ObjectBrowserControl m_objectBrowser;
        private ObjectOverview m_objectOverview;

        private ResourceOverrideControl m_resourceOverrider;
        private IControlHostService m_controlHostService;
        private Viewer m_viewer;
        private ContainerView m_containerView;
        /// <summary>
        /// Holds the objects of the open documents in opening order and is shared through
        /// SelectedObjects and LastSelectedObject.
        /// </summary>
        private List<IObjectDef> m_selectedObjects = new List<IObjectDef>();
    }
}
