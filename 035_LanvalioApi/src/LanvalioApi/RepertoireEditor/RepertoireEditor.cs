/*---------------------------------------------------------------------------------------
*  PLEASE PLACE ALL INCLUDES AND NAMESPACES INSIDE THE '#if' DIRECTIVE TO AVOID CONFLICTS
*---------------------------------------------------------------------------------------*/
#if LanvalioScripting_EXPORT_DLL
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Forms;

using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.Repertoire.Modules;

using System.ComponentModel;

using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using Home.Object;
using Home.Scripting.Attributes;

namespace LanvalioApi.RepertoireEditor
{
    /// <summary>
    /// The main class for repertoire editor, use it to access currently open repertoires
    /// </summary>
    [LanvalioExample("Resources/Examples/repertoire_editor_example.py")]
    [LANVALIOLibrary("Repertoire")]
    [LanvalioAccess(LanvalioAccessType.Anyone)]
    [LanvalioVersion("1.65")]
    [LanvalioAuthor("script.author@mail.example")]
    [LanvalioClassDoc("RepertoireEditor", "The main class for repertoire editor, use it to access currently open repertoires")]
    public static class RepertoireEditor
    {
        /// <summary>
        /// Delegate called when a repertoire is saved, opened or exported
        /// </summary>
        /// <param name="repertoire">The repertoire which the action is being performed on</param>
        [LanvalioVersion("1.60")]
        [LanvalioDelegateDoc("RepertoireAction", "Delegate called when a repertoire is saved, opened or exported")]
        [LanvalioAccess(LanvalioAccessType.Anyone)]
        public delegate void RepertoireAction([LanvalioParameterDoc("repertoire", "The repertoire which the action is being performed on")] Repertoire repertoire);

        #region Private
        internal static void Initialise(IContextRegistry contextRegistry, IDocumentRegistry documentRegistry, RepertoireFileCommands commands, Form mainForm)
        {
            m_contextRegistry = contextRegistry;
            m_documentRegistry = documentRegistry;
            m_fileCommands = commands;

            m_mainForm = mainForm;

            m_documentRegistry.DocumentRemoved += new EventHandler<ItemRemovedEventArgs<IDocument>>(DocumentRemoved);

            m_fileCommands.DocumentOpened += new EventHandler<DocumentEventArgs>(DocumentOpened);
            m_fileCommands.DocumentSaved += new EventHandler<DocumentEventArgs>(DocumentSaved);
            m_fileCommands.DocumentSaving += new EventHandler<DocumentEventArgs>(DocumentSaving);
            m_fileCommands.DocumentExporting += new EventHandler<DocumentEventArgs>(DocumentExporting);
            m_fileCommands.DocumentExported += new EventHandler<DocumentEventArgs>(DocumentExported);
        }

        private static void DocumentRemoved(object sender, ItemRemovedEventArgs<IDocument> e)
        {
            Document document = e.Item as Document;

            if (document != null)
            {
                // register handlers that throw so that if the document is closed but the script keeps a reference
                // and tries to perform an action on it an exception will be thrown
                document.DomNode.AttributeChanging += ClosedDocumentAttributeChanging;
                document.DomNode.ChildInserting += ClosedDocumentChildInserting;
                document.DomNode.ChildRemoving += ClosedDocumentChildRemoving;
            }
        }

        static string s_closedRepertoireException = "Attempt to perform an operation on an inaccessible module";

        private static void ClosedDocumentChildRemoving(object sender, ChildEventArgs e)
        {
            throw new Exception(s_closedRepertoireException);
        }

        private static void ClosedDocumentChildInserting(object sender, ChildEventArgs e)
        {
            throw new Exception(s_closedRepertoireException);
        }

        private static void ClosedDocumentAttributeChanging(object sender, AttributeEventArgs e)
        {
            throw new Exception(s_closedRepertoireException);
        }
        #endregion

