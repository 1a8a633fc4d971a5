using System;
using System.IO;
using Home.Core;
using Home.Editors.Wizard;
using Home.Object;
using Home.Object.Templates;

namespace Home.ObjectEditor.Wizard
{
    /// <summary>
    /// Class for the Real Time Game Type step of the Wizard
    /// </summary>
    class RTGameTypeStep : WizardStep
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RTGameTypeStep() : base("RTGameType")
        {
            // The body lives as long as the step, so the user's choice is kept when the step is
            // left and entered again.
            m_body = new RTGameTypeBody();
        }

        /// <summary>
        /// Called when entering this step of the wizard
        /// </summary>
        /// <param name="previousStep"> The step that the user has come from</param>
        /// <param name="framework"> The wizard framework that this wizard is running inside</param>
        public override void Enter(WizardStep previousStep, WizardFramework framework)
        {
            base.Enter(previousStep, framework);
            // A radio button is always preselected, so any state of the body is acceptable and
            // Next is enabled at once.
            Valid = true;
            TemplateWizardFramework castFramework = m_framework as TemplateWizardFramework;
            // remove old customisation if this step is re-entered
            if (castFramework.HasCustomisation(ms_customisationName))
            {
                // Exit registers the customisation again with the current choice. Until then,
                // nothing from an earlier pass through this step stays queued.
                castFramework.RemoveCustomisation(ms_customisationName);
            }
        }
        /// <summary>
        /// Called when leaving this step of the wizard
        /// </summary>
        public override void Exit()
        {
            TemplateWizardFramework castFramework = m_framework as TemplateWizardFramework;
            // The delegate is stored and run later, against the created object def. It reads
            // m_body when it runs, so the selection at that moment is used, not a copy taken here.
            TemplateWizardFramework.CustomiseProcess customisationProcess = new TemplateWizardFramework.CustomiseProcess(CustomiseRealTimeGameType);
            castFramework.AddCustomisation(ms_customisationName, customisationProcess);
        }

        /// <summary>
        /// Gets the wizard body for this step
        /// </summary>
        public override WizardBody Body
        {
            get
            {
                return m_body;
            }
        }

        /// <summary>
        /// Customise the Real Time Game Type object
        /// </summary>
        /// <param name="objectDef"></param>
        public void CustomiseRealTimeGameType(IObjectDef objectDef)
        {
            // kUndefined matches neither branch, and the object def is left as the template made
            // it.
            if (m_body.SelectedRealTimeGameType == RTGameTypeBody.RealTimeGameType.kActive)
            {
                CustomiseActiveRealTimeGame(objectDef);
            }
            else if (m_body.SelectedRealTimeGameType == RTGameTypeBody.RealTimeGameType.kEmbedded)
            {
                CustomiseEmbeddedRealTimeGame(objectDef);
            }
        }
        /// <summary>
        /// Customise the Real Time Game Type object to be an active game
        /// </summary>
        /// <param name="objectDef"></param>
        private void CustomiseActiveRealTimeGame(IObjectDef objectDef)
        {
            // remove the component!  Easy!
            ObjectComponent embeddedComponent = objectDef.GetComponent("embedded_object");
            // A template without this component is left unchanged.
            if (embeddedComponent != null)
            {
                objectDef.RemoveComponent(embeddedComponent);
            }
        }
        /// <summary>
        /// Customise the Real Time Game Type object to be an embedded game
        /// </summary>
        /// <param name="objectDef"></param>
        private void CustomiseEmbeddedRealTimeGame(IObjectDef objectDef)
        {
            // Both removals run before the folder sweep, so folders emptied by these deletions are
            // caught by it.
            RemoveActiveComponent(objectDef);
            RemoveFurnitureComponent(objectDef);

            RemoveEmptyFolders(objectDef);
        }

        /// <summary>
        /// Remove the active component from a Real Time Game
        /// </summary>
        /// <param name="objectDef"></param>
        private void RemoveActiveComponent(IObjectDef objectDef)
        {
            // With no active component there is nothing to remove, and any safe volume resource
            // stays in the def.
            ObjectComponent activeComponent = objectDef.GetComponent("active");
            if (activeComponent == null)
            {
                return;
            }
            // remove the active volume resource
            object safeVolumeValue = activeComponent.GetData("safe_volume");
            if (safeVolumeValue != null)
            {
                // The component data holds the resource name. ToString turns the stored value into
                // the lookup key.
                string safeVolumeName = safeVolumeValue.ToString();
                ObjectResource safeVolumeResource = objectDef.GetResource(safeVolumeName);
                if (safeVolumeResource != null)
                {
                    // Only local resources have files on disk. Other kinds are only dropped from
                    // the def.
                    ObjectLocalResource localResource = safeVolumeResource as ObjectLocalResource;
                    if (localResource != null)
                    {
                        // remove fbx file
                        if (File.Exists(localResource.FullFilePath))
                        {
                            PathUtils.DeleteFile(localResource.FullFilePath, false);
                        }
                        // remove intermediate  "fbx.hkx.xml" (it doesn't exist on a rename, but does on a build) 
                        string collisionIntermediateFile = PathUtils.BuildToIntermediate(localResource.FullFilePath);
                        // ChangeExtension replaces only the last extension, so an intermediate
                        // path ending "safe.fbx" becomes "safe.hkx.xml".
                        collisionIntermediateFile = Path.ChangeExtension(collisionIntermediateFile, ".hkx.xml");
                        if (File.Exists(collisionIntermediateFile))
                        {
                            PathUtils.DeleteFile(collisionIntermediateFile, false);
                        }
                    }
                    // The resource leaves the def even when it is not local or its files were
                    // already missing.
                    objectDef.RemoveResource(safeVolumeResource);
                }
            }
            // The component is removed last, because its data is what locates the resources.
            objectDef.RemoveComponent(activeComponent);
        }

