/*
 * Keeps a searchable index of the object folder in step with the files on disk, and answers
 * searches from it. The constructor opens a repository over the object folder and builds the index
 * either inline or on a background thread. The build compares each object's file write times with
 * those stored at its last indexing, rewrites the objects that changed and deletes rows for
 * folders that are gone. Update, Create and Delete only queue jobs; a one-shot timer that restarts
 * on every queue runs Pump after a second of quiet, and Pump folds the jobs into delete and write
 * lists. Repository access from initialisation, the pump and searches goes through m_lock, while
 * the job list is guarded by a lock on itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Timers;

using Home.Core;
using Home.Object;
using Home.Object.Search;
using Home.Object.Database;
using Home.Object.Database.Objects;
using Home.ObjectDB;

namespace Home.Object.Service
{
    /// <summary>
    /// The object database service: keeps the object index (object.db in the object folder)
    /// in step with the object files, and answers searches from it. Changes are queued as
    /// update jobs and pumped into the database on a timer, or at once when Synchronous.
    /// </summary>
    public class ObjectService : IObjectService
    {
        public delegate void ObjectServiceEventHandler(string eventName);
        public delegate void SearchResults(List<ObjectInfo> results);

        #region Static

        /// <summary>
        /// Shared by every instance. The constructor reads it, so it must be set before
        /// construction to get the inline build; Queue reads it again on every call.
        /// </summary>
        private static bool ms_synchronous = false;

        /// <summary>
        /// When set, the database is built in the constructor and every update is written
        /// at once instead of through the update pump
        /// </summary>
        public static bool Synchronous
        {
            get { return ms_synchronous; }
            set { ms_synchronous = value; }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Rooted at ObjectManager.ObjectFolder; the build, the pump and the searches reach it
        /// under m_lock.
        /// </summary>
        private ObjectRepository m_repository;
        /// <summary>
        /// Serialises repository work between the initialising thread, the timer thread that runs
        /// Pump, and search threads.
        /// </summary>
        private readonly object m_lock = new object();

        // The update pump
        private List<DBUpdateJobItem> m_jobs = new List<DBUpdateJobItem>();
        /// <summary>
        /// Created on the first Queue call, so an instance that never queues never starts a timer.
        /// </summary>
        private System.Timers.Timer m_pumpTimer;
        /// <summary>
        /// In milliseconds. A pump runs one second after the last queued job, not one second after
        /// the first.
        /// </summary>
        private const double ms_pumpInterval = 1000.0;

        /// <summary>
        /// Set before the worker thread starts, so a second AsynchronousInitalize made straight
        /// after the first returns without starting another build.
        /// </summary>
        private bool m_isInitalizing = false;

        #endregion

        #region Events

        public event ObjectServiceEventHandler OnInitalizationComplete;
        public event ObjectServiceEventHandler OnInitalizationStart;
        public event SearchResults OnSearchComplete;

        /// <summary>
        /// Raised after the pump has written a batch of jobs
        /// </summary>
        public event EventHandler<HomeObjectDBUpdateEventArgs> OnUpdated;

        #endregion

        public ObjectService()
        {
            // Opening the repository here, before either build path, means the build and every
            // later call share this one repository.
            m_repository = new ObjectRepository(ObjectManager.ObjectFolder);

            // Synchronous mode blocks the constructor until the index is current; otherwise the
            // constructor returns at once and searches may run against a partly built index.
            if (ms_synchronous)
            {
                Initalize();
            }
            else
            {
                AsynchronousInitalize();
            }
        }

        #region Initialisation

        public bool IsInitalizing
        {
            get { return m_isInitalizing; }
        }

        public bool IsBlankDatabase()
        {
            return m_repository.IsBlankDatabase;
        }

        /// <summary>
        /// Brings the database up to date on a background thread, showing the
        /// "Rebuilding Object database" box while a blank database is filled
        /// </summary>
        public void AsynchronousInitalize()
        {
            // Prevents two builds from running at once over the same repository.
            if (m_isInitalizing)
            {
                return;
            }
            m_isInitalizing = true;

            Thread worker = new Thread(delegate()
            {
                try
                {
                    // If this throws, OnInitalizationComplete is never raised and only the flag is
                    // reset.
                    Initalize();
                }
                catch (Exception)
                {
                    // The index is only a search aid; a failed build leaves it as it was
                    m_isInitalizing = false;
                }
            });
            // A background thread does not keep the process alive if the application exits during
            // a long rebuild.
            worker.IsBackground = true;
            worker.Start();
        }

        /// <summary>
        /// Checks the database version, then indexes every object whose files changed since
        /// they were last indexed and drops the objects no longer on disk
        /// </summary>
        private void Initalize()
        {
            // The synchronous path reaches this method straight from the constructor without
            // passing the guard, so the flag is also set here.
            m_isInitalizing = true;
            if (OnInitalizationStart != null)
            {
                OnInitalizationStart("Initalization");
            }

            BuildingDBForm form = null;
            lock (m_lock)
            {
                m_repository.InitalizeDatabase();

                // The progress box is shown only when filling an empty index, in asynchronous
                // mode, in an interactive session.
                if (m_repository.IsBlankDatabase && !ms_synchronous && Environment.UserInteractive)
                {
                    form = new BuildingDBForm();
                    ShowForm(form);
                }

                // Maps each stored file path to the write time recorded when it was indexed;
                // lookups below lower-case the path first.
                Dictionary<string, DateTime> indexed = m_repository.ListOfFiles(ObjectManager.ObjectFolder);
                List<string> changed = new List<string>();
                List<string> onDisk = new List<string>();

                if (Directory.Exists(ObjectManager.ObjectFolder))
                {
                    foreach (string dir in Directory.GetDirectories(ObjectManager.ObjectFolder))
                    {
                        string uuid = Path.GetFileName(dir);
                        // A folder counts as an object only if its name is a valid Uuid and it
                        // holds the main object file. Other folders are skipped, so any rows they
                        // have are deleted below.
                        if (!Uuid.IsValid(uuid) || !File.Exists(Path.Combine(dir, ObjectManager.ObjectFilename)))
                        {
                            continue;
                        }
                        onDisk.Add(uuid);

                        foreach (KeyValuePair<string, DateTime> file in GetObjectFiles(dir))
                        {
                            DateTime when;
                            // A file that has no stored time, or whose time differs, marks the
                            // whole object as changed. The loop then breaks so the object is
                            // listed only once. Only files present on disk are compared.
                            if (!indexed.TryGetValue(file.Key.ToLower(), out when) || when != file.Value)
                            {
                                changed.Add(uuid);
                                break;
                            }
                        }
                    }
                }

                // Objects indexed but no longer on disk
                List<string> removed = new List<string>();
                // Collects rows whose uuid was not found among the valid folders just scanned.
                foreach (ObjectDb row in m_repository.FindAll())
                {
                    if (!onDisk.Contains(row.Uuid))
                    {
                        removed.Add(row.Uuid);
                    }
                }

                // Deletions run before writes, so the repository never holds rows for folders that
                // have been removed.
                m_repository.DeleteBulk(removed);
                WriteObjects(changed);
                // Clearing the blank flag stops the progress box from appearing on the next start.
                m_repository.IsBlankDatabase = false;
            }

            // The box is closed only after the lock is released and the index has been written.
            if (form != null)
            {
                CloseForm(form);
            }

            m_isInitalizing = false;
            if (OnInitalizationComplete != null)
            {
                OnInitalizationComplete("Initalization");
            }
        }

        /// <summary>
        /// Windows Forms needs an STA thread with its own message loop, and the caller is usually
        /// the worker thread. The form therefore runs on a new thread that is a background thread.
        /// </summary>
        private static void ShowForm(BuildingDBForm form)
        {
            Thread ui = new Thread(delegate()
            {
                System.Windows.Forms.Application.Run(form);
            });
            ui.IsBackground = true;
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
        }

        /// <summary>
        /// Close must run on the form's own thread, so it is posted there with BeginInvoke. Nothing
        /// is posted before the handle exists.
        /// </summary>
        private static void CloseForm(BuildingDBForm form)
        {
            try
            {
                if (form.IsHandleCreated)
                {
                    form.BeginInvoke(new System.Windows.Forms.MethodInvoker(form.Close));
                }
            }
            catch (InvalidOperationException)
            {
                // The form was never shown
            }
        }

        #endregion

        #region Update pump

        /// <summary>
        /// Queues an object to be indexed again
        /// </summary>
        public void Update(Uuid uuid)
        {
            Queue(new DBUpdateJobItem(uuid.ToString(), DBUpdateJobType.Update));
        }

        /// <summary>
        /// Queues a new object to be indexed; the returned id is the job's, not the object's
        /// </summary>
        public Guid Create(Uuid uuid)
        {
            // The returned Guid is newly generated and unrelated to the object's Uuid.
            Queue(new DBUpdateJobItem(uuid.ToString(), DBUpdateJobType.Add));
            return Guid.NewGuid();
        }

        public void Delete(Uuid uuid)
        {
            Queue(new DBUpdateJobItem(uuid.ToString(), DBUpdateJobType.Remove));
        }

        public bool Exists(Uuid uuid)
        {
            // Reads under m_lock, so it waits for any build or pump that is in progress.
            lock (m_lock)
            {
                return m_repository.Exists(uuid.ToString());
            }
        }

        private void Queue(DBUpdateJobItem job)
        {
            lock (m_jobs)
            {
                // Duplicate detection relies on the Equals defined by DBUpdateJobItem.
                if (!m_jobs.Contains(job))
                {
                    m_jobs.Add(job);
                }
            }

            if (ms_synchronous)
            {
                // In synchronous mode every job is written on the caller's thread before Queue
                // returns.
                Pump();
                return;
            }

            if (m_pumpTimer == null)
            {
                m_pumpTimer = new System.Timers.Timer(ms_pumpInterval);
                // AutoReset false makes the timer fire once per start; Elapsed runs Pump on a
                // thread-pool thread.
                m_pumpTimer.AutoReset = false;
                m_pumpTimer.Elapsed += delegate(object sender, ElapsedEventArgs e) { Pump(); };
            }
            // Stopping and restarting resets the countdown. For example, jobs queued at 0, 400 and
            // 900 ms are all written in a single pump at about 1900 ms.
            m_pumpTimer.Stop();
            m_pumpTimer.Start();
        }

        /// <summary>
        /// Writes the queued jobs to the database
        /// </summary>
        public void Pump()
        {
            List<DBUpdateJobItem> jobs;
            lock (m_jobs)
            {
                // Taking a copy and clearing the list under the lock means jobs queued while this
                // pump writes are left for the next pump.
                jobs = new List<DBUpdateJobItem>(m_jobs);
                m_jobs.Clear();
            }
            if (jobs.Count == 0)
            {
                return;
            }

            List<string> write = new List<string>();
            List<string> remove = new List<string>();
            // Folds jobs in queue order. [Update A, Remove A, Add B, Update B] gives remove [A]
            // and write [B]. [Remove A, Update A] gives both remove [A] and write [A], and because
            // deletes run first, A is re-indexed. Jobs of type None are ignored.
            foreach (DBUpdateJobItem job in jobs)
            {
                if (job.Type == DBUpdateJobType.Remove)
                {
                    remove.Add(job.ObjUID);
                    write.Remove(job.ObjUID);
                }
                else if (job.Type != DBUpdateJobType.None && !write.Contains(job.ObjUID))
                {
                    write.Add(job.ObjUID);
                }
            }

            lock (m_lock)
            {
                // Makes sure the database exists before any delete or write in this pump.
                m_repository.EnsureDatabase();
                m_repository.DeleteBulk(remove);
                WriteObjects(write);
            }

            if (OnUpdated != null)
            {
                // Handlers receive the raw job list, not the folded one. They are called outside
                // m_lock on the pump's thread.
                OnUpdated(this, new HomeObjectDBUpdateEventArgs(jobs));
            }
        }

        /// <summary>
        /// Replaces the rows of the given objects with their current content
        /// </summary>
        private void WriteObjects(List<string> uuids)
        {
            List<ObjectDb> rows = new List<ObjectDb>();
            List<string> stale = new List<string>();
            foreach (string uuid in uuids)
            {
                string dir = Path.Combine(ObjectManager.ObjectFolder, uuid);
                // An object that ObjectManager cannot return is skipped, and its existing rows are
                // left untouched.
                IObjectDef o = ObjectManager.Instance == null ? null : ObjectManager.Instance.GetObject(uuid);
                if (o == null)
                {
                    continue;
                }
                stale.Add(uuid);
                rows.Add(ToObjectDb(o, dir));
            }

            // Deletes the old rows and path records of each object that is about to be rewritten,
            // so UpdateBulk adds fresh rows instead of mixing old and new.
            m_repository.DeleteBulk(stale);
            m_repository.DeletePathsBulk(FilesOf(stale));
            m_repository.UpdateBulk(rows);
        }

        private Dictionary<string, DateTime> FilesOf(List<string> uuids)
        {
            Dictionary<string, DateTime> files = new Dictionary<string, DateTime>();
            foreach (string uuid in uuids)
            {
                foreach (KeyValuePair<string, DateTime> file in GetObjectFiles(Path.Combine(ObjectManager.ObjectFolder, uuid)))
                {
                    // Paths from different object folders never clash, so this merge keeps every
                    // file.
                    files[file.Key] = file.Value;
                }
            }
            return files;
        }

        private static Dictionary<string, DateTime> GetObjectFiles(string dir)
        {
            Dictionary<string, DateTime> files = new Dictionary<string, DateTime>();
            // Only names in ObjectFilenames that exist in the folder are included, keyed by full
            // path and valued with the local last-write time.
            foreach (string name in ObjectManager.ObjectFilenames)
            {
                string path = Path.Combine(dir, name);
                if (File.Exists(path))
                {
                    files[path] = File.GetLastWriteTime(path);
                }
            }
            return files;
        }

        /// <summary>
        /// The index rows of one object: header name, components and their plain values,
        /// metadata, resources, localised phrases and thumbnails
        /// </summary>
        private static ObjectDb ToObjectDb(IObjectDef o, string dir)
        {
            ObjectDb row = new ObjectDb();
            // Every child row below receives Guid.Empty as its id.
            Guid id = Guid.Empty;
            row.Uuid = o.Uuid.ToString();

            ObjectComponent header = o.GetComponent("header");
            object name = header == null ? null : header.GetData("name");
            // The name comes from the header component's "name" data. It is an empty string when
            // there is no header or no name.
            row.Name = name == null ? string.Empty : name.ToString();

            foreach (ObjectComponent component in o.Components.Values)
            {
                row.Components.Add(new ComponentDb(component.Type, id));
                foreach (KeyValuePair<string, object> entry in component.GetData())
                {
                    // Only plain values are indexed. Nulls, nested bags and lists are skipped.
                    if (entry.Value == null || entry.Value is ObjectBag || entry.Value is ObjectList)
                    {
                        continue;
                    }
                    // The type column holds the short CLR name; a value of 5 is stored as "Int32".
                    EntryDb e = new EntryDb(entry.Key, entry.Value, entry.Value.GetType().Name, id);
                    e.ComponentType = component.Type;
                    row.DefaultBag.Add(e);
                }
            }

            if (o.Metadata != null)
            {
                foreach (ObjectMetadataItem item in o.Metadata.All)
                {
                    row.MetaData.Add(new MetaDataDb(item.Name, item.Value, id));
                }
            }

            foreach (ObjectResource resource in o.Resources)
            {
                ObjectLocalResource local = resource as ObjectLocalResource;
                // A resource that is not local is read as external, and its ExternalName is stored
                // in place of a file path.
                string path = local != null ? local.File : ((ObjectExternalResource)resource).ExternalName;
                row.Resources.Add(new ResourceDb(resource.Name, path, resource.Type, id));
            }

            foreach (ObjectLocalisedItem item in o.LocalisedItems)
            {
                foreach (KeyValuePair<string, string> phrase in item.Phrases)
                {
                    // Writes one row for each phrase of each localised item, carrying the item's
                    // Reference along with the phrase's key and value.
                    row.Localization.Add(new LocalizationDb(item.Reference, phrase.Key, phrase.Value, id));
                }
            }

            if (o.Odc != null)
            {
                foreach (OdcData data in o.Odc.OdcData)
                {
                    row.Images.Add(new ImagesDb(data.Language, data.SmallImage, data.MakerImage, data.LargeImage, id));
                }
            }

            // These write times are what the next Initalize compares against to decide whether the
            // object changed.
            row.PhysicalFiles = GetObjectFiles(dir);
            return row;
        }

        #endregion

        #region Searching

        /// <summary>
        /// Searches for the query's terms; the search box gives one Term, which is split into
        /// words. No terms at all finds every object.
        /// </summary>
        public List<ObjectInfo> Find(SearchQuery query)
        {
            if (query.Terms == null)
            {
                // The query is changed in place. "  red\tcar " becomes ["red", "car"]; a term that
                // is null or only whitespace gives no terms.
                query.Terms = (query.Term ?? string.Empty).Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            }
            // With no terms, every indexed object is returned.
            if (query.Terms.Length == 0)
            {
                return FindAllObjects();
            }
            lock (m_lock)
            {
                return ToObjectInfos(m_repository.Find(query));
            }
        }

        public List<ObjectInfo> FindAllObjects()
        {
            lock (m_lock)
            {
                return ToObjectInfos(m_repository.FindAll());
            }
        }

        /// <summary>
        /// Objects that hold every one of the given components
        /// </summary>
        public List<ObjectInfo> FindByComponent(IEnumerable<string> components)
        {
            List<KeyValuePair<string, SearchParam>> search = new List<KeyValuePair<string, SearchParam>>();
            foreach (string component in components)
            {
                // One entry is built for each requested component, keyed by the component name.
                search.Add(new KeyValuePair<string, SearchParam>(component, new SearchParam(component, true)));
            }
            lock (m_lock)
            {
                return ToObjectInfos(m_repository.FindComponent(search));
            }
        }

        public List<ObjectInfo> FindByResource(string resourcePath)
        {
            lock (m_lock)
            {
                return ToObjectInfos(m_repository.FindByResource(resourcePath));
            }
        }

        public List<ObjectInfo> FindByUuid(string uuid)
        {
            lock (m_lock)
            {
                return ToObjectInfos(m_repository.FindByUuid(uuid));
            }
        }

        public List<ObjectInfo> FindByUuids(List<Uuid> uuids)
        {
            List<string> list = new List<string>();
            foreach (Uuid uuid in uuids)
            {
                list.Add(uuid.ToString());
            }
            lock (m_lock)
            {
                return ToObjectInfos(m_repository.FindByUuids(list));
            }
        }

        public List<ObjectInfo> CharacterComponentSearch(string component, string type, string rig, string uuid, string name)
        {
            lock (m_lock)
            {
                return ToObjectInfos(m_repository.CharacterComponentSearch(component, type, rig, uuid, name));
            }
        }

        /// <summary>
        /// Searches every field for the term on a background thread and raises OnSearchComplete
        /// </summary>
        public void PerformSearch(string searchTerm)
        {
            SearchQuery query = new SearchQuery();
            query.Term = searchTerm;
            // Flags every searchable field in the query before the background search runs.
            query.SetAll(true);

            Thread worker = new Thread(delegate()
            {
                List<ObjectInfo> results = Find(query);
                if (OnSearchComplete != null)
                {
                    // Raised on the worker thread, so UI handlers must marshal back to their own
                    // thread. If an initialisation or pump holds m_lock, the search waits for it
                    // first.
                    OnSearchComplete(results);
                }
            });
            worker.IsBackground = true;
            worker.Start();
        }

        private List<ObjectInfo> ToObjectInfos(List<ObjectDb> rows)
        {
            List<ObjectInfo> result = new List<ObjectInfo>();
            // A null result from the repository becomes an empty list rather than null.
            if (rows == null)
            {
                return result;
            }

            // Fills NameLocalized and ThumbLocalized on the rows in place for the current culture;
            // these fields are read below.
            m_repository.LocalizeObjectDbList(rows, Config.Instance.CurrentCulture.Name);
            foreach (ObjectDb row in rows)
            {
                ObjectInfo info = new ObjectInfo();
                info.Uuid = new Uuid(row.Uuid);
                info.Name = row.Name;
                info.NameLocalized = row.NameLocalized;
                info.ThumbnailPath = row.ThumbLocalized;
                result.Add(info);
            }
            return result;
        }

        #endregion

        #region Labels

        public bool CreateLabel(string label)
        {
            lock (m_lock)
            {
                return m_repository.CreateLabel(label);
            }
        }

        public bool DeleteLabel(string label)
        {
            // The repository keeps labels but has no way to remove one
            return false;
        }

        public void Label(string[] Uuid, string label)
        {
            // The repository has no way to label objects
        }

        public bool LabelExists(string label)
        {
            lock (m_lock)
            {
                return m_repository.LabelExists(label);
            }
        }

        public bool LabelHasObjects(string label)
        {
            lock (m_lock)
            {
                return m_repository.LabelHasObjects(label);
            }
        }

        public void Delabel(string[] Uuid, string label)
        {
            // The repository has no way to label objects
        }

        #endregion
    }
}
