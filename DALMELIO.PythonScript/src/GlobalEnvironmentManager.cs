/*
 * Keeps one process-wide Python environment choice (an environment type plus a custom venv path)
 * and pushes it to every registered PythonScriptViewModel. View models join with RegisterViewModel
 * and leave with UnregisterViewModel. UpdateEnvironment stores new values only when they differ
 * from the current ones, then notifies each registered view model and raises EnvironmentChanged.
 * ForceSyncAllInstances pushes the current values again without any change. All shared state is
 * guarded by the single _lock object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALMELIO.PythonScript
{
    /// <summary>
    /// 全局环境管理器 - 实现Python环境的实时绑定
    /// 解决界面"双开"时环境不同步的核心问题
    /// </summary>
    public static class GlobalEnvironmentManager
    {
        #region 静态状态管理

        /// <summary>当前全局环境类型</summary>
        private static PythonEnvironmentType _currentEnvironmentType = PythonEnvironmentType.Project;

        /// <summary>当前自定义虚拟环境路径</summary>
        private static string _currentCustomVenvPath = string.Empty;

        /// <summary>已注册的ViewModel列表</summary>
        private static readonly List<PythonScriptViewModel> _registeredViewModels =
            new List<PythonScriptViewModel>();

        /// <summary>线程安全锁</summary>
        private static readonly object _lock = new object();

        #endregion

        #region 公共属性

        /// <summary>获取当前全局环境类型</summary>
        public static PythonEnvironmentType CurrentEnvironmentType
        {
            get
            {
                // Each getter takes the lock on its own, so reading CurrentEnvironmentType and
                // then CurrentCustomVenvPath can return values from two different updates if
                // another thread updates in between.
                lock (_lock)
                {
                    return _currentEnvironmentType;
                }
            }
        }

        /// <summary>获取当前自定义虚拟环境路径</summary>
        public static string CurrentCustomVenvPath
        {
            get
            {
                lock (_lock)
                {
                    return _currentCustomVenvPath;
                }
            }
        }

        #endregion

        #region 事件定义

        /// <summary>环境变更事件</summary>
        public static event Action<PythonEnvironmentType, string> EnvironmentChanged;

        #endregion

        #region 注册管理

        /// <summary>
        /// 注册ViewModel实例
        /// </summary>
        /// <param name="viewModel">要注册的ViewModel</param>
        public static void RegisterViewModel(PythonScriptViewModel viewModel)
        {
            // A null view model is ignored without logging or throwing.
            if (viewModel == null) return;

            lock (_lock)
            {
                // Contains uses the view model's equality, so registering the same instance twice
                // keeps one entry and it is notified once per change.
                if (!_registeredViewModels.Contains(viewModel))
                {
                    _registeredViewModels.Add(viewModel);
                    if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                    {
                        DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.Custom, "PythonScript", $"Register ViewModel，Current registered count: {_registeredViewModels.Count}");
                    }
                }
            }
        }

        /// <summary>
        /// 注销ViewModel实例
        /// </summary>
        /// <param name="viewModel">要注销的ViewModel</param>
        public static void UnregisterViewModel(PythonScriptViewModel viewModel)
        {
            if (viewModel == null) return;

            lock (_lock)
            {
                // Remove returns false for a view model that was never registered, and in that
                // case nothing is logged.
                if (_registeredViewModels.Remove(viewModel) && DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.Custom, "PythonScript", $"Destory ViewModel，Current registered count: {_registeredViewModels.Count}");
                }
            }
        }

        #endregion

        #region 环境更新

        /// <summary>
        /// 更新全局环境配置
        /// </summary>
        /// <param name="environmentType">目标环境类型</param>
        /// <param name="customVenvPath">自定义虚拟环境路径（仅当环境类型为Custom时有效）</param>
        public static void UpdateEnvironment(PythonEnvironmentType environmentType, string customVenvPath = null)
        {
            lock (_lock)
            {
                // A null path is compared as empty, so with state (Project, "") a call
                // UpdateEnvironment(Project, null) counts as no change and notifies nobody. The
                // string comparison is ordinal and case-sensitive, so paths that differ only in
                // letter case count as a change.
                bool hasChanged = _currentEnvironmentType != environmentType ||
                                 _currentCustomVenvPath != (customVenvPath ?? string.Empty);

                if (hasChanged)
                {
                    // The fields are assigned before notifying, because both the view model
                    // updates and the event handlers read these fields rather than the parameters.
                    _currentEnvironmentType = environmentType;
                    _currentCustomVenvPath = customVenvPath ?? string.Empty;

                    // The order is log, then push to the view models, then raise
                    // EnvironmentChanged, all inside the lock. Event handlers therefore run while
                    // _lock is held, and other threads calling any locked member wait until the
                    // handlers return.
                    DALMELIO.Models.Base.Specific.Log.RunningLog.WriteInfo(DALMELIO.Core.Enums.VPModule.Custom, "PythonScript", $"Global enviroment is updated: {environmentType}, path: {_currentCustomVenvPath}");

                    // 立即通知所有实例
                    NotifyAllViewModels();

                    // 触发事件
                    EnvironmentChanged?.Invoke(_currentEnvironmentType, _currentCustomVenvPath);
                }
            }
        }

        #endregion

        #region 通知机制

        /// <summary>
        /// 通知所有已注册的ViewModel更新环境设置
        /// </summary>
        private static void NotifyAllViewModels()
        {
            // 创建副本避免在迭代过程中修改集合
            var viewModels = _registeredViewModels.ToList();

            // Both callers hold _lock here. Only the direct-call branch runs view model code under
            // that lock, because dispatcher work runs later, after the lock has been released.
            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
            {
                DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.Custom, "PythonScript", $"Start notifiy {viewModels.Count} viewmodel instance");
            }

            foreach (var viewModel in viewModels)
            {
                try
                {
                    // 在UI线程上执行更新
                    if (System.Windows.Application.Current?.Dispatcher != null)
                    {
                        // BeginInvoke queues the work and returns at once. The lambda reads the
                        // static fields when it runs, not when it is queued. After two quick
                        // updates, both queued calls may therefore apply the latest values.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                viewModel.UpdateEnvironmentFromGlobal(_currentEnvironmentType, _currentCustomVenvPath);
                                if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                                {
                                    DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.Custom, "PythonScript", $"Notifiy viewmodel instance update enviroment: {_currentEnvironmentType}");
                                }
                            }
                            catch (Exception ex)
                            {
                                // Exceptions from the queued update surface here on the UI thread.
                                // The outer catch only sees failures while queuing.
                                DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.Custom, "PythonScript", "UI thread notify ViewModel failed: " + ex.Message);
                            }
                        }));
                    }
                    else
                    {
                        // 如果没有UI线程，直接执行
                        viewModel.UpdateEnvironmentFromGlobal(_currentEnvironmentType, _currentCustomVenvPath);
                        // This branch is used when there is no WPF Application or it has no
                        // dispatcher. The update then runs synchronously on the caller's thread,
                        // inside the lock.
                        if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                        {
                            DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.Custom, "PythonScript", $"Notifiy viewmodel instance to update enviroment : {_currentEnvironmentType}");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failing view model is logged and skipped, so the remaining ones are still
                    // notified.
                    DALMELIO.Models.Base.Specific.Log.RunningLog.WriteWarning(DALMELIO.Core.Enums.VPModule.Custom, "PythonScript", "Notify ViewModel failed: " + ex.Message);
                }
            }
        }

        #endregion

        #region 状态查询

        /// <summary>
        /// 获取已注册的ViewModel数量
        /// </summary>
        /// <returns>已注册的ViewModel数量</returns>
        public static int GetRegisteredViewModelCount()
        {
            lock (_lock)
            {
                return _registeredViewModels.Count;
            }
        }

        /// <summary>
        /// 获取环境状态摘要
        /// </summary>
        /// <returns>环境状态信息</returns>
        public static string GetEnvironmentStatus()
        {
            lock (_lock)
            {
                // The translated format string receives the environment type, the path and the
                // registered count as arguments 0, 1 and 2, in that order.
                return string.Format(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.EnvStatus", true, false),
                           _currentEnvironmentType,
                           _currentCustomVenvPath,
                           _registeredViewModels.Count);
            }
        }

        /// <summary>
        /// 强制同步所有实例到当前全局环境
        /// </summary>
        public static void ForceSyncAllInstances()
        {
            // Re-sends the current values even if nothing changed, and it does not raise
            // EnvironmentChanged.
            lock (_lock)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.Custom, "PythonScript", $"Force to Sync with all instance : {_currentEnvironmentType}");
                }

                NotifyAllViewModels();
            }
        }

        #endregion
    }
}
