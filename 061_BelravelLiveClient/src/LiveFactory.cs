using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using Belravel.Live.Client.Typed;
using System.Net.Sockets;

namespace Belravel.Live.Client
{
    /// <summary>Creates instances of Belravel.Live types.</summary>
    /// <remarks>
    /// <para>
    /// When <see cref="LiveFactory"/> is initializing, it sets the assembly to load depending on environment.
    /// If the psp2tmapi COM component is registered on the system, we load Belravel.Live.Client.Deci4p.dll.
    /// </para>
    /// <para>
    /// Otherwise, if the Ps3 SDK is installed on the system, we load Belravel.Live.Client.Deci3.dll.
    /// </para>
    /// <para>
    /// If Belravel.Live.Client.Deci4p.dll or Belravel.Live.Client.Deci3.dll was not loaded, we load Belravel.Live.Client.dll.
    /// </para>
    /// </remarks>
    public static class LiveFactory
    {
        /// <summary>Retrieves a value indicating if <see cref="ILiveConnection"/> supports Deci4p.</summary>
        public static bool Deci4pSupported
        {
            get
            {
                EnsureInitialized();
                Type t = s_liveClientAssembly.GetType("Belravel.Live.Client.Utilities");
                MethodInfo mi = t.GetMethod("Deci4pSupported");
                return (bool)mi.Invoke(null, new object[0]);
            }
        }

        /// <summary>Retrieves a value indicating if <see cref="ILiveConnection"/> supports Deci3.</summary>
        public static bool Deci3Supported
        {
            get
            {
                EnsureInitialized();
                Type t = s_liveClientAssembly.GetType("Belravel.Live.Client.Utilities");
                MethodInfo mi = t.GetMethod("Deci3Supported");
                return (bool)mi.Invoke(null, new object[0]);
            }
        }

        /// <summary>
        /// Create a new <see cref="ILiveConnection"/> instance.
        /// </summary>
        /// <returns>A new instance of the default <see cref="ILiveConnection"/> implementation.</returns>
        public static ILiveConnection CreateLiveConnection()
        {
            EnsureInitialized();
            Type liveConnectionType = FindImplementation(typeof(ILiveConnection), s_liveClientAssembly);
            // CreateInstance takes a type name, so the implementing type must have a public
            // parameterless constructor. If no implementation exists, FindImplementation returns
            // null and this line throws NullReferenceException.
            return (ILiveConnection)s_liveClientAssembly.CreateInstance(liveConnectionType.FullName);
        }
        
        /// <summary>
        /// Create a new <see cref="IPs3TargetManager"/> instance.
        /// </summary>
        /// <returns>A new instance of the default <see cref="IPs3TargetManager"/> implementation.</returns>
        public static IPs3TargetManager CreatePs3TargetManager()
        {
            EnsureInitialized();

            // The support check asks the loaded assembly, not the SDK on this machine. The generic
            // assembly can be loaded even when an SDK is present.
            if (!Deci3Supported)
            {
                throw new InvalidOperationException("The loaded Belravel.Live.Client assembly does not support deci3.");
            }

            Type ps3TargetManagerType = FindImplementation(typeof(IPs3TargetManager), s_liveClientAssembly);
            return (IPs3TargetManager)s_liveClientAssembly.CreateInstance(ps3TargetManagerType.FullName);
        }

        /// <summary>
        /// Create a new <see cref="IVitaTargetManager"/> instance.
        /// </summary>
        /// <returns>A new instance of the default <see cref="IVitaTargetManager"/> implementation.</returns>
        public static IVitaTargetManager CreateVitaTargetManager()
        {
            EnsureInitialized();

            if (!Deci4pSupported)
            {
                throw new InvalidOperationException("The loaded Belravel.Live.Client assembly does not support deci4p.");
            }

            Type vitaTargetManagerType = FindImplementation(typeof(IVitaTargetManager), s_liveClientAssembly);
            return (IVitaTargetManager)s_liveClientAssembly.CreateInstance(vitaTargetManagerType.FullName);
        }