        /// <summary>
        /// Remove the furniture component from a Real Time Game object
        /// Also remove the source model and any collision resources
        /// associated with it.
        /// </summary>
        /// <param name="objectDef"></param>
        private void RemoveFurnitureComponent(IObjectDef objectDef)
        {
            // Same pattern as the active component, but two resources hang off this component: the
            // model and the collision.
            ObjectComponent furnitureComponent = objectDef.GetComponent("furniture");
            if (furnitureComponent == null)
            {
                return;
            }
            // remove the model resource
            object modelValue = furnitureComponent.GetData("model");
            if (modelValue != null)
            {
                string modelName = modelValue.ToString();
                ObjectResource modelResource = objectDef.GetResource(modelName);
                if (modelResource != null)
                {
                    ObjectLocalResource localResource = modelResource as ObjectLocalResource;
                    if (localResource != null)
                    {
                        // remove fbx file
                        if (File.Exists(localResource.FullFilePath))
                        {
                            PathUtils.DeleteFile(localResource.FullFilePath, false);
                        }

                        // remove source_file.mb
                        string sourcePath = Utilities.GetSourcePathForModel(localResource.FullFilePath);
                        if (File.Exists(sourcePath))
                        {
                            PathUtils.DeleteFile(sourcePath, false);
                        }
                    }
                    // Dropped from the def whether or not any file existed.
                    objectDef.RemoveResource(modelResource);
                }
            }
            // remove the collision resource
            object collisionValue = furnitureComponent.GetData("collision");
            if (collisionValue != null)
            {
                string collisionName = collisionValue.ToString();
                ObjectResource collisionResource = objectDef.GetResource(collisionName);
                if (collisionResource != null)
                {
                    ObjectLocalResource localResource = collisionResource as ObjectLocalResource;
                    if (localResource != null)
                    {
                        // remove fbx file
                        if (File.Exists(localResource.FullFilePath))
                        {
                            PathUtils.DeleteFile(localResource.FullFilePath, false);
                        }
                        // remove intermediate  "fbx.hkx.xml" (it doesn't exist on a rename, but does on a build) 
                        string collisionIntermediateFile = PathUtils.BuildToIntermediate(localResource.FullFilePath);
                        // Same mapping as for the safe volume: "collision.fbx" becomes
                        // "collision.hkx.xml" in the intermediate tree.
                        collisionIntermediateFile = Path.ChangeExtension(collisionIntermediateFile, ".hkx.xml");
                        if (File.Exists(collisionIntermediateFile))
                        {
                            PathUtils.DeleteFile(collisionIntermediateFile, false);
                        }
                    }
                    objectDef.RemoveResource(collisionResource);
                }
            }
            // Removed after both its resources, since their names are read from its data.
            objectDef.RemoveComponent(furnitureComponent);
        }

        /// <summary>
        /// Remove any empty folders, from the model and collision sub-folders
        /// </summary>
        /// <param name="objectDef"></param>
        private void RemoveEmptyFolders( IObjectDef objectDef )
        {
            // Requires a TemplateWizardFramework whose SelectedTemplate is set. Otherwise the cast
            // yields null and the path building below throws.
            TemplateWizardFramework castFramework = m_framework as TemplateWizardFramework;

            string objectName = ObjectManager.Instance.GetObjectName(objectDef.Uuid);
            // Spaces become underscores for the folder name, e.g. "My Game" becomes "My_Game".
            objectName = objectName.Replace(' ', '_');

            string resourceFolder = PathUtils.GetBuildFolder();
            resourceFolder = Path.Combine(resourceFolder, castFramework.SelectedTemplate.ResourceFolder);
            // Path is build folder, then template resource folder, then object name.
            resourceFolder = Path.Combine(resourceFolder, objectName);

            string modelFolder = Path.Combine(resourceFolder, "model");
            if (Directory.Exists(modelFolder))
            {
                // Only files directly inside count, so a folder holding only subfolders is treated
                // as empty.
                string[] filesInFolder = Directory.GetFiles(modelFolder);
                if (filesInFolder.Length == 0)
                {
                    PathUtils.DeleteDirectory(modelFolder, true);
                }
            }
            string collisionFolder = Path.Combine(resourceFolder, "collision");
            if (Directory.Exists(collisionFolder))
            {
                string[] filesInFolder = Directory.GetFiles(collisionFolder);
                if (filesInFolder.Length == 0)
                {
                    PathUtils.DeleteDirectory(collisionFolder, true);
                }
            }

            // The same resource folder, mapped into the intermediate tree.
            string intermediateFolder = PathUtils.BuildToIntermediate(resourceFolder);
            if (Directory.Exists(intermediateFolder))
            {
                // Here files in every subfolder count, so the folder goes only when nothing at all
                // lies beneath it.
                string[] filesInFolder = Directory.GetFiles(intermediateFolder, "*", SearchOption.AllDirectories);
                if( filesInFolder.Length == 0 )
                {
                    PathUtils.DeleteDirectory(intermediateFolder, true);
                }
            }
        }

        /// <summary> The Real Time Game Type selection body</summary>
        private RTGameTypeBody m_body;
        /// <summary> The name of the customisation to apply</summary>
        private static string ms_customisationName = "RealTimeGameType";
    }
}