        #region Event Handlers
        private static void DocumentExported(object sender, DocumentEventArgs e)
        {
            if (m_documentExportedEvent != null)
            {
                Repertoire repertoire = GetRepertoire(e.Document as Document);
                if (repertoire != null)
                {
                    m_documentExportedEvent(repertoire);
                }
            }
        }

        private static void DocumentExporting(object sender, DocumentEventArgs e)
        {
            if (m_documentExportingEvent != null)
            {
                Repertoire repertoire = GetRepertoire(e.Document as Document);
                if (repertoire != null)
                {
                    m_documentExportingEvent(repertoire);
                }
            }
        }

        private static void DocumentSaving(object sender, DocumentEventArgs e)
        {
            if (m_documentSavingEvent != null)
            {
                Repertoire repertoire = GetRepertoire(e.Document as Document);
                if (repertoire != null)
                {
                    m_documentSavingEvent(repertoire);
                }
            }
        }

        private static void DocumentSaved(object sender, DocumentEventArgs e)
        {
            if (m_documentSavedEvent != null)
            {
                Repertoire repertoire = GetRepertoire(e.Document as Document);
                if (repertoire != null)
                {
                    m_documentSavedEvent(repertoire);
                }
            }
        }

        private static void DocumentOpened(object sender, DocumentEventArgs e)
        {
            if (m_documentOpenedEvent != null)
            {
                Repertoire repertoire = GetRepertoire(e.Document as Document);
                if (repertoire != null)
                {
                    m_documentOpenedEvent(repertoire);
                }
            }
        }
        #endregion

        #region Private Access Methods
        private static Repertoire GetRepertoire(Document document)
        {
            if (document != null)
            {
                Circuit circuit = GetCircuit(document);
                RepertoireModule module = Home.Editors.RepertoireEditor.Helpers.CircuitHelper.GetFirstModuleOfType<RepertoireModule>(circuit);
                if (module != null)
                {
                    return new Repertoire(m_fileCommands, circuit, module);
                }
            }

            return null;
        }

        private static Circuit GetCircuit(Document document)
        {
            if (document != null)
            {
                Circuit circuit = document.DomNode.As<Circuit>();
                RepertoireModule module = Home.Editors.RepertoireEditor.Helpers.CircuitHelper.GetFirstModuleOfType<RepertoireModule>(circuit);

                return circuit;
            }

            return null;
        }

        private static Repertoire GetCurrentRepertoire()
        {
            Document document = m_documentRegistry.GetActiveDocument<Document>();

            return GetRepertoire(document);
        }
        #endregion


        #region Public Access Methods
        /// <summary>
        /// Gets this object on which to sychronize control method calls
        /// </summary>
        public static ISynchronizeInvoke SynchronizationObject
        {
            get { return m_mainForm; }
        }

