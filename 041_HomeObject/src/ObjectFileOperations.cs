using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using Home.Core;

namespace Home.Object
{
    /// <summary>
    /// Container class for thumbnail results. Allows for comparison of
    /// different sets of thumbnail results.
    /// </summary>
    public class ThumbnailResults
    {
        /// <summary>
        /// Every supported language gets an array of kNumTypes slots up front, so the getters and
        /// setters can index without checking; slots start as null, meaning "no thumbnail".
        /// </summary>
        public ThumbnailResults()
        {
            m_paths = new Dictionary<string, string[]>();
            foreach (String lang in ObjectManager.SupportedLanguages)
            {
                // Each language owns its own array, so setting a path for one language never
                // changes another.
                m_paths.Add(lang, new string[(int)ThumbnailType.kNumTypes]);
            }
        }

        /// <summary>
        /// Copies the ODC's small, large and maker images into slots 0, 1 and 2, which must stay in
        /// the same order as ThumbnailType.
        /// </summary>
        public ThumbnailResults(Odc odc)
            : this()
        {
            // Copy the relevant information from the ODC
            foreach (OdcData data in odc.OdcData)
            {
                // ODC languages outside the supported list are skipped, because they have no array
                // to write into.
                if (m_paths.ContainsKey(data.Language))
                {
                    m_paths[data.Language][0] = data.SmallImage;
                    m_paths[data.Language][1] = data.LargeImage;
                    m_paths[data.Language][2] = data.MakerImage;
                }
            }
        }

