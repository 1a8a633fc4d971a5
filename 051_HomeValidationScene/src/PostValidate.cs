using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

using Home.Core;
using Home.Plugin;
using static Home.Plugin.PluginFramework;
using Home.Scene;
using Home.Validation;

using DccValidationLib;
using DccValidationLib.Log;
using DccValidationLib.Validations;
using LogEntry = DccValidationLib.Log.LogEntry;

using ValidationComponentKey = Home.Validation.Scene.SceneValidator.ComponentKey;

namespace Home.Validation.Scene
{
    class PostValidate
    {
        /// <summary>
        /// Isolate DccValidationLib's result type from the Home library, so neither side gets too many direct references.
        /// </summary>
        /// <param name="result">Our result type that takes addition log entries</param>
        /// <param name="logEntries">The validation results from DccValidationLib</param>
        internal static void AddToPluginResult(PluginResult result, LogEntries logEntries, CategoryType cat)
        {
            string details;
            foreach (var logEntry in logEntries)
            {
                // With Category "Texture" and Details "too large", the message becomes "Texture:
                // too large". With empty Details it is just "Texture".
                details = string.IsNullOrEmpty(logEntry.Details)
                            ? string.Empty
                            : ": " + logEntry.Details;
                // Only Error entries (as fatal) and Warning entries reach the plugin result.
                // Entries of any other severity are dropped.
                if (logEntry.Severity == LogSeverity.Error)
                {
                    result.Fatal(logEntry.Category + details, cat);
                }
                else if (logEntry.Severity == LogSeverity.Warning)
                {
                    result.Warning(logEntry.Category + details, cat);
                }
            }
        }

        private static bool IsValidResource(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;
            string comparableBuildFolder = PathUtils.GetComparablePath(PathUtils.GetBuildFolder());
            string comparableFilePath = PathUtils.GetComparablePath(path);
            // A path that resolves to the build folder itself counts as no resource, as does a
            // null or empty path. Both sides are made comparable first, so differences in form
            // that GetComparablePath evens out do not count.
            return comparableBuildFolder != comparableFilePath;
        }

        internal static PluginResult RunEnvironment(XmlDocument m_document, string m_resourceRoot, SceneType envType)
        {
            PluginResult result = null;
            List<string> modelPaths = null;
            // The scene validator fills both the result and the model paths. The same result
            // object collects the environment entries below. An exception is added to it as a
            // fatal: one from a model ends only that model's check, any other ends the step.
            SceneValidator.GetModelPathsAndValidationResults(m_document, m_resourceRoot, out result, out modelPaths);
            try
            {
                string buildFolder = PathUtils.GetBuildFolder();
                // BaseURI must be an absolute URI. LocalPath turns a file URI into a local file
                // system path for the helper lookups.
                string sceneFile = new Uri(m_document.BaseURI).LocalPath;
                string probePath = Utilities.GetProbeFile(sceneFile);
                string collisionPath = Utilities.GetCollisionFile(sceneFile);
                string envMapPath = Utilities.GetEnvironmentMap(sceneFile);

                // If there are no probe or collision files, return a null FileInfo
                probePath = IsValidResource(probePath) ? probePath : null;
                collisionPath = IsValidResource(collisionPath) ? collisionPath : null;
                envMapPath = IsValidResource(envMapPath) ? envMapPath : null;

                // A null FileInfo tells Validate that the scene has no such file.
                FileInfo probeInfo = probePath != null ? new FileInfo(probePath) : null;
                FileInfo collisionInfo = collisionPath != null ? new FileInfo(collisionPath) : null;
                FileInfo envMapInfo = envMapPath != null ? new FileInfo(envMapPath) : null;

                // When there is no environment map, the list stays empty but each model is still
                // validated.
                List<string> envDirs = new List<string>();
                if (envMapInfo != null)
                {
                    envDirs.Add(envMapInfo.FullName);
                }

                foreach (string modelPath in modelPaths)
                {
                    // Model paths are taken relative to the build folder.
                    try
                    {
                        FileInfo modelInfo = new FileInfo(Path.Combine(buildFolder, modelPath));
                        LogEntries log = ValidateEnvironment.Validate(modelInfo, probeInfo, collisionInfo, envType, envDirs);
                        AddToPluginResult(result, log, CategoryType.Scene);
                    }
                    catch (Exception e)
                    {
                        result.Fatal("Environment validation of " + modelPath + ": " + e.Message, CategoryType.Scene);
                    }
                }
            }
            catch (Exception e)
            {
                result.Fatal("Environment validation: " + e.Message, CategoryType.Scene);
            }
            return result;
        }
    }