        /// <summary>
        /// Opens the associated repertoire for the given object
        /// </summary>
        /// <remarks>The target rigs supported by this object may be obtained by calling GetRepertoireTargetRigs(homeObject)</remarks>
        /// <param name="homeObject">The home object to open the repertoire</param>
        /// <param name="targetRig">The target rig of the repertoire to open</param>
        /// <returns>The newly opened repertoire</returns>
        [LanvalioVersion("1.65")]
        [LanvalioMethodDoc("Open", "Opens the associated repertoire for the given object")]
        [LanvalioAccess(LanvalioAccessType.Anyone)]
        [LanvalioRemark(RemarkSeverity.Information, "The target rigs supported by this object may be obtained by calling GetRepertoireTargetRigs(homeObject)")]
        [LanvalioAuthor("script.author@mail.example")]
        [return: LanvalioReturnValueDoc("Repertoire", "The newly opened repertoire")]
        public static Repertoire Open([LanvalioParameterDoc("homeObject", "The home object to open the repertoire")] LanvalioApi.Data.Object.HomeObject homeObject,
            [LanvalioParameterDoc("targetRig", "The target rig of the repertoire to open")] RepertoireTargetRig targetRig)
        {
            if (homeObject != null && targetRig != null)
            {
                Document document = (Document)m_fileCommands.ObjectEditorUuidOpen(m_fileCommands.RepertoireClient, homeObject.Object.Uuid, targetRig.ObjectBagData);
                if (document != null)
                {
                    Circuit circuit = document.DomNode.As<Circuit>();
                    foreach (var module in circuit.Modules)
                    {
                        if (module.Is<RepertoireModule>())
                        {
                            return new Repertoire(m_fileCommands, circuit, module.As<RepertoireModule>());
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Closes the given repertoire
        /// </summary>
        /// <param name="repertoire">The repertoire to close</param>
        [LanvalioVersion("1.65")]
        [LanvalioMethodDoc("Close", "Closes the given repertoire")]
        [LanvalioAccess(LanvalioAccessType.Anyone)]
        [LanvalioAuthor("script.author@mail.example")]
        public static void Close([LanvalioParameterDoc("repertoire", "The repertoire to close")] Repertoire repertoire)
        {
            if (repertoire == null)
            {
                throw new NullReferenceException();
            }

            if (repertoire.Circuit != null)
            {
                var rootNode = repertoire.Circuit.DomNode.GetRoot();
                if (rootNode != null)
                {
                    if (rootNode.Is<Document>())
                    {
                        Document document = rootNode.As<Document>();

                        m_fileCommands.Close(document);
                    }
                }
            }
        }

        /// <summary>
        /// Closes all repertoires within the editor
        /// </summary>
        [LanvalioVersion("1.65")]
        [LanvalioMethodDoc("CloseAll", "Closes all repertoires within the editor")]
        [LanvalioAccess(LanvalioAccessType.Anyone)]
        [LanvalioAuthor("script.author@mail.example")]
        public static void CloseAll()
        {
            m_fileCommands.CloseAll(null);
        }

        /// <summary>
        /// Gets the currently open repertoires in the editor
        /// </summary>
        /// <returns>The currently open repertoires</returns>
        [LanvalioVersion("1.65")]
        [LanvalioMethodDoc("GetOpenRepertoires", "Gets the currently open repertoires in the editor")]
        [LanvalioAccess(LanvalioAccessType.Anyone)]
        [LanvalioAuthor("script.author@mail.example")]
        [return: LanvalioReturnValueDoc("List<Repertoire>", "The currently open repertoires")]
        public static List<Repertoire> GetOpenRepertoires()
        {
            List<Repertoire> repertoires = new List<Repertoire>();

            foreach (IDocument iDoc in m_documentRegistry.Documents)
            {
                Document document = iDoc as Document;
                if (document != null)
                {
                    Circuit circuit = document.DomNode.As<Circuit>();

                    foreach (var module in circuit.Modules)
                    {
                        if (module.Is<RepertoireModule>())
                        {
                            repertoires.Add(new Repertoire(m_fileCommands, circuit, module.As<RepertoireModule>()));

                        }
                    }
                }
            }

            return repertoires;

        }

        /// <summary>
        /// A helper method to get the target rigs of the specified object
        /// </summary>
        /// <remarks>
        /// This method is a helper and may be deprecated when the repertoire component API is released
        /// </remarks>
        /// <param name="homeObject">The home object to obtain the supported target rigs</param>
        /// <returns>Returns a list of target rigs that the object contains</returns>
        [LanvalioVersion("1.65")]
        [LanvalioMethodDoc("GetRepertoireTargetRigs", "A helper method to get the target rigs of the specified object")]
        [LanvalioAccess(LanvalioAccessType.Anyone)]
        [LanvalioRemark(RemarkSeverity.Deprecation, "This method is a helper and may be deprecated when the repertoire component API is released")]
        [LanvalioAuthor("script.author@mail.example")]
        [return: LanvalioReturnValueDoc("List<Repertoire>", "Returns a list of target rigs that the object contains")]
        public static List<RepertoireTargetRig> GetRepertoireTargetRigs(
            [LanvalioParameterDoc("homeObject", "The home object to obtain the supported target rigs")] LanvalioApi.Data.Object.HomeObject homeObject)
        {
            if (homeObject == null)
            {
                throw new NullReferenceException();
            }

            var rigs = new List<RepertoireTargetRig>();
            Dictionary<IObjectDef, List<ObjectBag>> supportedRigs = Home.Editors.RepertoireEditor.IO.DocumentProvider.DocumentProviderHelper.GetTargetRigs(homeObject.Object);
            foreach (var keyPair in supportedRigs)
            {
                foreach (var value in keyPair.Value)
                {
                    rigs.Add(new RepertoireTargetRig(keyPair.Key, value));
                }
            }

            return rigs;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the current open repertoire in the Repertoire Editor or None if no repertoire is open
        /// </summary>
        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.Anyone)]
        [LanvalioPropertyDoc("CurrentRepertoire", "Gets the current open repertoire in the Repertoire Editor or None if no repertoire is open")]
        public static Repertoire CurrentRepertoire
        {
            get { return GetCurrentRepertoire(); }
        }

        #endregion

        #region Events

        /// <summary>
        /// Event called when a repertoire is about to be saved in the Repertoire Editor
        /// </summary>
        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.Anyone)]
        [LanvalioEventDoc("OnSaving", "Event called when a repertoire is about to be saved in the Repertoire Editor")]
        public static event RepertoireAction OnSaving
        {
            add { m_documentSavingEvent += value; }
            remove { m_documentSavingEvent -= value; }
        }

        /// <summary>
        /// Event called when a repertoire has been saved in the Repertoire Editor
        /// </summary>
        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.Anyone)]
        [LanvalioEventDoc("OnSaved", "Event called when a repertoire has been saved in the Repertoire Editor")]
        public static event RepertoireAction OnSaved
        {
            add { m_documentSavedEvent += value; }
            remove { m_documentSavedEvent -= value; }
        }

