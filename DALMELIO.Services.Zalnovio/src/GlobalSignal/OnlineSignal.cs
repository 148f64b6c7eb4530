/*
 * Carries an online status that Trigger applies across the system: it stores the status in the
 * global signal service, refreshes the System group of system variables and then pushes the status
 * to the flow-page signals. The service must be updated before UpdateSignalOnLineStatus runs,
 * because that method reads the stored status.
 */
namespace DALMELIO.Services.Zalnovio.GlobalSignal
{
    using System;
    using DALMELIO.Core;
    using DALMELIO.Core.Enums;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.GlobalSignal;
    using DALMELIO.Models.Base.Specific.Variable;

    /// <summary>
    /// 在线信号类
    /// </summary>
    public class OnlineSignal : IGlobalSignal
    {
        /// <summary>
        /// Raised only by OnTrigger, never by Trigger.
        /// </summary>
        public event EventHandler Triggered;
        public OnLineStatus Status { get; }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="status"></param>
        public OnlineSignal(OnLineStatus status)
        {
            this.Status = status;
        }

        /// <summary>
        /// 触发信号
        /// </summary>
        /// <returns></returns>
        public bool Trigger()
        {
            // The service is fetched on every trigger and used without a null check.
            var sService = ServiceManager.Instance.GetService<IGlobalSignalService>();
            //更新在线状态
            sService.UpdateOnLineStatus(this.Status);
            //更新变量的在线状态
            var variableServ = ServiceManager.Instance.GetService<ISystemVariableService>();
            // The null-conditional call skips the variable refresh when no variable service is
            // registered.
            variableServ?.ManualUpdateGroup(SystemVariableItemGroup.System);
            //更新算法在线状态
            sService.UpdateSignalOnLineStatus();
            // Always true, so GlobalSignalService.Trigger always raises SignalTriggered for this
            // signal.
            return true;
        }

        /// <summary>
        /// 引发触发事件
        /// </summary>
        public void OnTrigger()
        {
            // Does nothing if no handler is subscribed.
            this.Triggered?.Invoke(this, EventArgs.Empty);
        }

    }
}
