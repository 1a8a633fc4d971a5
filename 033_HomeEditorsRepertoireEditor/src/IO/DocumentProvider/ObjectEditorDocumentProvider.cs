/*
 * Backs the repertoire editor with an object definition from the object system. Initialise chooses
 * the object by a given uuid, a browser dialog or an .oxml file dialog, then reads a fresh copy
 * and starts watching it on disk. It makes sure the object has a repertoire component with target
 * rigs and picks a rig. It then resolves the runtime repertoire, emotes and circuit file paths,
 * creating the circuit file when it is absent. Load runs Initialise and opens the circuit file as
 * the document. Save writes the circuit; Export also converts it to runtime repertoire and emote
 * files and writes the object definition. A change on disk only sets a dirty flag, and the next
 * localisation or resource query re-reads the object. Dispose stops the watcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Home.Editors.RepertoireEditor.Browser;
using Home.Editors.RepertoireEditor.ObjectEditor.ObjectWatcher;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Object;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Home.Editors.RepertoireEditor.ObjectEditor.ObjectWizard;
using Home.Editors.RepertoireEditor.ObjectEditor.ObjectWizard.Route;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.IO.Export;
using Home.Editors.RepertoireEditor.IO.Import;

namespace Home.Editors.RepertoireEditor.IO.DocumentProvider
{
    public class ObjectEditorDocumentProvider : DocumentProvider, IDisposable
    {
        /// <summary>
        /// Null until a constructor supplies it or Initialise obtains it from a dialog.
        /// </summary>
        private Uuid m_objectUuid;
        private ObjectWatcher m_objectWatcher;
        /// <summary>
        /// Set by the watcher's FileChanged event and cleared once EnsureObjectIsClean has re-read
        /// the object.
        /// </summary>
        private Boolean m_objectDirty;
        /// <summary>
        /// Target rigs grouped by object definition, as returned by
        /// DocumentProviderHelper.GetTargetRigs; these are handed to the rig browser for selection.
        /// </summary>
        private Dictionary<IObjectDef, List<ObjectBag>> m_targetRigs;
        /// <summary>
        /// The rig whose repertoire and emote resources are read and written; Export throws if it
        /// is still null.
        /// </summary>
        private ObjectBag m_currentTargetRig;
        /// <summary>
        /// Only set by the browser constructor; when it is present, Initialise picks the object
        /// through the browser instead of a file dialog.
        /// </summary>
        private RepertoireBrowser m_repertoireBrowser;
        private IDocumentClient m_documentClient;
        private IFileDialogService m_fileDialogService;

        /// <summary>
        /// With a browser, Initialise lets the user pick the object in it.
        /// </summary>
        public ObjectEditorDocumentProvider(IDocumentClient client, IFileDialogService fileDialogService, RepertoireBrowser browser)
        {
            m_repertoireBrowser = browser;
            m_objectUuid = null;
            m_documentClient = client;
            m_fileDialogService = fileDialogService;
            m_targetRigs = new Dictionary<IObjectDef,List<ObjectBag>>();
            m_currentTargetRig = null;
        }

        /// <summary>
        /// With a known uuid, Initialise skips object selection but still asks for a target rig.
        /// </summary>
        public ObjectEditorDocumentProvider(IDocumentClient client, IFileDialogService fileDialogService, Uuid objectUuid)
        {
            m_repertoireBrowser = null;
            m_objectUuid = objectUuid;
            m_documentClient = client;
            m_fileDialogService = fileDialogService;
            m_targetRigs = new Dictionary<IObjectDef, List<ObjectBag>>();
            m_currentTargetRig = null;
        }

        /// <summary>
        /// With both a uuid and a rig, Initialise asks for neither the object nor the rig.
        /// </summary>
        public ObjectEditorDocumentProvider(IDocumentClient client, IFileDialogService fileDialogService, Uuid objectUuid, ObjectBag targetRig)
        {
            m_repertoireBrowser = null;
            m_objectUuid = objectUuid;
            m_documentClient = client;
            m_fileDialogService = fileDialogService;
            m_targetRigs = new Dictionary<IObjectDef, List<ObjectBag>>();
            m_currentTargetRig = targetRig;
        }

        /// <summary>
        /// With neither, Initialise asks the user for an .oxml object file.
        /// </summary>
        public ObjectEditorDocumentProvider(IDocumentClient client, IFileDialogService fileDialogService)
        {
            m_repertoireBrowser = null;
            m_objectUuid = null;
            m_documentClient = client;
            m_fileDialogService = fileDialogService;
            m_targetRigs = new Dictionary<IObjectDef, List<ObjectBag>>();
            m_currentTargetRig = null;
        }

        public ObjectBag CurrentTargetRig
        {
            get { return m_currentTargetRig; }
        }

        /// <summary>
        /// Produces a circuit file by opening the path through the document client, saving it there
        /// and closing it, so that Load later finds a file. It leaves m_document pointing at the
        /// closed document.
        /// </summary>
        private void CreatePlaceHolderCircuitFile(string filepath)
        {
            m_document = (Document)m_documentClient.Open(new Uri(filepath));
            m_documentClient.Save(m_document, new Uri(filepath));
            m_documentClient.Close(m_document);
        }

        /// <summary>
        /// Returns null when there is no browser, the dialog is not confirmed with OK, or nothing
        /// was selected.
        /// </summary>
        private Uuid GetObjectUuidFromBrowser()
        {
            Uuid uuid = null;
            if (m_repertoireBrowser != null)
            {
                if (m_repertoireBrowser.ShowDialog() == DialogResult.OK)
                {
                    if (m_repertoireBrowser.LastSelectedObject != null)
                    {
                        uuid = m_repertoireBrowser.LastSelectedObject;
                    }
                }
            }
            return uuid;
        }

        private Uuid GetObjectUuidFromFile()
        {
            Uuid uuid = null;
            string filepath = null;
            string extensions = FileFilterBuilder.GetFilterString("Object xml", new string[] { ".oxml" });
            // A cancelled dialog yields null, which makes Initialise return false.
            if (DocumentProviderHelper.PromptUserForExistingFilePath(m_documentClient, m_fileDialogService, extensions, out filepath) == DialogResult.Cancel)
            {
                return uuid;
            }
            if (filepath != null)
            {
                // ObjectManager derives the uuid from the chosen file's URI.
                uuid = ObjectManager.GetUuidFromObjectUri(new Uri(filepath));
            }
            return uuid;
        }

        /// <summary>
        /// Must succeed before the register, resource and export methods are used, because those
        /// dereference ObjectDef and the file paths set here. Each false return means the user
        /// cancelled a dialog or a needed piece was missing; an object that cannot be read throws
        /// instead.
        /// </summary>
        public override bool Initialise()
        {
            // show the repertoire browser if the uuid is not set for the object
            if (m_objectUuid == null)
            {
                if (m_repertoireBrowser != null)
                {
                    m_objectUuid = GetObjectUuidFromBrowser();
                }
                else
                {
                    m_objectUuid = GetObjectUuidFromFile();
                }

                // none was found cancel re pertoire editor
                if (m_objectUuid == null)
                {
                    return false;
                }
            }

            // Force manager to be created if not already done
            if (ObjectManager.Instance == null)
                ObjectManager.Create();

            // remove object from cache to ensure we get a clean read of it
            ObjectManager.Instance.ClearCache(m_objectUuid);

            // get the object 
            ObjectDef = DocumentProviderHelper.GetObjectFromUuid(m_objectUuid);
            // A uuid that resolves to no object is treated as an error here rather than as a
            // cancellation.
            if (ObjectDef == null)
            {
                // work out the object path 
                string objectPath = DocumentProviderHelper.GetObjectPathByUuid(m_objectUuid);
                throw new Exception(String.Format("Unable to open object : {0}", m_objectUuid.ToString()));
            }

            // The watcher is started only after ObjectDef is loaded, and Dispose unregisters it.
            m_objectWatcher = new ObjectWatcher(ObjectDef);
            m_objectWatcher.Register();
            m_objectWatcher.FileChanged += new FileSystemEventHandler(ObjectChangedOnDisk);

            // create the repertoire component if it doesn't exist and get the user to select a target rig
            bool newComponent = true;
            // The wizard runs when the object has no repertoire component, or has one but no
            // target rigs yet. Example: a component with zero rigs goes through the wizard and
            // still counts as a new component.
            if ((!DocumentProviderHelper.ContainsRepertoireComponent(ObjectDef)) ||
                (DocumentProviderHelper.ContainsRepertoireComponent(ObjectDef) && DocumentProviderHelper.GetTargetRigs(ObjectDef).Count == 0))
            {
                // An object that cannot take a repertoire component ends initialisation without
                // the wizard being shown.
                if (!DocumentProviderHelper.CanCreateRepertoireComponent(ObjectDef))
                {
                    return false;
                }
                IntroductionWizardStep introductionWizardStep = new IntroductionWizardStep();
                RepertoireWizardRouteManager routeManager = new RepertoireWizardRouteManager(m_documentClient);
                RepertoireWizardFramework framework = new RepertoireWizardFramework(introductionWizardStep, routeManager, ObjectDef);
                if (framework.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
            }
            else
            {
                newComponent = false;
            }
            // Read after the wizard so that any rigs it added are included.
            m_targetRigs = DocumentProviderHelper.GetTargetRigs(ObjectDef);

            // get the current target rig
            if (m_currentTargetRig == null)
            {
                // Without a preset rig the user must choose one; a selection that is not an
                // ObjectBag leaves the rig null.
                TargetRigBrowser targetRigBrowser = new TargetRigBrowser();
                targetRigBrowser.Bind(m_targetRigs);
                if (targetRigBrowser.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                m_currentTargetRig = targetRigBrowser.LastSelected as ObjectBag;
            }

            // get the repertoire and emote resource file
            ObjectLocalResource repertoireResource = DocumentProviderHelper.GetRepertoireResource(m_documentClient, m_fileDialogService, ObjectDef, m_currentTargetRig);
            // The emotes resource is optional; only a missing repertoire resource stops
            // initialisation.
            ObjectLocalResource emotesResource = DocumentProviderHelper.GetEmotesResource(m_documentClient, m_fileDialogService, ObjectDef, m_currentTargetRig);
            if (repertoireResource == null)
            {
                MessageBox.Show("Unable to find repertoire resource");
                return false;
            }
            m_repertoireFilepath = repertoireResource.FullFilePath;
            if (emotesResource != null)
            {
                m_emotesFilepath = emotesResource.FullFilePath;
            }

            // get the repertoire circuit file
            m_repertoireCircuitFilepath = Path.ChangeExtension(m_repertoireFilepath, ".repertoire_circuit");
            // The circuit file sits beside the repertoire file with its extension replaced; for
            // example, anims/hero.xml gives anims/hero.repertoire_circuit.
            if (!File.Exists(m_repertoireCircuitFilepath))
            {
                // For an existing component whose runtime repertoire file is present, the circuit
                // is rebuilt from the exported repertoire and emote files. A new component, or one
                // with no runtime file, gets a placeholder instead.
                if (!newComponent && File.Exists(m_repertoireFilepath))
                {
                    MessageBox.Show("Unable to find repertoire circuit file, one will be created from the exported repertoire and emote files");
                    RuntimeImport import = new RuntimeImport();
                    m_document = import.Import(ObjectDef, m_repertoireFilepath, m_emotesFilepath);
                    // The imported document is saved to the circuit path and closed; Load reopens
                    // it from there.
                    m_documentClient.Save(m_document, new Uri(m_repertoireCircuitFilepath));
                    m_documentClient.Close(m_document);
                }
                else
                {
                    CreatePlaceHolderCircuitFile(m_repertoireCircuitFilepath);
                }
            }
            return true;
        }

        /// <summary>
        /// Only flags the change; EnsureObjectIsClean re-reads the object on the next query.
        /// </summary>
        void ObjectChangedOnDisk(object sender, FileSystemEventArgs e)
        {
            m_objectDirty = true;
        }

        /// <summary>
        /// Opens a document only when Initialise, which runs first, has left a circuit path;
        /// otherwise the current m_document, which may be null, is returned.
        /// </summary>
        public override IDocument Load()
        {
            Initialise();
            if (!String.IsNullOrEmpty(m_repertoireCircuitFilepath))
            {
                // load the document
                m_document = (Document)m_documentClient.Open(new Uri(m_repertoireCircuitFilepath));
                // Links the document back to this provider before it subscribes to its events.
                m_document.DocumentProvider = this;
                m_document.SignUpToEvents();
            }
            return m_document;
        }

        /// <summary>
        /// Re-reads the object only after a disk change has been reported; otherwise the loaded
        /// ObjectDef is kept. The query methods call this after their null check.
        /// </summary>
        private void EnsureObjectIsClean()
        {
            if (m_objectDirty)
            {
                // remove object from cache to ensure we get a clean read of it
                Home.Object.ObjectManager.Instance.ClearCache(m_objectUuid);
                ObjectDef = DocumentProviderHelper.GetObjectFromUuid(m_objectUuid);
                m_objectDirty = false;
            }
        }

        /// <summary>
        /// With no object loaded, these queries return an empty list (or null for a single
        /// reference) instead of throwing.
        /// </summary>
        public override List<ObjectLocalisedItem> GetLocalisationData()
        {
            if (ObjectDef == null)
            {
                return new List<ObjectLocalisedItem>();
            }
            EnsureObjectIsClean();
            return ObjectDef.LocalisedItems;
        }

        public override ObjectLocalisedItem GetLocalisationData(string reference)
        {
            if (ObjectDef == null)
            {
                return null;
            }
            EnsureObjectIsClean();
            return ObjectDef.GetLocalisedItem(reference);
        }

        public override List<ObjectResource> GetAnimationResources()
        {
            if (ObjectDef == null)
            {
                return new List<ObjectResource>();
            }
            EnsureObjectIsClean();
            // Only resources of the "anim" kind are returned.
            return ObjectDef.GetResources("anim");
        }

        /// <summary>
        /// Returns false without change when the object definition's resource file is not writable.
        /// This needs ObjectDef, so Initialise must have succeeded.
        /// </summary>
        public override bool DeleteAnimationResource(ObjectResource resource)
        {
            if (!DocumentProviderHelper.IsFileWriteable(ObjectDef.ResourceFileUri.LocalPath))
            {
                return false;
            }
            ObjectDef.RemoveResource(resource);
            return true;
        }

        public override bool AddAnimationResource(ObjectResource resource)
        {
            if (!DocumentProviderHelper.IsFileWriteable(ObjectDef.ResourceFileUri.LocalPath))
            {
                return false;
            }
            bool found = false;
            // The scan does not stop at the first match; any match marks the resource as a
            // duplicate.
            foreach (ObjectResource objectResource in ObjectDef.Resources)
            {
                // Duplicate if the name or the local file path matches an existing resource; the
                // path is compared only when both resources are local.
                ObjectLocalResource existingLocal = objectResource as ObjectLocalResource;
                ObjectLocalResource newLocal = resource as ObjectLocalResource;
                if (objectResource.Name == resource.Name || (existingLocal != null && newLocal != null && existingLocal.FullFilePath == newLocal.FullFilePath))
                {
                    found = true;
                }
            }
            if (found)
            {
                // The user is told about the duplicate here, while the caller only sees false.
                MessageBox.Show(String.Format("Duplicate animation resource {0}. Resource not added", resource.Name), "Object resource error");
                return false;
            }
            ObjectDef.AddLocalResource(resource as ObjectLocalResource);
            return true;
        }

        /// <summary>
        /// Registers are keyed by name, which AddAnimationRegister checks against.
        /// </summary>
        public override Dictionary<string, IRegister> GetAnimationRegisters()
        {
            if (ObjectDef == null)
            {
                return new Dictionary<string, IRegister>();
            }

            // import registers 
            return ObjectDefinedRegisterHelper.Import(ObjectDef);
        }

        /// <summary>
        /// Returns true only when the object definition file is writable and a register named
        /// registerName already exists.
        /// </summary>
        public override bool UpdateAnimationRegister(string registerName, IRegister register)
        {
            // ensure we have permission to edit the object def file
            if (!DocumentProviderHelper.IsFileWriteable(ObjectDef.ResourceFileUri.LocalPath))
            {
                return false;
            }

            // use the editors animation registers for checking
            Dictionary<string, IRegister> registers = GetAnimationRegisters();
            if (!registers.ContainsKey(registerName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the file is writable and no existing register has the same name;
        /// for example, adding a second register named "speed" returns false.
        /// </summary>
        public override bool AddAnimationRegister(IRegister register)
        {
            // ensure we have permission to edit the object def file
            if (!DocumentProviderHelper.IsFileWriteable(ObjectDef.ResourceFileUri.LocalPath))
            {
                return false;
            }

            // use the editors animation registers for checking
            Dictionary<string, IRegister> registers = GetAnimationRegisters();
            if (registers.ContainsKey(register.Name))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// An ObjectDefinedRegister whose bag sits in an ObjectList is removed by taking its bag
        /// out of that list. Any other register, or one without such a parent, still returns true.
        /// </summary>
        public override bool DeleteAnimationRegister(IRegister register)
        {
            // ensure we have permission to edit the object def file
            if (!DocumentProviderHelper.IsFileWriteable(ObjectDef.ResourceFileUri.LocalPath))
            {
                return false;
            }

            // cast to type so we can delete
            if (register is ObjectDefinedRegister)
            {
                ObjectDefinedRegister objectDefinedRegister = (ObjectDefinedRegister)register;
                IParentable container = objectDefinedRegister.ObjectBag.Parent;
                if (container != null && container is ObjectList)
                {
                    ObjectList list = container as ObjectList;
                    list.Remove(objectDefinedRegister.ObjectBag);
                }
            }

            return true;
        }

        /// <summary>
        /// Each of these factories returns null when the object definition file is not writable.
        /// Otherwise it leaves creation to the matching register type's Create, called with
        /// ObjectDef and the name.
        /// </summary>
        public override IRegister CreateDefaultStringRegister(string name)
        {
            // ensure we have permission to edit the object def file
            if (!DocumentProviderHelper.IsFileWriteable(ObjectDef.ResourceFileUri.LocalPath))
            {
                return null;
            }
            return StringObjectDefinedRegister.Create(ObjectDef, name);
        }

        public override IRegister CreateDefaultNumberRegister(string name)
        {
            // ensure we have permission to edit the object def file
            if (!DocumentProviderHelper.IsFileWriteable(ObjectDef.ResourceFileUri.LocalPath))
            {
                return null;
            }
            return NumberObjectDefinedRegister.Create(ObjectDef, name);
        }

        public override IRegister CreateDefaultIntegerRegister(string name)
        {
            // ensure we have permission to edit the object def file
            if (!DocumentProviderHelper.IsFileWriteable(ObjectDef.ResourceFileUri.LocalPath))
            {
                return null;
            }
            return IntegerObjectDefinedRegister.Create(ObjectDef, name);
        }

        public override IRegister CreateDefaultBooleanRegister(string name)
        {
            // ensure we have permission to edit the object def file
            if (!DocumentProviderHelper.IsFileWriteable(ObjectDef.ResourceFileUri.LocalPath))
            {
                return null;
            }
            return BooleanObjectDefinedRegister.Create(ObjectDef, name);
        }

        /// <summary>
        /// Returns false only when a file is not writable, and the repertoire and emote paths are
        /// checked only when already set. A missing target rig, a missing repertoire resource or a
        /// failed emote resource setup throws instead.
        /// </summary>
        public override bool Export()
        {
            // ensure we have permission to edit the repertoire circuit file and the object def file
            if (!DocumentProviderHelper.IsFileWriteable(m_repertoireCircuitFilepath) ||
                !DocumentProviderHelper.IsFileWriteable(ObjectDef.ResourceFileUri.LocalPath) ||
                ((!String.IsNullOrEmpty(m_repertoireFilepath) && !DocumentProviderHelper.IsFileWriteable(m_repertoireFilepath)) ||
                (!String.IsNullOrEmpty(m_emotesFilepath) && !DocumentProviderHelper.IsFileWriteable(m_emotesFilepath))))
            {
                return false;
            }

            // ensure we have a target rig
            if (m_currentTargetRig == null)
            {
                throw new Exception("Target rig unknown");
            }

            // save the runtime data
            m_documentClient.Save(m_document, new Uri(m_repertoireCircuitFilepath));

            // generate the repertoire and emote data
            Runtime.Repertoire repertoire;
            Emotes emotes;
            RuntimeExport runtimeExport = new RuntimeExport();
            // The circuit has just been saved, and the in-memory document is now converted into
            // runtime repertoire and emote data.
            runtimeExport.Convert(m_document, out repertoire, out emotes);

            // export data to file system
            ObjectResource repertoireResource = DocumentProviderHelper.GetRepertoireResource(m_documentClient, m_fileDialogService, ObjectDef, m_currentTargetRig);
            // The resource is looked up again, and m_repertoireFilepath is refreshed from it
            // before writing.
            if (repertoireResource != null)
            {
                m_repertoireFilepath = (repertoireResource as ObjectLocalResource).FullFilePath;
                repertoire.Export(m_repertoireFilepath);
            }
            else
            {
                throw new Exception("Repertoire resource is null.");
            }

            ObjectResource emotesResource = DocumentProviderHelper.GetEmotesResource(m_documentClient, m_fileDialogService, ObjectDef, m_currentTargetRig);
            // Emote data is written only when there is some; an empty result leaves any existing
            // emotes file as it is.
            if (!emotes.IsEmpty())
            {
                // make sure we have a emotes resource reference
                if (emotesResource == null)
                {
                    // A missing emotes resource is created here for the current rig, before
                    // ObjectDef.Write runs.
                    emotesResource = DocumentProviderHelper.CreateEmoteResource(m_documentClient, m_fileDialogService, ObjectDef, m_currentTargetRig);
                }
                
                // export the emote data to file system
                if (emotesResource != null)
                {
                    m_emotesFilepath = (emotesResource as ObjectLocalResource).FullFilePath;
                    // An emotes file that is not writable is skipped without an error, and Export
                    // still returns true.
                    if (DocumentProviderHelper.IsFileWriteable(m_emotesFilepath))
                    {
                        emotes.Export(m_emotesFilepath);
                    }
                }
                else
                {
                    throw new Exception("Emote data will not be exported due to failure in resource setup");
                }
            }

            // The object definition is written last, after both runtime files.
            ObjectDef.Write();

            return true;
        }

        /// <summary>
        /// Returns without saving or reporting when the circuit file is not writable.
        /// </summary>
        public override void Save()
        {
            // make sure we can write to the repertoire circuit file
            if (!DocumentProviderHelper.IsFileWriteable(m_repertoireCircuitFilepath))
            {
                return;
            }

            // just save the document
            m_documentClient.Save(m_document, new Uri(m_repertoireCircuitFilepath));
        }

        /// <summary>
        /// Saves the object definition through the helper, independently of the circuit document.
        /// </summary>
        public override void SaveObject()
        {
            DocumentProviderHelper.SaveObject(m_objectDef);
        }

        public override bool UsesAnimationPack()
        {
            return DocumentProviderHelper.IsAnimationResourcePack(m_objectDef);
        }

        /// <summary>
        /// Stops the watcher if Initialise got far enough to start one; the open document is not
        /// touched.
        /// </summary>
        public void Dispose()
        {
            if (m_objectWatcher != null)
            {
                m_objectWatcher.Unregister();
            }
        }
    }
}
