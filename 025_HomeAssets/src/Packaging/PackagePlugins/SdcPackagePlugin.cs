/*
 * Prepares a scene's .sdc descriptor for packaging. It finds the catalogue's SdcAssetNode and
 * loads the scene description. Every [BUILD_ROOT] small, large and maker image path is renamed
 * under [THUMBNAIL_ROOT], and each SdcData entry gets an archive record naming the bar file and
 * giving its size. The distinct images are then copied to the output folder and added to the
 * shared NonBarContents and ZipContents lists. Finally the .sdc is saved there under its original
 * file name. The bar file must already exist on disk when Run is called, because its length is
 * read.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Home.Core;
using Home.Scene;
using Home.Scene.Interfaces;



namespace Home.Assets.Packaging.PackagePlugins
{
    public class SdcPackagePlugin : PackagePlugin
    {
        public SdcPackagePlugin(AssetCatalogue catalogue, string outputFolder, Dictionary<string, object> properties)
            : base(catalogue, outputFolder, properties)
        {
            Name = "SDC Modifier";

            // BarFile counts as an output field here, yet Run reads it as the path of an existing
            // bar file.
            string[] requiredOutputFields = new string[] {  "NonBarContents",
                                                            "ZipContents",
                                                            "BarFile",
                                                         };

            string[] requiredInputFields = new string[] {   "ManifestOutput",
                                                            "Root",
                                                            "BarContents",
                                                            "BarTempFolder",
                                                         };
            ValidateProperties(requiredOutputFields, requiredInputFields);
        }


        /// <summary>
        /// PreProcess the SDC - We need to copy the images referenced by the thumbnail element
        /// to the output folder and update the <thumbnails> element.
        /// </summary>
        public override bool Run()
        {
            // A missing SDC is not an error here: Run returns false and changes nothing.
            SdcAssetNode sdcAssetNode = GetAsset<SdcAssetNode>();
            if (sdcAssetNode == null)
            {
                // There is no SDC asset to process.
                return false;
            }

            // Maps each original [BUILD_ROOT] image path to its output file name, so every
            // distinct source image is copied only once.
            Dictionary<string, string> imageNames = new Dictionary<string, string>();
            string buildRootVariable = "[BUILD_ROOT]";
            string thumbnailRootVariable = "[THUMBNAIL_ROOT]";
            // Keeps the source .sdc file name. For example, "scenes/park.sdc" is written as
            // "park.sdc" in the output folder.
            string outputSDC = Path.Combine(OutputFolder, Path.GetFileName(sdcAssetNode.FilePath));
            string outputBar = m_properties["BarFile"].ToString();
            // Load the .sdc file and loop through SdcData elements
            SceneDescription sdcFile = SceneDescription.LoadFromFile(sdcAssetNode.FullPath, sdcAssetNode.ResourceRoot);

            string imageName, imageValue, lang;
            foreach (SdcData sdcData in sdcFile.Data)
            {
                imageName = "";
                imageValue = "";
                lang = sdcData.Language;
                imageValue = sdcData.SmallImageInternal;
                // Only [BUILD_ROOT] paths are renamed. Empty, null or other values are saved
                // unchanged.
                if (imageValue != null && imageValue != "" && imageValue.StartsWith(buildRootVariable))
                {
                    if (!imageNames.ContainsKey(imageValue))
                    {
                        imageName = "small" + Path.GetExtension(imageValue);
                        // Name collision example: the first small image becomes "small.png".
                        // Another language's different small image would clash, so it gets a
                        // language prefix, such as "fr_small.png".
                        if (imageNames.ContainsValue(imageName))
                        {
                            imageName = lang + "_small" + Path.GetExtension(imageValue);
                        }
                        imageNames.Add(imageValue, imageName);
                        // Update the SDC file
                        sdcData.SmallImageInternal = thumbnailRootVariable + imageName;
                    }
                    else
                    {
                        // Update the SDC file
                        sdcData.SmallImageInternal = thumbnailRootVariable + imageNames[imageValue];
                    }
                }

                imageValue = sdcData.LargeImageInternal;
                // Same scheme with the "large" base name, which cannot clash with the small names.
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

                        // Update the SDC file
                        sdcData.LargeImageInternal = thumbnailRootVariable + imageName;
                    }
                    else
                    {
                        // Update the SDC file
                        sdcData.LargeImageInternal = thumbnailRootVariable + imageNames[imageValue];
                    }
                }

                imageValue = sdcData.MakerImageInternal;
                // Same scheme with the "maker" base name.
                if (imageValue != null && imageValue != "" && imageValue.StartsWith(buildRootVariable))
                {
                    if (!imageNames.ContainsKey(imageValue))
                    {
                        imageName = "maker" + Path.GetExtension(imageValue);
                        if (imageNames.ContainsValue(imageName))
                        {
                            imageName = lang + "_maker" + Path.GetExtension(imageValue);
                        }

                        // Update the SDC file
                        sdcData.MakerImageInternal = thumbnailRootVariable + imageName;
                        imageNames.Add(imageValue, imageName);
                    }
                    else
                    {
                        // Update the SDC file
                        sdcData.MakerImageInternal = thumbnailRootVariable + imageNames[imageValue];
                    }
                }

                // Set the size of the output bar file.
                SdcArchive sdcArchive = new SdcArchive();
                // FileInfo.Length throws FileNotFoundException if the bar file does not exist. The
                // size is read again for each SdcData entry.
                sdcArchive.Size = new System.IO.FileInfo(outputBar).Length;
                sdcArchive.Value = Path.GetFileName(outputBar);
                // Every language entry gets its own archive record. All the records point at the
                // same bar file name and size.
                sdcData.Archives.Archives.Add(sdcArchive);
            }

            string sourcePath, destinationPath;
            // Copy all of the discovered images to the output folder
            foreach (KeyValuePair<string, string> pair in imageNames)
            {
                // Removes the token and joins the rest to the catalogue root, so
                // "[BUILD_ROOT]img/s.png" resolves under Catalogue.Root.
                sourcePath = Path.Combine(Catalogue.Root, pair.Key.Replace(buildRootVariable, ""));
                destinationPath = Path.Combine(OutputFolder, pair.Value);
                Core.PathUtils.CopyFile(sourcePath, destinationPath, true);

                // Add this file to the list of files to zip up when we're done.
                (m_properties["NonBarContents"] as List<string>).Add(destinationPath);
                (m_properties["ZipContents"] as List<string>).Add(destinationPath);
            }

            

            // Save the .sdc file in the output folder
            sdcFile.Save(outputSDC);
            
            // Returns true only after the .sdc is saved. Errors before that propagate as
            // exceptions.
            return true;
        }
    }
}
