/*
 * Loads a repertoire either from exported runtime XML files or from a saved .repertoire_circuit
 * file, and writes it back out. Initialise asks for a file and records, by its extension, which
 * path and mode apply. In XML mode Load imports the repertoire and optional emotes, saves the
 * result as a .repertoire_circuit beside the XML and closes it. In both modes Load then opens the
 * circuit file as the live document. Export converts that document to runtime repertoire and
 * emotes data and writes each file whose path is set and writable. Register changes are always
 * refused, and animation resources are kept only in an in-memory list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Home.Editors.RepertoireEditor.IO.Import;
using Home.Editors.RepertoireEditor.IO.Export;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Object;

namespace Home.Editors.RepertoireEditor.IO.DocumentProvider
{
    public class ExportedDocumentProvider : DocumentProvider
    {
        private IDocumentClient m_documentClient;
        private IFileDialogService m_fileDialogService;
        /// <summary>
        /// True when the user picked the runtime XML; it decides whether Load runs the import and
        /// which file paths Export asks for.
        /// </summary>
        private bool m_loadFromExportedFiles;
        /// <summary>
        /// Starts empty and changes only through AddAnimationResource and DeleteAnimationResource.
        /// </summary>
        private List<ObjectResource> m_resources;

        public ExportedDocumentProvider(IDocumentClient client, IFileDialogService fileDialogService)
        {
            m_documentClient = client;
            m_fileDialogService = fileDialogService;
            m_loadFromExportedFiles = false;
            m_resources = new List<ObjectResource>();
        }

        /// <summary>
        /// Returns false when the dialog is cancelled or the extension is neither of the two; the
        /// comparison is case-sensitive, so ".XML" is rejected.
        /// </summary>
        public override bool Initialise()
        {
            string filter = FileFilterBuilder.GetFilterString("Repertoire", ".xml", ".repertoire_circuit");
            string selectedFilePath = null;

            if (DocumentProviderHelper.PromptUserForExistingFilePath(m_documentClient, m_fileDialogService, filter, out selectedFilePath) == DialogResult.OK)
            {
                if (Path.GetExtension(selectedFilePath) == ".xml")
                {
                    m_repertoireFilepath = selectedFilePath;
                    m_loadFromExportedFiles = true;

                    filter = FileFilterBuilder.GetFilterString("Emotes", ".xml");

                    // The result of the emotes prompt is ignored, so cancelling it still returns
                    // true; Load later ignores an emotes path that is empty or points to no file.
                    DocumentProviderHelper.PromptUserForExistingFilePath(m_documentClient, m_fileDialogService, filter, out m_emotesFilepath);

                    return true;
                }
                else if (Path.GetExtension(selectedFilePath) == ".repertoire_circuit")
                {
                    m_repertoireCircuitFilepath = selectedFilePath;
                    m_loadFromExportedFiles = false;

                    return true;
                }
            }

            return false;
        }

        public override IDocument Load()
        {
            // When Initialise fails, the current m_document, possibly null, is returned unchanged.
            if (Initialise())
            {
                if (m_loadFromExportedFiles)
                {
                    RuntimeImport importer = new RuntimeImport();

                    string emotesFilepath = string.Empty;
                    string repertoireFilepath = string.Empty;

                    // A repertoire or emotes path that is empty or names no existing file reaches
                    // the importer as an empty string.
                    if (!String.IsNullOrEmpty(m_repertoireFilepath) && File.Exists(m_repertoireFilepath))
                    {
                        repertoireFilepath = m_repertoireFilepath;
                    }

                    if (!String.IsNullOrEmpty(m_emotesFilepath) && File.Exists(m_emotesFilepath))
                    {
                        emotesFilepath = m_emotesFilepath;
                    }

                    // Set the circuit filepath
                    m_repertoireCircuitFilepath = Path.ChangeExtension(m_repertoireFilepath, ".repertoire_circuit");

                    // Run the import
                    m_document = importer.Import(null, repertoireFilepath, emotesFilepath);

                    // Save the new document
                    m_documentClient.Save(m_document, new System.Uri(m_repertoireCircuitFilepath));

                    // Close it again
                    m_documentClient.Close(m_document);
                }

                // Both modes end here, so the live document is always the one opened from the
                // .repertoire_circuit path; in XML mode this is the file just saved and closed.
                m_document = (Document)m_documentClient.Open(new System.Uri(m_repertoireCircuitFilepath));
                m_document.DocumentProvider = this;
            }

            return m_document;
        }

        public override List<ObjectLocalisedItem> GetLocalisationData()
        {
            return new List<ObjectLocalisedItem>();
        }

        public override ObjectLocalisedItem GetLocalisationData(string reference)
        {
            return null;
        }

        public override List<ObjectResource> GetAnimationResources()
        {
            return m_resources;
        }

        /// <summary>
        /// The Contains check leaves the result unchanged, since Remove also returns false for an
        /// absent item.
        /// </summary>
        public override bool DeleteAnimationResource(ObjectResource resource)
        {
            bool removed = false;

            if (m_resources.Contains(resource))
            {
                removed = m_resources.Remove(resource);
            }

            return removed;
        }

        /// <summary>
        /// Duplicates are rejected by the list's equality check, and the return value reports
        /// whether the list grew.
        /// </summary>
        public override bool AddAnimationResource(ObjectResource resource)
        {
            bool added = false;

            if (!m_resources.Contains(resource))
            {
                m_resources.Add(resource);
                added = true;
            }

            return added;
        }

        public override Dictionary<string, IRegister> GetAnimationRegisters()
        {
            // This is defined externally and handed over to us
            return new Dictionary<string, IRegister>();
        }

        public override bool AddAnimationRegister(IRegister register)
        {
            // This is defined externally and can't be changed
            return false;
        }

        public override bool DeleteAnimationRegister(IRegister register)
        {
            // This is defined externally and can't be changed
            return false;
        }

        public override bool UpdateAnimationRegister(string registerName, IRegister register)
        {
            // This is defined externally and can't be changed
            return false;
        }

        public override IRegister CreateDefaultStringRegister(string name)
        {
            // This is defined externally and can't be changed
            return null;
        }

        public override IRegister CreateDefaultNumberRegister(string name)
        {
            // This is defined externally and can't be changed
            return null;
        }

        public override IRegister CreateDefaultIntegerRegister(string name)
        {
            // This is defined externally and can't be changed
            return null;
        }

        public override IRegister CreateDefaultBooleanRegister(string name)
        {
            // This is defined externally and can't be changed
            return null;
        }

        /// <summary>
        /// Export the document
        /// </summary>
        /// <returns></returns>
        public override bool Export()
        {
            Runtime.Repertoire repertoire;
            Emotes emotes;
            RuntimeExport exporter = new RuntimeExport();

            exporter.Convert(m_document, out repertoire, out emotes);

            string filter = FileFilterBuilder.GetFilterString("Repertoire", ".xml");

            if (!m_loadFromExportedFiles)
            {
                if (DocumentProviderHelper.PromptUserForNewFilePath(m_documentClient, m_fileDialogService, filter, out m_repertoireFilepath) != DialogResult.OK)
                {
                    return false;
                }

                if (!emotes.IsEmpty())
                {
                    filter = FileFilterBuilder.GetFilterString("Emotes", ".xml");
                    DocumentProviderHelper.PromptUserForNewFilePath(m_documentClient, m_fileDialogService, filter, out m_emotesFilepath);
                }
            }
            else
            {
                filter = FileFilterBuilder.GetFilterString("Repertoire", ".repertoire_circuit");
                if (DocumentProviderHelper.PromptUserForNewFilePath(m_documentClient, m_fileDialogService, filter, out m_repertoireCircuitFilepath) != DialogResult.OK)
                {
                    return false;
                }
            }

            // Each output is written on its own test, so an unwritable repertoire path does not
            // stop the emotes or circuit files from being written.
            if (!String.IsNullOrEmpty(m_repertoireFilepath) && DocumentProviderHelper.IsFileWriteable(m_repertoireFilepath))
            {
                repertoire.Export(m_repertoireFilepath);
            }

            if (!emotes.IsEmpty() && !String.IsNullOrEmpty(m_emotesFilepath) && DocumentProviderHelper.IsFileWriteable(m_emotesFilepath))
            {
                emotes.Export(m_emotesFilepath);
            }

            // And the document
            if (!String.IsNullOrEmpty(m_repertoireCircuitFilepath) && DocumentProviderHelper.IsFileWriteable(m_repertoireCircuitFilepath))
            {
                m_documentClient.Save(m_document, new System.Uri(m_repertoireCircuitFilepath));
            }

            return true;
        }

        /// <summary>
        /// Save the object data (overridden from DocumentProvider)
        /// </summary>
        public override void SaveObject()
        {
        }

        /// <summary>
        /// Always asks for a new path, even when the document was opened from one, and overwrites
        /// m_repertoireCircuitFilepath with the dialog's result.
        /// </summary>
        public override void Save()
        {
            // We will only save the filetype of .repertoire_circuit
            string filter = FileFilterBuilder.GetFilterString("Repertoire", ".repertoire_circuit");

            // Check if the save dialog is cancelled
            if (DocumentProviderHelper.PromptUserForNewFilePath(m_documentClient, m_fileDialogService, filter, out m_repertoireCircuitFilepath) != DialogResult.OK)
            {
                return;
            }

            if (!String.IsNullOrEmpty(m_repertoireCircuitFilepath) && DocumentProviderHelper.IsFileWriteable(m_repertoireCircuitFilepath))
            {
                m_documentClient.Save(m_document, new System.Uri(m_repertoireCircuitFilepath));
            }
        }

        public override bool UsesAnimationPack()
        {
            // Resources for this provider are held only in m_resources, with no animation pack.
            return false;
        }
    }
}
