/*
 * Supplies the object-package versions of the two hooks that LuaPrepackagePlugin calls. One
 * rewrites a file reference in the object resource XML copy held in the temp bar folder. The other
 * replaces a Lua node in the catalogue under the ObjectResourceAssetNode. Both hooks make the
 * incoming absolute path relative by cutting ResourceRoot and one separator off its start. If
 * ResourceRoot is "C:\res" (6 characters) and the comparable path is "C:\res\a\b.lua", the first 7
 * characters go, leaving "a\b.lua".
 */
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System;

namespace Home.Assets.Packaging.PackagePlugins
{
    public class ObjectLuaPrepackagePlugin : LuaPrepackagePlugin
    {
        public ObjectLuaPrepackagePlugin(AssetCatalogue catalogue, string outputFolder, Dictionary<string, object> properties)
            : base(catalogue, outputFolder, properties) 
        {
            Name = "Object Lua Pre-Packager";
        }

        protected override void UpdateAssetReferences(string assetToUpdate, string newPath)
        {
            string resourceRoot = m_properties["ResourceRoot"].ToString();
            newPath = Core.PathUtils.GetComparablePath(newPath);
            // Assumes the comparable path starts with ResourceRoot plus a separator. Remove throws
            // if the path is shorter than that length.
            newPath = newPath.Remove(0, resourceRoot.Length + 1);

            ObjectResourceAssetNode objResourceAssetNode = GetAsset<ObjectResourceAssetNode>();
            string xmlPath = Path.Combine(m_properties["TempBarFolder"].ToString(), objResourceAssetNode.PackagePath);

            XmlDocument doc = new XmlDocument();
            doc.Load(xmlPath);

            // If there is no "local" element, nothing is changed, but the document is still saved
            // below.
            XmlNode localNode = Core.XmlUtils.GetChild(doc, "local");
            if (localNode != null)
            {
                string file;
                foreach (XmlNode fileNode in localNode.ChildNodes)
                {
                    file = null;
                    if (fileNode.Attributes["file"] != null)
                    {
                        file = Core.XmlUtils.GetAttributeValue(fileNode, "file");
                    }

                    // Only the first child whose file attribute exactly matches (case-sensitive)
                    // is rewritten. Children without the attribute leave file null and never
                    // match.
                    if (file == assetToUpdate)
                    {
                        fileNode.Attributes["file"].Value = newPath;
                        break;
                    }
                }
            }

            // Resets the file attributes, for example a read-only flag, so that Save can overwrite
            // the file.
            File.SetAttributes(xmlPath, FileAttributes.Normal);
            doc.Save(xmlPath);
        }

        protected override void UpdateAssetCatalogue(LuaAssetNode originalAsset, string assetToAdd)
        {
            string resourceRoot = m_properties["ResourceRoot"].ToString();
            assetToAdd = Core.PathUtils.GetComparablePath(assetToAdd);
            assetToAdd = assetToAdd.Remove(0, resourceRoot.Length + 1);

            // The replacement keeps the original node's ResourceRoot, Repath and Protected values
            // and changes only the path and the "lua" type.
            AssetNode newAsset = AssetNode.Create(assetToAdd, "lua", originalAsset.ResourceRoot, originalAsset.Repath, originalAsset.Protected);
            ObjectResourceAssetNode objResourceAssetNode = GetAsset<ObjectResourceAssetNode>();
            objResourceAssetNode.AddChild(newAsset);
            // The new child is added before the original is removed, so the parent never lacks a
            // Lua entry between the two calls.
            objResourceAssetNode.RemoveChild(originalAsset);
        }
    }
}
