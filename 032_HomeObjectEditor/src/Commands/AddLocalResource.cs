/*
 * Undoable command that attaches local resource files to a group of objects. The paths come from
 * the constructor, or from an OpenFileDialog when none were given. Each valid file becomes a
 * separate resource on every object, and each resource is recorded under its object. Once files
 * have been processed, m_redo makes a later Do replay the recorded resources instead of asking
 * again, and Undo removes them all.
 */
namespace Home.ObjectEditor.Commands
{
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Home.Editors.Reporting;
    using Home.Object;
    using Belravel.Atf;

    internal class AddLocalResource : ObjectEditorCommand
    {
        private IOutputWriter m_outputWriter;
        /// <summary>
        /// Turns true once AddNewFiles has run, and Undo does not reset it, so every Do after that
        /// goes to Redo.
        /// </summary>
        private bool m_redo;

        /// <summary>
        /// Paths given up front. A null or empty collection makes Do fall back to the file dialog.
        /// </summary>
        private ICollection<string> m_filesToAdd;

        private Dictionary<IObjectDef, List<ObjectLocalResource>> m_currentObjects =
                            new Dictionary<IObjectDef, List<ObjectLocalResource>>();

        public AddLocalResource(IEnumerable<IObjectDef> currentObjects, IOutputWriter outputWriter)
            : base(ApplicationLocalisation.Instance.GetPhrase("AddLocalResource"))
        {
            foreach (IObjectDef currentObject in currentObjects)
            {
                List<ObjectLocalResource> currentObjectResources = new List<ObjectLocalResource>();
                this.m_currentObjects.Add(currentObject, currentObjectResources);
            }
            this.m_outputWriter = outputWriter;
        }

        /// <summary>
        /// Supplies the paths directly so that Do skips the file dialog.
        /// </summary>
        public AddLocalResource(IEnumerable<IObjectDef> currentObjects, IOutputWriter outputWriter, ICollection<string> filesToAdd)
            : this(currentObjects, outputWriter)
        {
            this.m_filesToAdd = filesToAdd;
        }

        // Do/Undo

        public override void Do()
        {
            if (this.m_redo)
            {
                Redo();
            }
            else
            {
                if (this.m_currentObjects.Count != 0)
                {
                    List<string> filesToAdd = new List<string>();
                    // if we have a list of files, add them without the file dialog
                    if(this.m_filesToAdd != null && this.m_filesToAdd.Count > 0)
                    {
                        filesToAdd.AddRange(this.m_filesToAdd);
                    }
                    // show a file dialog
                    else
                    {
                        // Cancelling the dialog leaves filesToAdd empty, so AddNewFiles is not
                        // called and the next Do shows the dialog again.
                        OpenFileDialog fileDialog = new OpenFileDialog();

                        fileDialog.Title = "Add";
                        fileDialog.Multiselect = true;
                        DialogResult result = fileDialog.ShowDialog();

                        if (result == DialogResult.OK)
                        {
                            filesToAdd.AddRange(fileDialog.FileNames);
                        }
                    }

                    if (filesToAdd.Count > 0)
                    {
                        AddNewFiles(filesToAdd);
                    }
                }
            }
        }

        public override void Undo()
        {
            // flag for object selection to see if we will need to rebuild the 
            // object selection table
            bool dirtyObjectTableSelection = false;
            
            foreach (IObjectDef currentObject in this.m_currentObjects.Keys)
            {
                List<ObjectLocalResource> currentObjectResources = this.m_currentObjects[currentObject];
                foreach (ObjectLocalResource currentObjectResource in currentObjectResources)
                {
                    currentObject.RemoveResource(currentObjectResource);
                    if (ObjectEditorApplication.Editor.SelectedResources.Contains(currentObjectResource))
                    {
                        ObjectEditorApplication.Editor.PropertyGrid.ClearSelection();
                    }
                    // Set once per removed resource, so the editor refreshes only when Undo
                    // actually removed something.
                    dirtyObjectTableSelection = true;
                }
            }

            if (dirtyObjectTableSelection)
            {
                ObjectEditorApplication.Editor.Refresh();
            }
            
            this.m_success = false;
        }

        /// <summary>
        /// Re-adds the same resource instances that AddNewFiles created, so a following Undo
        /// removes exactly these.
        /// </summary>
        private void Redo()
        {
            foreach (IObjectDef currentObject in this.m_currentObjects.Keys)
            {
                List<ObjectLocalResource> currentObjectResources = this.m_currentObjects[currentObject];
                foreach (ObjectLocalResource currentObjectResource in currentObjectResources)
                {
                    currentObject.AddLocalResource(currentObjectResource);
                }
            }
            ObjectEditorApplication.Editor.Refresh();
            this.m_success = true;
        }

        private void AddNewFiles(IEnumerable<string> files)
        {
            foreach (string file in files)
            {
                // Files are checked in order, and the first failure stops the loop. For example,
                // with [a valid, b outside the build folder, c], a is added to every object, b is
                // reported, and c is never looked at.
                if (!Utilities.IsPathUnderBuildFolder(file))
                {
                    string output = string.Format("{0}: {1}", 
                            ApplicationLocalisation.Instance.GetPhrase("FileNotUnderBuildFolder"), 
                            file);
                    this.m_outputWriter.Write(OutputMessageType.Error, output + "\n");
                    Error.Show(output);
                    break;
                }
                else if (file.Contains(" "))
                {
                    string message = string.Format("{0}: {1}", 
                            ApplicationLocalisation.Instance.GetPhrase("ErrorResourcePathContainsWhitespace"),
                            file);

                    this.m_outputWriter.Write(OutputMessageType.Error, message + "\n");
                    Error.Show(message);
                    break;
                }
                else
                {                    
                    // Only the first resource type returned for the file is used.
                    string[] resourceTypes = ObjectManager.GetResourceTypesForFile(file);
                    foreach (IObjectDef currentObject in this.m_currentObjects.Keys)
                    {
                        // Each object gets its own new resource instance for the same file.
                        ObjectLocalResource newResource = currentObject.CreateLocalResource(resourceTypes[0], file);
                        currentObject.AddLocalResource(newResource);
                        this.m_currentObjects[currentObject].Add(newResource);
                    }
                }
            }
            // Reached whether the loop finished or broke, so success and m_redo are set even when
            // the first file was rejected.
            ObjectEditorApplication.Editor.Refresh();
            this.m_success = true;
            this.m_redo = true;
        }
    }
}
