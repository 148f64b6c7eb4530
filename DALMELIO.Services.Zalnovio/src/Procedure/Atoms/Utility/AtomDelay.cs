/*
 * Blocks the running procedure for a configured number of milliseconds and lets another caller end
 * the wait early through Stop. DoRun reads the timeout from AtomDelaySetting and passes it to
 * WaitWithCancellation. That method sleeps on a cancellation token's wait handle for most of the
 * time, then spins for the last few milliseconds. Stop and the wait share _cts and _isCancelled
 * under _lockObj, so a Stop issued during a wait ends it, and the flag makes the next wait start
 * on a fresh token source.
 */
using System;
using System.Diagnostics;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomDelay : AtomTimeConsumingBase, IAtomDelay, IAtomStartStop
    {
        /// <summary>
        /// Guards the replacement of _cts in WaitWithCancellation against the Cancel call and flag
        /// update in CancelCts.
        /// </summary>
        private readonly object _lockObj = new object();
        private CancellationTokenSource _cts = new CancellationTokenSource();
        /// <summary>
        /// Set by CancelCts so Cancel is issued once per source; cleared when WaitWithCancellation
        /// replaces the cancelled source.
        /// </summary>
        private bool _isCancelled;

        public override IAtom Clone()
        {
            var setting = new AtomDelay();
            this.DoClone(setting);
            return setting;
        }

        protected override void CreateSetting()
        {
            Setting = new AtomDelaySetting();
        }

        protected override AtomStatus DoRun()
        {
            var setting = Setting as AtomDelaySetting;
            var timeout = setting.GetReferencedData(setting.Timeout);
            // A new source for every run, so a Stop made before this run does not shorten it; Stop
            // during the wait below still cancels this source.
            _cts = new CancellationTokenSource();
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.HardwareMgr, nameof(AtomDelay), "DoRun start.");
            }
            WaitWithCancellation(timeout);
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.HardwareMgr, nameof(AtomDelay), "DoRun done");
            }
            // The status comes from the base class whether the wait ran to the end or was
            // cancelled.
            return base.DoRun();
        }

        /// <summary>
        /// Nothing to prepare; the delay begins only when DoRun runs.
        /// </summary>
        public bool Start()
        {
            return true;
        }

        public bool Stop()
        {
            CancelCts();
            return true;
        }

        void IAtomStartStop.Start() => Start();

        void IAtomStartStop.Stop() => Stop();

        private bool WaitWithCancellation(int milliseconds)
        {
            lock (_lockObj)
            {
                if (_isCancelled)
                {
                    _cts.Dispose();
                    _cts = new CancellationTokenSource();
                    _isCancelled = false;
                }
            }
            var token = _cts.Token;
            var sw = Stopwatch.StartNew();
            // Leaves about 10 ms for the spin phase and never goes below 1, so the coarse wait
            // always runs. E.g. 100 waits on the handle up to 90 ms, then spins until the
            // stopwatch reads 100; 5 waits 1 ms, then spins to 5; 0 or a negative value waits 1 ms
            // and skips the spin loop.
            var targetMs = Math.Max(1, milliseconds - 10);
            // 粗略等待
            if (targetMs > 0)
            {
                try
                {
                    // The wait handle is signalled on cancellation, so Stop wakes this call before
                    // targetMs has passed.
                    token.WaitHandle.WaitOne(targetMs);
                }
                catch (OperationCanceledException ex)
                {
                    RunningLog.WriteWarning(VPModule.HardwareMgr, nameof(AtomDelay), $"WaitWithCancellation exception {ex.Message}");
                    return false;
                }
                if (token.IsCancellationRequested)
                    return false;
            }
            // 精确等待（剩余时间用自旋）
            while (sw.ElapsedMilliseconds < milliseconds)
            {
                if (token.IsCancellationRequested)
                    return false;
                // 高响应自旋
                Thread.SpinWait(100);
            }
            return true;
        }
        /// <summary>
        /// Because of the flag, a second Stop before the next wait does nothing, since the source
        /// is already cancelled.
        /// </summary>
        private void CancelCts()
        {
            lock (_lockObj)
            {
                if (!_isCancelled)
                {
                    _cts.Cancel();
                    _isCancelled = true;
                }
            }
        }
    }
}
