using System.IO;
using Home.Object;
using Home.Object.Templates;

namespace Home.ObjectEditor
{
    /// <summary>
    /// Brings objects up to date: an object made from an older template version is updated from
    /// its template, and the object is written again in the current format.
    /// </summary>
    public class ObjectUpdater
    {
        /// <summary>
        /// Updates one object; with save true it is written back to disk.
        /// </summary>
        public bool Update(IObjectDef objectDef, bool save)
        {
            if (objectDef == null)
            {
                return false;
            }
            bool updated = false;
            if (objectDef.CreatedFromTemplate() && TemplateManager.RequiresUpdate(objectDef))
            {
                updated = TemplateManager.UpdateObjectFromTemplate(objectDef);
            }
            if (save)
            {
                objectDef.Write();
            }
            return updated;
        }

        /// <summary>
        /// Updates and writes every object in the object folder.
        /// </summary>
        public int UpdateAll()
        {
            int count = 0;
            string folder = ObjectManager.ObjectFolder;
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return count;
            }
            foreach (string dir in Directory.GetDirectories(folder))
            {
                IObjectDef objectDef = ObjectManager.Instance.TryGetObject(new Uuid(Path.GetFileName(dir)));
                if (objectDef != null)
                {
                    Update(objectDef, true);
                    count++;
                }
            }
            return count;
        }
    }
}
