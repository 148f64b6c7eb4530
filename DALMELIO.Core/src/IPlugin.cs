/*
 * Defines the lifecycle of a loadable plugin: initialize, uninitialize, and report its version and
 * initialized state.
 */
namespace DALMELIO.Core
{
    public interface IPlugin
    {
        bool IsInitialized { get; }

        void Initialize();

        void Uinitialize();

        int GetVersion();
    }
}
