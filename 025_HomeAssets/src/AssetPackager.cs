/*
 * Turns a set of found assets into distributable package files. A subclass fills m_Assets in
 * FindAssets. WriteArchive then copies those assets into a temporary folder, packs them into one
 * or more BAR files with map files, writes a manifest, optionally builds a zip, and afterwards
 * copies the zip elsewhere or cleans up the outputs. FindAssetsAsync and WriteArchiveAsync run
 * these two steps on a worker through delegate BeginInvoke. Progress and completion go back
 * through an AsyncOperation, so the public events are raised on the context that started the work.
 * The asset lists, options, processors and manifest are shared instance state, so WriteArchive
 * expects FindAssets to have run first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using Home.Core.Process;
using Home.Object;
using Home.Scene;
using Home.BAR;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml;

namespace Home.Assets
{
    /// <summary>
    /// A subclass supplies FindAssets and may add work in HandleNonBarAssets. The base class owns
    /// the archive pipeline, the temp folder and progress reporting.
    /// </summary>
    public abstract class AssetPackager
    {
        // Events
        public event OnAssetFindCompletedDelegate OnAssetFindCompleted;
        /// <summary>
        /// Receives each non-null message passed to OnFindAssetsProgress, but only while an
        /// asynchronous find is running.
        /// </summary>
        public event OnAssetFindProgressDelegate OnAssetFindProgress;
        /// <summary>
        /// Completion is posted after every asynchronous archive run, including runs where
        /// WriteArchive reported an error, so listeners learn about failure only from progress
        /// messages that begin with "Error:".
        /// </summary>
        public event OnAssetFindCompletedDelegate OnArchiveCompleted;
        /// <summary>
        /// Carries BAR messages, output from the external archiver, warnings and step messages
        /// produced during WriteArchive.
        /// </summary>
        public event OnAssetFindProgressDelegate OnArchiveProgress;

        // Variables
        protected string m_InPath;
        /// <summary>
        /// Set to null by the constructor. When a subclass points it at an existing file,
        /// HandleDescriptionFile writes a rewritten copy of that file into the destination folder.
        /// </summary>
        protected string m_DescriptionFile;
        /// <summary>
        /// Root assets filled by FindAssets. Each one may carry children, which PrepareAssets also
        /// copies into the temp folder.
        /// </summary>
        protected List<Asset> m_Assets;
        /// <summary>
        /// Stays null until FindSourceAssetPaths runs, which only happens when Options.AddSource is
        /// set. It then holds each existing source file once.
        /// </summary>
        protected List<String> m_SourceAssets;

        /// <summary>
        /// Non-null only between FindAssetsAsync and its completion callback. OnFindAssetsProgress
        /// drops messages while it is null, so a direct call to FindAssets reports no progress.
        /// </summary>
        protected AsyncOperation m_AsyncOpProgressFind;
        /// <summary>
        /// Non-null only between WriteArchiveAsync and OnArchiveComplete. A direct call to
        /// WriteArchive therefore produces no progress events.
        /// </summary>
        protected AsyncOperation m_AsyncOpProgressWrite;
        /// <summary>
        /// Matches FindAssets so that the method can be run through BeginInvoke.
        /// </summary>
        protected delegate void FindAssetsAsyncDelegate();
        /// <summary>
        /// Built lazily by WriteArchive unless a subclass has already set it. WriteArchive's
        /// finally block resets it to null, so the next run starts with a fresh manifest.
        /// </summary>
        protected Manifest m_manifest;
        /// <summary>
        /// Matches WriteArchive so that the destination folder can be passed through BeginInvoke.
        /// </summary>
        protected delegate void WriteArchiveAsyncDelegate(string outDir);

        /// <summary>
        /// This is a relative path. WriteArchive roots it at the drive or share of the destination
        /// before using it.
        /// </summary>
        private string m_tempDirectory;

        /// <summary>
        /// Run in list order by ProcessAndBar, and only when Options.RunProcessors is set.
        /// </summary>
        private List<AssetProcessor> m_Processors;

        private Options m_Options;
        /// <summary>
        /// Assigning a new Options object discards the ResourceRoot and PackageMethod that the
        /// constructor placed in the old one.
        /// </summary>
        public Options Options
        {
            get { return m_Options; }
            set { m_Options = value; }
        }

        /// <summary>
        /// Returns the live list, so changes made through it are seen by WriteArchive.
        /// </summary>
        public List<Asset> Assets
        {
            get { return m_Assets; }
        }

        /// <summary>
        /// Can be null before the first archive run that has AddSource set.
        /// </summary>
        public List<string> SourceAssets
        {
            get { return m_SourceAssets; }
        }

        public string InputPath
        {
            get { return m_InPath; }
        }

        /// <summary>
        /// Relative path, so callers must root it the same way WriteArchive does to find the
        /// folder.
        /// </summary>
        public string TempDirectory { get { return m_tempDirectory; } }

        public List<AssetProcessor> Processors
        {
            get { return m_Processors; }
            set { m_Processors = value; }
        }

        /// <summary>
        /// The file name of sourceAsset, without its extension, names the zip, the manifest and the
        /// main BAR. For example, "C:\scenes\room.scene" gives "room". resourceRoot goes into
        /// Options; its "build" subfolder is where asset paths are resolved.
        /// </summary>
        public AssetPackager(string sourceAsset, string resourceRoot)
        {
            m_InPath = sourceAsset;
            m_DescriptionFile = null;
            m_Options = new Options();
            m_Assets = new List<Asset>();
            // The random part keeps concurrent packagers apart. For example, a random name
            // "ab12cd34.x1y" becomes "LANVALIO_ArchiveTemp\ab12cd34x1y", which is later rooted at the
            // drive or share of the destination.
            m_tempDirectory = string.Format("LANVALIO_ArchiveTemp\\{0}", System.IO.Path.GetRandomFileName().Replace(".", ""));

            this.Options.ResourceRoot = resourceRoot;
            // Single is the default: every root asset goes into one BAR.
            this.Options.PackageMethod = PackageMethod.Single;

            m_Processors = new List<AssetProcessor>();
        }

        #region Find assets
        // OnAssetFindCompleted AsyncOperation methods
        protected virtual void FireAssetFindComplete(object state)
        {
            // Runs on the captured context through PostOperationCompleted. The state argument is
            // not used.
            if (OnAssetFindCompleted != null)
                OnAssetFindCompleted();
        }

        // OnAssetFindProgress AsyncOperation methods
        protected virtual void FireAssetFindProgress(object state)
        {
            if (OnAssetFindProgress != null)
            {
                // The state is always the string that OnFindAssetsProgress posted.
                String msg = (String)state;
                OnAssetFindProgress(msg);
            }
        }

        /// <summary>
        /// Fails before any work starts when there is no zip copy folder and cleanup is on, because
        /// cleanup would then delete every file it produced and nothing would be kept elsewhere.
        /// </summary>
        public virtual void FindAssetsAsync()
        {
            if (m_Options.ZipCopyDirectory == null && m_Options.CleanUpFiles)
            {
                throw new System.InvalidOperationException("Running packager with no ZipCopyDirectory and CleanUpFiles set to true will result in no output!");
            }

            // CreateOperation captures the caller's synchronization context. Post and
            // PostOperationCompleted use it to run the event callbacks there instead of on the
            // worker.
            m_AsyncOpProgressFind = AsyncOperationManager.CreateOperation(null);
            FindAssetsAsyncDelegate worker = new FindAssetsAsyncDelegate(FindAssets);
            // The delegate itself is passed as the state so that OnFindAssetsComplete can call
            // EndInvoke on the same instance.
            worker.BeginInvoke(new AsyncCallback(OnFindAssetsComplete), worker);
        }

        /// <summary>
        /// Runs on the worker after FindAssets returns. EndInvoke ends the asynchronous call and
        /// rethrows anything FindAssets threw.
        /// </summary>
        private void OnFindAssetsComplete(IAsyncResult ar)
        {
            FindAssetsAsyncDelegate worker = (FindAssetsAsyncDelegate)ar.AsyncState;
            worker.EndInvoke(ar);

            // Done
            m_AsyncOpProgressFind.PostOperationCompleted(new System.Threading.SendOrPostCallback(FireAssetFindComplete), string.Empty);

            // Cleanup
            m_AsyncOpProgressFind = null;
        }

        /// <summary>
        /// Called from subclass code while FindAssets runs. It queues the message for the caller's
        /// context instead of raising the event on the worker.
        /// </summary>
        internal void OnFindAssetsProgress(String msg)
        {
            if (msg != null && m_AsyncOpProgressFind != null)
            {
                try
                {
                    // Post throws once the operation has completed. The catch keeps a late message
                    // from failing the worker.
                    m_AsyncOpProgressFind.Post(new System.Threading.SendOrPostCallback(FireAssetFindProgress), (object)msg);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }
        #endregion


        #region Archive assets
        // OnArchiveCompleted AsyncOperation methods
        protected virtual void FireArchiveWriteComplete(object state)
        {
            if (OnArchiveCompleted != null)
                OnArchiveCompleted();
        }

        // OnArchiveProgress AsyncOperation methods
        protected virtual void FireArchiveWriteProgress(object state)
        {
            if (OnArchiveProgress != null)
                OnArchiveProgress((String)state);
        }

        /// <summary>
        /// Errors thrown out of WriteArchive and rethrown by EndInvoke become an "Error:" progress
        /// message. That message is posted before completion and before m_AsyncOpProgressWrite is
        /// cleared, so listeners see it first.
        /// </summary>
        private void OnArchiveComplete(IAsyncResult ar)
        {
            WriteArchiveAsyncDelegate worker = (WriteArchiveAsyncDelegate)ar.AsyncState;
            try
            {
                worker.EndInvoke(ar);
            }
            catch (Exception e)
            {
                OnArchiveWriteProgress("Error: " + e.Message + "\n");
            }

            // Done
            m_AsyncOpProgressWrite.PostOperationCompleted(new System.Threading.SendOrPostCallback(FireArchiveWriteComplete), string.Empty);

            // Cleanup
            m_AsyncOpProgressWrite = null;
        }

        /// <summary>
        /// Called during WriteArchive and from the BAR and archiver message handlers. It is ignored
        /// unless an asynchronous write is in progress.
        /// </summary>
        internal void OnArchiveWriteProgress(String msg)
        {
            if (msg != null && m_AsyncOpProgressWrite != null)
            {
                try
                {
                    m_AsyncOpProgressWrite.Post(new System.Threading.SendOrPostCallback(FireArchiveWriteProgress), (object)msg);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }

        /// <summary>
        /// Returns at once. The outcome is known only through OnArchiveProgress messages followed
        /// by OnArchiveCompleted.
        /// </summary>
        public virtual void WriteArchiveAsync(string archivePath)
        {
            m_AsyncOpProgressWrite = AsyncOperationManager.CreateOperation(null);
            WriteArchiveAsyncDelegate worker = new WriteArchiveAsyncDelegate(WriteArchive);
            worker.BeginInvoke(archivePath, new AsyncCallback(OnArchiveComplete), worker);
        }
        #endregion

        /// <summary>
        /// Empty in the base class. A subclass fills m_Assets here and may set m_DescriptionFile or
        /// m_manifest before WriteArchive runs.
        /// </summary>
        public virtual void FindAssets()
        {
        }

        /// <summary>
        /// Called after the BAR and map entries are in the manifest and before the manifest is
        /// written, so entries added here end up in the file. The zip argument is null when no zip
        /// copy folder is set.
        /// </summary>
        public virtual void HandleNonBarAssets(String archiveDir, Manifest manifest, ZipFile zip)
        {
        }

        /// <summary>
        /// The pipeline runs in this order. First, optionally create the zip. Then fill the
        /// manifest, copy the assets to the temp folder, build the BARs for the chosen package
        /// method, and handle the description and validation files. After that, write the manifest,
        /// commit and copy the zip, and optionally delete everything except the zip copy. Most
        /// failures are caught and reported as progress messages instead of being thrown.
        /// </summary>
        public virtual void WriteArchive(string destPath)
        {
            if (!Directory.Exists(destPath))
            {
                throw new System.IO.DirectoryNotFoundException("Destination directory doesn't exist. " + destPath);
            }

            // Collects the map path of every BAR in creation order. Only the first one is entered
            // into the manifest.
            List<string> AssetMaps = new List<string>();

            // For destination "D:\out" and input "C:\scenes\room.scene", this gives
            // "D:\out\room.zip".
            string zipPath = string.Format("{0}\\{1}.zip", destPath, System.IO.Path.GetFileNameWithoutExtension(m_InPath));
            ZipFile zip = null;
            try
            {
                // The zip is created only for a zip copy folder. Otherwise it stays null, and
                // every later zip call is guarded by the same check.
                if (this.Options.ZipCopyDirectory != null)
                {
                    if (File.Exists(zipPath))
                    {
                        // An old zip is removed so that Create starts a new archive instead of
                        // failing on the existing file.
                        File.Delete(zipPath);
                    }
                    zip = ZipFile.Create(zipPath);
                }
            }
            catch (Exception e)
            {
                // This return comes before the try with the finally block, so m_manifest is left
                // as it was.
                OnArchiveWriteProgress("Error: " + e.Message + "\n");
                return;
            }

            try
            {
                List<Manifest> manifests = new List<Manifest>();
                // The manifest is keyed by the input's path relative to the resource root's build
                // tree.
                if (m_manifest == null)
                {
                    m_manifest = new Manifest(Utils.GetBuildRelativePath(m_InPath, this.Options.ResourceRoot));
                    m_manifest.ResourceRoot = this.Options.ResourceRoot;
                }
                try
                {
                    // A missing file leaves this method through the outer catch and is reported as
                    // an error, which also deletes the zip. Any other failure is only a warning,
                    // and packaging goes on.
                    m_manifest.AddAllAssets(m_Assets);
                }
                catch (System.IO.FileNotFoundException e)
                {
                    throw e;
                }
                catch (Exception e)
                {
                    OnArchiveWriteProgress("Warning: " + e.Message);
                }
                    

                // A separate list holding the same root assets, which the sorters and the package
                // method branches work from.
                List<Asset> rootNodes = new List<Asset>();
                rootNodes.AddRange(m_Assets);

                List<string> barNames = new List<string>();
                List<string> mapNames = new List<string>();

                // clear zip
                if (this.Options.ZipCopyDirectory != null)
                {
                    // BeginUpdate starts a batch. The deletions here and the additions made later
                    // are applied together by CommitUpdate.
                    zip.BeginUpdate();
                    foreach (ZipEntry entry in zip)
                    {
                        zip.Delete(entry);
                    }
                }

                if (this.Options.AddSource)
                {
                    try
                    {
                        // Fills m_SourceAssets before the manifest and the zip use it further
                        // down.
                        FindSourceAssetPaths();
                    }
                    catch (PackagerFileNotFoundException e)
                    {
                        // Turned into FileNotFoundException, which the outer catch reports as an
                        // error. Other failures here are only warnings.
                        throw new FileNotFoundException(e.Message);
                    }
                    catch (Exception e)
                    {
                        OnArchiveWriteProgress("Warning: " + e.Message);
                    }
                }

                // Sort the asset into groups corresponding with
                // Bar File and substitutions
                AssetSorter sorter = new AssetSorter();
                // Used by the Single method. The other methods build their own sorters from
                // subsets of rootNodes.
                sorter.Sort(rootNodes);

                // Create Temp Directory
                string driveOrShare = Path.GetPathRoot(destPath);
                // The temp folder sits on the same drive or share as the destination, so a
                // destination of "D:\out\item" gives "D:\LANVALIO_ArchiveTemp\<random>".
                String absluteArchiveDir = System.IO.Path.Combine(driveOrShare, TempDirectory);
                // Wipes and refills the temp folder with every root asset and its children. Every
                // BAR built afterwards reads its files from this one folder.
                PrepareAssets(absluteArchiveDir, rootNodes);

                // Only the branch matching PackageMethod runs. Each branch adds BAR paths to
                // barNames and map paths to AssetMaps in matching order.
                if (this.Options.PackageMethod == PackageMethod.Single)
                {
                    string name = System.IO.Path.GetFileNameWithoutExtension(m_InPath);
                    // Same map path that ProcessAndBar builds, for example "D:\out\room.bar.map".
                    AssetMaps.Add(destPath + "\\" + name + ".bar.map");
                    // Create the bar
                    string barName = ProcessAndBar(name, sorter, m_manifest, destPath, absluteArchiveDir, zip);
                    barNames.Add(barName);

                    // Add remaining files
                    if (this.Options.ZipCopyDirectory != null)
                    {
                        // The BAR path is passed so that the description file can record the BAR's
                        // size and name.
                        HandleDescriptionFile(destPath, m_manifest, zip, barName);
                    }
                    else
                    {
                        HandleDescriptionFile(destPath, m_manifest, null, barName);
                    }
                }
                else if (this.Options.PackageMethod == PackageMethod.BarPerModel)
                {
                    // Build a new list containing the model roots
                    List<Asset> modelRoots = new List<Asset>();
                    // And build a new list without the model roots
                    List<Asset> nonModelRoots = new List<Asset>();
                    // Reused for each model's BAR and then for the main BAR.
                    string barName = "";
                    foreach (Asset asset in rootNodes)
                    {
                        // Each model root gets its own BAR, sorted on its own. Every other root
                        // goes into the main BAR that is built after the loop.
                        if (asset is HomeModelAsset)
                        {
                            modelRoots.Add(asset);
                            AssetSorter innerSorter = new AssetSorter();
                            List<Asset> ali = new List<Asset>();
                            ali.Add(asset);
                            innerSorter.Sort(ali);

                            // For input "room.scene" and a model with source file "chair.mdl", the
                            // BAR name is "room_chair".
                            barName = System.IO.Path.GetFileNameWithoutExtension(m_InPath) + "_" + System.IO.Path.GetFileNameWithoutExtension(asset.SourceFile);
                            AssetMaps.Add(destPath + "\\" + barName + ".bar.map");
                            // Model BARs are added before the main one. When any model root
                            // exists, barNames[0] and AssetMaps[0], which the manifest uses below,
                            // refer to the first model's BAR.
                            barNames.Add(ProcessAndBar(barName, innerSorter, m_manifest, destPath, absluteArchiveDir, zip));
                        }
                        else
                        {
                            nonModelRoots.Add(asset);
                        }
                    }

                    sorter = new AssetSorter();
                    sorter.Sort(nonModelRoots);
                    barName = System.IO.Path.GetFileNameWithoutExtension(m_InPath);
                    AssetMaps.Add(destPath + "\\" + barName + ".bar.map");
                    // The main BAR keeps the input name and collects every root that is not a
                    // model.
                    string main = ProcessAndBar(barName, sorter, m_manifest, destPath, absluteArchiveDir, zip);
                    barNames.Add(main);

                    // Add remaining files
                    if (this.Options.ZipCopyDirectory != null)
                    {
                        // The description file records the main BAR here, not barNames[0].
                        HandleDescriptionFile(destPath, m_manifest, zip, main);
                    }
                    else
                    {
                        HandleDescriptionFile(destPath, m_manifest, null, main);
                    }
                }
                else if (this.Options.PackageMethod == PackageMethod.Multiple)
                {
                    // Build a new list containing assets to create their own BAR files
                    List<Asset> separateAssets = new List<Asset>();
                    // And build a new list with the rest
                    List<Asset> restAssets = new List<Asset>();
                    string barName = "";
                    foreach (Asset asset in rootNodes)
                    {
                        // Matched on the file name of the asset path, extension included. For
                        // example, "models\lamp.mdl" matches an IndividualBarSource entry of
                        // "lamp.mdl".
                        if (this.Options.IndividualBarSource.Contains(System.IO.Path.GetFileName(asset.Path)))
                        {
                            separateAssets.Add(asset);
                            AssetSorter innerSorter = new AssetSorter();
                            List<Asset> ali = new List<Asset>();
                            ali.Add(asset);
                            innerSorter.Sort(ali);

                            string barPrefix = System.IO.Path.GetFileNameWithoutExtension(m_InPath) + "_";
                            string barNameSub = System.IO.Path.GetFileNameWithoutExtension(asset.Path);
                            // Dots in the extension become underscores. Input "room.scene" and
                            // asset "lamp.mdl" give "room_lamp_mdl".
                            string barExtension = System.IO.Path.GetExtension(asset.Path).Replace(".", "_");
                            barName = barPrefix + barNameSub + barExtension;

                            AssetMaps.Add(destPath + "\\" + barName + ".bar.map");
                            // As in the per-model branch, these individual BARs come before the
                            // main BAR in barNames.
                            barNames.Add(ProcessAndBar(barName, innerSorter, m_manifest, destPath, absluteArchiveDir, zip));
                        }
                        else
                        {
                            restAssets.Add(asset);
                        }
                    }

                    sorter = new AssetSorter();
                    sorter.Sort(restAssets);
                    barName = System.IO.Path.GetFileNameWithoutExtension(m_InPath);
                    AssetMaps.Add(destPath + "\\" + barName + ".bar.map");
                    // The main BAR holds every root that was not named in IndividualBarSource.
                    string main = ProcessAndBar(barName, sorter, m_manifest, destPath, absluteArchiveDir, zip);
                    barNames.Add(main);

                    // Add remaining files
                    if (this.Options.ZipCopyDirectory != null)
                    {
                        HandleDescriptionFile(destPath, m_manifest, zip, main);
                    }
                    else
                    {
                        HandleDescriptionFile(destPath, m_manifest, null, main);
                    }
                }
                else if (this.Options.PackageMethod == PackageMethod.Multiple || this.Options.PackageMethod == PackageMethod.Dual)
                {
                    // Because Multiple is handled above, only Dual reaches this throw. The outer
                    // catch reports it as an error and removes the zip.
                    throw new NotImplementedException("Multiple and Dual package methods are not implemented");
                }

                //
                // Add remaining entries to manifest
                //
                if (barNames.Count > 0)
                {
                    // The first BAR path is the full path, for example "D:\out\room.BAR".
                    m_manifest.BARFile = barNames[0];
                }

                if (this.Options.AddSource)
                {
                    // Each source file is entered with its own folder, so its manifest entry is
                    // made relative to that folder.
                    foreach (string sourceAsset in m_SourceAssets)
                    {
                        String dir = System.IO.Path.GetDirectoryName(sourceAsset);
                        m_manifest.AddNonBarEntry(sourceAsset, dir);
                    }
                }

                // Add non bar files to manifest
                m_manifest.AddNonBarEntry(barNames[0], destPath);
                // barNames[0] needs at least one BAR. A package method that builds none makes this
                // indexing throw, and the outer catch reports it.
                m_manifest.AddNonBarEntry(AssetMaps[0], destPath);

                // do any extra steps necessary in subclasses
                HandleNonBarAssets(destPath, m_manifest, zip);
                // Create manifest file
                OnArchiveWriteProgress("Creating manifest file");
                // For "D:\out" and "room.scene", this gives "D:\out\room.manifest".
                string manifestPath = string.Format("{0}\\{1}.manifest", destPath, System.IO.Path.GetFileNameWithoutExtension(m_InPath));
                m_manifest.Write(manifestPath);
                // add manifest to archive
                OnArchiveWriteProgress("Adding manifest file to archive");

                if (this.Options.ZipCopyDirectory != null)
                {
                    // Entries are stored under file name only, so every file sits at the root of
                    // the zip.
                    zip.Add(new FileDataSource(manifestPath), Path.GetFileName(manifestPath));

                    if (this.Options.AddSource)
                    {
                        foreach (string sourceAsset in m_SourceAssets)
                        {
                            zip.Add(new FileDataSource(sourceAsset), Path.GetFileName(sourceAsset));
                        }
                    }

                    // commit changes
                    OnArchiveWriteProgress("Writing zip contents");
                    // The queued files are read while the commit runs. That is why every file
                    // deletion comes after this point.
                    zip.CommitUpdate();
                    zip.Close();
                }

                if (this.Options.ZipCopyDirectory != null)
                {
                    if (!System.IO.Directory.Exists(Options.ZipCopyDirectory))
                    {
                        System.IO.Directory.CreateDirectory(Options.ZipCopyDirectory);
                    }
                    // Overwrites an earlier copy of the same zip in the copy folder.
                    File.Copy(zipPath, Path.Combine(Options.ZipCopyDirectory, Path.GetFileName(zipPath)), true);
                }
                
                {
                    // Cleanup deletes the temp folder, the archiver list, every non-BAR manifest
                    // entry (BARs, maps, description and images), the manifest and the zip. The
                    // copy in ZipCopyDirectory is left in place.
                    if (this.Options.CleanUpFiles)
                    {
                        if (Directory.Exists(absluteArchiveDir))
                        {
                            Directory.Delete(absluteArchiveDir, true);
                        }

                        string baseName = Path.GetFileNameWithoutExtension(m_InPath);
                        // This is the file list that CreateBarWithNameOldStyle writes for the main
                        // BAR name, for example "D:\out\room.txt".
                        string barName = Path.Combine(destPath, baseName + ".txt");
                        if (File.Exists(barName))
                        {
                            File.Delete(barName);
                        }

                        foreach (ManifestFileEntry nonBAREntry in m_manifest.NonBAREntries)
                        {
                            // Each entry path is resolved against destPath.
                            File.Delete(Path.Combine(destPath, nonBAREntry.Path));
                        }

                        File.Delete(manifestPath);

                        File.Delete(zipPath);

                        // If the DestinationDirectory is empty then delete it
                        if (Directory.GetFiles(destPath, "*", SearchOption.AllDirectories).Length == 0)
                        {
                            // Removes the destination folder only when no file remains anywhere
                            // under it. Directory.Delete without recursion also fails if empty
                            // subfolders are left.
                            Directory.Delete(destPath);
                        }
                    }

                    OnArchiveWriteProgress("done!");
                }
            }
            catch (Exception e)
            {
                // Every failure inside the pipeline ends here. It is reported as an "Error:"
                // message and not rethrown, so WriteArchiveAsync callers still receive normal
                // completion.
                OnArchiveWriteProgress("Error: " + e.Message + "\n");

                if (this.Options.ZipCopyDirectory != null)
                {
                    // The partial zip is closed and deleted, so no incomplete archive is left in
                    // the destination.
                    zip.Close();
                    File.Delete(zipPath);
                }
            }
            finally
            {
                // Runs whether the pipeline succeeded or failed.
                m_manifest = null;
            }
        }

        /// <summary>
        /// Packages assets into a BAR with name 'barName', updates the manifest file, and returns the full bar path
        /// </summary>
        /// <param name="barName"></param>
        /// <param name="sorter"></param>
        /// <param name="manifest"></param>
        /// <param name="destPath">BAR will be created here</param>
        /// <param name="tempDir">Where to find the contents to put in the bar</param>
        /// <param name="zip">Will be appended with bar when a zip copy directory is set</param>
        /// <returns></returns>
        private string ProcessAndBar(string barName, AssetSorter sorter, Manifest manifest, string destPath, string tempDir, ZipFile zip)
        {
            // Paths from the sorter, relative to the temp folder. Processors may replace entries
            // in this list before it is packed.
            List<string> sortedAssets = sorter.GetAllAssets();

            List<AssetProcessor.Record> Records = new List<AssetProcessor.Record>();
            if (Options.RunProcessors)
            {
                foreach (AssetProcessor processor in m_Processors)
                {
                    // Each processor works on the list as it was before any renaming. Its records
                    // are collected and applied after all processors have run.
                    processor.DoIt(sortedAssets);
                    Records.AddRange(processor.Records);
                }

                foreach (AssetProcessor.Record record in Records)
                {
                    // A record's In must be in sortedAssets. If it is not, IndexOf returns -1 and
                    // the assignment throws.
                    int index = sortedAssets.IndexOf(record.In);
                    sortedAssets[index] = record.Out;

                    // The manifest entry for the original path takes the new name, so the manifest
                    // matches what is packed.
                    ManifestFileEntry entry = manifest.FindEntry(record.In);
                    if (entry != null)
                        entry.Name = record.Out;
                }
            }

            {
                // Same map path that WriteArchive records in AssetMaps. It is added to the zip
                // next to the BAR.
                String mapName = destPath + "\\" + barName + ".bar.map";

                string barPath;
                // The Java route runs an external archiver process; the other route uses
                // BARArchive in process. Both read the listed files relative to tempDir.
                if (Options.UseJavaArchiver)
                {
                    barPath = CreateBarWithNameOldStyle(destPath, barName, sortedAssets, tempDir);
                }
                else
                {
                    barPath = CreateBarWithName(destPath, barName, sortedAssets, tempDir);
                }

                if (this.Options.ZipCopyDirectory != null)
                {
                    OnArchiveWriteProgress("Adding BAR to zip");
                    zip.Add(new FileDataSource(barPath), Path.GetFileName(barPath));
                    zip.Add(new FileDataSource(mapName), Path.GetFileName(mapName));
                }

                // Full BAR path, for example "D:\out\room_chair.BAR". Callers use it for the
                // manifest and the description file.
                return barPath;
            }
        }

        /// <summary>
        /// Rebuilds m_SourceAssets from scratch on every run. It throws at the first source file
        /// that is missing, and lists a source shared by several assets only once.
        /// </summary>
        private void FindSourceAssetPaths()
        {
            if (m_SourceAssets == null)
            {
                m_SourceAssets = new List<string>();
            }
            else
            {
                m_SourceAssets.Clear();
            }

            foreach (Asset asset in m_Assets)
            {
                string sourceFile = asset.SourceFile;

                if (sourceFile != null)
                {
                    if (!File.Exists(sourceFile))
                    {
                        throw new PackagerFileNotFoundException(sourceFile);
                    }

                    if (!m_SourceAssets.Contains(sourceFile))
                    {
                        m_SourceAssets.Add(sourceFile);
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites the description file, if one is set, into archiveDir. It copies the thumbnails
        /// the description refers to under new short names and adds the validations file when one
        /// exists beside the manifest source. Each copied file is entered in the manifest, and
        /// added to the zip when a zip is given.
        /// </summary>
        private void HandleDescriptionFile(String archiveDir, Manifest manifest, ZipFile zipFile, String barFile)
        {
            if (m_DescriptionFile != null && File.Exists(m_DescriptionFile))
            {
                // The rewritten description keeps the original file name but is written into the
                // archive folder.
                String odcName = Path.Combine(archiveDir, Path.GetFileName(m_DescriptionFile));

                XmlDocument doc = new XmlDocument();
                doc.Load(m_DescriptionFile);
                // Maps each original "[BUILD_ROOT]" image path to the short file name now used in
                // the rewritten description.
                Dictionary<string, string> camImages = ProcessDescriptionFile(doc, odcName, barFile);

                // Clear out any png/jpegs from a previous run
                string[] files = Directory.GetFiles(archiveDir);
                // GetFiles returns full paths, so the Path.Combine below yields filePath itself.
                // The extension check is case-sensitive, so ".JPG" files are kept.
                foreach (string filePath in files)
                {
                    if (Path.GetExtension(filePath) == ".jpg" || Path.GetExtension(filePath) == ".png")
                    {
                        File.Delete(Path.Combine(archiveDir, filePath));
                    }
                }

                // Now copy all of the cam files to the bar dir
                string buildRoot = System.IO.Path.Combine(this.Options.ResourceRoot, "build\\");
                // With ResourceRoot "C:\res", the key "[BUILD_ROOT]img\a.png" is copied from
                // "C:\res\build\img\a.png" to archiveDir under its new name, such as "small.png".
                foreach (KeyValuePair<string, string> keyPair in camImages)
                {
                    if (keyPair.Key.StartsWith("[BUILD_ROOT]"))
                    {
                        string src = keyPair.Key.Replace("[BUILD_ROOT]", buildRoot);
                        string dst = Path.Combine(archiveDir, keyPair.Value);
                        File.Copy(src, dst, true);
                        // Clears attributes such as ReadOnly copied from the source, so later runs
                        // can overwrite or delete the file.
                        File.SetAttributes(dst, FileAttributes.Normal);

                        // Images become manifest entries only when a zip is given, so without one,
                        // cleanup leaves them in place.
                        if (zipFile != null)
                        {
                            zipFile.Add(new FileDataSource(dst), Path.GetFileName(dst));
                            manifest.AddNonBarEntry(dst, archiveDir);
                        }
                    }
                }

                // Add odc
                if (zipFile != null)
                {
                    zipFile.Add(new FileDataSource(odcName), Path.GetFileName(odcName));
                }

                // The description file is always entered in the manifest, with or without a zip.
                manifest.AddNonBarEntry(odcName, archiveDir);
            }

            // Add validations
            String buildRootDir = System.IO.Path.Combine(this.Options.ResourceRoot, "build\\");
            // With ResourceRoot "C:\res" and manifest source "scenes\room.scene", this looks for
            // "C:\res\build\scenes\validations.xml".
            String sourcePath = System.IO.Path.Combine(buildRootDir, manifest.SourceFile);
            String sourceDir = System.IO.Path.GetDirectoryName(sourcePath);
            String validationsPath = System.IO.Path.Combine(sourceDir, "validations.xml");
            if (File.Exists(validationsPath))
            {
                String dstPath = System.IO.Path.Combine(archiveDir, "validations.xml");
                File.Copy(validationsPath, dstPath, true);
                File.SetAttributes(dstPath, FileAttributes.Normal);

                if (zipFile != null)
                {
                    zipFile.Add(new FileDataSource(dstPath), Path.GetFileName(dstPath));
                }

                manifest.AddNonBarEntry(dstPath, archiveDir);
            }
        }

        /// <summary>
        /// Handles two description formats. A document whose root element is "XML" is edited in
        /// place. Anything else is loaded as an Odc through ObjectManager, using a uuid taken from
        /// the file's URI. In both cases, image paths under "[BUILD_ROOT]" are rewritten to
        /// "[THUMBNAIL_ROOT]" plus a short name, and the result is saved to dest.
        /// </summary>
        private Dictionary<string, string> ProcessDescriptionFile(XmlDocument doc, string dest, string barFile)
        {
            Dictionary<string, string> xmlElements = new Dictionary<string, string>();
            Dictionary<string, string> imageMap = new Dictionary<string, string>();

            string buildRoot = "[BUILD_ROOT]";
            string thumbNailRoot = "[THUMBNAIL_ROOT]";

            // First deal with XML 
            if (doc.DocumentElement.Name == "XML")
            {
                // A VERSION child marks the older layout. It is rejected before anything is
                // changed or saved.
                if (doc.DocumentElement.SelectSingleNode("VERSION") != null)
                {
                    // We don't support that version of SDC
                    throw new Exception("This packager does not support old style SDC files." + 
                        " Please re-created the SDC file with the latest Scene Editor");
                }

                // Logical keys mapped to the element tag names looked up below.
                xmlElements.Add("language", "LANGUAGE");
                xmlElements.Add("version", "SDC_VERSION");
                xmlElements.Add("maker_image", "MAKER_IMAGE");
                xmlElements.Add("small_image", "SMALL_IMAGE");
                xmlElements.Add("large_image", "LARGE_IMAGE");

                XmlNodeList languageNodes = doc.DocumentElement.GetElementsByTagName(xmlElements["language"]);
                foreach (XmlNode oneLanguageRoot in languageNodes)
                {
                    // Every LANGUAGE element needs a REGION attribute. Its value is the prefix
                    // used when a short image name is already taken.
                    string language = oneLanguageRoot.Attributes["REGION"].Value;
                    XmlElement oneElement = oneLanguageRoot as XmlElement;
                    XmlNodeList elements = oneElement.GetElementsByTagName(xmlElements["maker_image"]);
                    if (elements.Count > 0)
                    {
                        string oldPath = "";
                        if (elements[0].FirstChild != null)
                        {
                            oldPath = elements[0].FirstChild.Value;
                        }
                        // An element with no text yields "" and is skipped, as is any path that
                        // does not begin with "[BUILD_ROOT]". Such paths stay unchanged in the
                        // document.
                        if (oldPath.StartsWith(buildRoot))
                        {
                            // We haven't created a new file name yet for it yet! 
                            if (!imageMap.ContainsKey(oldPath))
                            {
                                string newFileName = "maker" + Path.GetExtension(oldPath);
                                if (imageMap.ContainsValue(newFileName))
                                {
                                    // The first new maker image gets "maker.png". A different
                                    // maker path in region "FR" then gets "FR_maker.png". A path
                                    // already in the map reuses its earlier name.
                                    newFileName = language + "_maker" + Path.GetExtension(oldPath);
                                }

                                // Add it to the map
                                imageMap.Add(oldPath, newFileName);

                                // Replace it in the xml
                                elements[0].FirstChild.Value = thumbNailRoot + newFileName;
                            }
                            else
                            {
                                elements[0].FirstChild.Value = thumbNailRoot + imageMap[oldPath];
                            }
                        }
                    }

                    // Same renaming rule as for the maker image, with "small" as the base name.
                    elements = oneElement.GetElementsByTagName(xmlElements["small_image"]);
                    if (elements.Count > 0)
                    {
                        string oldPath = "";
                        if (elements[0].FirstChild != null)
                        {
                            oldPath = elements[0].FirstChild.Value;
                        }
                        if (oldPath.StartsWith(buildRoot))
                        {
                            // We haven't created a new file name yet for it yet! 
                            if (!imageMap.ContainsKey(oldPath))
                            {
                                string newFileName = "small" + Path.GetExtension(oldPath);
                                if (imageMap.ContainsValue(newFileName))
                                {
                                    newFileName = language + "_small" + Path.GetExtension(oldPath);
                                }

                                // Add it to the map
                                imageMap.Add(oldPath, newFileName);

                                // Replace it in the xml
                                elements[0].FirstChild.Value = thumbNailRoot + newFileName;
                            }
                            else
                            {
                                elements[0].FirstChild.Value = thumbNailRoot + imageMap[oldPath];
                            }
                        }
                    }

                    // Same renaming rule, with "large" as the base name.
                    elements = oneElement.GetElementsByTagName(xmlElements["large_image"]);
                    if (elements.Count > 0)
                    {
                        string oldPath = "";
                        if (elements[0].FirstChild != null)
                        {
                            oldPath = elements[0].FirstChild.Value;
                        }
                        if (oldPath.StartsWith(buildRoot))
                        {
                            // We haven't created a new file name yet for it yet! 
                            if (!imageMap.ContainsKey(oldPath))
                            {
                                string newFileName = "large" + Path.GetExtension(oldPath);
                                if (imageMap.ContainsValue(newFileName))
                                {
                                    newFileName = language + "_large" + Path.GetExtension(oldPath);
                                }

                                // Add it to the map
                                imageMap.Add(oldPath, newFileName);

                                // Replace it in the xml
                                elements[0].FirstChild.Value = thumbNailRoot + newFileName;
                            }
                            else
                            {
                                elements[0].FirstChild.Value = thumbNailRoot + imageMap[oldPath];
                            }
                        }
                    }

                    // Add the archives node
                    XmlElement archivesElement = (XmlElement)oneElement.SelectSingleNode("ARCHIVES");
                    // Added only when the language element has no ARCHIVES yet. It records the
                    // BAR's file name and its size in bytes, for example <ARCHIVE
                    // size="1048576">room.BAR</ARCHIVE>.
                    if (archivesElement == null)
                    {
                        XmlElement archives = doc.CreateElement("ARCHIVES");
                        XmlElement archive = doc.CreateElement("ARCHIVE");
                        long size = new FileInfo(barFile).Length;
                        XmlAttribute attribute = doc.CreateAttribute("size");
                        attribute.Value = size.ToString();
                        XmlText barName = doc.CreateTextNode(Path.GetFileName(barFile));
                        archive.Attributes.Append(attribute);
                        archive.AppendChild(barName);
                        archives.AppendChild(archive);
                        oneElement.AppendChild(archives);
                    }
                }

                // The edited document is saved to dest. The original description file is left
                // unchanged.
                doc.Save(dest);
                return imageMap;
            }
            
            // new Uri requires m_DescriptionFile to be an absolute path.
            Uuid uuid = ObjectManager.GetUuidFromObjectUri(new Uri(m_DescriptionFile));
            Odc odc = ObjectManager.LoadOdc(uuid);

            // Languages are handled in order. The first language to use a new image path gets the
            // unprefixed name, and later ones that would clash get their language as a prefix.
            foreach (OdcData odcData in odc.OdcData)
            {
                string newFileName = "";
                string path = "";
                string lang = odcData.Language;

                // Small image
                path = odcData.SmallImageInternal;
                // An empty or null path and any path outside "[BUILD_ROOT]" are left as they are.
                if (path != null && path != "" && path.StartsWith(buildRoot))
                {
                    // We haven't created a new file name yet for it yet! 
                    if (!imageMap.ContainsKey(path))
                    {
                        newFileName = "small" + Path.GetExtension(path);
                        if (imageMap.ContainsValue(newFileName))
                        {
                            newFileName = lang + "_small" + Path.GetExtension(path);
                        }

                        // Add it to the map
                        imageMap.Add(path, newFileName);

                        // Replace it in the odc
                        odcData.SmallImageInternal = thumbNailRoot + newFileName;
                    }
                    else
                    {
                        odcData.SmallImageInternal = thumbNailRoot + imageMap[path];
                    }
                }

                // Large image
                path = odcData.LargeImageInternal;
                if (path != null && path != "" && path.StartsWith(buildRoot))
                {
                    // We haven't created a new file name yet for it yet! 
                    if (!imageMap.ContainsKey(path))
                    {
                        newFileName = "large" + Path.GetExtension(path);
                        if (imageMap.ContainsValue(newFileName))
                        {
                            newFileName = lang + "_large" + Path.GetExtension(path);
                        }

                        // Add it to the map
                        imageMap.Add(path, newFileName);

                        // Replace it in the odc
                        odcData.LargeImageInternal = thumbNailRoot + newFileName;
                    }
                    else
                    {
                        odcData.LargeImageInternal = thumbNailRoot + imageMap[path];
                    }
                }

                // Maker image
                path = odcData.MakerImageInternal;
                if (path != null && path != "" && path.StartsWith(buildRoot))
                {
                    // We haven't created a new file name yet for it yet! 
                    if (!imageMap.ContainsKey(path))
                    {
                        newFileName = "maker" + Path.GetExtension(path);
                        if (imageMap.ContainsValue(newFileName))
                        {
                            newFileName = lang + "_maker" + Path.GetExtension(path);
                        }
                        // The name is assigned before the map entry is added. The outcome is the
                        // same as in the small and large branches.
                        odcData.MakerImageInternal = thumbNailRoot + newFileName;

                        // Add it to the map
                        imageMap.Add(path, newFileName);
                    }
                    else
                    {
                        odcData.MakerImageInternal = thumbNailRoot + imageMap[path];
                    }
                }
            }

            // Writes the edited Odc to dest in the latest format.
            Odc.WriteLatest(dest, odc);
            return imageMap;
        }

        /// <summary>
        /// Deletes and recreates dir. It then copies each root asset and its direct children from
        /// the build tree into dir, under their in-game paths, so the BAR file lists can be
        /// resolved against dir.
        /// </summary>
        private void PrepareAssets(String dir, List<Asset> assets)
        {
            if (Directory.Exists(dir))
            {
                try
                {
                    Directory.Delete(dir, true);
                }
                catch (Exception e)
                {
                    // A locked temp folder stops the whole run. The message names the folder.
                    throw new Exception("Error deleting temp drive: " + dir + "\nMessage: " + e.Message);
                }
            }
            Directory.CreateDirectory(dir);

            // The forward slash is accepted by Path.Combine in the same way as the backslash used
            // elsewhere.
            String buildRoot = Path.Combine(Options.ResourceRoot, "build/");
            String from = String.Empty;
            String to = String.Empty;
            foreach (Asset asset in assets)
            {
                from = Path.Combine(buildRoot, asset.Path);
                to = Path.Combine(dir, asset.InGamePath);
                CopyAsset(from, to);

                if (asset.HasChildren())
                {
                    foreach (Asset child in asset.Children)
                    {
                        from = Path.Combine(buildRoot, child.Path);
                        to = Path.Combine(dir, child.InGamePath);
                        CopyAsset(from, to);
                    }
                }
            }
        }

        /// <summary>
        /// Copies one file and makes sure the destination ends up writable. A missing source file
        /// is skipped silently.
        /// </summary>
        private void CopyAsset(String src, String dst)
        {
            // Need to create any subdirectories on the destination side
            if (!Directory.Exists(Path.GetDirectoryName(dst)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(dst));
            }

            try
            {
                if (File.Exists(dst))
                {
                    FileAttributes attributes = File.GetAttributes(dst);
                    // File.Copy with overwrite fails on a read-only destination, so the flag is
                    // cleared first.
                    File.SetAttributes(dst, attributes & ~FileAttributes.ReadOnly);
                }

                File.Copy(src, dst, true);
                FileAttributes dstAttributes = File.GetAttributes(dst);
                // Clears ReadOnly carried over from the source, so the temp folder can be deleted
                // on the next run.
                File.SetAttributes(dst, dstAttributes & ~FileAttributes.ReadOnly);

                dstAttributes = File.GetAttributes(dst);
                // Checks that the flag is really gone. The plain exception is not caught here, so
                // it leaves PrepareAssets and is reported by WriteArchive.
                if ((dstAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    throw new Exception();
                }
            }
            catch (FileNotFoundException)
            {
                // Asset is missing. So moving on.
            }
        }

        /// <summary>
        /// Uses the build tree directly as the working folder instead of a temp folder.
        /// </summary>
        private String CreateBarWithName(String outPath, String BARname, List<String> fileList)
        {
            String buildRoot = Path.Combine(Options.ResourceRoot, "build\\");
            return CreateBarWithName(outPath, BARname, fileList, buildRoot);
        }

        /// <summary>
        /// Writes the file list to "&lt;outPath&gt;\&lt;BARname&gt;.txt". It then runs java with
        /// the archiver jar, passing the list, the BAR path and the map path, with the working
        /// folder set to workingDir so that the relative list entries resolve. Process output is
        /// forwarded as progress.
        /// </summary>
        private String CreateBarWithNameOldStyle(String outPath, String BARname, List<String> fileList, String workingDir)
        {
			// Output (can be written during execution)
            String txt = string.Format("{0}\\{1}.txt", outPath, BARname);
			
			// Input 
			var bar = string.Format("{0}\\{1}.BAR", outPath, BARname);

            // One relative path per line, in sorted order.
            TextWriter tw = File.CreateText(txt);
            foreach (String inPath in fileList)
            {
                tw.WriteLine(inPath);
            }

            tw.Close();

            OnArchiveWriteProgress("Creating BAR " + bar);

            {
                string packager = ((Options)Options).ArchiverPath;

				StringBuilder sb = new StringBuilder();
                sb.AppendFormat("-jar \"{0}\" -v -p2", packager);
                // The -i value is the string hash code of the input's file name.
                sb.AppendFormat(" -i{0}", System.IO.Path.GetFileName(m_InPath).GetHashCode());
                sb.AppendFormat(" -m\"{0}\\{1}.bar.map\"", outPath, BARname);
                sb.AppendFormat(" \"{0}\"", txt);
                sb.AppendFormat(" \"{0}\"", bar);
                ProcessRunner proc = new ProcessRunner("java.exe", sb.ToString());
                proc.OnStandardOutMsgReceived += new ProcessRunner.ProcessOutputMessageDelegate(procRunner_OnStandardOutMsgReceived);
                proc.OnStandardErrMsgReceived += new ProcessRunner.ProcessOutputMessageDelegate(procRunner_OnStandardErrMsgReceived);

                string currentDir = Environment.CurrentDirectory;
                // The current directory is process-wide. It is restored after Run so that later
                // relative paths resolve as before.
                Environment.CurrentDirectory = workingDir;

                try
                {
                    proc.Run();
                }
                catch (Exception e)
                {
                    // A failed launch is only written to the console, and the BAR path is still
                    // returned.
                    Console.WriteLine(e.Message);
                }
                Environment.CurrentDirectory = currentDir;

                return bar;
            }
            
        }

        /// <summary>
        /// Builds the BAR in process with BARArchive. Each listed path is resolved against
        /// workingDir, and BAR messages are forwarded as progress.
        /// </summary>
        private String CreateBarWithName(String outPath, String barName, List<String> fileList, String workingDir)
        {
            String barPath = string.Format("{0}\\{1}.BAR", outPath, barName);

            BARArchive packager = new BARArchive(barPath, workingDir);
            packager.DefaultCompression = Home.BAR.CompressionMethod.OptimalMedium;
            packager.AllowWhitespaceInFilenames = Options.AllowWhitespaceInFilenames;
            // BAR messages go to the same progress channel as the rest of the archive run.
            packager.OnMessage += OnBARMsgReceived;

            // Begin Archive Creation
            packager.BeginUpdate();

            foreach (String inPath in fileList)
            {
                // For workingDir "D:\T\abc" and entry "models\lamp.mdl", the file added is
                // "D:\T\abc\models\lamp.mdl".
                String file = Path.Combine(workingDir, inPath);
                try
                {
                    packager.AddFile(file);
                }
                catch (Exception e)
                {
                    // A file that cannot be added stops the build before EndUpdate and Save are
                    // reached.
                    throw e;
                }
            }

            // End Archive Creation
            packager.EndUpdate();
            // Writing happens here, after EndUpdate has closed the batch of additions.
            packager.Save();

            return barPath;
        }

        private void OnBARMsgReceived(object sender, BARMessageEventArgs args)
        {
            OnArchiveWriteProgress(args.Message);
        }

        private void procRunner_OnStandardErrMsgReceived(String msg)
        {
            // Archiver error output is reported like normal output, with no "Error:" prefix.
            OnArchiveWriteProgress(msg);
        }

        private void procRunner_OnStandardOutMsgReceived(String msg)
        {
            OnArchiveWriteProgress(msg);
        }

        /// <summary>
        /// Builds the main BAR under the input's name, reading files from the build tree.
        /// </summary>
        private String CreateMainBar(String outPath, List<String> fileList)
        {
            return CreateBarWithName(outPath, Path.GetFileNameWithoutExtension(m_InPath), fileList);
        }

    }
}
