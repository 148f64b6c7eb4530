/*
 * Provides the shared run logic of signal atoms: an external source or the user calls Trigger,
 * which runs the atom once unless it is paused or disabled. Each successful run increases a
 * counter, builds a trigger number from the atom's sequence and that counter, and raises
 * Triggered. Online status is set from outside and raises an event only when it changes. DoStart
 * resets the counter, the trigger number and the pause flag, and Pause and Resume go through
 * virtual hooks that set that flag.
 */
using System;
using System.ComponentModel;
using DALMELIO.Core;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.GlobalSignal;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal
{
    /// <summary>
    ///  信号类原子的抽象基类
    /// </summary>
    public abstract class SignalAtomBase : AtomRunningBase, IAtomSignal
    {
        protected string _triggerNo = string.Empty;
        protected object _triggerLock = new object();
        private OnLineStatus _lineStatus = OnLineStatus.Online;
        private bool _isPause = false;

        protected const string SegData = "Data";
        protected const string SegDataDisplayName = "Data";

        /// <summary>
        ///  算法使用的图像的唯一的序号；
        ///  格式为：流程索引号_计数
        /// </summary>
        public string TriggerNo
        {
            // Empty until the first successful trigger after a start, since DoStart clears it.
            get { return _triggerNo; }
        }

        /// <summary>
        ///  触发次数统计计数
        /// </summary>
        protected int _triggerCountTotal = 0;

        /// <summary>
        ///  成功触发处理时自动触发
        /// </summary>
        public event EventHandler<EventArgs> Triggered;

        /// <summary>
        /// 状态改变之后发出的事件通知；
        /// 事件会在相应函数调用前改变之后触发；
        /// </summary>
        public event EventHandler<OnLineStatus> OnLineStatusChanged;

        /// <summary>
        /// 原子子类响应设备通信状态的更改 推到在线状态。设备离线时，不能触发；
        /// </summary>
        public OnLineStatus OnLineStatus
        {
            get { return _lineStatus; }
            set
            {
                DateTime fromDT = DateTime.Now;

                // Assigning the value it already has raises no event; the field is updated before
                // the event so handlers read the new status.
                if (_lineStatus != value)
                {
                    _lineStatus = value;
                    // 如果原子在线状态有变化，则触发。原子可通过此功能实现外部触发等；
                    OnLineStatusChanged?.Invoke(this, value);
                }

                // The debug timing covers only the status change and its event handlers.
                if (InstanceLogBase.IsDebugEnable)
                {
                    DateTime stopWatch = DateTime.Now;
                    RunningLog.WriteDebug(Core.Enums.VPModule.RunTime, DisplayName, $"OnLineStatus update timeused={(stopWatch - fromDT).TotalMilliseconds}ms.");
                }
            }
        }

        /// <summary>
        ///  统一标准接口：
        ///  用作触发源主动触发的逻辑实现
        /// </summary>
        public virtual void Trigger()
        {
            DateTime fromDT = DateTime.Now;

            // Only pause and the Disable status block a run; any other status, offline included,
            // still runs.
            if (!_isPause && _lineStatus != OnLineStatus.Disable)
            {
                // 统一执行原子运行处理
                bool succeed = this.Run(false);
                // 主动触发的流程需要有主动重置的机制
                Status = AtomStatus.Idle;

                if (succeed)
                {
                    // Counter and number change only on success, and before Triggered fires, so
                    // handlers read the new number.
                    _triggerCountTotal++;
                    // The sequence is padded to three digits but never cut: sequence 7 on the
                    // third success gives "007_3", and sequence 1234 gives "1234_3".
                    _triggerNo = $"{Sequence.ToString().PadLeft(3, '0')}_{_triggerCountTotal}";

                    Triggered?.Invoke(this, EventArgs.Empty);
                }
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                DateTime stopWatch = DateTime.Now;
                RunningLog.WriteDebug(Core.Enums.VPModule.RunTime, DisplayName, $"TriggerNo={_triggerNo},timeused={(stopWatch - fromDT).TotalMilliseconds}ms.");
            }
        }

        protected override bool DoStart()
        {
            // A new start numbers triggers from 1 again and ends any pause left from the last run.
            _triggerCountTotal = 0;
            _triggerNo = string.Empty;

            _isPause = false;

            return base.DoStart();
        }

        protected override bool DoStop()
        {
            return base.DoStop();
        }

        /// <summary>
        ///  统一标准接口：
        ///  用作手动界面触发的逻辑实现
        /// </summary>
        public virtual void UserTrigger()
        {
            // Manual triggers take the same path, so pause and Disable block them too.
            this.Trigger();
        }

        public void Pause()
        {
            DoPause();
        }

        public void Resume()
        {
            DoResume();
        }

        /// <summary>
        /// An override that skips base leaves the pause flag as it was, and Trigger keeps running.
        /// </summary>
        protected virtual void DoPause()
        {
            _isPause = true;
        }

        protected virtual void DoResume()
        {
            _isPause = false;
        }
    }
}