    public class SceneTypePluginConfigs
    {

        // Keep this updated with the plugins that can validate certain scene types
        // This is used to let the scene type plugin filter list tell me specifically 
        // which plugins should be run for which scene types
        static Dictionary<SceneType, ValidationComponentKey> m_sceneTypeKeys
            = new Dictionary<SceneType, ValidationComponentKey>()
        {
            { SceneType.PublicSpace,    ValidationComponentKey.kPublicSpace     },
            { SceneType.PersonalSpace,  ValidationComponentKey.kPersonalSpace   },
            { SceneType.ClubHouse,      ValidationComponentKey.kClubHouse       },
            { SceneType.Game16Space,    ValidationComponentKey.kGame16Space     },
            { SceneType.Game32Space,    ValidationComponentKey.kGame32Space     },
            { SceneType.Game60Space,    ValidationComponentKey.kGame60Space     },
            { SceneType.VideoSpace,     ValidationComponentKey.kVideoSpace      },
            { SceneType.PublicNoVideo,  ValidationComponentKey.kPublicNoVideo   },
            { SceneType.PersonalVideoSpace, ValidationComponentKey.kPersonalVideoSpace},
            { SceneType.PersonalNoVideo, ValidationComponentKey.kPersonalNoVideo },
            { SceneType.ArcadeSpace,    ValidationComponentKey.kArcadeSpace     },
        };

        public static PluginConfiguration GetConfigWithNoSceneType(IPlugin plugin, string name, string resourceRoot)
        {
            List<object> keys = GetCommonKeys(plugin);

            return CreatePluginConfig(keys, plugin, name, resourceRoot);
        }

        public static PluginConfiguration GetConfigForSceneType(SceneType sceneType, IPlugin plugin, string name, string resourceRoot)
        {
            List<object> keys = GetCommonKeys(plugin);
            // Scene types missing from the map get only the common keys, the same as
            // GetConfigWithNoSceneType.
            if (m_sceneTypeKeys.ContainsKey(sceneType))
            {
                keys.Add(m_sceneTypeKeys[sceneType]);
            }

            return CreatePluginConfig(keys, plugin, name, resourceRoot);
        }

        static PluginConfiguration CreatePluginConfig(List<object> pluginKeys, IPlugin plugin, string name, string resourceRoot)
        {
            PluginConfiguration config = new PluginConfiguration();
            config.Add(plugin, pluginKeys, resourceRoot);
            config.ConfigName = name;

            return config;
        }

        static List<object> GetCommonKeys(IPlugin plugin)
        {
            // Copy the plugin's keys so the removals below leave plugin.ComponentKeys itself
            // unchanged.
            List<object> keys = new List<object>(plugin.ComponentKeys);

            // Remove the individual scene types so that they don't conflict.
            // When the user chooses a single validation of a scene, the 
            // scene type will be determined by the file directory.

            keys.Remove(ValidationComponentKey.kClubHouse);
            // List.Remove takes out only the first matching key, and does nothing if the key is
            // absent.
            keys.Remove(ValidationComponentKey.kPersonalSpace);
            keys.Remove(ValidationComponentKey.kPublicSpace);

            keys.Remove(ValidationComponentKey.kVideoSpace);
            keys.Remove(ValidationComponentKey.kGame16Space);
            keys.Remove(ValidationComponentKey.kGame32Space);
            keys.Remove(ValidationComponentKey.kGame60Space);
            keys.Remove(ValidationComponentKey.kPublicNoVideo);
            keys.Remove(ValidationComponentKey.kPersonalVideoSpace);
            keys.Remove(ValidationComponentKey.kPersonalNoVideo);
            keys.Remove(ValidationComponentKey.kArcadeSpace);

            return keys;
        }
    }
}
