/*
 * Sends assembly loading through a replaceable loader: Instance returns the loader set by
 * Initialize, or a default file loader until then, and Load delegates to it.
 */
using System;
using System.Reflection;
namespace DALMELIO.Core.Reflection
{
    public static class VPAssembly
    {
        private static readonly object _lock = new object();

        private static readonly IAssemblyLoader _assemblyLoader = new AssemblyFileLoader();

        private static IAssemblyLoader _instance;

        public static IAssemblyLoader Instance => _instance ?? _assemblyLoader;

        /// <summary>
        /// A null loader is rejected, and a later call replaces the earlier loader.
        /// </summary>
        public static void Initialize(IAssemblyLoader assemblyLoader)
        {
            if (assemblyLoader == null)
            {
                throw new ArgumentNullException(nameof(assemblyLoader));
            }

            lock (_lock)
            {
                _instance = assemblyLoader;
            }
        }

        public static Assembly Load(string assemblyPath)
        {
            return Instance.Load(assemblyPath);
        }
    }

    internal class AssemblyFileLoader : IAssemblyLoader
    {
        /// <summary>
        /// Returns null instead of throwing when VPFile.Exists reports no file at the path;
        /// otherwise Assembly.LoadFrom loads it.
        /// </summary>
        public Assembly Load(string assemblyPath)
        {
            Assembly assembly = null;
            if (System.IO.VPFile.Exists(assemblyPath))
            {
                assembly = Assembly.LoadFrom(assemblyPath);
            }
             
            return assembly;
        }
    }
}
