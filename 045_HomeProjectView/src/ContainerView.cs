/*
 * Hosts one loaded project in a tab control holding the project, smart and folder views, plus an
 * optional browser tab added by the host. All three views share the same Viewer, settings and
 * output stream, which the setters pass to each of them. Views report wizard, package and editor
 * requests, which are passed on through this control's events, and a file selected in the project
 * or smart view is raised as a resource to show. New and LoadProject first call CloseProject,
 * which can save and then clears every view. Bind then gives the views the new project, and Save
 * falls back to SaveAs while the project has no location.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Home.Editors.Interfaces;
using Home.Editors.Viewer;
using Home.Object;

namespace Home.Project.View
{
    /// <summary>
    /// Raised by LoadProject with the project path and the count of objects the reader could not
    /// find.
    /// </summary>
    public delegate void WriteWarningHandler(string message);

    /// <summary>
    /// Raised with the selected file node's Uuid and its Src path.
    /// </summary>
    public delegate void ResourceViewHandler(Uuid uuid, string pathToResource);

    /// <summary>
    /// The project panel of the object editor: one tab each for the project tree, the smart view,
    /// the folder view and the host's object browser, all showing the one loaded project.
    /// </summary>
    public class ContainerView : UserControl
    {
        /// <summary>
        /// Tabs appear in the order AddTab is called: Project, Smart and Folders from the
        /// constructor, then Browser when SetBrowserControl runs.
        /// </summary>
        private TabControl m_tabs = new TabControl();
        private ProjectView m_projectView = new ProjectView();
        private SmartView m_smartView = new SmartView();
        private FolderView m_folderView = new FolderView();
        /// <summary>
        /// Null means no project is loaded; Bind sets it and CloseProject clears it.
        /// </summary>
        private Project m_project;

        public event EventHandler EventBrowserSelectionChanged;
        public event EventHandler EventWizardStart;
        public event EventHandler EventPackageStart;
        public event ResourceViewHandler EventResourceView;
        public event WriteWarningHandler WriteWarning;

        public ContainerView()
        {
            Name = "Project";
            Text = "Project";
            m_tabs.Dock = DockStyle.Fill;
            AddTab("Project", m_projectView);
            AddTab("Smart", m_smartView);
            AddTab("Folders", m_folderView);
            Controls.Add(m_tabs);

            // Each handler checks for subscribers when the view raises its event, so handlers
            // attached after construction still receive it; the project view's EventLoadEditor is
            // passed on as EventBrowserSelectionChanged.
            m_projectView.EventWizardStart += delegate(object sender, EventArgs e) { if (EventWizardStart != null) EventWizardStart(sender, e); };
            m_projectView.EventPackageStart += delegate(object sender, EventArgs e) { if (EventPackageStart != null) EventPackageStart(sender, e); };
            m_projectView.EventLoadEditor += delegate(object sender, EventArgs e) { if (EventBrowserSelectionChanged != null) EventBrowserSelectionChanged(sender, e); };
            // Only the project and smart views are wired to OnSelectionChanged.
            m_projectView.EventSelectionChanged += OnSelectionChanged;
            m_smartView.EventSelectionChanged += OnSelectionChanged;
        }

        private void AddTab(string text, Control view)
        {
            TabPage page = new TabPage(text);
            view.Dock = DockStyle.Fill;
            page.Controls.Add(view);
            m_tabs.TabPages.Add(page);
        }

        /// <summary>
        /// A resource file picked in a view is shown in the host's property grid.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // The cast relies on the sender being one of the BaseView views subscribed in the
            // constructor; a null selection fails the FileNode test, so no event is raised.
            Node node = ((BaseView)sender).pv_SelectedNode;
            if (node is FileNode && !string.IsNullOrEmpty(node.Uuid) && EventResourceView != null)
                EventResourceView(new Uuid(node.Uuid), node.Src);
        }

        public bool ProjectLoaded
        {
            get { return m_project != null; }
        }

        public Project Project
        {
            get { return m_project; }
        }

        public ProjectView ProjectView
        {
            get { return m_projectView; }
        }

        public Viewer Viewer
        {
            set { m_projectView.Viewer = value; m_smartView.Viewer = value; m_folderView.Viewer = value; }
        }

        public ISettings Settings
        {
            set { m_projectView.Settings = value; m_smartView.Settings = value; m_folderView.Settings = value; }
        }

        public Stream OutputStream
        {
            set { m_projectView.OutputStream = value; m_smartView.OutputStream = value; m_folderView.OutputStream = value; }
        }

        /// <summary>
        /// Adds the host's object browser as the last tab.
        /// </summary>
        public void SetBrowserControl(Control browser)
        {
            AddTab("Browser", browser);
        }

        /// <summary>
        /// If the user cancels closing the current project, nothing changes. The new project is
        /// marked dirty and has no location, so closing it prompts to save and saving it goes
        /// through SaveAs.
        /// </summary>
        public void New()
        {
            if (!CloseProject())
                return;
            Project project = new Project();
            project.Root.Text = "Untitled";
            project.IsDirty = true;
            Bind(project);
        }

        public void LoadProject()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Project files (*." + ProjectWriter.kProjectExtension + ")|*." + ProjectWriter.kProjectExtension;
                // CloseProject runs only after the dialog returns OK, so cancelling the file
                // dialog leaves the current project open.
                if (dialog.ShowDialog() == DialogResult.OK && CloseProject())
                    LoadProject(dialog.FileName);
            }
        }

        /// <summary>
        /// Reads the project file and shows it in every view; objects it names that can't be found
        /// are reported as a warning.
        /// </summary>
        public void LoadProject(string path)
        {
            ProjectReader reader = new ProjectReader();
            Project project = reader.Read(path);
            // The project is bound even when objects were missing; the warning only reports how
            // many.
            if (reader.HasErrors && WriteWarning != null)
                WriteWarning(string.Format("{0}: {1} object(s) could not be found", path, reader.ErrorCount));
            Bind(project);
        }

        private void Bind(Project project)
        {
            m_project = project;
            // All three views first get the same project instance.
            foreach (BaseView view in new BaseView[] { m_projectView, m_smartView, m_folderView })
            {
                view.Project = project;
            }
            m_projectView.pv_Bind(true);
            // The smart view regroups the resources of its own copy, so the project tree keeps its own.
            m_smartView.Project = new Project(project);
            // The location is set on the copy explicitly so it matches the project that was read.
            m_smartView.Project.Location = project.Location;
            m_smartView.pv_Bind(true);
            m_folderView.pv_Bind(true);
        }

        public void Save()
        {
            if (m_project == null)
                return;
            // SaveAs sets Location and calls Save again, and that call then takes the write path
            // below.
            if (string.IsNullOrEmpty(m_project.Location))
            {
                SaveAs();
                return;
            }
            new ProjectWriter().Save(m_project);
            // The dirty flag is cleared only after the writer returns.
            m_project.IsDirty = false;
        }

        public void SaveAs()
        {
            if (m_project == null)
                return;
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "Project files (*." + ProjectWriter.kProjectExtension + ")|*." + ProjectWriter.kProjectExtension;
                // Cancelling here leaves Location unchanged and writes nothing.
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                m_project.Location = dialog.FileName;
            }
            Save();
        }

        /// <summary>
        /// Offers to save a changed project; false when the user cancels.
        /// </summary>
        public bool CloseProject()
        {
            if (m_project == null)
                return true;
            if (m_project.IsDirty)
            {
                DialogResult result = MessageBox.Show("Save changes to the project?", "Close project", MessageBoxButtons.YesNoCancel);
                if (result == DialogResult.Cancel)
                    return false;
                if (result == DialogResult.Yes)
                    Save();
            }
            // Every view is cleared before the project is dropped. Returning true lets New and
            // LoadProject continue.
            m_projectView.pv_Clear();
            m_smartView.pv_Clear();
            m_folderView.pv_Clear();
            m_project = null;
            return true;
        }

        /// <summary>
        /// Refreshes the package display in the project view, only while a project is loaded.
        /// </summary>
        public void PackageComplete()
        {
            if (m_project != null)
                m_projectView.pv_ShowPackages();
        }

        public void RunWizardComplete(string uuid, string title)
        {
            m_projectView.RunWizardComplete(uuid, title);
        }

        /// <summary>
        /// Passed to the project view only while a project is loaded. OnObjectTemplateUpdated
        /// follows the same rule.
        /// </summary>
        public void OnObjectClosed(Uuid uuid)
        {
            if (m_project != null)
                m_projectView.OnObjectClosed(uuid);
        }

        public void OnObjectTemplateUpdated(Uuid uuid)
        {
            if (m_project != null)
                m_projectView.OnObjectTemplateUpdated(uuid);
        }
    }
}
