/*
 * Routes global signals: recipe-switch signals go through a queue and a consumer thread per recipe
 * template, and every other signal is triggered at once on the caller's thread. A template must
 * first be registered with PreSwitchRecipe, which creates its SynchTrigger and starts the
 * consumer. SignalTrigger then enqueues the switch signal and blocks on the template's
 * AutoResetEvent until the consumer has run Trigger, recorded the result in _switchResults and set
 * the event. A successful switch also disposes the objects stored for that template through
 * AddToDisposeDic, and Reset stops all consumers, releases any waiter and returns to local mode.
 */
namespace DALMELIO.Services.Zalnovio.GlobalSignal
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using DALMELIO.Core;
    using DALMELIO.Core.Collections;
    using DALMELIO.Core.CustomEventArgs;
    using DALMELIO.Core.Enums;
    using DALMELIO.Core.Interfaces;
    using DALMELIO.Core.Threads;
    using DALMELIO.Infrastructure.Utilities;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Algorithm;
    using DALMELIO.Models.Base.Specific.GlobalSignal;
    using DALMELIO.Models.Base.Specific.Log;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Models.Base.Specific.Response;
    using DALMELIO.Models.Base.Specific.Variable;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;

    /// <summary>
    /// 提供全局信号服务
    /// </summary>
    public class GlobalSignalService : IGlobalSignalService, IResetService
    {
        /// <summary>
        /// Raised by Trigger after each successful signal, and by Reset with an OnlineSignal that
        /// carries the restored status.
        /// </summary>
        public event NotifyEventHandler<IGlobalSignal> SignalTriggered;
        /// <summary>
        /// Raised with true when a switch signal is queued, and with false by a consumer once every
        /// template queue is empty after a trigger.
        /// </summary>
        public event NotifyEventHandler<bool> SwitchRecipeStatusChanged;

        /// <summary>
        /// One entry per registered template id, added by PreSwitchRecipe and cleared by Reset;
        /// read from both caller and consumer threads.
        /// </summary>
        private Dictionary<string, SynchTrigger> _synchTriggrs = new Dictionary<string, SynchTrigger>();
        /// <summary>
        /// Objects to release per template id; every access locks this dictionary, and Trigger
        /// drains the entry of a template after its switch succeeds.
        /// </summary>
        private Dictionary<string, IList<IDisposable>> _atomToBeDisposed = new Dictionary<string, IList<IDisposable>>();
        /// <summary>
        /// Result of each queued switch signal, written by the consumer thread before it sets the event.
        /// </summary>
        private ConcurrentDictionary<IGlobalSignal, bool> _switchResults = new ConcurrentDictionary<IGlobalSignal, bool>();

        /// <summary>
        /// 获取在线状态
        /// </summary>
        public OnLineStatus OnLineStatus { get; private set; } = OnLineStatus.ON_LOCAL;

        public GlobalSignalService()
        {
        }

        /// <summary>
        /// 更新在线状态
        /// </summary>
        /// <param name="status">在线状态</param>
        public void UpdateOnLineStatus(OnLineStatus status)
        {
            // Only stores the value; UpdateSignalOnLineStatus reads it when it pushes status to
            // the flow-page signals.
            this.OnLineStatus = status;
        }

        /// <summary>
        /// 锁定切换流程选用配方的信号
        /// </summary>
        /// <param name="recipeTemplateId"></param>
        /// <returns></returns>
        public bool PreSwitchRecipe(string recipeTemplateId)
        {
            // 所有配方模板
            var templates = ServiceManager.Instance.GetService<IRecipeService>().Templates;
            // 判断是否存在该配方模板
            if (templates.Any(t => t.Id == recipeTemplateId))
            {
                // 不存在时      添加同步信号字典
                if (!this._synchTriggrs.ContainsKey(recipeTemplateId))
                {
                    // The consumer thread is started once per template; calling again for a
                    // registered id returns true without creating a second trigger or thread.
                    SynchTrigger trigger = new SynchTrigger(recipeTemplateId);
                    this._synchTriggrs.Add(recipeTemplateId, trigger);
                    this.StartSignalBlockings(trigger);
                }
                return true;
            }
            // A template id that the recipe service does not know is logged and refused, and
            // nothing is registered.
            RunningLog.WriteError(VPModule.VP_PROCEDURE, "PreSwitchRecipe", "0x00410F00", $"Recipe template id:\"{recipeTemplateId}\" is not exited");
            return false;
        }

        /// <summary>
        /// 触发信号
        /// </summary>
        /// <param name="signal">信号对象</param>
        /// <returns>触发成功返回: true, 失败返回: false</returns>
        public bool SignalTrigger(IGlobalSignal signal)
        {
            if (signal is SwitchRecipeSignal switchSignal)
            {
                // 当不存在预判断使用状态时       不予处理该切换信号
                if (!this._synchTriggrs.ContainsKey(switchSignal.TemplateID))
                {
                    // Without a prior PreSwitchRecipe there is no queue or consumer, so the signal
                    // is refused and SwitchRecipeStatusChanged is not raised.
                    RunningLog.WriteError(VPModule.VP_PROCEDURE, "SignalTrigger", "0x00410F01", $"Recipe template id:\"{switchSignal.TemplateID}\" does not PreSwitchRecipe");
                    return false;
                }

                //1.通过配方模板ID获取对应的同步信号对象
                SynchTrigger synchTrigger = this._synchTriggrs[switchSignal.TemplateID];
                //2.切换开关置为打开状态
                this.SwitchRecipeStatusChanged?.Invoke(this, new NotifyEventArgs<bool>(true));
                //3.将切换信号添加到阻塞队列中
                synchTrigger.SignalBlockings.Add(switchSignal);
                //4.等待当前资产全部切换完成时      开始后面流程
                synchTrigger.AutoResetEvent.WaitOne();

                // This returns the result recorded by the consumer, or false when no result was
                // recorded because the trigger failed, threw or was reset.
                return this._switchResults.TryRemove(switchSignal, out bool switched) && switched;
            }
            else
            {
                // Non-switch signals, including OnlineSignal, run synchronously and skip the queue
                // and the wait.
                return this.Trigger(signal);
            }
        }
        /// <summary>
        /// 配方实例改变时调用
        /// </summary>
        /// <param name="signal">信号</param>
        /// <returns>更改成功为true，反之false</returns>
        public bool RecipeInstanceChanged(IGlobalSignal signal)
        {
            //配方实例作为信号进行触发使用本模块方法
            return this.SignalTrigger(signal);
        }

        /// <summary>
        /// 更新所有原子模块的在线状态
        /// </summary>
        public void UpdateSignalOnLineStatus()
        {
            IResponseService response = ServiceManager.Instance.GetService<IResponseService>();
            IFlowPageService flow = ServiceManager.Instance.GetService<IFlowPageService>();
            //默认使用空模块列表
            IList<ResponseModel> models = new List<ResponseModel>();
            //根据当前系统配置的交互模式进行修改模块列表
            if (response.GetResponseSetting(ResponseMode.Offline) is IOfflineSetting offline)
            {
                // Only the offline setting supplies a model list; without one the list stays empty
                // and every signal ends up OFF_REMOTE.
                models = offline.ResponseModels;
            }

            // 更新原子模块的在线状态
            var signals = flow.FlowPageSet.MainPage.Signals.Where(s => s is not null);
            if (signals != null)
            {
                foreach (var s in signals)
                {
                    //当前原子模块在离线列表中时将原子模块的状态设置为当前系统交互状态
                    if (models.Any(m => m.ModelType == ModelType.Normal && m.ModelID == s.Id))
                    {
                        s.OnLineStatus = this.OnLineStatus;
                    }
                    else
                    {
                        s.OnLineStatus = OnLineStatus.OFF_REMOTE;
                    }
                }
            }
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // 结束所有阻塞线程
            foreach (var item in this._synchTriggrs)
            {
                // CompleteAdding and Cancel end each consumer loop, and a caller blocked in WaitOne
                // is released here.
                StopSignalBlockings(item.Value);
                // Stopping first and then setting the event wakes a caller blocked in
                // SignalTrigger; since the consumer recorded no result for that signal, the caller
                // gets false.
                item.Value.AutoResetEvent.Set();
            }
            // 清除所有阻塞信号同步对象
            _synchTriggrs.Clear();
            //默认为本地模式
            this.OnLineStatus = OnLineStatus.ON_LOCAL;
            // The OnlineSignal is only announced to subscribers here; its own Trigger method is
            // not run.
            this.SignalTriggered?.Invoke(this, new NotifyEventArgs<IGlobalSignal>(new OnlineSignal(OnLineStatus)));
        }

        /// <summary>
        /// 加载
        /// </summary>
        public void Load()
        {
            // Loading is the same as a reset: the triggers are cleared and the service is in local
            // mode.
            this.Reset();
        }

        private bool Trigger(IGlobalSignal signal)
        {
            if (signal is null)
            {
                // A null signal is logged and refused before any signal method is called.
                RunningLog.WriteError(VPModule.VP_PROCEDURE, "Null", "0x00410F02", TranslateHelper.Translate("8558"));
                return false;
            }
            // For a SwitchRecipeSignal this call always returns true, so a switch that reaches
            // here always goes on to the dispose step.
            if (signal.Trigger())
            {
                // Subscribers are notified before the stored objects are disposed.
                this.SignalTriggered?.Invoke(this, new NotifyEventArgs<IGlobalSignal>(signal));
                //调用内存去除方法
                if (signal is SwitchRecipeSignal switchSignal)
                {
                    // The list is removed as it is read, so a later switch of the same template
                    // disposes nothing unless new objects were added in between.
                    var disposeComponents = GetFromDisposeDic(switchSignal.TemplateID);
                    if (disposeComponents != null)
                    {
                        foreach (var component in disposeComponents)
                        {
                            //不释放算法容器
                            if (!(component is IAtomAlgoCntr))
                                component.Dispose();
                        }
                    }
                }
                return true;
            }
            // Failure is logged and returned as false; the consumer loop records that false as the
            // switch result.
            RunningLog.WriteError(VPModule.VP_PROCEDURE, "Trigger Failed", "0x00410F03", $"Signal:[{signal}] trigger failed");
            return false;
        }

        /// <summary>
        /// 开启信号阻塞触发
        /// </summary>
        /// <param name="synchTrigger"></param>
        private void StartSignalBlockings(SynchTrigger synchTrigger)
        {
            // The SynchTrigger is passed as the thread's state object and read back through obj
            // inside the delegate.
            ThreadManager.Create("GlobalSignalTrigger" + synchTrigger.Key, (object obj) =>
            {
                try
                {
                    SynchTrigger sTrigger = obj as SynchTrigger;
                    // GetConsumingEnumerable blocks until a signal arrives, ends once
                    // CompleteAdding has been called and the queue is empty, and throws
                    // OperationCanceledException when the token is cancelled.
                    foreach (var signal in sTrigger!.SignalBlockings.GetConsumingEnumerable(sTrigger.SignalBlockingsCTS.Token))
                    {
                        // It stays false if Trigger throws, so the waiting caller then sees false.
                        bool triggered = false;
                        try
                        {
                            //配方切换的触发信号
                            triggered = this.Trigger(signal);
                            //当全部配方资产切换完成时        切换开关置为关闭状态
                            if (this._synchTriggrs.All(t => t.Value.SignalBlockings.Count() == 0))
                            {
                                // The signal just taken is no longer counted, so with one template
                                // and no more queued signals all counts are 0 and the switch
                                // status goes back to false.
                                this.SwitchRecipeStatusChanged?.Invoke(this, new NotifyEventArgs<bool>(false));
                            }
                        }
                        catch (Exception ex)
                        {
                            RunningLog.WriteError(VPModule.VP_PROCEDURE, "StartSignalBlockings", "0x00410F04",
                                                    $"Start signal blockings key:\"{sTrigger.Key}\" exception : {ex}");
                        }
                        finally
                        {
                            // The result is stored before Set so that the woken caller finds it;
                            // the entry is keyed by the signal object, which defines no Equals
                            // override of its own.
                            this._switchResults[signal] = triggered;
                            sTrigger.AutoResetEvent.Set();
                        }
                    }
                }
                catch(OperationCanceledException)
                {
                    
                }
                catch (Exception ex)
                {
                    // Any other failure of the loop is logged, after which the thread returns and
                    // takes no more signals for this template.
                    RunningLog.WriteError(VPModule.VP_PROCEDURE, "StartSignalBlockings", "0x00410F05",
                                        $"Start signal blockings exception : {ex}");
                }
                return 0;
            }, synchTrigger);
        }
        /// <summary>
        /// 停止信号阻塞触发
        /// </summary>
        /// <param name="synchTrigger"></param>
        private void StopSignalBlockings(SynchTrigger synchTrigger)
        {
            try
            {
                if (synchTrigger is not null)
                {
                    // After CompleteAdding, further Add calls on this queue throw
                    // InvalidOperationException, and Cancel wakes a consumer that is blocked
                    // waiting.
                    synchTrigger.SignalBlockings.CompleteAdding();
                    synchTrigger.SignalBlockingsCTS.Cancel();
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.VP_PROCEDURE, "StopSignalBlockings", "0x00410F06",
                                    $"Stop signal blockings key:\"{synchTrigger.Key}\" exception : {ex}");
            }
        }

        /// <summary>
        /// 添加配方对象到内存中
        /// </summary>
        /// <param name="templateID"></param>
        /// <param name="disposables"></param>
        public void AddToDisposeDic(string templateID, IList<IDisposable> disposables)
        {
            lock (_atomToBeDisposed)
            {
                if (this._atomToBeDisposed.ContainsKey(templateID))
                {
                    // A second call for the same template appends to the list that is already
                    // stored.
                    this._atomToBeDisposed[templateID].AddRange(disposables);
                }
                else
                {
                    // The list passed in is stored as it is and becomes the list that later calls
                    // append to.
                    this._atomToBeDisposed[templateID] = disposables;
                }
            }
        }

        /// <summary>
        /// 获取内存字典中的相关对象并移除
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private IList<IDisposable> GetFromDisposeDic(string key)
        {
            lock (_atomToBeDisposed)
            {
                if (_atomToBeDisposed.ContainsKey(key))
                {
                    // Reading and removing happen under one lock, so two threads cannot both get
                    // the same list.
                    var disposables = _atomToBeDisposed[key];
                    _atomToBeDisposed.Remove(key);
                    return disposables;
                }
            }
            // Null means nothing is stored for the key, which Trigger treats as nothing to
            // dispose.
            return null;
        }
    }
}
