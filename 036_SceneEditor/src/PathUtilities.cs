/*
 * Builds the paths the scene editor uses from the resource root that DomXmlPersister exposes and
 * from the active DOM document's location. The document-relative helpers lowercase the path and,
 * when asked, cut it down to the part after the first "build/" segment. BuildToIntermediate
 * rewrites a /build/ folder to /intermediate/, and two helpers switch between / and \ separators.
 */
using System;
using System.IO;
using System.Text;


using Pridaren.Dom;
using Pridaren.Dom.Editors;

namespace SceneEditor
{
    public class PathUtilities
    {
        public static string GetBuildFolder()
        {
            string resourceRoot = PathUtilities.GetResourceRoot();

            string buildResourceRoot = Path.Combine(resourceRoot, "Build/");

            return Home.Core.PathUtils.Simplify(buildResourceRoot);
        }

        public static string GetPS3RunExe()
        {
            // When SN_PS3_PATH is not set, callers get an empty string rather than null.
            string snPs3Path = Environment.GetEnvironmentVariable("SN_PS3_PATH");

            if (snPs3Path == null)
            {
                return "";
            }

            return Path.Combine(snPs3Path, "bin/ps3run.exe");
        }

        public static string GetResourceRoot()
        {
            return DomXmlPersister.ResourceRoot;
        }

        public static string BuildToIntermediate(string path)
        {

            StringBuilder src = new StringBuilder();
            src.Append(path);
            // The search runs on a simplified, lowercased copy, so /Build/ and /build/ both match.
            // Only the first occurrence is replaced and the rest of the original text is kept, so
            // "C:/res/build/a.atgi" becomes "C:/res/intermediate/a.atgi".
            string srcPath = Home.Core.PathUtils.SimplifyPath(path).ToLower();

            // For the purposes of resource management, map any ATGI with the same name as
            // a Maya MDL in the ../Build/ directory to the same ATGI in the ../Intermediate/ directory.
            string oldPath = "/build/";
            string newPath = "/intermediate/";
            int index = srcPath.IndexOf(oldPath, StringComparison.InvariantCultureIgnoreCase);
            // Paths without a build folder are returned unchanged.
            if (index < 0)
                return src.ToString();
            src.Remove(index, oldPath.Length); // remove old
            src.Insert(index, newPath); // insert new

            // return modified MDL path
            return src.ToString();
        }

        public static string GetActiveDocument(bool relativeToBuild)
        {
            
            IDomDocument domDocument = DomDocument.ActiveDocument;
            // The path is lowercased, so this method and GetDocumentName return lowercase text.
            string documentPath = domDocument.MasterCollection.Uri.LocalPath.ToLower();

            if (relativeToBuild == false)
            {
                return documentPath;
            }
            else
            {
                // Convert separators to one style and
                // remove everything up to and including the build folder
                documentPath = ConvertToUnixPath(documentPath);

                // Example: "c:/home/build/scenes/lobby.scene" finds "build/" at index 8, which
                // moves to 14, returning "scenes/lobby.scene"; a path without "build/" gives "".
                int buildIndex = documentPath.IndexOf("build/");

                if (buildIndex >= 0)
                    buildIndex += "build/".Length;

                if (buildIndex < 0)
                    return "";

                return documentPath.Substring(buildIndex);
            }
        }

        public static string GetDocumentName()
        {
            return GetDocumentName(true);
        }

        public static string GetDocumentName(bool withExtension)
        {
            string relativeDocumentPath = GetActiveDocument(true);
            relativeDocumentPath = ConvertToUnixPath(relativeDocumentPath);

            // Takes the last segment; if the document is not under a build folder, the relative
            // path is "" and so is the name.
            string[] split = relativeDocumentPath.Split(new char[] { '/' });

            // Replace removes every occurrence of SceneProjectExtension in the name, not only a
            // trailing one.
            if (withExtension)
                return split[split.Length - 1];
            else
                return split[split.Length - 1].Replace(Home.Scene.SceneConverter.SceneProjectExtension, "");
        }

        public static string GetSceneEditorResources()
        {
            string sceneEditorResources = System.IO.Path.Combine(GetResourceRoot(), "Artsource/Tools/SceneEditor");

            return sceneEditorResources;
        }

        public static string GetArchiverPath()
        {
            return Path.Combine(GetResourceRoot(), "tools/utilities/archiver.jar");
        }

        public static string GetArchiveDirectory()
        {
            // Uses the full path rather than the build-relative one, so the Archive folder sits
            // next to the active document.
            string sceneRoot = Path.GetDirectoryName(GetActiveDocument(false));
            return Path.Combine(sceneRoot, "Archive/");
        }

        /// <summary>Convert path to use Unix-style path separators</summary>
        public static string ConvertToUnixPath(string path)
        {
            return path.Replace("\\", "/");
        }
        /// <summary>Convert path to use Windows-style path separators</summary>
        public static string ConvertToWindowsPath(string path)
        {
            return path.Replace("/", "\\");
        }
    }

   
}
