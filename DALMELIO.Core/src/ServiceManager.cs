using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Threading;

namespace DALMELIO.Core
{
    /// <summary>
    /// The process-wide service locator: services are registered under the type callers ask for.
    /// The program's start sets the instance, the root path and the dispatchers.
    /// </summary>
    public class ServiceManager
    {
        private static ServiceManager _instance = new ServiceManager();
        private static IDispatcherProvider _dispatcherProvider;
        private static string _rootPath = AppDomain.CurrentDomain.BaseDirectory;
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public static ServiceManager Instance => _instance;

        /// <summary>
        /// The program's folder; the start assigns it, else it is the folder of the running
        /// assembly.
        /// </summary>
        public static string RootPath => _rootPath;

        /// <summary>
        /// Where the user's own settings and history are kept, under the root path.
        /// </summary>
        public static string UserDefinedPath => Path.Combine(RootPath, "UserDefined");

        /// <summary>
        /// Where custom project templates are kept, ending with a separator.
        /// </summary>
        public static string CustomProjectPath => Path.Combine(RootPath, "CustomProject") + Path.DirectorySeparatorChar;

        /// <summary>
        /// Set by the FactoryDebug/IsDebugMode app setting being "1".
        /// </summary>
        public static bool IsDebugMode => ResourceManager.AppSettings("FactoryDebug", "IsDebugMode", "0") == "1";

        public static DateTime StartUpTime { get; } = Process.GetCurrentProcess().StartTime;

        public static int MainThreadId { get; private set; }

        /// <summary>
        /// The UI thread's dispatcher; null until the start assigns a dispatcher provider.
        /// </summary>
        public static IDispatcher MainDispatcher => _dispatcherProvider?.Main;

        /// <summary>
        /// The dispatcher of the calling thread; null until a dispatcher provider is assigned.
        /// </summary>
        public static IDispatcher CurrentDispatcher => _dispatcherProvider?.DispatcherFromCurrentThread();

        public static void AssignRootPath(string rootPath)
        {
            _rootPath = rootPath ?? throw new ArgumentNullException(nameof(rootPath));
        }

        public static void AssignMainThreadId(int threadId)
        {
            MainThreadId = threadId;
        }

        public static void AssignDispatcherProvider(IDispatcherProvider dispatcherProvider)
        {
            _dispatcherProvider = dispatcherProvider ?? throw new ArgumentNullException(nameof(dispatcherProvider));
        }

        public static void SetServiceManager(ServiceManager serviceManager)
        {
            _instance = serviceManager ?? throw new ArgumentNullException(nameof(serviceManager));
        }

        /// <summary>
        /// The registered service, or null when none is registered for T.
        /// </summary>
        public virtual T GetService<T>() where T : class
        {
            return GetService(typeof(T)) as T;
        }

        public virtual object GetService(Type serviceType)
        {
            lock (_services)
            {
                return _services.TryGetValue(serviceType, out object service) ? service : null;
            }
        }

        /// <summary>
        /// Registers or replaces the service for the type.
        /// </summary>
        public virtual void RegisterService(Type serviceType, object service)
        {
            lock (_services)
            {
                _services[serviceType] = service;
            }
        }

        /// <summary>
        /// Every registered service, each once.
        /// </summary>
        public virtual IEnumerable<object> GetServices()
        {
            lock (_services)
            {
                return _services.Values.Distinct().ToArray();
            }
        }
    }
}
