/*
 * Watches the directory holding an object's definition and raises FileChanged only when the
 * object's resource or localisation file changes size. Register must run before any event arrives,
 * and Unregister detaches the handler, stops raising and disposes the watcher. OnChanged filters
 * events by file name and uses m_changing to drop events that arrive while subscribers are still
 * being notified.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Home.Object;

namespace Home.Editors.RepertoireEditor.ObjectEditor.ObjectWatcher
{
    public class ObjectWatcher
    {
        public event FileSystemEventHandler FileChanged
        {
            // The public event only wraps the private delegate field, which OnChanged invokes
            // directly.
            add { m_fileChanged += value; }
            remove { m_fileChanged -= value; }
        }

        public ObjectWatcher(IObjectDef objDefinition)
        {
            m_objDefinition = objDefinition;
        }

        public void Register()
        {
            // The whole directory is watched, not a single file, so changes to any file there
            // reach OnChanged and are filtered by name.
            string objectDirectory = Path.GetDirectoryName(m_objDefinition.Uri.AbsolutePath);
            //
            // Needed due to Spaces in paths
            //
            objectDirectory = Uri.UnescapeDataString(objectDirectory);
            m_watcher = new FileSystemWatcher(objectDirectory);

            //
            // Only Concerned with Changes in the files size
            //
            m_watcher.NotifyFilter = NotifyFilters.Size;
            m_watcher.Changed += OnChanged;
            m_watcher.EnableRaisingEvents = true;
        }
        public void Unregister()
        {
            m_watcher.Changed -= OnChanged;
            m_watcher.EnableRaisingEvents = false;
            m_watcher.Dispose();
        }
        protected virtual void OnChanged(object sender, FileSystemEventArgs e)
        {
            if (m_changing == true)
            {
                return;
            }
            string resourceRepertoireFilename = Path.GetFileName(m_objDefinition.ResourceFileUri.AbsolutePath);
            string localisationRepertoireFilename = Path.GetFileName(m_objDefinition.LocalisationFileUri.AbsolutePath);

            // e.Name is relative to the watched directory, so for files directly inside it this is
            // the plain file name; both comparisons are case-sensitive, and an event is kept if
            // either name matches.
            if (String.Compare(resourceRepertoireFilename, e.Name) != 0 &&
                String.Compare(localisationRepertoireFilename, e.Name) != 0)
            {
                return;
            }

            try
            {
                // The flag is cleared in finally, so an exception thrown by a subscriber does not
                // leave the watcher muted.
                m_changing = true;

                if(m_fileChanged != null)
                {
                    m_fileChanged(this, e);
                }
            }
            finally
            {
                m_changing = false;
            }
        }

        
        private IObjectDef m_objDefinition;
        private FileSystemWatcher m_watcher;

        private FileSystemEventHandler m_fileChanged;
        private bool m_changing = false;
    }
}