        /// <summary>
        /// Create a new <see cref="IVitaTarget" /> instance.
        /// </summary>
        /// <returns>A new instance of the default <see cref="IVitaTarget"/> implementation.</returns>
        public static IVitaTarget CreateVitaTarget()
        {
            EnsureInitialized();

            if (!Deci4pSupported)
            {
                throw new InvalidOperationException("The loaded Belravel.Live.Client assembly does not support deci4p.");
            }

            Type vitaTargetType = FindImplementation(typeof(IVitaTarget), s_liveClientAssembly);
            return (IVitaTarget)s_liveClientAssembly.CreateInstance(vitaTargetType.FullName);
        }

        /// <summary>
        /// Create a new <see cref="ILivePrimitiveTypes"/> instance.
        /// </summary>
        /// <returns>A new instance of the default <see cref="ILivePrimitiveTypes"/> implementation.</returns>
        public static ILivePrimitiveTypes CreateLivePrimitiveTypes()
        {
            EnsureInitialized();
            Type primitiveTypeContainerType = FindImplementation(typeof(ILivePrimitiveTypes), s_liveClientAssembly);
            return (ILivePrimitiveTypes)s_liveClientAssembly.CreateInstance(primitiveTypeContainerType.FullName);
        }

        /// <summary>
        /// Decorate an <see cref="ILiveItem"/> with a <see cref="ILiveTypedItem"/>.
        /// </summary>
        public static ILiveTypedItem Decorate(ILiveItem item)
        {
            EnsureInitialized();
            Type liveTypedItemType = s_liveClientAssembly.GetType("Belravel.Live.Client.Typed.LiveTypedItem");
            // Resolved by name through reflection, so the loaded assembly must define a public
            // static Decorate on this exact type name.
            MethodInfo decorateMethod = liveTypedItemType.GetMethod("Decorate");
            return (ILiveTypedItem)decorateMethod.Invoke(null, new Object[] { item });
        }

        /// <summary>
        /// Try to decorate an <see cref="ILiveItem"/> with a <see cref="ILiveTypedItem"/>.
        /// </summary>
        public static bool TryDecorate(ILiveItem item, out ILiveTypedItem outTypedItem)
        {
            EnsureInitialized();
            Type liveTypedItemType = s_liveClientAssembly.GetType("Belravel.Live.Client.Typed.LiveTypedItem");
            MethodInfo tryDecorateMethod = liveTypedItemType.GetMethod("TryDecorate");
            // Reflection writes the out parameter back into the argument array, so the result is
            // read from parameters[1] after the call.
            Object[] parameters = new Object[] { item, null };
            bool returnValue = (bool)tryDecorateMethod.Invoke(null, parameters);
            outTypedItem = (Belravel.Live.Client.Typed.ILiveTypedItem)parameters[1];
            return returnValue;
        }

        /// <summary>
        /// Initializes the LiveClient assembly.
        /// </summary>
        private static void EnsureInitialized()
        {
            // The check is not locked, so two threads starting at once may both load an assembly.
            // The last one assigned wins.
            if (s_liveClientAssembly != null)
            {
                return;
            }

            // An implementation already loaded in the AppDomain takes precedence over any DLL next
            // to this assembly, so the SDK probing below is skipped.
            s_liveClientAssembly = FindBelravelLiveClientAssemblyInAppDomain();
            if (s_liveClientAssembly == null)
            {
                string executingAssemblyLocation = Assembly.GetExecutingAssembly().Location;
                string directory = Path.GetDirectoryName(executingAssemblyLocation);

                List<string> attemptedAssemblyList = new List<string>();

                // The Deci4p COM registration is checked before the Ps3 SDK, so when both are
                // present only the Deci4p assembly is tried.
                bool dt_tmapi_loaded = Type.GetTypeFromProgID("psp2tmapi.PSP2TMAPI") != null;
                bool ps3_sdk_detected = DetectPs3Sdk();
                if (dt_tmapi_loaded)
                {
                    string deci4p = directory + "\\Belravel.Live.Client.Deci4p.dll";
                    s_liveClientAssembly = TryLoadBelravelLiveClientAssembly(deci4p);
                    if (s_liveClientAssembly == null)
                    {
                        attemptedAssemblyList.Add(deci4p);
                    }
                }
                else if (ps3_sdk_detected)
                {
                    string deci3 = directory + "\\Belravel.Live.Client.Deci3.dll";
                    s_liveClientAssembly = TryLoadBelravelLiveClientAssembly(deci3);
                    if (s_liveClientAssembly == null)
                    {
                        attemptedAssemblyList.Add(deci3);
                    }
                }

                // If the SDK-specific DLL is missing, loading falls back to the generic TCP
                // assembly.
                if (s_liveClientAssembly == null)
                {
                    string generic = directory + "\\Belravel.Live.Client.dll";
                    s_liveClientAssembly = TryLoadBelravelLiveClientAssembly(generic);
                    if (s_liveClientAssembly == null)
                    {
                        attemptedAssemblyList.Add(generic);
                    }
                }

                // Only files that were not found are listed. Other load errors, such as a bad
                // image, propagate out of TryLoad instead.
                if (s_liveClientAssembly == null)
                {
                    string exceptionMessage = "Unable to load LiveEdit client assembly from: \n";
                    foreach (string s in attemptedAssemblyList)
                    {
                        exceptionMessage += "  " + s + "\n";
                    }

                    throw new InvalidOperationException(exceptionMessage);
                }
            }
        }
        
