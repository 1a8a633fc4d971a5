/*
 * Prepares an object's .odc descriptor for packaging. It finds the first OdcAssetNode in the
 * catalogue tree and loads the ODC. Every small, large and maker image path that starts with
 * [BUILD_ROOT] is rewritten to a short name under [THUMBNAIL_ROOT]. Each distinct source image is
 * copied once into the output folder and listed in the NonBarContents and ZipContents lists shared
 * through the properties dictionary. The rewritten ODC is then saved as object.odc in the output
 * folder. GetOdcNode and FindOdcNode do a depth-first search over each top-level asset in turn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Home.Core;
using Home.Object;

namespace Home.Assets.Packaging.PackagePlugins
{
    public class OdcPackagePlugin : PackagePlugin
    {
        public OdcPackagePlugin(AssetCatalogue catalogue, string outputFolder, Dictionary<string, object> properties)
            : base(catalogue, outputFolder, properties)
        {
            // ValidateProperties receives the keys this plugin adds to, NonBarContents and
            // ZipContents, separately from the keys it expects as input.
            Name = "ODC Modifier";

            string[] requiredOutputFields = new string[] { "NonBarContents", "ZipContents" };
            string[] requiredInputFields = new string[] { "ManifestOutput", "BarFile", "Root", "BarContents", "BarTempFolder" };
            ValidateProperties(requiredOutputFields, requiredInputFields);
        }

        /// <summary>
        /// PreProcess the ODC - We need to copy the images referenced by the thumbnail element
        /// to the output folder and update the <thumbnails> element.
        /// </summary>
        public override bool Run()
        {
            string odcFilePath = null;

            // Maps each original [BUILD_ROOT] image path to the file name it gets in the output
            // folder. The same source image therefore gets one name and one copy, however many
            // languages share it.
            Dictionary<string, string> imageNames = new Dictionary<string, string>();
            string buildRootVariable = "[BUILD_ROOT]";
            string thumbnailRootVariable = "[THUMBNAIL_ROOT]";
            // The output name is fixed at "object.odc", whatever the source file is called.
            string outputODC = Path.Combine(OutputFolder, "object.odc");

            AssetNode odcNode = GetOdcNode();
            if (odcNode == null)
            {
                // A missing ODC is an error here and throws. It does not return false.
                throw new InvalidOperationException("No .odc file found in catalogue");
            }

            // Load the .odc file and loop through OdcData elements
            odcFilePath = odcNode.FullPath;
            Uuid objectUUID = ObjectManager.GetUuidFromObjectUri(new Uri(odcFilePath));
            Odc odc = ObjectManager.LoadOdc(odcFilePath, Catalogue.Root);

            string imageName, imageValue, lang;
            foreach (OdcData odcData in odc.OdcData)
            {
                imageName = "";
                imageValue = "";
                lang = odcData.Language;
                imageValue = odcData.SmallImageInternal;
                // Only values starting with [BUILD_ROOT] are handled. Empty, null or other values
                // stay as they are in the saved ODC.
                if (imageValue != null && imageValue != "" && imageValue.StartsWith(buildRootVariable))
                {
                    if (!imageNames.ContainsKey(imageValue))
                    {
                        imageName = "small" + Path.GetExtension(imageValue);
                        // Name collision example: the English entry's "[BUILD_ROOT]en/s.png"
                        // becomes "small.png". A French entry with a different path,
                        // "[BUILD_ROOT]fr/s.png", would clash, so it gets "fr_small.png".
                        if (imageNames.ContainsValue(imageName))
                        {
                            imageName = lang + "_small" + Path.GetExtension(imageValue);
                        }
                        imageNames.Add(imageValue, imageName);
                        // Update the ODC file
                        odcData.SmallImageInternal = thumbnailRootVariable + imageName;
                    }
                    else
                    {
                        // Update the ODC file
                        odcData.SmallImageInternal = thumbnailRootVariable + imageNames[imageValue];
                    }
                }

                imageValue = odcData.LargeImageInternal;
                // Same naming scheme as the small image, with the "large" base name. Large and
                // small names never clash because their base names differ.
                if (imageValue != null && imageValue != "" && imageValue.StartsWith(buildRootVariable))
                {
                    if (!imageNames.ContainsKey(imageValue))
                    {
                        imageName = "large" + Path.GetExtension(imageValue);
                        if (imageNames.ContainsValue(imageName))
                        {
                            imageName = lang + "_large" + Path.GetExtension(imageValue);
                        }
                        imageNames.Add(imageValue, imageName);

                        // Update the ODC file
                        odcData.LargeImageInternal = thumbnailRootVariable + imageName;
                    }
                    else
                    {
                        // Update the ODC file
                        odcData.LargeImageInternal = thumbnailRootVariable + imageNames[imageValue];
                    }
                }

                imageValue = odcData.MakerImageInternal;
                // Same scheme with the "maker" base name. Here the dictionary entry is added after
                // the ODC value is set, which gives the same result as the order in the two blocks
                // above.
                if (imageValue != null && imageValue != "" && imageValue.StartsWith(buildRootVariable))
                {
                    if (!imageNames.ContainsKey(imageValue))
                    {
                        imageName = "maker" + Path.GetExtension(imageValue);
                        if (imageNames.ContainsValue(imageName))
                        {
                            imageName = lang + "_maker" + Path.GetExtension(imageValue);
                        }

                        // Update the ODC file
                        odcData.MakerImageInternal = thumbnailRootVariable + imageName;
                        imageNames.Add(imageValue, imageName);
                    }
                    else
                    {
                        // Update the ODC file
                        odcData.MakerImageInternal = thumbnailRootVariable + imageNames[imageValue];
                    }
                }
            }

            string sourcePath, destinationPath;
            // Copy all of the discovered images to the output folder
            foreach (KeyValuePair<string, string> pair in imageNames)
            {
                // Removing the token and joining with the catalogue root turns
                // "[BUILD_ROOT]img/s.png" into Root combined with "img/s.png".
                sourcePath = Path.Combine(Catalogue.Root, pair.Key.Replace(buildRootVariable, ""));
                destinationPath = Path.Combine(OutputFolder, pair.Value);
                Core.PathUtils.CopyFile(sourcePath, destinationPath, true);

                // Add this file to the list of files to zip up when we're done.
                (m_properties["NonBarContents"] as List<string>).Add(destinationPath);
                (m_properties["ZipContents"] as List<string>).Add(destinationPath);
            }

            // Save the .odc file in the output folder
            Odc.WriteLatest(outputODC, odc);
            
            // Always returns true once the ODC is written. Failures surface as exceptions.
            return true;
        }

        /// <summary>
        /// Searches the tree for an OdcAssetNode
        /// </summary>
        /// <param name="node">Node to search</param>
        /// <returns>OdcAssetNode</returns>
        public AssetNode FindOdcNode(AssetNode node)
        {
            // Pre-order search: a node is tested before its children, and the first match found,
            // in child order, is returned.
            if (node is OdcAssetNode)
            {
                return node;
            }

            foreach (AssetNode child in node.Children)
            {
                AssetNode odcNode = FindOdcNode(child);
                if (odcNode != null)
                {
                    return odcNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the tree for an OdcAssetNode
        /// </summary>
        /// <returns>OdcAssetNode</returns>
        public AssetNode GetOdcNode()
        {
            // Top-level assets are searched in catalogue order. The first one whose subtree holds
            // an ODC node wins.
            foreach (AssetNode node in Catalogue.Assets)
            {
                AssetNode odcNode = FindOdcNode(node);
                if (odcNode != null)
                {
                    return odcNode;
                }
            }

            return null;
        }
    }
}
