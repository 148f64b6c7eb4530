/*
 * Keeps a registry of assemblies keyed by simple name, ignoring case. Once Initialize has hooked
 * the app domain's AssemblyResolve event, loads the runtime cannot satisfy are answered from this
 * registry.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace DALMELIO.Core.Reflection
{
    /// <summary>
    /// 增加程序集解析事件帮助
    /// </summary>
    public static class AssemblyResolverHelper
    {
        private static ConcurrentDictionary<string, Assembly> _cacheAssemblies = new ConcurrentDictionary<string, Assembly>(StringComparer.OrdinalIgnoreCase);
        public static void AddAssembly(string assemblyName, Assembly assembly)
        {
            // Registering a name that is already present replaces the earlier assembly.
            _cacheAssemblies.AddOrUpdate(assemblyName, assembly, (name, ass) => assembly);
        }

        public static void AddAssembly(Assembly assembly)
        {
            AddAssembly(assembly.GetName().Name, assembly);
        }

        public static void RemoveAssembly(string assemblyName)
        {
            _cacheAssemblies.TryRemove(assemblyName, out _);
        }

        public static Assembly GetAssembly(string assemblyName)
        {
            if (_cacheAssemblies.TryGetValue(assemblyName, out var assembly))
            {
                return assembly;
            }

            return null;
        }

        /// <summary>
        /// 初始化解析程序集事件
        /// </summary>
        public static void Initialize()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        /// <summary>
        /// Only the simple name is looked up, so the version, culture and key token in the request
        /// are ignored. An unregistered name returns null, which leaves the runtime to report the
        /// load failure.
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var assemblyName = new AssemblyName(args.Name);
            return GetAssembly(assemblyName.Name);
        }
    }
}
