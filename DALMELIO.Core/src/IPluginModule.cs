/*
 * Describes one plugin assembly: its name, description, file, versions, load outcome and plugin
 * instance.
 */
namespace DALMELIO.Core
{
    public interface IPluginModule
    {
        string Name { get; }
        string Description { get; }
        string AssemblyFile { get; }
        int Version { get; }

        string FileVersion { get; }

        bool IsLoadSuccessFully { get; }

        IPlugin Plugin { get; }
    }
}
