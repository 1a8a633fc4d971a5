using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Home.Scripting.Attributes;
using Microsoft.Scripting.Hosting;

namespace Home.Scripting
{
    /// <summary>
    /// Utility class containing LANVALIO specific scripting methods
    /// </summary>
    public static class ScriptingUtils
    {
        /// <summary>
        /// Load all the module types into the script runtime
        /// </summary>
        /// <param name="scriptingModules">List of scripting assemblies to load</param>
        /// <param name="scriptRuntime">ScriptRuntime to load the modules into</param>
        /// <returns>A list of types available for accessing from the scripting interface</returns>
        public static List<String> LoadModuleTypes(IEnumerable<String> scriptingModules, ScriptRuntime scriptRuntime)
        {
            List<String> list = new List<String>();

            foreach (String assemblyPath in scriptingModules)
            {
                // A path that cannot be loaded throws here and stops the whole loop.
                Assembly assembly = Assembly.LoadFrom(assemblyPath);
                scriptRuntime.LoadAssembly(assembly);

                foreach (Type type in assembly.GetTypes())
                {
                    if (IsTypeEligible(type) == true)
                    {
                        // Drops the generic arity, for example "Map`2" in namespace "Geo" gives
                        // "from Geo import Map".
                        String[] typeName = type.Name.Split(new char[]{'`'});
                        String moduleName = String.Format("from {0} import {1}", type.Namespace, typeName[0]);
                        list.Add(moduleName);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Delegates are never eligible; other types need their own access attribute set to Release,
        /// ReleaseUnDocumented or Deprecated, so ReleaseUnDocumented types can be imported but are not
        /// documented, and Deprecated types stay importable for the scripts that still use them.
        /// </summary>
        public static bool IsTypeEligible(Type type)
        {
            if (type.BaseType == typeof(MulticastDelegate))
            {
                return false;
            }
            
            object[] o = type.GetCustomAttributes(typeof(LanvalioAccessAttribute), false);

            if (o.Length > 0)
            {
                LanvalioAccessAttribute accessAttribute = (o[0] as LanvalioAccessAttribute);
                if (accessAttribute.ScriptAccessType == LanvalioAccessType.Release ||
                    accessAttribute.ScriptAccessType == LanvalioAccessType.ReleaseUnDocumented ||
                    accessAttribute.ScriptAccessType == LanvalioAccessType.Deprecated)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
