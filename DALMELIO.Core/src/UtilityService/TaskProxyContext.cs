/*
 * Pairs a TaskProxy with an action that takes it. Both properties are set only by the constructor.
 */
using System;

namespace DALMELIO.Core.UtilityService
{
    #region 包覆
    internal class TaskProxyContext
    {
        public TaskProxyContext(TaskProxy proxy, Action<TaskProxy> action)
        {
            Proxy = proxy;
            Action = action;
        }
        public TaskProxy Proxy { get; private set; }
        public Action<TaskProxy> Action { get; private set; }
    }
    #endregion
}
