using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;

namespace DALMELIO.Services.ServiceManagerImpl
{
    /// <summary>
    /// The service registry that the program's start puts in place of the default one. Once every
    /// service is registered, PostInitialize lets the services that need the others finish their
    /// set-up.
    /// </summary>
    public class ServiceManagerImpl : ServiceManager
    {
        public void PostInitialize()
        {
            foreach (var service in GetServices().OfType<IPostInitialize>())
            {
                service.PostInitialize();
            }
        }
    }
}
