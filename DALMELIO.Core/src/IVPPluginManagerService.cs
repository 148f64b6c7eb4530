/*
 * Looks up plugin modules by name, lists all of them, and initializes or uninitializes the
 * modules.
 */
using System.Collections.Generic;

namespace DALMELIO.Core
{
    public interface IVPPluginManagerService
    {
        IPluginModule GetPluginModule(string name);

        IReadOnlyList<IPluginModule> GetAllPlugins();

        void InitializePluginModules();

        void UinitializePluginModules();
    }
}
