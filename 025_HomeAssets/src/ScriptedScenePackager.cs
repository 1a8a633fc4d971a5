/*
 * Packages a scripted scene from an XML package file. GetAssetList collects every file attribute
 * in the XML as a lowercased relative path. FindAssets resolves each path against the package
 * file's directory, creates an asset for it, and then adds the package file itself.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Home.BAR;
using Home.Object;

#endregion Using Directives

namespace Home.Assets {
    public class ScriptedScenePackager : AssetPackager {
        public ScriptedScenePackager(string source, string resourceRoot) :
            base(source, resourceRoot) {
        }

        public override void FindAssets() {
            // Clearing first keeps repeated calls from piling up duplicate assets.
            m_Assets.Clear();

            List<string> assetList = GetAssetList(m_InPath);
            foreach (string file in assetList) {
                string path = Path.GetDirectoryName(m_InPath) + "\\" + file;
                Asset asset = AssetFactory.Instance.Create(path, this, Options.ResourceRoot, false);
                m_Assets.Add(asset);
            }
            // The package file is added last, after every asset it references.
            m_Assets.Add(AssetFactory.Instance.Create(m_InPath, this, Options.ResourceRoot, false));
        }

        public static List<string> GetAssetList(string packageFilePath) {
            List<string> assetList = new List<string>();

            // Load package into xml doc
            XmlDocument xmlDoc = new XmlDocument();
            // With a null resolver, loading does not fetch external DTDs or entities.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(packageFilePath);
            // "//@file" matches a file attribute on any element at any depth. Duplicates are kept.
            XmlNodeList srcFiles = xmlDoc.SelectNodes("//@file");
            foreach (XmlAttribute file in srcFiles) {
                string path = file.Value.ToLower();
                assetList.Add(path);
            }
            return assetList;
        }
    }
}