        /// <summary>
        /// Event called when a repertoire has been opened in the Repertoire Editor
        /// </summary>
        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.Anyone)]
        [LanvalioEventDoc("OnOpened", "Event called when a repertoire has been opened in the Repertoire Editor")]
        public static event RepertoireAction OnOpened
        {
            add { m_documentOpenedEvent += value; }
            remove { m_documentOpenedEvent -= value; }
        }

        /// <summary>
        /// Event called when a repertoire is about to be exported in the Repertoire Editor
        /// </summary>
        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.Anyone)]
        [LanvalioEventDoc("OnExporting", "Event called when a repertoire is about to be exported in the Repertoire Editor")]
        public static event RepertoireAction OnExporting
        {
            add { m_documentExportingEvent += value; }
            remove { m_documentExportingEvent -= value; }
        }

        /// <summary>
        /// Event called when a repertoire has been exported in the Repertoire Editor
        /// </summary>
        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.Anyone)]
        [LanvalioEventDoc("OnExported", "Event called when a repertoire has been exported in the Repertoire Editor")]
        public static event RepertoireAction OnExported
        {
            add { m_documentExportedEvent += value; }
            remove { m_documentExportedEvent -= value; }
        }
        #endregion

        #region Private Members
        private static IContextRegistry m_contextRegistry;
        private static IDocumentRegistry m_documentRegistry;

        private static RepertoireFileCommands m_fileCommands;
        private static Form m_mainForm;

        // Events
        private static RepertoireAction m_documentSavingEvent;
        private static RepertoireAction m_documentSavedEvent;
        private static RepertoireAction m_documentOpenedEvent;

        private static RepertoireAction m_documentExportingEvent;
        private static RepertoireAction m_documentExportedEvent;

        #endregion
    }
}
#endif // LanvalioScripting_EXPORT_DLL
