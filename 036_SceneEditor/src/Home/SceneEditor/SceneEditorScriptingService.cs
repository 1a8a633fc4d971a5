/*
 * Loads a fixed list of scripting assemblies when the plugin initializes, hands each one to the
 * Python service, and imports every type that ScriptingUtils.IsTypeEligible accepts. Each imported
 * type is also recorded under its assembly, and other plugins read that map through
 * RegisteredTypes once initialization has run. A Documentation object built from the same map is
 * published to Python under the name "Documentation". Initialize needs a PythonService in the
 * plugin dictionary it is given.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Belravel.Atf.Applications;
using Pridaren.Editors.Plugins;
using Home.Scripting;

namespace Home.SceneEditor
{
    public class SceneEditorScriptingService : IPlugin
    {
         /// <summary>
         /// Assembly file names for Assembly.LoadFrom, which resolves a relative name against the
         /// current directory. The list order is the load and import order.
         /// </summary>
         private List<string> m_scriptingModules = null;
         /// <summary>
         /// An assembly gets an entry only once it has at least one eligible type.
         /// </summary>
         private Dictionary<Assembly, List<Type>> m_registeredTypes = null;
         private bool m_initialized = false;

        public SceneEditorScriptingService()
        {
            m_scriptingModules = new List<string>();
            m_scriptingModules.Add("Home.Editors.SceneEditor.Scripting.dll");
            m_scriptingModules.Add("Home.Core.Scripting.dll");
            m_scriptingModules.Add("Home.Data.Scripting.dll");

            m_registeredTypes = new Dictionary<Assembly, List<Type>>();
        }

        #region Implementation of IPlugin

        bool IPlugin.Initialized
        {
            get { return m_initialized; }
        }

        public Dictionary<Assembly, List<Type>> RegisteredTypes
        {
            get { return m_registeredTypes; }
            // LoadTypesFromModules writes through this property, so a map assigned before
            // Initialize is the one that receives the types.
            set { m_registeredTypes = value; }
        }

        /// <summary>
        /// Assembly.LoadFrom throws for a missing file, and that exception leaves Initialize before
        /// m_initialized is set.
        /// </summary>
        private void LoadTypesFromModules(PythonService pythonService)
        {
            foreach (string module in m_scriptingModules)
            {
                Assembly moduleAssembly = Assembly.LoadFrom(module);

                pythonService.LoadAssembly(moduleAssembly);

                foreach (Type type in moduleAssembly.GetTypes())
                {
                    if (ScriptingUtils.IsTypeEligible(type))
                    {
                        // Generic type names carry an arity suffix, so "List`1" is split at the
                        // backtick and imported as "List".
                        string[] names = type.Name.Split('`');
                        pythonService.ImportType(type.Namespace, names[0]);

                        if (!RegisteredTypes.ContainsKey(moduleAssembly))
                        {
                            RegisteredTypes[moduleAssembly] = new List<Type>();
                        }
                        RegisteredTypes[moduleAssembly].Add(type);
                    }
                }
            }
        }

        /// <summary>
        /// The types must be loaded before Documentation is built, because Documentation is
        /// constructed from the filled map.
        /// </summary>
        bool IPlugin.Initialize(PluginDictionary plugins)
        {
            var pythonService = plugins.GetPlugin<PythonService>();

            // Get a list of valid types from our list of modules
            LoadTypesFromModules(pythonService);

            // Import documentation service
            var documentation = new Home.Scripting.Documentation.Documentation(m_registeredTypes);
            pythonService.SetObject("Documentation", documentation);

            m_initialized = true;
            return true;
        }

        #endregion
    }
}
