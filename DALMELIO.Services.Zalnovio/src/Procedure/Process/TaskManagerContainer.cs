/*
 * Holds task managers in a concurrent dictionary keyed by string, with a shared Instance created
 * on first access; the public constructor also allows separate containers.
 */
using System.Collections.Concurrent;
using DALMELIO.Core;
using DALMELIO.Core.UtilityService;

// 任务管理器类
namespace DALMELIO.Services.Zalnovio.Procedure.Process
{
    /// <summary>
    /// 任务管理器容器。
    /// </summary>
    class TaskManagerContainer : ConcurrentDictionary<string, ITaskManager>
    {
        private static TaskManagerContainer _instance;
        public static TaskManagerContainer Instance => _instance ?? (_instance = new TaskManagerContainer());

        public TaskManagerContainer() { }
    }
}
