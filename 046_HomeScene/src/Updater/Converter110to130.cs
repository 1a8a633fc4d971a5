using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Resources;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;

namespace Home.Scene.Updater
{
    /// <summary>
    /// Moves 1.1.0 scenes to 1.3.0 by editing the DOM and text directly, with no stylesheet.
    /// </summary>
    class Converter110to130 : Converter
    {
        public Converter110to130() : base() { }

        public override void DoConvert(string infile, string outfile)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(infile);
            XmlElement sceneRoot = doc.DocumentElement;

            string sceneNameSpace = sceneRoot.GetAttribute("xmlns");
            // Only the root's declared namespace string changes; element namespaces are unchanged,
            // which is why stray 1_1_0 declarations are stripped from the text below.
            sceneRoot.SetAttribute("xmlns", sceneNameSpace.Replace("1_1_0", "1_3_0"));

            XmlNodeList gameObjects = sceneRoot.GetElementsByTagName("gap:gameObject");

            Dictionary<string, string> filesToAddAssetsFor = new Dictionary<string, string>();

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;

            foreach (XmlNode gameObject in gameObjects)
            {
                // Throws, and fails the whole conversion, if a gameObject has no xsi:type
                // attribute.
                if (gameObject.Attributes["xsi:type"].Value == "ATGParticleEffectType")
                {
                    // A particle object without efx_filename throws on .Value and is silently
                    // skipped by the empty catch.
                    try
                    {
                        // Convert efx_filename string to path attribute
                        string path = gameObject.Attributes["efx_filename"].Value;
                        if (path != null && path != string.Empty)
                        {
                            string filename = Path.GetFileNameWithoutExtension(path);
                            // Files with the same base name share one asset entry; the first path
                            // seen wins, e.g. "fx/a/smoke.efx" and "fx/b/smoke.efx" both point to
                            // "#smoke".
                            if (!filesToAddAssetsFor.ContainsKey(filename))
                            {
                                filesToAddAssetsFor.Add(filename, path);
                            }

                            // New Node
                            XmlNode filenode = doc.CreateNode(XmlNodeType.Element, "", "efx_filename", "http://home.soltaza.net/schema/sceneeditor/1_3_0");
                            XmlAttribute refattrib = doc.CreateAttribute("ref");
                            refattrib.Value = "#" + filename;

                            // Append the new ref node
                            filenode.Attributes.Append(refattrib);
                            // The attribute becomes a child element whose ref is "#" plus the base
                            // name, naming the asset added below.
                            gameObject.AppendChild(filenode);

                            // Remove old efx_filename attribute
                            gameObject.Attributes.Remove(gameObject.Attributes["efx_filename"]);
                        }
                    }
                    catch
                    { }
                }
            }

            // Add to Assets section
            if (filesToAddAssetsFor.Count > 0)
            {
                // Assumes an assetFolder exists; if none does, the indexer yields null and
                // AppendChild throws.
                XmlNode assetNode = sceneRoot.GetElementsByTagName("gap:assetFolder")[0];

                foreach (KeyValuePair<string, string> keyvalpair in filesToAddAssetsFor)
                {
                    XmlNode newAssetNode = doc.CreateNode(XmlNodeType.Element, "gap", "asset", "gap");
                    XmlAttribute nameattrib = doc.CreateAttribute("name");
                    nameattrib.Value = keyvalpair.Key;
                    XmlAttribute sourceattrib = doc.CreateAttribute("source");
                    // Source paths are written under resource_root/Build; readers match this
                    // prefix case-insensitively.
                    sourceattrib.Value = "file://resource_root/Build/" + keyvalpair.Value;
                    XmlAttribute scriptedattrib = doc.CreateAttribute("scripted");
                    scriptedattrib.Value = "true";
                    XmlAttribute typeattrib = doc.CreateAttribute("script_type");
                    typeattrib.Value = "particle";

                    newAssetNode.Attributes.Append(nameattrib);
                    newAssetNode.Attributes.Append(sourceattrib);
                    newAssetNode.Attributes.Append(scriptedattrib);
                    newAssetNode.Attributes.Append(typeattrib);
                    assetNode.AppendChild(newAssetNode);
                }
            }

            // Need to do a somewhat hard-coded regex replacement now, as BLAST's xml output is not ordered, causing 
            // this attribute to get added in the middle of the document, even though this should rightly be a root-level only attribute.
            // At the very effect we need to remove the mis-placed namespace declaration that has occurred somewhere other than root
            // in the doc.

            // This assumption is valid only for this one scene updater, as all previous scene updater versions have an XSLT conversion
            // which allows the output xml to be correctly formatted.

            string tempfilename = System.IO.Path.GetTempFileName();
            // Saving and rereading as text lets the regex act on the serialized namespace
            // declarations.
            doc.Save(tempfilename);

            StreamReader reader = File.OpenText(tempfilename);
            string data = reader.ReadToEnd();
            reader.Close();
            
            // Matches a 1_1_0 default namespace declaration plus its leading spaces, wherever it
            // was serialized.
            Regex r = new Regex(@"[ ]+xmlns[ ]*=[ ]*\""" + @"http://home.soltaza.net/schema/sceneeditor/1_1_0" + @"\""");
            MatchCollection mc = r.Matches(data);

            if (mc.Count > 0)
            {
                string final = "";
                int next = 0;
                
                // Copies the text between matches, cutting each match out; for example "a
                // xmlns=\"...1_1_0\" b" becomes "a b".
                foreach (Match m in mc)
                {
                    final += data.Substring(next, m.Index - next);
                    next = m.Index + m.Length;
                }
                final += data.Substring(next, data.Length - next);

                StreamWriter writer = new StreamWriter(outfile);
                writer.Write(final);
                writer.Close();
            }
            else
            {
                StreamWriter writer = new StreamWriter(outfile);
                writer.Write(data);
                writer.Close();
            }

            // The temporary file is removed only on success; an earlier exception leaves it
            // behind.
            File.Delete(tempfilename);
        }
    }
}