        /// <summary>
        /// Keeps only the paths on which every ODC agrees; any other slot stays null. An empty list
        /// gives all-null results.
        /// </summary>
        public ThumbnailResults(List<Odc> odcs)
            : this()
        {
            if (odcs.Count <= 0 )
            {
                return;
            }

            // Take the first ODC as the one to check the others against
            Odc primary = odcs[0];
            // The first ODC is removed from a copy, so the caller's list is left unchanged and the
            // primary is not compared with itself.
            List<Odc> others = new List<Odc>(odcs);
            others.Remove(primary);

            // Check each language in the first ODC. If all of the other ODCs agree 
            // then it is placed in the results
            foreach (OdcData data in primary.OdcData)
            {
                if (m_paths.ContainsKey(data.Language))
                {
                    // With a single ODC the others list is empty, so every check passes and the
                    // primary's paths are taken as they are.
                    if (IsSmallImageCommon(data.Language, data.SmallImage, others))
                    {
                        m_paths[data.Language][0] = data.SmallImage;
                    }
                    if (IsLargeImageCommon(data.Language, data.LargeImage, others))
                    {
                        m_paths[data.Language][1] = data.LargeImage;
                    }
                    if (IsMakerImageCommon(data.Language, data.MakerImage, others))
                    {
                        m_paths[data.Language][2] = data.MakerImage;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the dictionary of all paths for each language
        /// </summary>
        public Dictionary<string, string[]> Paths
        {
            get { return m_paths; }
        }

        /// <summary>
        /// Gets the small thumbnail path for the given language
        /// </summary>
        /// <param name="lang">Language set to return</param>
        /// <returns>Path of small thumbnail - null if no thumbnail</returns>
        public string GetSmallImagePath(string lang)
        {
            // Throws KeyNotFoundException if lang is not one of ObjectManager.SupportedLanguages.
            return m_paths[lang][(int)ThumbnailType.kSmall];
        }

        /// <summary>
        /// Gets the large thumbnail path for the given language
        /// </summary>
        /// <param name="lang">Language set to return</param>
        /// <returns>Path of large thumbnail - null if no thumbnail</returns>
        public string GetLargeImagePath(string lang)
        {
            return m_paths[lang][(int)ThumbnailType.kLarge];
        }

        /// <summary>
        /// Gets the maker thumbnail path for the given language
        /// </summary>
        /// <param name="lang">Language set to return</param>
        /// <returns>Path of maker thumbnail - null if no thumbnail</returns>
        public string GetMakerImagePath(string lang)
        {
            return m_paths[lang][(int)ThumbnailType.kMaker];
        }

        /// <summary>
        /// Sets the small thumbnail path. If lang is null then all languages get the given path.
        /// </summary>
        /// <param name="lang">Language to set thumbnail for, or null for all languages</param>
        /// <param name="path">Thumbnail path</param>
        public void SetSmallImagePath(string lang, string path)
        {
            // A null lang means every supported language gets the same path.
            if (lang == null)
            {
                foreach (string l in ObjectManager.SupportedLanguages)
                {
                    if (m_paths[l] != null)
                    {
                        m_paths[l][(int)ThumbnailType.kSmall] = path;
                    }
                }
            }
            else
            {
                m_paths[lang][(int)ThumbnailType.kSmall] = path;
            }
        }

        /// <summary>
        /// Sets the large thumbnail path. If lang is null then all languages get the given path.
        /// </summary>
        /// <param name="lang">Language to set thumbnail for, or null for all languages</param>
        /// <param name="path">Thumbnail path</param>
        public void SetLargeImagePath(string lang, string path)
        {
            if (lang == null)
            {
                foreach (string l in ObjectManager.SupportedLanguages)
                {
                    m_paths[l][(int)ThumbnailType.kLarge] = path;
                }
            }
            else
            {
                m_paths[lang][(int)ThumbnailType.kLarge] = path;
            }
        }

        /// <summary>
        /// Sets the maker thumbnail path. If lang is null then all languages get the given path.
        /// </summary>
        /// <param name="lang">Language to set thumbnail for, or null for all languages</param>
        /// <param name="path">Thumbnail path</param>
        public void SetMakerImagePath(string lang, string path)
        {
            if (lang == null)
            {
                foreach (string l in ObjectManager.SupportedLanguages)
                {
                    m_paths[l][(int)ThumbnailType.kMaker] = path;
                }
            }
            else
            {
                m_paths[lang][(int)ThumbnailType.kMaker] = path;
            }
        }

        /// <summary>
        /// Make all stored paths relative against the object manager's BuildFolder
        /// </summary>
        public void MakePathsRelative()
        {
            // Every language and slot is rewritten, including null slots, which AddBuildRootMarker
            // leaves as null.
            int t;
            foreach (string l in ObjectManager.SupportedLanguages)
            {
                for (t = 0; t < (int)ThumbnailType.kNumTypes; t++)
                {
                    m_paths[l][t] = AddBuildRootMarker(m_paths[l][t], ObjectManager.BuildFolder);
                }
            }
        }

        /// <summary>
        /// Make all stored paths absolute against the object manager's BuildFolder
        /// </summary>
        public void MakePathsAbsolute()
        {
            // Reverses MakePathsRelative by putting the lower-cased BuildFolder back in place of
            // the marker.
            int t;
            foreach (string l in ObjectManager.SupportedLanguages)
            {
                for (t = 0; t < (int)ThumbnailType.kNumTypes; t++)
                {
                    m_paths[l][t] = RemoveBuildRootMarker(m_paths[l][t], ObjectManager.BuildFolder);
                }
            }
        }

        /// <summary>
        /// Null stays null and an empty string comes back unchanged. Anything else is normalised,
        /// lower-cased and given the "[BUILD_ROOT]" prefix in front of its part relative to
        /// buildRoot, so the original case is lost.
        /// </summary>
        public static string AddBuildRootMarker(string path, string buildRoot)
        {
            if (path == null)
            {
                return null;
            }

            if (path != null && path.Length > 0)
            {
                string root = PathUtils.GetNormalizedPath(buildRoot).ToLower();
                string rebuild = PathUtils.GetNormalizedPath(path).ToLower();
                path = "[BUILD_ROOT]" + PathUtils.GetRelativeDifference(root, rebuild);
            }

            return path;
        }

        /// <summary>
        /// Replaces every "[BUILD_ROOT]" in the path with the lower-cased buildRoot; a path without
        /// the marker comes back unchanged.
        /// </summary>
        public static string RemoveBuildRootMarker(string path, string buildRoot)
        {
            if (path == null)
            {
                return null;
            }

            return path.Replace("[BUILD_ROOT]", buildRoot.ToLower());
        }

        /// <summary>
        /// A missing language entry in any ODC counts as a disagreement. Comparison uses ordinal
        /// string equality, so two null images count as equal.
        /// </summary>
        private bool IsSmallImageCommon(string language, string imageData, List<Odc> odcs)
        {
            OdcData data;

            foreach (Odc odc in odcs)
            {
                data = odc.GetLanguageData(language);
                if (data == null || imageData != data.SmallImage)
                {
                    return false;
                }
            }

            return true;
        }

        private bool IsLargeImageCommon(string language, string imageData, List<Odc> odcs)
        {
            OdcData data;

            foreach (Odc odc in odcs)
            {
                data = odc.GetLanguageData(language);
                if (data == null || imageData != data.LargeImage)
                {
                    return false;
                }
            }

            return true;
        }

        private bool IsMakerImageCommon(string language, string imageData, List<Odc> odcs)
        {
            OdcData data;

            foreach (Odc odc in odcs)
            {
                data = odc.GetLanguageData(language);
                if (data == null || imageData != data.MakerImage)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Enumeration of different data types that can be stored. NumTypes is not a valid data type.
        /// </summary>
        private enum ThumbnailType { kSmall = 0, kLarge = 1, kMaker = 2, kNumTypes };

        // Paths - map each language to a string array of each of the three types
        private Dictionary<string, string[]> m_paths;
    }

    public static class Utilities
    {
        /// <summary>
        /// Determines if the given path is under the build folder
        /// </summary>
        /// <param name="path">Path to check, can be absolute or relative pass</param>
        /// <returns>True if under the build folder, otherwise false</returns>
        public static bool IsPathUnderBuildFolder(string path)
        {
            // A single leading slash or backslash is removed before comparing, so "\\build\\x" and
            // "build\\x" give the same result.
            path = PathUtils.Simplify(path);
            if (path.StartsWith("\\") || path.StartsWith("/"))
            {
                path = path.Substring(1);
            }

            // The comparison ignores case by lower-casing both sides, and it is a plain prefix
            // match on the string.
            string buildRoot = PathUtils.SimplifyPath(ObjectManager.BuildFolder.ToLower());
            if (path.ToLower().StartsWith(buildRoot))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets a list of all the resources used by the given object
        /// </summary>
        /// <param name="path">Path of the object to get the resources for</param>
        /// <returns>The list of resources used by the object</returns>
        public static string[] GetObjectResourceFileList(string path)
        {
            List<string> files = new List<string>();

            // The path must be a valid URI string, otherwise the Uri constructor throws.
            Uuid uuid = ObjectManager.GetUuidFromObjectUri(new Uri(path));
            IObjectDef obj = ObjectManager.Instance.GetObject(uuid);

            // Each override file is listed after its base file; duplicates are kept.
            foreach (ObjectLocalResource localResource in obj.LocalResources)
            {
                files.Add(localResource.File);
                foreach (ResourceOverride res in localResource.Overrides)
                {
                    files.Add(res.Filename);
                }
            }

            return files.ToArray();
        }

        /// <summary>
        /// Gets a list of all the resource details used by the given object
        /// </summary>
        /// <param name="path">Path of the object to get the resources for</param>
        /// <returns>The list of resource details used by the object</returns>
        public static ResourceDetails[] GetObjectResourceDetailsList(string path)
        {
            List<ResourceDetails> details = new List<ResourceDetails>();

            Uuid uuid = ObjectManager.GetUuidFromObjectUri(new Uri(path));
            IObjectDef obj = ObjectManager.Instance.GetObject(uuid);
            // Unlike GetObjectResourceFileList, an object that cannot be opened gives
            // ArgumentException instead of a null dereference.
            if (obj == null)
            {
                throw new ArgumentException(String.Format("Object {0} can't be opened", uuid.ToString()));
            }

            foreach (ObjectLocalResource localResource in obj.LocalResources)
            {
                details.Add(new ResourceDetails(localResource.File, localResource.Protected, localResource.Type));
                foreach (ResourceOverride resOver in localResource.Overrides)
                {
                    // An override takes the Protected flag and Type of the local resource that
                    // owns it.
                    details.Add(new ResourceDetails(resOver.Filename, localResource.Protected, localResource.Type));
                }
            }

            return details.ToArray();
        }

        /// <summary>
        /// Gets the source atgi file associated with the given model file
        /// because source files are typically stored in the intermediate folder
        /// </summary>
        /// <param name="path">Model file to find the associated source</param>
        /// <returns>The source path, or null for other types of file</returns>
        public static string GetSourcePathForModel(string path)
        {
            string source = null;
            // The extension test is case-sensitive, so ".MDL" gives null.
            if (Path.GetExtension(path) == ".mdl")
            {
                // The root group holds the file name before an "_lodN" suffix of a single digit;
                // for example "tree_lod1.mdl" gives a root of "tree", and so the source is
                // "tree.atgi".
                Regex regex = new Regex(@"(?<root>[\w\d-_]+)(?<lod>_lod[\d])\.mdl",
                    RegexOptions.IgnoreCase | RegexOptions.Compiled);

                Match match = regex.Match(path);
                if (match.Success)
                {
                    // This is a _lod or multi-object model, which are stored together with other lods
                    string cPath = PathUtils.GetComparablePath(path);
                    cPath = PathUtils.BuildToIntermediate(cPath);
                    cPath = Path.GetDirectoryName(cPath);
                    source = string.Format(@"{0}\{1}.atgi", cPath, match.Groups["root"]);
                }
                else
                {
                    // Without a LOD suffix, the source sits beside the model path with the
                    // extension changed, in lower case, and "/build/" becomes "/intermediate/"; a
                    // path written with backslashes keeps its folder.
                    source = Path.ChangeExtension(path, ".atgi").ToLower();
                    source = source.Replace("/build/", "/intermediate/");
                }
            }
            return source;
        }

        /// <summary>
        /// Gets the object that is the top level parent
        /// </summary>
        /// <param name="item">Item to get the parent for</param>
        /// <returns>The top level object</returns>
        public static IObjectDef GetParentObject(IParentable item)
        {
            if (item == null)
            {
                return null;
            }

            // Walks up the Parent chain until it reaches an IObjectDef; returns null if the chain
            // ends first.
            if (item is IObjectDef)
            {
                return item as IObjectDef;
            }
            else
            {
                if (item.Parent != null)
                {
                    return GetParentObject(item.Parent);
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the object that is the parent component
        /// </summary>
        /// <param name="item">Item to get the parent component for</param>
        /// <returns>The component </returns>
        public static ObjectComponent GetParentComponent(IParentable item)
        {
            if (item == null)
            {
                return null;
            }

            // An ObjectComponent item returns itself, not its parent component.
            if (item is ObjectComponent)
            {
                return item as ObjectComponent;
            }
            else
            {
                if (item.Parent != null)
                {
                    return GetParentComponent(item.Parent);
                }
            }
            return null;
        }

        /// <summary>
        /// Determines if the item is locked by a template
        /// </summary>
        /// <param name="item">Item to test</param>
        /// <returns>True if locked, false otherwise.</returns>
        public static bool IsLockedByTemplate(IParentable item)
        {
            // Objects are never locked, only components, resources and properties
            if (item is IObjectDef)
            {
                return false;
            }

            // Assumes the item lies under an object; a null result here would throw on the next
            // line.
            IObjectDef obj = GetParentObject(item);

            if (obj.Components == null)
            {
                return false;
            }

            ObjectComponent header = obj.GetComponent("header");
            if (header == null)
            {
                return false;
            }

            // Without a "header" component or a non-empty "template" value, the item is treated as
            // unlocked.
            object templatePath = header.GetData("template");
            if (templatePath == null || templatePath.ToString() == String.Empty)
            {
                return false;
            }

            Templates.Template t = Templates.TemplateManager.GetTemplate(templatePath.ToString());
            if (t == null)
            {
                return false;
            }

            // Resources
            if (item is ObjectResource)
            {
                ObjectResource resource = item as ObjectResource;
                return t.IsItemLocked(Templates.LockedItem.ItemType.Resource, resource.Name);
            }

            // For a property this is the nearest ObjectComponent above the item.
            ObjectComponent parentComponent = GetParentComponent(item);

            // Components
            if (item is ObjectComponent)
            {
                return t.IsItemLocked(Templates.LockedItem.ItemType.Component, parentComponent.Type);
            }

            // Everything else
            string lockedProperty = String.Empty;
            IParentable prev = item;
            // Climbs to the ancestor just below the component; its name is the property that the
            // template locks. For example a value inside a list named "colours" is checked as
            // property "colours".
            while (prev.Parent != null && prev.Parent != parentComponent)
            {
                prev = prev.Parent;
            }
            // An ancestor with no name leaves lockedProperty empty, and that empty name is still
            // passed to the template check.
            if (prev != null && prev is INamedChild)
            {
                INamedChild child = prev as INamedChild;
                lockedProperty = child.Name;
            }

            if (t.IsPropertyLocked(Templates.LockedItem.ItemType.Component, parentComponent.Type, lockedProperty))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Simple struct to hold details about a file: 
        /// Path - the path to the file that the object uses
        /// Protected - true if the path is stored as protected (filename only)
        /// Type - the type of the resource (texture, mesh, shader) 
        /// </summary>
        public struct ResourceDetails
        {
            public ResourceDetails(string path, bool protect, string type)
            {
                Path = path;
                Protected = protect;
                Type = type;
            }

            public string Path;
            public bool Protected;
            public string Type;
        }
    }
}
