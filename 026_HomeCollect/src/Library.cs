/*
 * Gathers the files that a set of scene and object asset packages depend on, and packs chosen
 * files into a zip archive. Collect passes each package to a Mover, reads every catalogue's file
 * and intermediate lists, and removes duplicates by comparable path. CreateZip adds the files that
 * exist and reports the ones that are missing. Progress and error messages are written as UTF-8
 * text to the shared m_outStream, which may be null to discard them.
 */
using System.IO;
using System.Text;
using System.Collections.Generic;

using Home.Assets;
using Home.Internal.Migration.Content;

using ICSharpCode.SharpZipLib.Zip;

namespace Home.Collect
{
    public class Library
    {
        /// <summary>
        /// When null, progress and error messages are dropped.
        /// </summary>
        public Stream m_outStream;
        
        public Library() { }
        
        public Library(TextWriter textWriter)
        {
            if (textWriter != null)
            {
                m_outStream = new TextWriterStream(textWriter);
            }
        }
        
        public Library(Stream outputStream)
        {
            m_outStream = outputStream;
        }
        
        public Stream OutputStream { set { m_outStream = value; } }
        
        public List<string> Collect(string buildDir, List<string> scenes, List<string> objects)
        {
            // Drops the last six characters, so "C:/proj/build" gives "C:/proj"; a buildDir
            // shorter than six characters makes Substring throw.
            string assetRoot = buildDir.Substring(0, buildDir.Length - "/build".Length);
            var mover = new Mover(assetRoot, false);
            mover.OnProgress += OnProgress;

            var rawFiles = new List<string>();

            var assetPackages = new List<string>();
            assetPackages.AddRange(scenes);
            assetPackages.AddRange(objects);
            foreach (string assetPackage in assetPackages)
            {
                mover.AddAsset(assetPackage);

                // All catalogues are walked again after each AddAsset, so files of earlier
                // packages are collected more than once; the dedup below removes the repeats.
                foreach (var catalogue in mover.Catalogues)
                {
                    foreach (var kv in catalogue.Files)
                    {
                        // Catalogue Files maps each file name to its directory.
                        string dir = kv.Value;
                        string name = kv.Key;
                        rawFiles.Add(Path.Combine(dir, name));
                    }

                    rawFiles.AddRange(catalogue.IntermediateFiles);
                }
            }

            var cleanedFiles = new Dictionary<string, string>();
            foreach (string file in rawFiles)
            {
                string key = Home.Core.PathUtils.GetComparablePath(file);
                // The first path seen for a key wins; later spellings of the same file are
                // ignored.
                if (!cleanedFiles.ContainsKey(key))
                {
                    cleanedFiles[key] = file;
                }
            }

            // Returns the first-seen path of each file, one entry per distinct comparable key.
            return new List<string>(cleanedFiles.Values);
        }
        
        private void OnProgress(int percentage, string msg)
        {
            if (m_outStream != null)
            {
                // The percentage is not written; only the message bytes go out.
                byte[] bytes = Encoding.UTF8.GetBytes(msg);
                m_outStream.Write(bytes, 0, bytes.Length);
            }
        }
        
        public delegate void ZipProgress(int number, string filename);
        public delegate void ZipError(string filename);
        
        public void CreateZip(string output, List<string> files, ZipProgress op, ZipError err)
        {
            // Deleting first makes ZipFile.Create start a fresh archive.
            if (File.Exists(output))
            {
                File.Delete(output);
            }
            
            ZipFile zip = ZipFile.Create(output);
            
            zip.BeginUpdate();
            int i = 0;
            foreach (string f in files)
            {
                if (File.Exists(f))
                {
                    if (op != null) op(i, f);
                    zip.Add(f);
                }
                else
                {
                    string msg = string.Format("File Not Found: {0}", f);
                    if (err != null) err(msg);
                    Error(msg);
                }
                // i also advances for missing files, so it stays the file's index in the input
                // list, and the final op call receives files.Count.
                ++i;
            }
            
            if (op != null) op(i, "Compressing, please wait...");
            
            // Entries are only written to the archive here.
            zip.CommitUpdate();
            zip.Close();
        }
        
        private void Error(string msg)
        {
            if (m_outStream != null)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(msg);
                m_outStream.Write(bytes, 0, bytes.Length);
            }
        }
    }
}
