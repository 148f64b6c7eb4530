using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace DALMELIO.Core
{
    /// <summary>
    /// The plugins the program's start has loaded, one module each, named after the plugin's
    /// assembly. A plugin whose Initialize or Uinitialize throws is logged and the others go on.
    /// </summary>
    public class VPPluginManagerService : IVPPluginManagerService
    {
        private readonly List<IPluginModule> _modules;

        public VPPluginManagerService(IEnumerable<IPlugin> plugins)
        {
            _modules = plugins.Select(p => (IPluginModule)new PluginModule(p)).ToList();
        }

        public IPluginModule GetPluginModule(string name)
        {
            return _modules.FirstOrDefault(m => m.Name == name);
        }

        public IReadOnlyList<IPluginModule> GetAllPlugins()
        {
            return _modules;
        }

        public void InitializePluginModules()
        {
            foreach (var module in _modules.Where(m => !m.Plugin.IsInitialized))
            {
                Run(module, module.Plugin.Initialize);
            }
        }

        public void UinitializePluginModules()
        {
            foreach (var module in _modules.Where(m => m.Plugin.IsInitialized))
            {
                Run(module, module.Plugin.Uinitialize);
            }
        }

        private static void Run(IPluginModule module, Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("Plugin {0} failed: {1}", module.Name, ex);
            }
        }
    }

    /// <summary>
    /// One loaded plugin with the facts of its assembly; it counts as loaded once its plugin is
    /// initialized.
    /// </summary>
    public class PluginModule : IPluginModule
    {
        public PluginModule(IPlugin plugin)
        {
            Plugin = plugin;
            var assembly = plugin.GetType().Assembly;
            Name = assembly.GetName().Name;
            AssemblyFile = assembly.Location;
            FileVersion = string.IsNullOrEmpty(AssemblyFile) ? string.Empty : FileVersionInfo.GetVersionInfo(AssemblyFile).FileVersion;
        }

        public string Name { get; }
        public string Description => Name;
        public string AssemblyFile { get; }
        public int Version => Plugin.GetVersion();
        public string FileVersion { get; }
        public bool IsLoadSuccessFully => Plugin.IsInitialized;
        public IPlugin Plugin { get; }
    }
}
