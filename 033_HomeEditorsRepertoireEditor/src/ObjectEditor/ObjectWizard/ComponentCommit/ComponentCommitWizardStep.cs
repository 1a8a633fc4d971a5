/*
 * Final wizard step that writes the repertoire component into the object from the entries earlier
 * steps placed in the framework's Data. Enter marks the step valid at once. Exit replaces any
 * existing "repertoire" component with a new one. For each entry it adds a local repertoire
 * resource, an optional emotes resource, empty files on disk where missing and a placeholder
 * circuit file. It also records a "target" bag under one "target_rigs" list. The object is written
 * once, after every entry is processed.
 */
using System;
using System.IO;
using Home.Object;
using Home.Editors.Wizard;
using Home.Editors.RepertoireEditor.Runtime;
using Belravel.Atf.Applications;

namespace Home.Editors.RepertoireEditor.ObjectEditor.ObjectWizard.ComponentCommit
{
    internal class ComponentCommitWizardStep : WizardStep
    {
        #region Constructors
        public ComponentCommitWizardStep(IDocumentClient documentClient)
        {
            m_body = new ComponentCommitWizardBody();
            m_documentClient = documentClient;
        }
        #endregion

        #region WizardStep Overrides
        public override WizardBody Body
        {
            get { return m_body; }
        }

        public override void Enter(WizardStep previousStep, WizardFramework framework)
        {
            base.Enter(previousStep, framework);
            base.Valid = true;
        }
        private void CreatePlaceHolderCircuitFile(string filepath)
        {
            // The document is opened through the client, saved to the same path so a file exists
            // there, then closed; the cast requires the client to return a Document.
            Document doc = (Document)m_documentClient.Open(new Uri(filepath));
            m_documentClient.Save(doc, new Uri(filepath));
            m_documentClient.Close(doc);
        }
        public override void Exit()
        {
            RepertoireWizardFramework framework = m_framework as RepertoireWizardFramework;

            //
            // Remove the Repertoire component if it exists.
            //

            SupportedObjects.GetType(framework.Object);
            // Removing the old component and creating a new one means each commit starts empty, so
            // target bags from an earlier commit are not carried over.
            ObjectComponent repertoire = framework.Object.GetComponent("repertoire");
            if (repertoire != null)
            {
                framework.Object.RemoveComponent(repertoire);
            }

            repertoire = framework.Object.CreateComponent("repertoire");
            framework.Object.AddComponent(repertoire);

            // All target bags for this commit go under this single list, which is a child of the
            // new component.
            ObjectList targetRigs = framework.Object.AddObjectList("target_rigs", repertoire);
            // There is one iteration per entry in Data; the setup step stores these entries under
            // the target rig alias.
            foreach (var dataPair in framework.Data)
            {
                //
                // Add all local resources first.
                //
                ObjectResource repertoireResource = new ObjectLocalResource(Path.GetFileNameWithoutExtension(dataPair.Value.RepertoireFilepath), "repertoire", dataPair.Value.RepertoireFilepath, false, framework.Object);
                framework.Object.AddLocalResource(repertoireResource as ObjectLocalResource);
                // A missing repertoire file is created empty, after its directory chain is
                // created, so the resource points at a file that exists.
                if(File.Exists(dataPair.Value.RepertoireFilepath) == false)
                {
                    string directoryToCreate = Path.GetDirectoryName(dataPair.Value.RepertoireFilepath);
                    if(Directory.Exists(directoryToCreate) == false)
                    {
                        DirectoryInfo targetDirectory = new DirectoryInfo(directoryToCreate);
                        targetDirectory.Create();
                    }
                    Runtime.Repertoire.ExportEmpty(dataPair.Value.RepertoireFilepath, framework.Object);
                }
                //
                // Add a placeholder circuit file too to facilitate newly committed object workflow.
                //
                string circuitFilepath = Path.ChangeExtension(dataPair.Value.RepertoireFilepath, ".repertoire_circuit");
                if(File.Exists(circuitFilepath) == false)
                {
                    CreatePlaceHolderCircuitFile(circuitFilepath);
                }

                ObjectResource emotesResource = null;
                // Emotes are optional; with no emotes path, emotesResource stays null and the bag
                // below stores an empty string for it.
                if (String.IsNullOrEmpty(dataPair.Value.EmoteFilepath) == false)
                {
                    emotesResource = new ObjectLocalResource(Path.GetFileNameWithoutExtension(dataPair.Value.EmoteFilepath), "emotes", dataPair.Value.EmoteFilepath, true, framework.Object);
                    framework.Object.AddLocalResource(emotesResource as ObjectLocalResource);
                    if(File.Exists(dataPair.Value.EmoteFilepath) == false)
                    {
                        string directoryToCreate = Path.GetDirectoryName(dataPair.Value.EmoteFilepath);
                        if(Directory.Exists(directoryToCreate) == false)
                        {
                            DirectoryInfo targetDirectory = new DirectoryInfo(directoryToCreate);
                            targetDirectory.Create();
                        }
                        Runtime.Emotes.ExportEmpty(dataPair.Value.EmoteFilepath);
                    }
                }

                // Each bag links a rig to resources by name rather than by path, so it depends on
                // the resources added above in the same iteration.
                ObjectBag bag = framework.Object.AddObjectBag("target", targetRigs);
                bag["repertoire_resource"] = repertoireResource.Name;
                bag["rig"] = dataPair.Value.TargetRig;
                bag["label"] = string.Empty;
                bag["emote_resource"] = emotesResource == null ? string.Empty : emotesResource.Name;
            }
            // Written only after the loop, so an exception inside it leaves the object unwritten,
            // although files and directories created before that point stay on disk.
            framework.Object.Write();
        }
        #endregion

        #region Fields
        private ComponentCommitWizardBody m_body;
        private IDocumentClient m_documentClient;
        #endregion
    }
}
