/*
 * Creates the source control provider by loading a library at run time and instantiating a named
 * class from it by reflection. The parameterless GetProvider reads the class name and library from
 * Core.Config.Instance. When that fails, the BlankProvider library beside this assembly is used
 * instead.
 */
using System;
using System.Reflection;
using System.IO;

namespace Home.SCM
{
    public class SourceControlManager
    {
        private SourceControlManager()
        {
        }

        /// <summary>
        /// Returns a new instance of the first public class whose simple name equals typeName. It
        /// returns null when no class matches or when loading, type enumeration or construction
        /// throws.
        /// </summary>
        private static object GetTypeInstanceFromDll(string typeName, string dllFile)
        {
            try
            {
                Assembly assembly = Assembly.LoadFile(dllFile);
                foreach (Type t in assembly.GetTypes())
                {
                    // Load the first class found.
                    if (t.Name == typeName &&
                        t.IsClass &&
                        t.IsPublic)
                    {
                        return Activator.CreateInstance(t);
                    }
                }
            }
            catch (Exception)
            {
                // Ignore.
            }
            return null;
        }

        /// <summary>
        /// Get the configured scm provider.
        /// </summary>
        public static ISourceControlProvider GetProvider()
        {
            string provider = Core.Config.Instance.SourceControlProvider;
            string library = Core.Config.Instance.SourceControlLibrary;
            return GetProvider(provider, library);
        }

        /// <summary>
        /// Get a specific implementation of a provider.
        /// </summary>
        public static ISourceControlProvider GetProvider(string provider, string library)
        {
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            ISourceControlProvider p = null;

            if( provider != null && library != null)
            {
                // Assembly.LoadFile needs an absolute path, so a relative library name is anchored
                // to the folder holding this assembly.
                library = Path.Combine(path, library);
                p = GetTypeInstanceFromDll(provider, library) as Home.SCM.ISourceControlProvider;
            }

            // This covers null settings, a failed load, and a class that does not implement
            // ISourceControlProvider, since the as cast yields null. The result can still be null
            // if the fallback fails too.
            if (p == null)
            {
                p = GetTypeInstanceFromDll("BlankProvider", Path.Combine(path, "Home.SCM.BlankProvider.dll")) as Home.SCM.ISourceControlProvider;
            }

            return p;
        }
    }
}
