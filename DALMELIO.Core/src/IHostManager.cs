/*
 * Lets a component ask the host application to shut down.
 */
namespace DALMELIO.Core
{
    public interface IHostManager
    {
        void ShutDown();
    }
}
