/*
 * Gathers dependency paths for objects and scenes by running a Library collector against the build
 * folder. Object requests resolve a Uuid to a loaded object and pass its editor file in the
 * collector's second list; scene requests pass the scene path in the first list. The plural
 * methods call the single-item method for each input and merge the results through a dictionary
 * used as a set, so no path appears twice. Errors from any single item abort the whole merged
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvalioApi.Data.Object;
using Home.Collect;
using System.IO;
using Home.Scripting.Attributes;
using Home.Core;
using LanvalioApi.Data.Scene;

namespace LanvalioApi.Data.Collect
{
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LanvalioVersion("1.70")]
    [LanvalioAuthor("developer_b@studio.example")]
    [LANVALIOLibrary("Collect")]
    [LanvalioClassDoc("Collect", "A utility class used to collect dependencies of objects or scenes.")]
    [LanvalioSeeAlso(typeof(LanvalioApi.Data.Object.Uuid))]
    [LanvalioExample("Examples/collect_example.py")]
    [LanvalioTest("Tests/collect_tests.py")]
    public static class Collect
    {
        /// <summary>
        /// Combines the object's folder from its Uri.LocalPath with the editor file name, then
        /// collects with an empty first list and that file as the only entry in the second.
        /// </summary>
        internal static string[] CollectObject(HomeObject homeObject)
        {
            if (homeObject == null)
            {
                throw new System.NullReferenceException("homeObject");
            }

            string buildPath = PathUtils.GetBuildFolder();
            string objectPath = Path.Combine(homeObject.Object.Uri.LocalPath, Home.Object.ObjectManager.EditorFilename);

            Library library = new Library();

            System.Collections.Generic.List<string> dependencies = library.Collect(
                buildPath,
                new System.Collections.Generic.List<string>(),
                new System.Collections.Generic.List<string>() { objectPath });

            return dependencies.ToArray();
        }

        /// <summary>
        /// Requires a ".scene" file next to the scene, for example "maps/level.scproj" needs
        /// "maps/level.scene", but passes the scene's own FilePath to the collector; a missing file
        /// throws before collecting.
        /// </summary>
        internal static string[] CollectScene(HomeScene homeScene)
        {
            if (homeScene == null)
            {
                throw new System.NullReferenceException("homeScene");
            }

            string buildPath = PathUtils.GetBuildFolder();
            string scenePath = homeScene.FilePath;
            string serializationPath = Path.ChangeExtension(homeScene.FilePath, ".scene");
            if (!File.Exists(serializationPath))
            {
                string error = String.Format("Failed to get scene dependencies, the scene file '{0}' could not be found", serializationPath);
                throw new Exception(error);
            }

            Library library = new Library();

            System.Collections.Generic.List<string> dependencies = library.Collect(buildPath,
                new System.Collections.Generic.List<string>() { scenePath },
                new System.Collections.Generic.List<string>());

            return dependencies.ToArray();
        }

        [LanvalioVersion("1.70")]
        [LanvalioAuthor("developer_b@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioMethodDoc("DependenciesForObject", "Collect dependencies for an object")]
        [return: LanvalioReturnValueDoc("string[]", "A list of paths to dependencies")]
        public static string[] DependenciesForObject([LanvalioParameterDoc("obj", "An object uuid")]Uuid obj)
        {
            // A null uuid throws, but a uuid that does not load returns an empty array rather than
            // an error.
            if (obj == null)
            {
                throw new System.NullReferenceException("obj");
            }

            HomeObject homeObject = ObjectManager.LoadByUuid(obj);
            if (homeObject != null)
            {
                return CollectObject(homeObject);
            }

            return new string[0];
        }

        [LanvalioVersion("1.70")]
        [LanvalioAuthor("developer_b@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioMethodDoc("DependenciesForObjects", "Collect dependencies for a list of objects")]
        [return: LanvalioReturnValueDoc("string[]", "A list of paths to dependencies")]
        public static string[] DependenciesForObjects([LanvalioParameterDoc("objs", "A list of object uuid's")]IEnumerable<Uuid> objs)
        {
            // Only the keys are used; a path already present is skipped, so repeated dependencies
            // across objects are kept once.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            foreach (var item in objs)
            {
                foreach (string itemDependency in DependenciesForObject(item))
                {
                    if (!dict.ContainsKey(itemDependency))
                    {
                        dict[itemDependency] = itemDependency;
                    }
                }
            }

            System.Collections.Generic.List<string> dependencies = new List<string>(dict.Keys);
            return dependencies.ToArray();
        }

        [LanvalioVersion("1.70")]
        [LanvalioAuthor("developer_b@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioMethodDoc("DependenciesForScene", "Collect dependencies for a scene path")]
        [return: LanvalioReturnValueDoc("string[]", "A list of paths to dependencies")]
        public static string[] DependenciesForScene([LanvalioParameterDoc("scene", "A paths to s scene or scene project file")]string scene)
        {
            // Null or empty input throws, and through DependenciesForScenes an empty entry aborts
            // the whole list.
            if (String.IsNullOrEmpty(scene))
            {
                throw new Exception("scene argument is null or empty");
            }

            // Case-insensitive suffix check with no leading dot: "Level.SCPROJ" and "a.scene"
            // pass, as does any name ending in "scene". Unlike CollectScene, no file is checked
            // for existence here.
            if (scene.ToLower().EndsWith("scene") || scene.ToLower().EndsWith("scproj"))
            {
                string buildPath = PathUtils.GetBuildFolder();
                Library library = new Library();

                System.Collections.Generic.List<string> dependencies = library.Collect(buildPath,
                    new System.Collections.Generic.List<string>() { scene },
                    new System.Collections.Generic.List<string>());

                return dependencies.ToArray();
            }

            // Any other path yields an empty array with no error, so unsupported files are
            // silently skipped by DependenciesForScenes.
            return new string[0];
        }

        [LanvalioVersion("1.70")]
        [LanvalioAuthor("developer_b@studio.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioMethodDoc("DependenciesForScenes", "Collect dependencies for a list of scene paths")]
        [return: LanvalioReturnValueDoc("string[]", "A list of paths to dependencies")]
        public static string[] DependenciesForScenes([LanvalioParameterDoc("scenes", "A list of paths to scene or scene project files")]IEnumerable<string> scenes)
        {
            // Merges per-scene results the same way as DependenciesForObjects, keeping each path
            // once.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            foreach (var item in scenes)
            {
                foreach (string itemDependency in DependenciesForScene(item))
                {
                    if (!dict.ContainsKey(itemDependency))
                    {
                        dict[itemDependency] = itemDependency;
                    }
                }
            }

            System.Collections.Generic.List<string> dependencies = new List<string>(dict.Keys);
            return dependencies.ToArray();
        }

    }
}
