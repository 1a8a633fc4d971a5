/*
 * Copies the files an ATGi document references into an output folder and saves a copy of the
 * document whose references point at those copies. It can also check and sync the references
 * through Perforce and zip the result. ATGiReferenceProcessor reads the file/@uri attributes into
 * a lowercased list and builds an ordered list of ReferenceProcessor steps from the UseSCM,
 * AutoSync and UseZip flags. Process hands every step one shared ReferenceProcessorInfo and runs
 * the steps in turn. Each step resolves references against the ATGi's folder with the base-class
 * path helpers, so the copy step and the rewrite step agree on the References/... layout.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Xml;

using System.Diagnostics;
using System.IO;
using System.Security;
using System.Security.Cryptography;

using P4API;

using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;


namespace ATGiReferenceLib
{
    /// <summary>
    /// Holds the options for one run. The flags from the constructors or properties are read only
    /// when Process builds the pipeline, so they must be set before that call.
    /// </summary>
    public class ATGiReferenceProcessor
    {
        private string m_ATGiFile;
        /// <summary>
        /// Lowercased uri values in document order; duplicates are kept, so a repeated reference is
        /// handled once per occurrence by every step.
        /// </summary>
        private List<string> m_References;
        private bool m_AutoSync;
        private bool m_UseSCM;
        private bool m_UseZip;

        /// <summary>
        /// Steps in execution order, filled by PreProcess.
        /// </summary>
        private List<ReferenceProcessor> m_Processors;

        private bool m_IgnoreErrors;
        /// <summary>
        /// Returns a copy of the list, which stays empty until Process has run.
        /// </summary>
        public string[] References 
        {
            get 
            {
                return m_References.ToArray();
            }
        }


        /// <summary>
        /// Protected so callers must supply an ATGi path; each public constructor chains to the
        /// previous one and adds one more setting.
        /// </summary>
        protected ATGiReferenceProcessor()
        {
            m_References = new List<string>();
            m_AutoSync = false;
            m_UseSCM = false;
            m_UseZip = false;
            m_IgnoreErrors = false;

            m_Processors = new List<ReferenceProcessor>();
        }

        public ATGiReferenceProcessor(string ATGiFileName)
            : this()
        {
            m_ATGiFile = ATGiFileName;
        }

        public ATGiReferenceProcessor(string ATGiFileName, bool AutoSync)
            : this(ATGiFileName)
        {
            m_AutoSync = AutoSync;
        }

        public ATGiReferenceProcessor(string ATGiFileName, bool AutoSync, bool UseSCM)
            : this(ATGiFileName, AutoSync)
        {
            m_UseSCM = UseSCM;
        }

        public ATGiReferenceProcessor(string ATGiFileName, bool AutoSync, bool UseSCM, bool UseZip) :
            this(ATGiFileName, AutoSync, UseSCM)
        {
            m_UseZip = UseZip;
        }


        public bool AutoSync
        {
            get
            {
                return m_AutoSync;
            }
            set
            {
                m_AutoSync = value;
            }
        }

        public bool UseSCM
        {
            get
            {
                return m_UseSCM;
            }
            set
            {
                m_UseSCM = value;
            }
        }

        public bool UseZip
        {
            get
            {
                return m_UseZip;
            }
            set
            {
                m_UseZip = value;
            }
        }

        public bool IgnoreErrors
        {
            get
            {
                return m_IgnoreErrors;
            }
            set
            {
                m_IgnoreErrors = value;
            }
        }
        
        /// <summary>
        /// Must run before the steps execute because it fills both m_References and m_Processors,
        /// appending to them without clearing either.
        /// </summary>
        protected void PreProcess() 
        {
            // Build a list of references
            XmlDocument doc = new XmlDocument();
            doc.Load(m_ATGiFile);

            // The root element's own namespace is bound to the prefix 'atg', so the XPath
            // expressions match whatever namespace the file declares.
            string ns = doc.DocumentElement.NamespaceURI;

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace("atg", ns);

            XmlNodeList refList = doc.SelectNodes("/atg:ATG/atg:parseacceleration/atg:filereferences/atg:file/@uri", nsmgr);

            foreach (XmlAttribute attr in refList)
            {
                // Lowercased because UpdateATGiReferenceProcessor matches document values by
                // lowering them with translate() and comparing them to these strings.
                string refValue = attr.Value.ToLower();

                m_References.Add(refValue);
            }

            // Hierarchy of processing:
            // No SCM:
            // 1. Verify references exist on local drive
            // 2. Copy references to output location
            // 3. Write new references into output ATGi
            // 4. Zip output (if requested)

            // With SCM:
            // 1. Verify references exist in perforce
            // 2. Auto-sync references - if requested
            // 3. Verify references exist on local drive
            // 4. Copy references to output location
            // 5. Write new references into output ATGi
            // 6. Zip output (if requested)

            if (UseSCM)
            {
                // Perforce steps come first so a deleted or unsynced file is caught or fetched
                // before the local check and copy.
                m_Processors.Add(new PerforceReferenceVerifyProcessor());

                if (AutoSync)
                {
                    m_Processors.Add(new AutoSyncProcessor());
                }
            }

            // These three steps are added in every configuration, in this order: check, copy, then
            // rewrite the ATGi.
            m_Processors.Add(new LocalReferenceVerifyProcessor());
            m_Processors.Add(new FileCopyProcessor());
            m_Processors.Add(new UpdateATGiReferenceProcessor());

            if (UseZip)
            {
                m_Processors.Add(new ZipFileProcessor());
            }
        }

        /// <summary>
        /// destinationDir becomes OutputDirectory for every step. An exception thrown by a step
        /// ends the loop, so the later steps do not run.
        /// </summary>
        public void Process(string destinationDir)
        {
            // Need to build our references before we process
            PreProcess();

            // Every step receives the same info object and the same reference array.
            ReferenceProcessorInfo info = new ReferenceProcessorInfo(m_ATGiFile, destinationDir, m_References.ToArray());

            foreach (ReferenceProcessor p in m_Processors)
            {
                Console.WriteLine("\n== {0} ==\n", p.Description);
                p.doIt(info);
                Console.WriteLine("Done!\n");
            }
        }
    } // end class ATGiReferenceProcessor


    /// <summary>
    /// Shared input for the steps. OutputDirectory can be changed only from inside this assembly.
    /// </summary>
    public sealed class ReferenceProcessorInfo
    {
        string m_SourceATGi;
        string m_OutputDir;
        string[] m_References;

        public ReferenceProcessorInfo(string sourceATGi, string outDir, string[] referenceList)
        {
            m_SourceATGi = sourceATGi;
            m_OutputDir = outDir;
            m_References = referenceList;
        }

        public string SourceATGi
        {
            get
            {
                return m_SourceATGi;
            }
        }

        public string OutputDirectory
        {
            get
            {
                return m_OutputDir;
            }
            internal set
            {
                m_OutputDir = value;
            }
        }

        public string[] References
        {
            get
            {
                return m_References;
            }
        }
    }

    /// <summary>
    /// Abstract base class to demonstrate the ReferenceProcessor interface
    /// </summary>
    public abstract class ReferenceProcessor
    {
        public ReferenceProcessor()
        {
        }

        public abstract string Description
        {
            get;
        }

        public abstract void doIt(ReferenceProcessorInfo info);

        /// <summary>
        /// Replaces all attributes of an existing file with Normal, which clears read-only so the
        /// file can be overwritten. A missing file is left alone.
        /// </summary>
        protected void EnsureWriteable(string fileName)
        {
            if (File.Exists(fileName))
            {
                FileAttributes attrs = File.GetAttributes(fileName);
                attrs = FileAttributes.Normal;
                File.SetAttributes(fileName, attrs);
            }
        }

        /// <summary>
        /// Resolves a reference relative to the ATGi's folder. Example: SourceATGi
        /// C:\art\levels\a.atgi and reference ../textures/wood.tga give path [.., textures] and
        /// count 1. absDir climbs to C:\art, so the result is C:\art\textures\wood.tga.
        /// </summary>
        protected string ConvertToAbsolutePath(string SourceATGi, string ReferencePath)
        {
            string abs = Path.GetDirectoryName(SourceATGi);

            DirectoryInfo absDir = new DirectoryInfo(abs);

            string rel = Path.GetDirectoryName(ReferencePath);

            // Either separator splits, as GetDirectoryName may give forward slashes.
            string[] path = rel.Split('\\', '/');

            // count the number of ..'s to deal with
            int count = 0;
            // Only leading '..' segments move up from the ATGi's folder; the first other segment
            // stops the scan.
            foreach (string p in path)
            {
                if (p == "..")
                {
                    absDir = absDir.Parent;

                    ++count;
                }
                else
                {
                    break;
                }
            }

            // take the remaining lhs of relative directory from absolute path
            StringBuilder newPath = new StringBuilder();
            {
                // Without a leading '..' the reference's own directory is used as it is, not
                // joined to the ATGi's folder.
                if (count > 0)
                {
                    newPath.AppendFormat("{0}\\", absDir.FullName);

                    for (int i = count; i < path.Length; ++i)
                    {
                        newPath.AppendFormat("{0}\\", path[i]);
                    }
                }
                else
                {
                    newPath.Append(rel);
                }

                // append the filename
                return Path.Combine(newPath.ToString(), Path.GetFileName(ReferencePath));
            }
        }

        /// <summary>
        /// Maps a reference to its place under References. Example: C:\art\textures\wood.tga
        /// becomes C:/art/textures/wood.tga, then References/C_art/textures/wood.tga. Distinct
        /// drives stay distinct folders.
        /// </summary>
        protected string ConvertPath(string SourceATGi, string ReferencePath)
        {
            string absPath = ConvertToAbsolutePath(SourceATGi, ReferencePath);

            // flip the slashes
            absPath = absPath.Replace('\\', '/');

            // replace the drive separator :/ with an underscore
            return String.Format("References/{0}",
                          absPath.Replace(":/", "_"));
        }
    }


    /// <summary>
    /// Checks that every reference is known to Perforce and not marked deleted; it throws rather
    /// than warns.
    /// </summary>
    class PerforceReferenceVerifyProcessor : ReferenceProcessor
    {
        public override void doIt(ReferenceProcessorInfo info)
        {
            P4Connection p4 = new P4Connection();
            p4.Connect();

            List<string> pathList = new List<string>();

            foreach (string orig in info.References)
            {
                string absPath = ConvertToAbsolutePath(info.SourceATGi, orig);

                pathList.Add(absPath);
            }

            // One 'files' command covers all references. The connection is closed before the
            // result is examined.
            P4RecordSet result = p4.Run("files", pathList.ToArray());
            p4.Disconnect();

            // Any error text reported by Perforce aborts the whole pipeline.
            if (result.ErrorMessage != String.Empty)
            {
                throw new ProcessorException(result.ErrorMessage);
            }

            // check the action for each returned file, if deleted, error
            foreach (P4Record rec in result)
            {
                // Stops at the first record whose action field is 'delete'.
                if (rec.Fields["action"] == "delete")
                {
                    throw new ProcessorException("File " + rec.Fields["depotFile"] + " has been deleted from perforce");
                }
            }
        }

        public override string Description
        {
            get
            {
                return "Checking ATGi references in perforce";
            }
        }
    }

    /// <summary>
    /// Only warns: a missing file is printed in red and the pipeline continues.
    /// </summary>
    class LocalReferenceVerifyProcessor : ReferenceProcessor
    {
        public override void doIt(ReferenceProcessorInfo info)
        {
            List<string> refAbs = new List<string>();
            foreach (string reference in info.References)
            {
                string absPath = ConvertToAbsolutePath(info.SourceATGi, reference);

                refAbs.Add(absPath);
            }

            foreach (string reference in refAbs)
            {
                if (!File.Exists(reference))
                {
                    string msg = "File " + reference + " cannot be found on your drive";
                    
                    // Output a warning
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine(msg);
                    Console.ResetColor();
                }
            }
        }

        public override string Description
        {
            get
            {
                return "Checking Local ATGi references exist ";
            }
        }
    }

    /// <summary>
    /// Copies each reference to OutputDirectory plus its ConvertPath location; a copy failure is
    /// reported and the next reference is tried.
    /// </summary>
    class FileCopyProcessor : ReferenceProcessor
    {
        public override void doIt(ReferenceProcessorInfo info)
        {
            foreach (string reference in info.References)
            {
                string newPath = ConvertPath(info.SourceATGi, reference);

                string absPath = ConvertToAbsolutePath(info.SourceATGi, reference);

                // Example: output folder out and References/C_art/textures/wood.tga give
                // out\References\C_art\textures\wood.tga.
                string absOutputPath = String.Format("{0}\\{1}",
                                                    info.OutputDirectory,
                                                    newPath.Replace('/', '\\'));


                Console.WriteLine("Copying reference\n {0} to\n {1}\n\n", absPath, absOutputPath);

                Directory.CreateDirectory(Path.GetDirectoryName(absOutputPath));

                // Clears read-only on an earlier copy so the overwrite below does not fail on it.
                this.EnsureWriteable(absOutputPath);

                try
                {
                    File.Copy(absPath, absOutputPath, true);

                    // Cleared again because the new copy can carry the source's read-only flag,
                    // which would block the next run's overwrite.
                    this.EnsureWriteable(absOutputPath);
                }
                catch (Exception e)
                {
                    string msg = string.Format("Could not copy {0} because {1}", absPath, e.Message);
                    
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine(msg);
                    Console.ResetColor();
                }
            }
        }

        public override string Description
        {
            get
            {
                return "Copying All ATGi Reference Files";
            }
        }
    }





    /// <summary>
    /// Runs a single Perforce 'sync' over all resolved references; any reported error ends the
    /// pipeline.
    /// </summary>
    class AutoSyncProcessor : ReferenceProcessor
    {
        public override void doIt(ReferenceProcessorInfo info)
        {
            P4Connection p4 = new P4Connection();
            p4.Connect();

            List<string> pathList = new List<string>();

            foreach (string orig in info.References)
            {
                string absPath = ConvertToAbsolutePath(info.SourceATGi, orig);

                pathList.Add(absPath);
            }

            P4RecordSet result = p4.Run("sync", pathList.ToArray());
            p4.Disconnect();

            if (result.ErrorMessage != String.Empty)
            {
                throw new ProcessorException(result.ErrorMessage);
            }
        }

        public override string Description
        {
            get
            {
                return "Syncing all reference files from perforce";
            }
        }
    }







    class XPathHack
    {
        /// <summary>
        /// The two argument strings for XPath translate(), mapping ASCII capitals to lower case;
        /// other letters are not changed.
        /// </summary>
        public const string TranslateToLower = "'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz'";

        // quote a value so it can be compared against in an XPath expression
        public static string ToLiteral(string value)
        {
            // Picks a quoting that XPath 1.0 can read. With no apostrophe the value goes in single
            // quotes, and with no double quote it goes in double quotes. With both, a'b"c becomes
            // concat('a', "'", 'b"c').
            if (value == null)
            {
                return "''";
            }

            if (value.IndexOf('\'') < 0)
            {
                return "'" + value + "'";
            }

            if (value.IndexOf('"') < 0)
            {
                return "\"" + value + "\"";
            }

            return "concat('" + value.Replace("'", "', \"'\", '") + "')";
        }
    }

    /// <summary>
    /// Reloads the source ATGi, points each matching file, texture and material reference at its
    /// References copy, and saves the result into the output folder.
    /// </summary>
    class UpdateATGiReferenceProcessor : ReferenceProcessor
    {
        public override void doIt(ReferenceProcessorInfo info)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(info.SourceATGi);

            string ns = doc.DocumentElement.NamespaceURI;

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace("atg", ns);

            // Yes this is redundant checking the value, but might as well, 
            // if its not relative then it can be possible for the user to chooose
            // from multiple non-relative output formats - we don't support them yet.
            XmlNode atgroot = doc.SelectSingleNode("/atg:ATG/@filenameform",
                                                    nsmgr);

            // The root element must carry filenameform; without it atgroot is null and reading
            // Value throws. The result is not used further.
            bool relative = atgroot.Value == "atgirelative";

            foreach (string reference in info.References)
            {
                // Same mapping FileCopyProcessor used, so the rewritten value names the file that
                // step wrote.
                string newPath = ConvertPath(info.SourceATGi, reference);

                // Update the first node that matches this reference
                string xpath = "/atg:ATG/atg:parseacceleration/atg:filereferences/atg:file/@uri" +
                                 string.Format("[translate(.,{0})={1}]", XPathHack.TranslateToLower, XPathHack.ToLiteral(reference));

                // Only the first matching file entry changes; duplicates of the same uri keep
                // their old value.
                XmlNode fileMatch = doc.SelectSingleNode(xpath, nsmgr);

                if (fileMatch != null)
                {
                    // Prefixed with ./ so the path is relative to the saved ATGi, which sits
                    // beside the References folder.
                    fileMatch.Value = "./" + newPath;
                }
                else
                {
                    Console.WriteLine("No node found for " + xpath);
                }

                // Texture Uri Resets
                string texpath = "//atg:texture/@uri" +
                                 string.Format("[translate(.,{0})={1}]", XPathHack.TranslateToLower, XPathHack.ToLiteral(reference));



                // Texture uris anywhere in the document are rewritten, every match, not only the
                // first.
                XmlNodeList textureMatch = doc.SelectNodes(texpath, nsmgr);

                foreach (XmlNode attr in textureMatch)
                {
                    attr.Value = "./" + newPath;
                }

                // Make any material URL's point to the relative ./References
                string matpath = "/atg:ATG/atg:material/@url" +
                                string.Format("[translate(.,{0})={1}]", XPathHack.TranslateToLower, XPathHack.ToLiteral(reference));
                
                // Material urls directly under the root are rewritten too, every match.
                XmlNodeList matMatch = doc.SelectNodes(matpath, nsmgr);

                foreach (XmlNode attr in matMatch)
                {
                    attr.Value = "./" + newPath;
                }
            } // done for each reference

            // Ensure Output Dir Exists
            string destFile = info.OutputDirectory + "\\" + Path.GetFileName(info.SourceATGi);
            // destFile is the ATGi's file name inside OutputDirectory, e.g. out\a.atgi. It may
            // overwrite a file written by an earlier run.
            Directory.CreateDirectory( Path.GetDirectoryName(destFile) );

            doc.Save(destFile);
        }

        public override string Description
        {
            get 
            {
                return "Updating references into output ATGi";
            }
        }
    }





    /// <summary>
    /// Packs the whole output folder, including subfolders, into one zip named after the ATGi, e.g.
    /// out\a.zip.
    /// </summary>
    class ZipFileProcessor : ReferenceProcessor
    {
        public override void doIt(ReferenceProcessorInfo info)
        {
            string destZip = Path.Combine(info.OutputDirectory,
                                          Path.GetFileNameWithoutExtension(info.SourceATGi) + ".zip");

            // GetDirectoryName of the combined path gives back OutputDirectory, so the folder
            // being zipped is the one that holds the zip.
            string srcDir = Path.GetDirectoryName(destZip);

            ZipFile outZip = null;

            // An existing zip is opened and updated instead of recreated, so entries from an
            // earlier run remain unless they are replaced.
            if (File.Exists(destZip))
            {
                outZip = new ZipFile(destZip);
            }
            else
            {
                outZip = ZipFile.Create(destZip);
            }

            // Additions are queued between BeginUpdate and CommitUpdate and written when
            // CommitUpdate runs.
            outZip.BeginUpdate();

            // Loop through all files in the source directory,
            // adding them to the output zip

            DirectoryInfo diRoot = new DirectoryInfo(srcDir);

            ProcessDirectory(diRoot, outZip);

            outZip.CommitUpdate();
            outZip.Close();
        }

        private void ProcessDirectory(DirectoryInfo diRoot, ZipFile outZip)
        {
            // Full path of the zip, compared below so the archive is not added into itself.
            string zipFullName = Path.GetFullPath(outZip.Name);

            foreach (FileInfo file in diRoot.GetFiles())
            {
                // Skip writing ourselves :)
                if (!string.Equals(file.FullName, zipFullName, StringComparison.OrdinalIgnoreCase))
                {
                    outZip.Add(file.FullName);
                }
            }

            // Recurses depth first into every subfolder, such as References, adding all files
            // found.
            foreach (DirectoryInfo dir in diRoot.GetDirectories())
            {
                ProcessDirectory(dir, outZip);
            }
        }

        public override string Description
        {
            get 
            {
                return "Creating zip file";
            }
        }
    }
}
