/*
 * Command-line entry point that converts every texture an ATGI document references and rewrites
 * the document to point at the results. Main reads six or seven arguments and loads the ATGI. For
 * each texture uri it derives source and destination paths through ConvertUtils, creating an empty
 * destination and queuing the pair when the source is newer. Queued destinations are logged,
 * opened in batches with the p4 tool, and then built by the processor the factory picks. The
 * document is saved to the output path only if every file could be created and converted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Diagnostics;
using Home.Core;

namespace TextureConvert
{
    abstract class TextureProcessor
    {
        protected string m_input;
        protected string m_output;

        public abstract void doIt();

        public TextureProcessor(string inPath,string outPath)
        {
            m_input = inPath;
            m_output = outPath;
        }
        /// <summary>
        /// For a missing file, File.GetLastWriteTimeUtc returns a fixed earliest time instead of
        /// throwing. A missing output is therefore outdated whenever the input exists, while a
        /// missing input never triggers work.
        /// </summary>
        public bool ProcessingNeeded
        {
            get
            {
                DateTime inTime = File.GetLastWriteTimeUtc(m_input);
                DateTime outTime = File.GetLastWriteTimeUtc(m_output);

                return (inTime > outTime);
                
            }
        }
    }

    class Program
    {
        static void Main(string[] args)
        {
            Config.SetInvariantCulture();
            bool configOk = false;
            string atgiInput = null;
            string atgiDir = null;
            string outputFile = null;
            string logFile = null;
            string p4 = null;
            string outputFolder = null;

            // Argument order is ATGI path, log file, output ATGI path, p4 tool, hub texture tool,
            // destination extension, and optionally an output folder. Any other count does nothing
            // and exits without a message.
            if (args.Length == 6)
            {
                atgiInput = args[0];
                atgiDir = Path.GetDirectoryName(atgiInput);
                outputFile = args[2];
                logFile = args[1];
                p4 = args[3];
                TextureProcessorFactory.HubTexTool = args[4];
                TextureProcessorFactory.DestExtension = args[5];
                configOk = true;
            }
            else if (args.Length == 7)
            {
                atgiInput = args[0];
                atgiDir = Path.GetDirectoryName(atgiInput);
                outputFile = args[2];
                logFile = args[1];
                p4 = args[3];
                TextureProcessorFactory.HubTexTool = args[4];
                TextureProcessorFactory.DestExtension = args[5];
                outputFolder = args[6];
                configOk = true;
            }
            if (configOk)
            {
                atgiDir = atgiDir.ToLower();
                atgiDir = atgiDir.Replace('\\', '/');
                // Queued destination paths are appended, so the log keeps entries from earlier
                // runs.
                StreamWriter log = File.AppendText(logFile);

                XmlDocument doc = new XmlDocument();
                doc.Load(atgiInput);

                // The default namespace is bound to the prefix atg because XPath cannot match
                // elements in a default namespace without a prefix.
                string ns = doc.DocumentElement.Attributes["xmlns"].Value;
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                nsmgr.AddNamespace("atg", ns);

                XmlNode atgNode = doc.SelectSingleNode("/atg:ATG/@filenameform", nsmgr);
                bool isRelative = atgNode.Value == "atgirelative";

                // Relative texture paths are later resolved against the current directory by the
                // File calls and ProcessingNeeded, so it is set to the ATGI's folder.
                Environment.CurrentDirectory = atgiDir;

                XmlNodeList uris = ConvertUtils.GetTexturePathsFromAtgi(doc, nsmgr);


                // this dictionary is keyed on the source path and contains the destination path
                Dictionary<string,string> setToConvert = new Dictionary<string,string>();



                bool processingError = false;
                List<string> p4FilesToCheckout = new List<string>();

                foreach (XmlAttribute uri in uris)
                {
                    string sourceFile;
                    string destFile;
                    ConvertUtils.GetConversionFilenames(uri, out sourceFile, out destFile, outputFolder);

                    // Equal paths leave the texture and its references in the document untouched.
                    if (sourceFile != destFile)
                    {
                        // Only queued sources are skipped; a repeated source that needed no
                        // processing is checked again and its references rewritten again.
                        if (!setToConvert.ContainsKey(sourceFile))
                        {
                            TextureProcessor proc = TextureProcessorFactory.Create(sourceFile, destFile);

                            if (proc.ProcessingNeeded)
                            {
                                // check to see if the destination exists
                                if (!File.Exists(destFile))
                                {
                                    // file doesn't exist, so create file
                                    try
                                    {
                                        // The empty placeholder and its folders make the
                                        // destination exist before the Perforce step and the
                                        // conversion. A failure is flagged and the texture
                                        // skipped, and the run aborts after the loop.
                                        Directory.CreateDirectory(new System.IO.FileInfo(destFile).Directory.FullName);
                                        File.Create(destFile).Close();
                                    }
                                    catch (Exception)
                                    {
                                        Console.WriteLine("Error: file could not be created - check write permissions " + destFile);
                                        processingError = true;
                                        continue;
                                    }
                                }

                                p4FilesToCheckout.Add(destFile);
                                log.WriteLine(destFile);
                                setToConvert.Add(sourceFile, destFile);
                            }
                            // References are rewritten whether or not the texture needed
                            // converting, so an up-to-date output still gets its new path written
                            // into the document.
                            string targetNode = String.Format("/atg:ATG/atg:parseacceleration/atg:filereferences/atg:file/@uri[.={0}]", XPathLiteral(uri.Value));
                            XmlNode acceleratedNode = doc.SelectSingleNode(targetNode, nsmgr);
                            if (acceleratedNode != null)
                            {
                                acceleratedNode.Value = destFile;
                            }
                            targetNode = String.Format("/atg:ATG/atg:texture/@uri[.={0}]", XPathLiteral(uri.Value));
                            XmlNodeList textureURIs = doc.SelectNodes(targetNode, nsmgr);
                            foreach (XmlNode node in textureURIs)
                            {
                                if (outputFolder == null)
                                {
                                    node.Value = destFile;
                                }
                                else
                                {
                                    // With an output folder, only the file name goes into texture
                                    // uris, while the parse acceleration entry above gets the full
                                    // path.
                                    node.Value = Path.GetFileName(destFile);
                                }
                            }
                        }
                    }
                }
                log.Close();

                if (processingError)
                {
                    Console.WriteLine("Error: Texture Converter process aborted: one or more files could not be created");
                    // Exiting here skips the checkout, the conversion and the save, so the output
                    // document is not written.
                    Environment.Exit(-1);
                }

                if (setToConvert.Count > 0)
                {


                    // perforce checkout
                    int gulpSize = 20;
                    // This is ceiling division: 45 files give (45+19)/20 = 3 batches covering
                    // indexes 0-19, 20-39 and 40-44, each passed to one p4 run as -f arguments.
                    int iterations = (p4FilesToCheckout.Count + gulpSize - 1) / gulpSize;
                    for (int g = 0; g < iterations; g++)
                    {
                        int startIndex = g * gulpSize;
                        int endIndex = startIndex + gulpSize;
                        endIndex = Math.Min(endIndex, p4FilesToCheckout.Count);
                        StringBuilder strBuilder = new StringBuilder();
                        strBuilder.Append("-a 9");
                        for (int i = startIndex; i < endIndex; i++)
                        {
                            string filename = p4FilesToCheckout[i];
                            strBuilder.AppendFormat(" -f \"{0}\"", filename);
                        }
                        string p4Args = strBuilder.ToString();
                        Console.WriteLine("\"{0}\" {1}", p4, p4Args);
                        Console.WriteLine("Perforce operations for converted texture files.");
                        {
                            Process proc = new Process();
                            proc.StartInfo.FileName = p4;
                            proc.StartInfo.Arguments = p4Args;
                            proc.StartInfo.CreateNoWindow = true;
                            proc.StartInfo.UseShellExecute = false;
                            proc.Start();
                            proc.WaitForExit();
                        }
                    }

                    bool convertError = false;


                    foreach (KeyValuePair<string, string> setEntry in setToConvert)
                    {
                        string source = setEntry.Key;
                        string dest = setEntry.Value;
                        // A fresh processor is made for each queued pair rather than reusing the
                        // one from the freshness check.
                        TextureProcessor convProc = TextureProcessorFactory.Create(source, dest);

                        Console.WriteLine("Converting {0} to {1}", Path.GetFileName(source), dest);

                        // Any exception from doIt, including a failing tool or a missing project
                        // root, gets the same message. The remaining files still convert before
                        // the run aborts.
                        try
                        {
                            convProc.doIt();
                        }

                        catch (Exception)
                        {
                            Console.WriteLine("Error: could not convert file - check write permissions: " + dest);
                            convertError = true;
                        }
                    }

                    if (convertError)
                    {
                        Console.WriteLine("Error: Texture Converter process aborted: one or more files could not be converted");
                        Environment.Exit(-1);
                    }

                }

                // Even if no textures are converted we overwrite the file because it will have
                // been updated to contain the new texture locations.
                doc.Save(outputFile);
            }
        }

        /// <summary>
        /// Quotes a value for an XPath predicate, using single quotes, else double quotes, else
        /// splitting on single quotes with concat. For example, a'b"c becomes concat('a', "'",
        /// 'b"c').
        /// </summary>
        private static string XPathLiteral(string value)
        {
            if (!value.Contains("'"))
            {
                return "'" + value + "'";
            }
            if (!value.Contains("\""))
            {
                return "\"" + value + "\"";
            }
            return "concat('" + value.Replace("'", "', \"'\", '") + "')";
        }
    }
}
