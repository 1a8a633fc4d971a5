using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;


using Home.Core;
using Home.Localisation;


namespace Home.Scene
{
    /// <summary>
    /// Class defining various static utility functions that don't necessarily fit in with other classes.
    /// </summary>
    public class Utilities
    {
        /// <summary>
        /// Loads a scene, and reads in a (not so complete) list of asset paths
        /// </summary>
        /// <param name="scenefile">Scene file to process</param>
        /// <returns>Array of strings (.plt, .wbm)</returns>
        public static string[] GetAssetList(string scenefile)
        {
            List<string> list = new List<string>();
            XmlDocument doc = new XmlDocument();
            doc.Load(scenefile);
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
            // The gap prefix is bound to the namespace found in the file, so the XPath works
            // across schema versions.
            string ns = XmlHelper.GetGapNameSpace(doc);
            nsmgr.AddNamespace("gap", ns);
            XmlNodeList asset_list = doc.SelectNodes("//gap:asset/@source", nsmgr);
            string searchMatch = "file://resource_root/build/";
            string searchMatch2 = "file:///resource_root/build/";
            
            foreach (XmlAttribute asset in asset_list)
            {
                string s = asset.Value;
                // The double-slash form is tried first; it is not a substring of the triple-slash
                // form, so each source matches at most one.
                int index = s.IndexOf(searchMatch, StringComparison.InvariantCultureIgnoreCase);
                if (index >= 0)
                {
                    list.Add(s.Substring(index + searchMatch.Length));
                }
                else
                {
                    index = s.IndexOf(searchMatch2, StringComparison.InvariantCultureIgnoreCase);
                    if (index >= 0)
                    {
                        list.Add(s.Substring(index + searchMatch2.Length));
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Loads a scene file, and reads the asset filepaths and script types, returns as ( path, type ) dictionary
        /// </summary>
        /// <param name="scenefile">Scene file to process</param>
        /// <returns>Dictionary of (path,type) tupples</returns>
        public static Dictionary<string, string> GetAssetListTypes(string scenefile)
        {
            Dictionary<string, string> assetDictionary = new Dictionary<string,string>();
            XmlDocument doc = new XmlDocument();
            doc.Load(scenefile);
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
            string ns = XmlHelper.GetGapNameSpace(doc);
            nsmgr.AddNamespace("gap", ns);
            XmlNodeList asset_list = doc.SelectNodes("//gap:assetFolder//gap:asset", nsmgr);
            string searchMatch = "file://resource_root/build/";
            string searchMatch2 = "file:///resource_root/build/";

            foreach (XmlNode asset in asset_list)
            {
                XmlAttribute src_node = asset.Attributes["source"];
                XmlAttribute type_node = asset.Attributes["script_type"];
                string type = null;
                if (type_node != null)
                    type = type_node.Value;
                // An asset with no source attribute throws here.
                string src = src_node.Value;
                int index = src.IndexOf(searchMatch, StringComparison.InvariantCultureIgnoreCase);
                if (index >= 0)
                {
                    string path = src.Substring(index + searchMatch.Length);
                    if (!assetDictionary.ContainsKey(path))
                        assetDictionary.Add(path, type);
                }
                else
                {
                    index = src.IndexOf(searchMatch2, StringComparison.InvariantCultureIgnoreCase);
                    if (index >= 0)
                    {
                        string path = src.Substring(index + searchMatch2.Length);
                        if (!assetDictionary.ContainsKey(path))
                            assetDictionary.Add(path, type);
                    }
                }
            }
            return assetDictionary;
        }

        /// <summary>
        /// Returns the .plt asset associated with a given .scene file, or null if none found
        /// </summary>
        /// <param name="scene">.scene to read</param>
        /// <returns>.plt filepath, or null</returns>
        public static string GetCollisionFile(string scene)
        {
            return GetFileOfXsiType(scene, "collisionFileType");
        }

        /// <summary>
        /// Returns the .wbm asset associated with a given .scene file, or null if none found
        /// </summary>
        /// <param name="scene">.scene to read</param>
        /// <returns>.wbm filepath, or null</returns>
        public static string GetProbeFile(string scene)
        {
            return GetFileOfXsiType(scene, "probeFileType");
        }

        /// <summary>
        /// Returns the .gmap asset associated with a given .scene file, or null if none found
        /// </summary>
        /// <param name="scene">.scene to read</param>
        /// <returns>.gmap filepath, or null</returns>
        public static string GetEnvironmentMap(string scene)
        {
            return GetFileOfXsiType(scene, "envMapFileType");
        }

        private static string GetFileOfXsiType(string scene, string xsiType)
        {
            XmlDocument sdoc = new XmlDocument();
            sdoc.Load(scene);

            IList<XmlNode> nodes = XmlHelper.GetNodesByXsiType(sdoc, xsiType);
            // Only the first node of the type is used; the rest are ignored.
            if (nodes.Count > 0)
            {
                // NOTE: Expecting only one of these types per scene, so just pick the first in the collection
                XmlNode fileNode = Home.Core.XmlUtils.GetChild(nodes[0], "file");
                if (fileNode == null)
                {
                    return null;
                }
                string referenceTag = Home.Core.XmlUtils.GetAttributeValue(fileNode, "ref");
                // A relative result is rooted at the build folder; an absolute path passed through
                // unchanged replaces it in Path.Combine.
                return Path.Combine(PathUtils.GetBuildFolder(), ScenePathToRelativePath(XmlHelper.GetAssetFilename(sdoc, referenceTag))); 
            }
            return null;
        }

        /// <summary>
        /// Converts a path read from a scene file to it's relative equivalent
        /// </summary>
        /// <param name="path">Path to convert</param>
        /// <returns>Relative path</returns>
        public static string ScenePathToRelativePath(string path)
        {
            string searchMatch = "file://resource_root/build/";
            string searchMatch2 = "file:///resource_root/build/";

            string rel = path;
            int index = path.IndexOf(searchMatch, StringComparison.InvariantCultureIgnoreCase);
            if (index >= 0)
            {
                rel = path.Substring(index + searchMatch.Length);
            }
            else
            {
                index = path.IndexOf(searchMatch2, StringComparison.InvariantCultureIgnoreCase);
                if (index >= 0)
                {
                    rel = path.Substring(index + searchMatch2.Length);
                }
            }
            return rel;
        }
    }
}
