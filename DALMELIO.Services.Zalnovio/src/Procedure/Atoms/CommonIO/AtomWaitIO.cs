/*
 * Waits until one digital input of an IO device reaches a chosen state, then reports PASS or
 * FAILED. OnDoRun finds the device and the input whose BitIndex text equals the saved address,
 * sets the timeout, and calls WaitValue once for a level mode or twice for an edge mode. Both
 * waits in an edge mode share one clock, started before the first wait, so the second wait gets
 * only the time left. WaitValue polls the input and gives a translated message only when a
 * positive timeout runs out. Validate and Search find the input with the same address lookup that
 * OnDoRun uses.
 */
using System;
using System.Linq;
using System.Threading;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Times;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO
{
    public class AtomWaitIO : AtomHaveDeviceBase
    {
        /// <summary>
        /// Waits on one input for a level or an edge; Rising waits for low then high, Falling for
        /// high then low, both within one shared timeout.
        /// </summary>
        protected override AtomStatus OnDoRun()
        {
            var ioCard = GetDevice<IIO>();

            if (ioCard == null)
            {
                SetErrorInfo("0x00450042");  //设备Null
                return AtomStatus.FAILED;
            }
            // The address must equal the decimal text of BitIndex exactly, so a saved "03" finds
            // no input numbered 3.
            var ioInfo = ioCard.Inputs.FirstOrDefault(p => p.BitIndex.ToString() == Setting.IOAddress);

            if (ioInfo == null)
            {
                SetErrorInfo("0x00450045");  //IO设置为Null
                return AtomStatus.FAILED;
            }

            AtomStatus result = AtomStatus.PASS;
            var errorMsg = string.Empty;

            try
            {
                // Started before the first wait so that an edge mode can subtract the time the
                // first wait took from the second wait's timeout.
                var cpuClock = CpuClock.Now;
                // Timeout is in milliseconds here, unlike the read-data step, which uses seconds.
                var milliseconds = Setting.Timeout;
                if (!Setting.EnableTimeOut)
                {
                    // WaitValue only checks timeouts above zero, so -1 (or a saved 0) waits
                    // forever.
                    milliseconds = -1;   //-1 代表无超时计时
                }

                switch (Setting.Mode)
                {
                    case WaitIOMode.High:
                        result = WaitValue(ioCard, ioInfo, true, milliseconds, out errorMsg) ? AtomStatus.PASS : AtomStatus.FAILED;
                        break;
                    case WaitIOMode.Low:
                        result = WaitValue(ioCard, ioInfo, false, milliseconds, out errorMsg) ? AtomStatus.PASS : AtomStatus.FAILED;
                        break;
                    case WaitIOMode.Rising:
                        // If the input is already low, this returns at once and the step then only
                        // waits for high. An input that starts high must first drop low.
                        if (WaitValue(ioCard, ioInfo, false, milliseconds, out errorMsg))
                        {
                            // For example, with Timeout 1000 and a first wait of 700 ms, the
                            // second wait gets 300. If the first wait took 1050, the result -50 is
                            // raised to 1, because 0 or less would mean no limit in WaitValue. A
                            // saved Timeout of 0 or less is passed on as it is, so that wait has
                            // no limit.
                            if (Setting.EnableTimeOut)
                            {
                                //check out
                                milliseconds = Setting.Timeout > 0 ? Math.Max(1, (int)(Setting.Timeout - cpuClock.TotalMilliSeconds)) : Setting.Timeout;
                            }

                            result = WaitValue(ioCard, ioInfo, true, milliseconds, out errorMsg) ? AtomStatus.PASS : AtomStatus.FAILED;
                        }else
                        {
                            // errorMsg still holds the timeout text from the first wait, which
                            // names the first target value.
                            result = AtomStatus.FAILED;
                        }
                        break;
                    case WaitIOMode.Falling:
                        if (WaitValue(ioCard, ioInfo, true, milliseconds, out errorMsg))
                        {
                            // Falling uses the same remaining-time rule as Rising, with the two
                            // target values swapped.
                            if (Setting.EnableTimeOut)
                            {
                                //check out
                                milliseconds = Setting.Timeout > 0 ? Math.Max(1, (int)(Setting.Timeout - cpuClock.TotalMilliSeconds)) : Setting.Timeout;
                            }

                            result = WaitValue(ioCard, ioInfo, false, milliseconds, out errorMsg) ? AtomStatus.PASS : AtomStatus.FAILED;
                        }
                        else
                        {
                            result = AtomStatus.FAILED;
                        }
                        break;
                    // An unknown mode does nothing and reports PASS.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // ioInfo cannot be null here, because the lookup above already returned FAILED in
                // that case. The message uses the input name and the exception text.
                var mag = string.Format(Translate("WaitFailed"), ioInfo.Name, 
                    ex.Message);
                SetErrorInfo("0x0045005F", mag);
                return AtomStatus.FAILED;
            }

            // The error is set only when WaitValue gave a message, i.e. on timeout.
            if (result == AtomStatus.FAILED && !string.IsNullOrEmpty(errorMsg))
            {
                SetErrorInfo("0x00450060", errorMsg);
            }

            return result;
        }

        protected override void CreateSetting()
        {
            Setting = new AtomWaitIOSetting();
        }

        public override IAtom Clone()
        {
            var atom = new AtomWaitIO();
            DoClone(atom);
            return atom;
        }

        /// <summary>
        /// Returns true as soon as the input equals desValue, including on the first read, without
        /// waiting; polls every 100 ms, so the timeout can run over by up to one poll.
        /// </summary>
        private bool WaitValue(IIO ioCard, IOInfo ioInfo, bool desValue, int timeOut, out string errorMsg)
        {
            errorMsg = string.Empty;
            bool ok = true;

            // The first read happens before the clock starts, so an input that already matches
            // returns true without any timing.
            var readValue = ioCard.ReadIO(ioInfo);

            var cpuClock = CpuClock.Now;
            while (readValue != desValue)
            {
                // A timeOut of 0 or less skips this check, and the loop then ends only when the
                // input matches.
                if (timeOut > 0 &&
                cpuClock.TotalMilliSeconds >= timeOut)
                {
                    ok = false;
                    // The message is filled with the input's description and the target as a bool,
                    // and the loop stops without a further read.
                    errorMsg = string.Format(TranslateHelper.GetTranslation("Atom.WaitIO.WaitTimeout"), ioInfo.GetDescription(), desValue);
                    break;
                }
                Thread.Sleep(100);
                readValue = ioCard.ReadIO(ioInfo);
            }

            return ok;
        }

        public override bool Validate()
        {
            // Every check runs even after one fails, so all build messages are gathered in one
            // pass.
            var ok = base.Validate();
            if (!ValidateDevice())
            {
                ok = false;
            }

            var ioCard = GetDevice<IIO>();

            var address = Setting.IOAddress;
            //输入验证
            if (string.IsNullOrEmpty(address))
            {
                AppendBuildMessage("0x0045005A");  //选择的IO地址为null
                ok = false;
            }

            // The existence check runs only when the device resolves. With no device, the failed
            // ValidateDevice result above has already set ok to false.
            if (ioCard != null &&
                !string.IsNullOrEmpty(address) &&
                ioCard.Inputs.FindIndex(x => x.BitIndex.ToString() == address) == -1)
            {
                AppendBuildMessage("0x0045005B");  //选择的IO地址不存在
                ok = false;
            }

            return ok;
        }

        private AtomWaitIOSetting Setting
        {
            get { return base.Setting as AtomWaitIOSetting; }
            set { base.Setting = value; }
        }

        public override bool Search(string condition)
        {
            if (string.IsNullOrEmpty(condition))
            {
                return false;
            }

            if (MatchDeviceName(condition))
            {
                return true;
            }

            var ioCard = GetDevice<IIO>();
            if (ioCard == null)
            {
                return false;
            }
            // When no input matches the address, ioInfo is null and is passed to Math as it is.
            var ioInfo = ioCard.Inputs.FirstOrDefault(p => p.BitIndex.ToString() == Setting.IOAddress);
            return ioCard.Math(condition, ioInfo);
        }
    }
}
