/*
 * Collects the files that object, scene and project assets depend on into catalogues, then copies,
 * moves or Perforce-integrates them from a source root into a destination root. Callers first add
 * assets with AddAsset. Each added asset builds a catalogue, runs its Find, and pulls in Maya
 * source catalogues for any .mdl or .ani file it lists. Copy, Move or their async forms then walk
 * the gathered catalogues, placing each file under a build, artsource or intermediate folder of
 * the destination. Progress and completion are raised through OnProgress and OnCompleted, either
 * directly or through a BackgroundWorker once an async call has created one. Sources that CopyFile
 * has already copied are remembered, so one instance never copies the same source path twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Home.Core;
using Home.SCM;
using Home.Assets.Packaging;
using static Home.Assets.Packaging.Events;
using P4API;
using System.ComponentModel;
using System.IO;

namespace Home.Internal.Migration.Content
{
    public class Mover
    {
        #region Private: Variable

        /// <summary>
        /// Simplified source root. It is also the prefix replaced by the destination root when
        /// intermediate file paths are rebuilt.
        /// </summary>
        private string m_srcRoot;
        private string m_buildFolder;
        private string m_intermediateFolder;
        private string m_artsourceFolder;
        /// <summary>
        /// Passed to File.Copy, so existing destination files are replaced. Only the constructor
        /// sets it, always to true.
        /// </summary>
        private bool m_overwrite;
        /// <summary>
        /// When true, Copy and Move go through Perforce integrate instead of plain file copies.
        /// </summary>
        private bool m_scm;

        /// <summary>
        /// Null until the first CopyAsync or MoveAsync call. Once set, every report goes through
        /// the worker and ReportCompleted stops raising OnCompleted itself. It is only ever set to
        /// null in the constructor.
        /// </summary>
        private BackgroundWorker m_backgroundWorker;

        /// <summary>
        /// Filled in AddAsset order. Each object or scene catalogue is followed by the Maya
        /// catalogues found for its .mdl and .ani files.
        /// </summary>
        private List<AssetCatalogue> m_catalogues;
        /// <summary>
        /// Source paths that CopyFile has copied successfully. The check is an exact string match
        /// and lasts for the life of the instance.
        /// </summary>
        private List<String> m_completed;

        #endregion

        #region Public: Constructor

        public Mover(string srcRoot)
            : this(srcRoot, false)
        {

        }

        /// <summary>
        /// Derives the Build, Intermediate and ArtSource folders from the source root. For example,
        /// a root of C:\Src gives C:\Src\Build for object and scene catalogues and C:\Src\ArtSource
        /// for Maya lookups.
        /// </summary>
        public Mover(string srcRoot, bool scm)
        {
            m_srcRoot = PathUtils.SimplifyPath(srcRoot);
            m_buildFolder = PathUtils.SimplifyPath(Path.Combine(m_srcRoot, "Build"));
            m_intermediateFolder = PathUtils.SimplifyPath(Path.Combine(m_srcRoot, "Intermediate"));
            m_artsourceFolder = PathUtils.SimplifyPath(Path.Combine(m_srcRoot, "ArtSource"));
            m_overwrite = true;
            m_scm = scm;
            m_catalogues = new List<AssetCatalogue>();
            this.m_backgroundWorker = null;

            m_completed = new List<String>();
        }

        #endregion

        #region Public: Methods

        /// <summary>
        /// Picks the catalogue type from the extension, compared in lower case, so a file named
        /// Foo.OXML is accepted. A path with no extension gives an empty string and falls through
        /// to the exception.
        /// </summary>
        public void AddAsset(string path)
        {
            if (Path.GetExtension(path).ToLower() == ".oxml")
            {
                AddObject(path);
            }
            else if (Path.GetExtension(path).ToLower() == ".scene")
            {
                AddScene(path);
            }
            else if (Path.GetExtension(path).ToLower() == ".scproj")
            {
                AddScene(path);
            }
            else
            {
                throw new ArgumentException("File must be a .scene file, .scproj file or a .oxml file");
            }
        }

        /// <summary>
        /// Passes deleteSrc as true. Without SCM, each source file is deleted after its copy. With
        /// SCM, files are integrated and then deleted through the source control provider.
        /// </summary>
        public void Move(string dstRoot)
        {
            Copy(dstRoot, true);
        }

        /// <summary>
        /// With SCM on, this only integrates and never calls ReportCompleted. Completion is then
        /// signalled only by the worker's completed handler when the call runs asynchronously.
        /// </summary>
        public void Copy(string dstRoot)
        {
            if (m_scm == true)
            {
                PerforceIntegrate(dstRoot);
            }
            else
            {
                Copy(dstRoot, false);   
            }
        }

        public void CopyAsync(string dstRoot)
        {
            // The worker is created only once and is never cleared, so later async calls on the
            // same instance return without doing anything.
            if (m_backgroundWorker == null)
            {
                m_backgroundWorker = new BackgroundWorker();
                m_backgroundWorker.WorkerReportsProgress = true;
                m_backgroundWorker.DoWork += new DoWorkEventHandler(
                        (object sender, DoWorkEventArgs args) =>
                        {
                            Copy(dstRoot);
                        });

                // BackgroundWorker raises ProgressChanged on the synchronization context of the
                // thread that started it, when there is one. Every report passes a string message
                // as UserState.
                m_backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(
                        (object sender, ProgressChangedEventArgs args) =>
                        {
                            this.Progress(args.ProgressPercentage, args.UserState.ToString());
                        });

                // An exception thrown inside Copy ends the work. It is turned into an error
                // progress message here, and OnCompleted is still raised afterwards.
                m_backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                        (object sender, RunWorkerCompletedEventArgs args) =>
                        {
                            if (args.Error != null)
                            {
                                this.Progress(0, String.Format("Error: {0}", args.Error.Message));
                            }
                            this.Completed();
                        });

                m_backgroundWorker.RunWorkerAsync();
            }
        }

        public void MoveAsync(string dstRoot)
        {
            if (m_backgroundWorker == null)
            {
                m_backgroundWorker = new BackgroundWorker();
                m_backgroundWorker.WorkerReportsProgress = true;
                m_backgroundWorker.DoWork += new DoWorkEventHandler(
                        (object sender, DoWorkEventArgs args) =>
                        {
                            Move(dstRoot);
                        });

                m_backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(
                        (object sender, ProgressChangedEventArgs args) =>
                        {
                            this.Progress(args.ProgressPercentage, args.UserState.ToString());
                        });

                m_backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                        (object sender, RunWorkerCompletedEventArgs args) =>
                        {
                            if (args.Error != null)
                            {
                                this.Progress(0, String.Format("Error: {0}", args.Error.Message));
                            }
                            this.Completed();
                        });

                m_backgroundWorker.RunWorkerAsync();
            }
        }
        #endregion

        #region Public: Properties

        /// <summary>
        /// Returns the live list, not a copy, so a caller's changes affect what later transfers
        /// process.
        /// </summary>
        public List<AssetCatalogue> Catalogues
        {
            get { return m_catalogues; }
        }

        #endregion

        #region Private : Methods (Add)

        /// <summary>
        /// The handlers are attached before Find so that progress raised during the search is
        /// forwarded. The catalogue is added only after Find returns. If the catalogue raises its
        /// own completed event while no worker exists, this mover's OnCompleted fires as well.
        /// </summary>
        private void AddObject(string path)
        {
            ObjectCatalogue oc = new ObjectCatalogue(path, m_buildFolder);
            oc.OnInfoProgress += new Home.Assets.Packaging.Events.ProgressHandler(ReportProgress);
            oc.OnErrorProgress += new Home.Assets.Packaging.Events.ProgressHandler(ReportErrorProgress);
            oc.OnCompleted += new Home.Assets.Packaging.Events.CompletedHandler(ReportCompleted);
            oc.Find();
            m_catalogues.Add(oc);

            // Runs after the add, so each object's Maya catalogues follow it in the list.
            AddMayaResources(oc);
        }

        private void AddScene(string path)
        {
            SceneCatalogue sc = new SceneCatalogue(path, m_buildFolder);
            sc.OnInfoProgress += new Home.Assets.Packaging.Events.ProgressHandler(ReportProgress);
            sc.OnErrorProgress += new Home.Assets.Packaging.Events.ProgressHandler(ReportErrorProgress);
            sc.OnCompleted += new Home.Assets.Packaging.Events.CompletedHandler(ReportCompleted);
            sc.Find();
            m_catalogues.Add(sc);

            AddMayaResources(sc);
        }

        /// <summary>
        /// For each .mdl or .ani key, tries the candidate Maya paths under ArtSource in order and
        /// catalogues only the first one that exists. Two models that map to the same Maya file
        /// each add their own catalogue.
        /// </summary>
        private void AddMayaResources(AssetCatalogue ac)
        {
            foreach (string file in ac.Files.Keys)
            {
                if ((Path.GetExtension(file).ToLower() == ".mdl") || (Path.GetExtension(file).ToLower() == ".ani"))
                {
                    MayaCatalogue mc = null;
                    List<string> possiblePaths = GetPossibleMayaPathsForMdlOrAni(file);
                    
                    bool bFound = false;
                    foreach (string possiblePath in possiblePaths)
                    {
                        // Catalogue keys are paths relative to their folder, so each candidate is
                        // resolved against the ArtSource folder.
                        string mayaPath = Path.Combine(m_artsourceFolder, possiblePath);
                        if (File.Exists(mayaPath))
                        {
                            bFound = true;
                            mc = new MayaCatalogue(mayaPath, m_artsourceFolder);
                            mc.OnInfoProgress += new Home.Assets.Packaging.Events.ProgressHandler(ReportProgress);
                            mc.OnErrorProgress += new Home.Assets.Packaging.Events.ProgressHandler(ReportErrorProgress);
                            mc.OnCompleted += new Home.Assets.Packaging.Events.CompletedHandler(ReportCompleted);
                            mc.Find();
                            m_catalogues.Add(mc);

                            // Stops at the first match, so a file without the LOD suffix is
                            // preferred over the .ma or .mb file that keeps it.
                            break;
                        }
                    }
                    // A missing Maya file is only reported. It does not stop the other files from
                    // being processed.
                    if (!bFound)
                    {
                        // Failed
                        ReportErrorProgress(String.Format("Couldn't find maya file for {0}", file));
                    }
                }
            }
        }

        #endregion

        #region Private : Methods (Copy)

        /// <summary>
        /// Carries out the transfer for every catalogue. File keys are joined to their folder
        /// values to form source paths, and intermediate files are already full paths. Per-file
        /// failures are reported and skipped rather than thrown.
        /// </summary>
        private void Copy(string dstRoot, bool deleteSrc)
        {
            if (m_scm == true)
            {
                ReportProgress("Begin Perforce Integrate");
                PerforceIntegrate(dstRoot);

                // Deletion runs only after integration has been issued for every catalogue.
                if (deleteSrc == true)
                {
                    ReportProgress("Begin Delete");
                    ISourceControlProvider provider = SourceControlManager.GetProvider();
                    int count = 0;
                    foreach (AssetCatalogue ac in m_catalogues)
                    {
                        // The percentage here is per catalogue and uses integer division. For
                        // example, 1 of 3 catalogues gives 33, and the last catalogue reports 66,
                        // never 100.
                        int percentage = count * 100 / m_catalogues.Count;

                        // Project Files
                        List<string> files = new List<string>();
                        foreach (KeyValuePair<string, string> file in ac.Files)
                        {
                            string srcFile = Path.Combine(file.Value, file.Key);
                            files.Add(srcFile);
                        }
                        if (files.Count > 0)
                        {
                            // Each catalogue's files are deleted in one batch. Warnings are
                            // reported through the error path too, so they also get the Error:
                            // prefix.
                            SourceControlResult s1 = provider.Delete(files.ToArray());
                            foreach (string e in s1.Errors)
                            {
                                ReportErrorProgress(percentage, e);
                            }
                            foreach (string e in s1.Warnings)
                            {
                                ReportErrorProgress(percentage, e);
                            }
                        }

                        // Intermediate Files
                        if (ac.IntermediateFiles.Length > 0)
                        {
                            SourceControlResult s2 = provider.Delete(ac.IntermediateFiles);
                            foreach (string e in s2.Errors)
                            {
                                ReportErrorProgress(percentage, e);
                            }
                            foreach (string e in s2.Warnings)
                            {
                                ReportErrorProgress(percentage, e);
                            }
                        }

                        count++;
                    }
                }
            }
            else
            {
                foreach (AssetCatalogue ac in m_catalogues)
                {
                    // Project Files
                    int count = 0;
                    foreach (KeyValuePair<string, string> file in ac.Files)
                    {
                        string srcPath = file.Value;
                        string srcFile = file.Key;
                        string srcTotalFile = Path.Combine(srcPath, srcFile);

                        // The destination subfolder comes from the source folder's name. A folder
                        // under Build lands in dstRoot\build, and a folder matching none of the
                        // names lands directly in dstRoot.
                        string subfolder = GetSubFolder(srcPath);
                        if (subfolder != null)
                        {
                            subfolder = Path.Combine(dstRoot, subfolder);
                        }
                        else
                        {
                            subfolder = dstRoot;
                        }
                        string dstTotalFile = Path.Combine(subfolder, srcFile);

                        // This percentage restarts at zero for each catalogue. For example, the
                        // 4th of 8 files (count 3) gives 300 / 8 = 37.
                        int percentage = count * 100 / ac.Files.Count;
                        // Every exception is reported as an ordinary progress message and the loop
                        // moves on. A failed file is therefore neither deleted nor recorded as
                        // completed.
                        try
                        {
                            CopyFile(srcTotalFile, dstTotalFile, deleteSrc);
                            ReportProgress(percentage, String.Format("{0} -> {1}", srcTotalFile, dstTotalFile));
                        }
                        catch (DirectoryNotFoundException e)
                        {
                            ReportProgress(percentage, e.Message);
                        }
                        catch (FileNotFoundException e)
                        {
                            ReportProgress(percentage, e.Message);
                        }
                        catch (Exception e)
                        {
                            ReportProgress(percentage, e.Message);
                        }

                        count++;
                    }

                    // Intermediate Files
                    count = 0;
                    foreach (string file in ac.IntermediateFiles)
                    {
                        string srcTotalFile = file;

                        string subfolder = GetSubFolder(ac.Root);
                        if (subfolder != null)
                        {
                            subfolder = Path.Combine(dstRoot, subfolder);
                        }
                        else
                        {
                            subfolder = dstRoot;
                        }
                        // Builds the destination by swapping the source root for dstRoot in the
                        // lower-cased path. For example, C:\Src\Intermediate\Foo.bin with root
                        // C:\Src and destination D:\Dst gives D:\Dst\intermediate\foo.bin, so
                        // everything after the root comes out in lower case.
                        string dstTotalFile = file.ToLower().Replace(m_srcRoot.ToLower(), dstRoot);

                        int percentage = count * 100 / ac.IntermediateFiles.Length;
                        try
                        {
                            CopyFile(srcTotalFile, dstTotalFile, deleteSrc);
                            ReportProgress(percentage, String.Format("{0} -> {1}", srcTotalFile, dstTotalFile));
                        }
                        catch (DirectoryNotFoundException e)
                        {
                            ReportProgress(percentage, e.Message);
                        }
                        catch (FileNotFoundException e)
                        {
                            ReportProgress(percentage, e.Message);
                        }
                        catch (Exception e)
                        {
                            ReportProgress(percentage, e.Message);
                        }

                        count++;
                    }
                }
            }

            // Raises OnCompleted directly only when no worker exists. In the async case, the
            // worker's completed handler raises it instead.
            ReportCompleted();
        }

        /// <summary>
        /// Issues one p4 integ command per file, using the same destination mapping as the plain
        /// copy. The results of these commands are not read here.
        /// </summary>
        private void PerforceIntegrate(string dstRoot)
        {
            P4Connection p4Conn = new P4Connection();

            foreach (AssetCatalogue ac in m_catalogues)
            {
                foreach (KeyValuePair<string, string> file in ac.Files)
                {
                    string srcPath = file.Value;
                    string srcFile = file.Key;

                    string srcTotalFile = Path.Combine(srcPath, srcFile);

                    string subfolder = GetSubFolder(srcPath);
                    if (subfolder != null)
                    {
                        subfolder = Path.Combine(dstRoot, subfolder);
                    }
                    else
                    {
                        subfolder = dstRoot;
                    }

                    string dstTotalFile = Path.Combine(subfolder, srcFile);
                    // Clears a writable file at the destination before integrating. A read-only
                    // file there is left in place.
                    DeleteWritableFile(dstTotalFile);

                    p4Conn.Run("integ", srcTotalFile, dstTotalFile);
                }

                foreach (string srcTotalFile in ac.IntermediateFiles)
                {
                    string subfolder = GetSubFolder(ac.Root);
                    if (subfolder != null)
                    {
                        subfolder = Path.Combine(dstRoot, subfolder);
                    }
                    else
                    {
                        subfolder = dstRoot;
                    }

                    string dstTotalFile = srcTotalFile.ToLower().Replace(m_srcRoot.ToLower(), dstRoot);
                    DeleteWritableFile(dstTotalFile);
                    p4Conn.Run("integ", srcTotalFile, dstTotalFile);
                }
            }
        }

        /// <summary>
        /// Does nothing when the file is missing or marked read-only.
        /// </summary>
        private void DeleteWritableFile(string path)
        {
            if (File.Exists(path) == true)
            {
                if ((File.GetAttributes(path) & FileAttributes.ReadOnly) != FileAttributes.ReadOnly)
                {
                    File.Delete(path);
                }
            }
        }

        /// <summary>
        /// Copies one file, creating the destination folder if needed. A source that has already
        /// been copied by this instance is skipped silently, even when the destination differs.
        /// </summary>
        private void CopyFile(string src, string dst, bool deleteSrc)
        {
            if (this.m_completed.Contains(src) == true)
            {
                return;
            }

            // if the root folder doesn't exist, the file can't be copied
            if (Directory.Exists(Path.GetDirectoryName(dst)) == false)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(dst));
            }

            File.Copy(src, dst, m_overwrite);
            // Clears attributes on the copy, so a read-only source does not produce a read-only
            // destination file.
            File.SetAttributes(dst, FileAttributes.Normal);

            if (deleteSrc == true)
            {
                // The source is deleted only after the copy and the attribute change have both
                // succeeded.
                File.Delete(src);
            }

            // A source is recorded only after every step has succeeded, so a failed copy can be
            // tried again in a later call.
            m_completed.Add(src);
        }

        /// <summary>
        /// Matches by substring, ignoring case, and checks build first. For example,
        /// C:\Build\ArtSource\x returns build, and C:\Rebuilder\x also returns build.
        /// </summary>
        private string GetSubFolder(string path)
        {
            if (path.ToLower().Contains("build"))
            {
                return "build";
            }
            else if (path.ToLower().Contains("artsource"))
            {
                return "artsource";
            }
            else if (path.ToLower().Contains("intermediate"))
            {
                return "intermediate";
            }
            return null;
        }

        #endregion

        #region Private : Methods (Path)
        /// <summary>
        /// Removes every _lod1, _lod2 and _lod3 anywhere in the path, with case-sensitive matching.
        /// For example, hero_lod2.ma becomes hero.ma.
        /// </summary>
        private string StripLod123(string path)
        {
            List<string> lod123 = new List<string>(new string[] { "_lod1", "_lod2", "_lod3" });
            foreach(string lod in lod123)
            {
                path = path.Replace(lod, "");
            }
            return path;
        }

        /// <summary>
        /// Returns four candidates in priority order: the stripped .ma path, the .ma path, the
        /// stripped .mb path, then the .mb path. For chars\hero_lod1.mdl these are chars\hero.ma,
        /// chars\hero_lod1.ma, chars\hero.mb and chars\hero_lod1.mb. When there is no LOD suffix,
        /// the pairs are identical.
        /// </summary>
        public List<string> GetPossibleMayaPathsForMdlOrAni(string path)
        {
            return new List<string>(new string[]
            {
                StripLod123(Path.ChangeExtension(path, ".ma")),
                Path.ChangeExtension(path, ".ma"),
                StripLod123(Path.ChangeExtension(path, ".mb")),
                Path.ChangeExtension(path, ".mb")
            });
        }
        #endregion

        #region Public : Events
        public event ProgressHandler OnProgress;
        public event CompletedHandler OnCompleted;
        #endregion

        #region Protected : Methods

        /// <summary>
        /// Reports an informational message with 0 percent, through the worker when one exists.
        /// </summary>
        protected void ReportProgress(string message)
        {
            int percentage = 0;
            if (m_backgroundWorker != null)
            {
                m_backgroundWorker.ReportProgress(percentage, message);
            }
            else
            {
                this.Progress(percentage, message);
            }
        }

        protected void ReportErrorProgress(string message)
        {
            ReportErrorProgress(0, message);
        }

        /// <summary>
        /// Adds the Error: prefix before routing the message the same way as ordinary progress.
        /// </summary>
        protected void ReportErrorProgress(int percentage, string message)
        {
            message = String.Format("Error: {0}", message);
            if (m_backgroundWorker != null)
            {
                m_backgroundWorker.ReportProgress(percentage, message);
            }
            else
            {
                this.Progress(percentage, message);
            }
        }

        protected void ReportProgress(int percentage, string message)
        {
            if (m_backgroundWorker != null)
            {
                m_backgroundWorker.ReportProgress(percentage, message);
            }
            else
            {
                this.Progress(percentage, message);
            }
        }

        /// <summary>
        /// Does nothing while a worker exists, so the async path raises OnCompleted exactly once,
        /// from RunWorkerCompleted.
        /// </summary>
        protected void ReportCompleted()
        {
            if (m_backgroundWorker == null)
            {
                this.Completed();
            }
        }

        /// <summary>
        /// Raises OnProgress only when a handler is attached. With no handler, messages are
        /// dropped.
        /// </summary>
        private void Progress(int percentage, string message)
        {
            if (OnProgress != null)
            {
                OnProgress(percentage, message);
            }
        }

        protected void Completed()
        {
            if (OnCompleted != null)
            {
                OnCompleted();
            }
        }
        #endregion
    }
}
