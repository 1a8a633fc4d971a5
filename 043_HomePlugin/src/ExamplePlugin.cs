/*
 * Demonstrates a plugin that registers five components and, when run, adds one fixed entry to a
 * PluginResult for each requested component key. The constructor fills the base class registry
 * through RegisterComponent, so ComponentKeys and Components list the components in registration
 * order. Run checks the caller's key list against the enum values. It emits entries in its own
 * fixed order, whatever order the keys arrive in.
 */
using System;
using System.Collections.Generic;
using static Home.Plugin.PluginFramework;

namespace Home.Plugin
{
    /// <summary>
    /// This is an example plugin implementation that highlights the basic plugin structure.
    /// </summary>
    public class ExamplePlugin : PluginBase
    {
        /// <summary>
        /// These are the keys for the registered components. kFatal is 2 and kError is 3, yet the
        /// constructor registers Error before Fatal, so ComponentKeys yields Message, Warning,
        /// Error, Fatal, CategoryTest.
        /// </summary>
        public enum ExamplePluginComponents
        {
            kMessage = 0,
            kWarning = 1,
            kFatal   = 2,
            kError   = 3,
            kCategoryTest = 4
        }

        #region Constructor
        /// <summary>
        /// This class takes no parameters.
        /// </summary>
        public ExamplePlugin()
        {
            // register components

            RegisterComponent(new PluginComponent(ExamplePluginComponents.kMessage,
                                                  "The Message Component",
                                                  "This component displays a message."));
            RegisterComponent(new PluginComponent(ExamplePluginComponents.kWarning,
                                                  "The Warning Component",
                                                  "This component displays a warning."));
            RegisterComponent(new PluginComponent(ExamplePluginComponents.kError,
                                                  "The Error Component",
                                                  "This component displays an error."));
            RegisterComponent(new PluginComponent(ExamplePluginComponents.kFatal,
                                                  "The Fatal Component",
                                                  "This component displays a fatal error."));
            RegisterComponent(new PluginComponent(ExamplePluginComponents.kCategoryTest,
                                                  "The Category Test Component",
                                                  "This component adds a message in a category."));
        }
        #endregion

        #region Methods
        /// <summary>
        /// This method returns a PluginResult with several messages in it.
        /// </summary>
        public override PluginResult Run(string path, string resourceRoot, List<object> components)
        {
            // Stores the root in the protected base field so later code in the plugin can use it;
            // each call overwrites it.
            m_resourceRoot = resourceRoot;
            // Create a plugin result.
            PluginResult result = new PluginResult();

            // Contains compares with Equals on the boxed enum, so a key matches only as an
            // ExamplePluginComponents value, not as the plain integer 0. Repeated keys still
            // produce one entry, an empty list yields an empty result, and components must not be
            // null.
            if (components.Contains(ExamplePluginComponents.kMessage))
            {
                result.Message("A Message");
            }

            if(components.Contains(ExamplePluginComponents.kCategoryTest))
            {
                result.Message("Category Message", CategoryType.kInternal);
            }

            if (components.Contains(ExamplePluginComponents.kFatal))
            {
                result.Fatal("A Fatal Error");
            }

            if (components.Contains(ExamplePluginComponents.kWarning))
            {
                result.Warning("A Warning");
            }

            if (components.Contains(ExamplePluginComponents.kError))
            {
                result.Error("An Error");
            }
            return result;
        }
        #endregion
    }

}
