/*
 * Supplies the scene-package versions of the two LuaPrepackagePlugin hooks. It rewrites a matching
 * asset "source" URI in the scene XML copy inside the temp bar folder. It also swaps a Lua node
 * under the SceneAssetNode in the catalogue. Paths are made relative to ResourceRoot by dropping
 * its length plus one separator. Matching against the XML ignores case and accepts both the
 * two-slash and three-slash forms of the build-root URI prefix.
 */
using System.IO;
using System.Xml;
using Home.Scene;
using System;
using System.Collections.Generic;

namespace Home.Assets.Packaging.PackagePlugins
{
    public class SceneLuaPrepackagePlugin : LuaPrepackagePlugin
    {
        public SceneLuaPrepackagePlugin(AssetCatalogue catalogue, string outputFolder, Dictionary<string, object> properties)
            : base(catalogue, outputFolder, properties)
        {
            Name = "Scene Lua Pre-Packager";
        }

        protected override void UpdateAssetReferences(string assetToUpdate, string newPath)
        {
            string resourceRoot = m_properties["ResourceRoot"].ToString();
            newPath = Core.PathUtils.GetComparablePath(newPath);
            // Assumes the comparable path begins with ResourceRoot and a separator. Otherwise
            // Remove throws or cuts the wrong text.
            newPath = newPath.Remove(0, resourceRoot.Length + 1);

            SceneAssetNode sceneAssetNode = GetAsset<SceneAssetNode>();
            string xmlPath = Path.Combine(m_properties["TempBarFolder"].ToString(), sceneAssetNode.FilePath);

            XmlDocument doc = new XmlDocument();
            doc.Load(xmlPath);

            XmlNodeList assetNodes = XmlHelper.GetAllAssets(doc);

            string filepath, source;
            foreach (XmlNode asset in assetNodes)
            {
                filepath = null;
                if (asset.Attributes["source"] != null)
                {
                    filepath = Core.XmlUtils.GetAttributeValue(asset, "source");
                    filepath = filepath.ToLower().Replace(@"file:///resource_root/build/", string.Empty);
                    filepath = filepath.Replace(@"file://resource_root/build/", string.Empty);
                    if (filepath == assetToUpdate.ToLower())
                    {
                        // The rewritten value always uses the three-slash prefix and keeps
                        // newPath's original case. Only the first matching asset is changed.
                        source = string.Format("file:///resource_root/build/{0}", newPath);
                        asset.Attributes["source"].Value = source;
                        break;
                    }
                }
            }

            // Resets the file attributes, for example a read-only flag, so that Save can overwrite
            // the scene file.
            File.SetAttributes(xmlPath, FileAttributes.Normal);
            doc.Save(xmlPath);
        }

        protected override void UpdateAssetCatalogue(LuaAssetNode originalAsset, string assetToAdd)
        {
            string resourceRoot = m_properties["ResourceRoot"].ToString();
            assetToAdd = Core.PathUtils.GetComparablePath(assetToAdd);
            assetToAdd = assetToAdd.Remove(0, resourceRoot.Length + 1);

            AssetNode newAsset = AssetNode.Create(assetToAdd, "lua", originalAsset.ResourceRoot, originalAsset.Repath, originalAsset.Protected);
            SceneAssetNode sceneAssetNode = GetAsset<SceneAssetNode>();
            sceneAssetNode.AddChild(newAsset);
            // Add comes before remove, so the new Lua node is in place before the original leaves
            // the scene node.
            sceneAssetNode.RemoveChild(originalAsset);
        }
    }
}
