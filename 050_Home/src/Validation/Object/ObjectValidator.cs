/*
 * Run saves the resource root in a field that ValidateResources reads later, then turns the input
 * path into a uuid and asks the ObjectManager for the object definition, stopping with one fatal
 * entry at the first of these that fails. Each requested check then runs in a fixed order and
 * writes into the same PluginResult. The component, resource and localisation checks are done
 * here. Clothing and furniture use DccValidationLib validators, whose log entries AddLogEntries
 * maps onto the result. Clothing collection errors are added directly, and these last three run
 * only when the object has the matching component key.
 */
namespace Home.Validation.Object
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using Home.Object;
    using Home.Plugin;
    using DccValidationLib.Log;
    using DccValidationLib.Validations;

    using CategoryType = Home.Plugin.PluginFramework.CategoryType;

    /// <summary>
    /// The object validation plug-in. The framework hands it an object's folder (or a file in it)
    /// and the build folder as resource root; it loads the object through the ObjectManager and
    /// runs the checks chosen by component key, each message in the Object category.
    /// </summary>
    public class ObjectValidator : PluginBase
    {
        #region Constants ------------------------------------------------------

        /// <summary>
        /// Run finds a check with List.Contains, so callers must pass these enum values themselves;
        /// a boxed int with the same number is not equal to a boxed enum and matches nothing.
        /// </summary>
        public enum ComponentKey
        {
            kComponents,
            kResources,
            kLocalisation,
            kClothing,
            kClothingCollection,
            kFurniture
        }

        #endregion

        #region Constructors ---------------------------------------------------

        public ObjectValidator()
        {
            // Registers one component per ComponentKey value, six in all, each with a display name
            // and a description.
            RegisterComponent(new PluginComponent(ComponentKey.kComponents, "Components", "Check that the object's components can be used together."));
            RegisterComponent(new PluginComponent(ComponentKey.kResources, "Resources", "Check that every local resource file exists in the build folder."));
            RegisterComponent(new PluginComponent(ComponentKey.kLocalisation, "Localisation", "Check that the object's name is localised."));
            RegisterComponent(new PluginComponent(ComponentKey.kClothing, "Clothing", "Check a clothing object against its rig's limits."));
            RegisterComponent(new PluginComponent(ComponentKey.kClothingCollection, "Clothing Collection", "Check the items, menus and groups of a clothing collection."));
            RegisterComponent(new PluginComponent(ComponentKey.kFurniture, "Furniture", "Check a furniture object against the furniture limits."));
        }

        #endregion

        #region Public methods -------------------------------------------------

        public override PluginResult Run(string inputPath, string resourceRoot, List<object> components)
        {
            PluginResult result = new PluginResult();

            // This is set before the empty-list return, so the field always holds the latest
            // caller's root, even on runs that check nothing.
            m_resourceRoot = resourceRoot;

            // With no components the object is never loaded and an empty result is returned.
            if (components.Count == 0)
            {
                return result;
            }

            // The uuid is taken from the path, so both the object folder and its object.xml are
            // accepted.
            Uuid uuid = ObjectManager.GetUuidFromObjectUri(new Uri(Path.GetFullPath(inputPath)));
            // Path.GetFullPath resolves a relative input against the current directory before the
            // URI is built; a path the manager cannot read as an object gives a fatal entry and no
            // checks.
            if (uuid == null)
            {
                result.Fatal(string.Format("'{0}' is not an object path", inputPath), CategoryType.kObject);
                return result;
            }

            // A uuid that parses but does not load also ends the run with a fatal entry, so a
            // result never mixes load failures with check output.
            IObjectDef objectDef = ObjectManager.Instance.GetObject(uuid);
            if (objectDef == null)
            {
                result.Fatal(string.Format("Object {0} could not be loaded", uuid), CategoryType.kObject);
                return result;
            }

            // The checks run in this order whatever order the keys have in the components list.
            if (components.Contains(ComponentKey.kComponents))
            {
                ValidateComponents(objectDef, ref result);
            }

            if (components.Contains(ComponentKey.kResources))
            {
                ValidateResources(objectDef, ref result);
            }

            if (components.Contains(ComponentKey.kLocalisation))
            {
                ValidateLocalisation(objectDef, ref result);
            }

            // If clothing is asked for but the object has no "clothing" component, the check is
            // skipped without any message; the collection and furniture checks below behave the
            // same way.
            if (components.Contains(ComponentKey.kClothing) && objectDef.Components.ContainsKey("clothing"))
            {
                AddLogEntries(ValidateClothing.Validate(objectDef.Uuid), ref result);
            }

            if (components.Contains(ComponentKey.kClothingCollection) && objectDef.Components.ContainsKey("clothing_collection"))
            {
                // Each string the collection validator returns becomes one error entry.
                foreach (string error in new ClothingCollectionValidator().Validate(objectDef, false))
                {
                    result.Error(error, CategoryType.kObject);
                }
            }

            if (components.Contains(ComponentKey.kFurniture) && objectDef.Components.ContainsKey("furniture"))
            {
                AddLogEntries(ValidateFurniture.Validate(objectDef.Uuid), ref result);
            }

            return result;
        }

        #endregion

        #region Private methods ------------------------------------------------

        /// <summary>
        /// Each must/cannot contain rule broken is an error; the object type found is a message.
        /// </summary>
        private void ValidateComponents(IObjectDef objectDef, ref PluginResult result)
        {
            // An anonymous method cannot capture a ref parameter, so the delegate captures this
            // local copy of the result instead.
            PluginResult componentResult = result;
            ComponentValidationObject validation = new ComponentValidationObject();
            validation.SendNotification = delegate(string message)
            {
                componentResult.Error(message, CategoryType.kObject);
            };

            string[] components = new List<string>(objectDef.Components.Keys).ToArray();
            // The object type is reported as a message even when the rules above have raised
            // errors.
            string objectType = validation.Validate(components);
            result.Message(string.Format("Object type: {0}", objectType), CategoryType.kObject);
        }

        /// <summary>
        /// Local resource files, and the files of their overrides, are relative to the resource
        /// root; each one missing is an error.
        /// </summary>
        private void ValidateResources(IObjectDef objectDef, ref PluginResult result)
        {
            foreach (ObjectResource resource in objectDef.LocalResources)
            {
                ObjectLocalResource localResource = resource as ObjectLocalResource;
                if (localResource == null)
                {
                    continue;
                }

                // The main file goes first, then each override file name not yet listed. For
                // example, File "a.dds" with overrides "a.dds" and "b.dds" checks a.dds and b.dds
                // once each.
                List<string> files = new List<string>();
                files.Add(localResource.File);
                foreach (ResourceOverride resourceOverride in localResource.Overrides)
                {
                    if (!files.Contains(resourceOverride.Filename))
                    {
                        files.Add(resourceOverride.Filename);
                    }
                }

                foreach (string file in files)
                {
                    // A null or empty file name counts as missing and gets the same error as a
                    // file that is absent under the resource root.
                    if (string.IsNullOrEmpty(file) || !File.Exists(Path.Combine(m_resourceRoot, file)))
                    {
                        result.Error(string.Format("Resource '{0}' ({1}) refers to a missing file '{2}'", localResource.Name, localResource.Type, file), CategoryType.kObject);
                    }
                }
            }
        }

        /// <summary>
        /// An object whose name is not localised into another language gets a warning.
        /// </summary>
        private void ValidateLocalisation(IObjectDef objectDef, ref PluginResult result)
        {
            // Objects without a "header" component get no localisation check and no message.
            if (objectDef.GetComponent("header") == null)
            {
                return;
            }

            if (!SafeObjectAccess.IsObjectLocalised(objectDef))
            {
                result.Warning(string.Format("The name of object '{0}' is not localised", SafeObjectAccess.SafeGetLocalisedNameString(objectDef, objectDef.Uuid.ToString())), CategoryType.kObject);
            }
        }

        /// <summary>
        /// DccValidationLib errors become errors and its warnings warnings; its info lines are left
        /// out.
        /// </summary>
        private static void AddLogEntries(LogEntries logEntries, ref PluginResult result)
        {
            foreach (LogEntry logEntry in logEntries)
            {
                // The details are joined after ": " only when present, so Category "Mesh" with
                // Details "too many bones" gives "Mesh: too many bones", and with no details gives
                // just "Mesh".
                string details = string.IsNullOrEmpty(logEntry.Details) ? string.Empty : ": " + logEntry.Details;
                if (logEntry.Severity == LogSeverity.Error)
                {
                    result.Error(logEntry.Category + details, CategoryType.kObject);
                }
                else if (logEntry.Severity == LogSeverity.Warning)
                {
                    result.Warning(logEntry.Category + details, CategoryType.kObject);
                }
            }
        }

        #endregion
    }
}
