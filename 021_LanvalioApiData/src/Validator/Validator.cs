/*
 * Runs object and scene validation through the plugin framework and relays every plugin message to
 * a callback supplied by the caller. The public entry points subscribe that callback to a shared
 * static event and call an internal overload. The overload builds a plugin configuration and
 * framework for the object's folder or the scene file. The callback is unsubscribed in a finally
 * block. RunValidations processes the plugins, translates each message level to a MessageType,
 * reports it, and returns false as soon as a result contains errors or fatals. Because the event
 * is static, callbacks from overlapping calls receive each other's messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Home.Plugin;
using Home.Core;
using Home.Validation.Object;
using Home.Validation.Scene;
using Home.Scripting.Attributes;
using LanvalioApi.Data.Reporting;
using LanvalioApi.Data.Object;
using LanvalioApi.Data.Scene;

namespace LanvalioApi.Data.Validator
{
    [LanvalioVersionAttribute("1.75")]
    [LanvalioAccessAttribute(LanvalioAccessType.Developer)]
    [LanvalioAuthorAttribute("content_author@studio.example")]
    [LanvalioClassDocAttribute("Validator", "The Validator class is used to validate objects and scenes")]
    [LANVALIOLibraryAttribute("Validator")]
    public static class Validator
    {
        /// <summary>
        /// Translates framework severity levels to reporting types. RunValidations throws
        /// InvalidOperationException for any level that is missing here.
        /// </summary>
        private static Dictionary<PluginResult.PluginLevel, MessageType> m_pluginResultToMsgType = new Dictionary<PluginResult.PluginLevel, MessageType>()
        {
            { PluginResult.PluginLevel.Fatal, MessageType.FATAL },
            { PluginResult.PluginLevel.Error, MessageType.ERROR },
            { PluginResult.PluginLevel.Warning, MessageType.WARNING },
            { PluginResult.PluginLevel.Info, MessageType.INFO },
        };


        /// <summary>
        /// Shared by all calls. The public methods add the caller's delegate before validating and
        /// remove it afterwards.
        /// </summary>
        internal static event MessageOutput OutputMessage;

        #region Validate Object
        [LanvalioMethodDocAttribute("ValidateObject", "Validates the object")]
        [LanvalioVersionAttribute("1.75")]
        [LanvalioAccessAttribute(LanvalioAccessType.Developer)]
        [LanvalioAuthorAttribute("content_author@studio.example")]
        [return: LanvalioReturnValueDocAttribute("bool", "Returns true if the object passed validations")]
        public static bool ValidateObject(
            [LanvalioParameterDocAttribute("uuid", "The uuid of the object to package")] Uuid uuid,
            [LanvalioParameterDocAttribute("validatorOutput", "The delegate to call when ever a validation message is output")] MessageOutput validatorOutput)
        {
            // Loading happens before the delegate is linked, so a failed load throws without
            // reporting anything to the callback.
            HomeObject obj = ObjectManager.LoadByUuid(uuid);
            if (obj == null)
            {
                string errorString = String.Format("Unable to validate object '{0}', the object failed to load", uuid.ToString());
                throw new System.Exception(errorString);
            }

            bool retValue = false;
            // The finally block unlinks the delegate whether validation returns or throws, so this
            // call leaves no subscription behind.
            try
            {
                // Link the output delegate
                OutputMessage += validatorOutput;
                retValue = ValidateObject(obj);
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                // Unlink the output delegate
                OutputMessage -= validatorOutput;
            }

            return retValue;
        }

        internal static bool ValidateObject(HomeObject homeObject)
        {
            // Validation is rooted at the folder that holds the object file, and the
            // validations.xml log is written into that same folder.
            string objectPath = Path.GetDirectoryName(homeObject.Object.ObjectFileUri.LocalPath);
            string buildFolder = PathUtils.GetBuildFolder();

            ObjectValidator plugin = new ObjectValidator();
            PluginConfiguration pluginConfig = new PluginConfiguration();
            // A single ObjectValidator plugin is registered with its component keys and the build
            // folder.
            pluginConfig.Add(plugin, plugin.ComponentKeys, buildFolder);
            PluginFramework framework = new PluginFramework(objectPath, pluginConfig)
            {
                EnableLogging = true,
                LogFile = Path.Combine(objectPath, "validations.xml")
            };

            return RunValidations(framework);
        }
        #endregion


        #region Validate Scene
        [LanvalioMethodDocAttribute("ValidateScene", "Validates the scene")]
        [LanvalioVersionAttribute("1.75")]
        [LanvalioAccessAttribute(LanvalioAccessType.Developer)]
        [LanvalioAuthorAttribute("content_author@studio.example")]
        [return: LanvalioReturnValueDocAttribute("bool", "Returns true if the scene passed validations")]
        public static bool ValidateScene(
            [LanvalioParameterDocAttribute("scenePath", "The path of the scene to validate")] string scenePath,
            [LanvalioParameterDocAttribute("sceneType", "The scene type to validate")] string sceneType,
            [LanvalioParameterDocAttribute("validatorOutput", "The delegate to call when ever a validation message is output")] MessageOutput validatorOutput)
        {
            bool retValue = false;
            // The inner overload checks the file and the scene type after the callback is linked,
            // so its exceptions pass through the finally block and still unlink it.
            try
            {
                // Link the output delegate
                OutputMessage += validatorOutput;
                retValue = ValidateScene(scenePath, sceneType);
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                // Unlink the output delegate
                OutputMessage -= validatorOutput;
            }

            return retValue;
        }

        /// <summary>
        /// Forwards to the path overload using the scene's file path. No callback is linked here,
        /// so messages reach only handlers already attached to OutputMessage.
        /// </summary>
        internal static bool ValidateScene(HomeScene homeScene, string sceneType)
        {
            return ValidateScene(homeScene.FilePath, sceneType);
        }

        internal static bool ValidateScene(string scenePath, string sceneType)
        {
            string sceneName = Path.GetFileNameWithoutExtension(scenePath);
            // A missing file is rejected before the scene type is parsed, so a bad path is
            // reported ahead of a bad type.
            if (!File.Exists(scenePath))
            {
                string error = String.Format("Failed to validate scene '{0}', the file '{1}' could not be found", sceneName, scenePath);
                throw new System.Exception(error);
            }

            // Convert the scene type
            SceneType type;
            // Any exception from the conversion is replaced by one that names the scene and the
            // unrecognised type string. The original exception is dropped.
            try
            {
                type = SceneTypes.ConvertToConfigSceneType(sceneType);
            }
            catch
            {
                string error = String.Format("Failed to validate scene '{0}', the scene type '{1}' was not recognised.", sceneName, sceneType);
                throw new System.Exception(error);
            }

            string scenePathDir = Path.GetDirectoryName(scenePath);
            string buildFolder = PathUtils.GetBuildFolder();

            SceneValidator plugin = new SceneValidator();
            // The converted type indexes the configured supported scene types. Its display name,
            // together with the plugin, selects the plugin configuration for that type.
            SceneTypeData cfgSceneTypeData = Config.Instance.SupportedSceneTypes[type];
            PluginConfiguration pluginConfig = SceneTypePluginConfigs.GetConfigForSceneType(type, plugin, cfgSceneTypeData.DisplayName, buildFolder);
            // Unlike the object case, the framework is rooted at the scene file itself, while the
            // log goes into the scene's directory.
            PluginFramework framework = new PluginFramework(scenePath, pluginConfig)
            {
                EnableLogging = true,
                LogFile = Path.Combine(scenePathDir, "validations.xml")
            };

            return RunValidations(framework);
        }
        #endregion

        private static bool RunValidations(PluginFramework framework)
        {
            PluginResultsSet results = framework.ProcessPlugins();
            // Results are handled in order, and a failing result ends the loop. For example, with
            // results A (warnings only), B (one error) and C, the messages of A and B are reported
            // and false is returned without C being touched.
            foreach (PluginResult pr in results.Results)
            {
                foreach (PluginMessage pm in pr.All)
                {
                    // An unmapped level aborts validation with an exception instead of being
                    // skipped.
                    if (!m_pluginResultToMsgType.ContainsKey(pm.Level))
                    {
                        throw new InvalidOperationException(String.Format("Unknown validation message level {0}", pm.Level.ToString()));
                    }

                    ReportMessage(pm.Message, m_pluginResultToMsgType[pm.Level]);
                }

                // The check runs after the result's messages have been reported, so the failing
                // result's own messages still reach the callback.
                if ((pr.Fatals.Count > 0) || (pr.Errors.Count > 0))
                {
                    return false;
                }
            }

            // Reached only when no result had fatals or errors. An empty result set also yields
            // true.
            return true;
        }

        private static void ReportMessage(string message, LanvalioApi.Data.Reporting.MessageType type)
        {
            // Covers the case where no callback is attached, for example when an internal overload
            // is called directly or a null delegate was passed.
            if (OutputMessage != null)
            {
                OutputMessage(message, type);
            }
        }
    }
}