        /// <summary>
        /// Checks known search paths and environment variables for a Ps3 SDK installation.
        /// </summary>
        private static bool DetectPs3Sdk()
        {
            string ps3Location = Environment.GetEnvironmentVariable("SN_PS3_PATH");

            if (String.IsNullOrEmpty(ps3Location))
            {
                return false;
            }
            else
            {
                // Either the 32-bit or the 64-bit target manager DLL counts as an installed SDK.
                if (File.Exists(ps3Location + @"\bin\ps3tmapi.dll"))
                {
                    return true;
                }
                else if (File.Exists(ps3Location + @"\bin\ps3tmapix64.dll"))
                {
                    return true;
                }
                else 
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Tries to load the Belravel.Live.Client assembly at the given path
        /// <param name="path">The path of the Belravel.Live.Client assembly to load.</param>
        /// <returns>The Belravel.Live.Client assembly, or null if it could not be loaded.</returns>
        /// </summary>
        private static Assembly TryLoadBelravelLiveClientAssembly(string path)
        {
            try
            {
                return Assembly.LoadFile(path);
            }
            catch (FileNotFoundException)
            {
                // Only a missing file is treated as "not loaded". Every other load failure is
                // rethrown to the caller.
                return null;
            }
        }

        /// <summary>
        /// Attempts to discover the Belravel.Live.Client assembly loaded into the current AppDomain.
        /// </summary>
        /// <returns>The Belravel.Live.Client assembly that is loaded into the current AppDomain, or null if it could not be found.</returns>
        private static Assembly FindBelravelLiveClientAssemblyInAppDomain()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // This assembly is excluded from the scan, so an implementation is only found in
                // some other loaded assembly.
                if(assembly != Assembly.GetExecutingAssembly())
                {
                    Type liveConnectionType;
                    try
                    {
                        liveConnectionType = FindImplementation(typeof(ILiveConnection), assembly);
                    }
                    catch (ReflectionTypeLoadException)
                    {
                        // An assembly whose types can't all be loaded is passed over, so the scan
                        // still reaches the implementation loaded after it.
                        continue;
                    }
                    if (liveConnectionType != null)
                    {
                        return assembly;
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Retrieves Belravel.Live.* type.
        /// </summary>
        /// <param name="interfaceType">Interface that the desired type must implement.</param>
        /// <param name="assembly">Assembly to search the desired type for.</param>
        /// <returns>The desired type.</returns>
        private static Type FindImplementation(Type interfaceType, Assembly assembly)
        {
            Type type;
            // The cache is keyed by interface only, not by assembly. Once a type is found, later
            // lookups return it even when a different assembly is passed in.
            if (s_typeDictionary.TryGetValue(interfaceType, out type))
            {
                return type;
            }

            // The first concrete match wins. If there are several implementations, the result
            // depends on the order GetTypes returns them.
            foreach (Type t in assembly.GetTypes())
            {
                if (interfaceType.IsAssignableFrom(t) && !t.IsInterface && !t.IsAbstract)
                {
                    // Remember this type for future lookups.
                    s_typeDictionary.Add(interfaceType, t);

                    return t;
                }
            }

            // A miss is not cached, so every failed lookup rescans the assembly.
            return null;
        }

        /// <summary>Bulk type loader assembly.</summary>
        private static Assembly s_liveClientAssembly = null;

        /// <summary>Type lookup dictionary.</summary>
        private static readonly Dictionary<Type, Type> s_typeDictionary = new Dictionary<Type, Type>();
    }
}
