using System.Windows;

namespace DALMELIO.Core
{
    /// <summary>
    /// Ends the program by shutting its WPF application down; the application's exit handling
    /// then closes the solution and the services.
    /// </summary>
    public class HostManager : IHostManager
    {
        public void ShutDown()
        {
            Application.Current?.Shutdown();
        }
    }
}
