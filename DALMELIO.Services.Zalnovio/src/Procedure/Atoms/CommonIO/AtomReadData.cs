/*
 * Reads one reply from a communication device as a procedure step and publishes it as the string
 * output "Data". OnDoRun resolves the device and the timeout and clear-cache settings, which may
 * be references. ReadWaitData then polls the device until a read succeeds and, when CheckValue is
 * on, equals the target value, or until the timeout runs out. The result flag, the error message
 * and the output go to the atom's result items, and the port cache is cleared afterwards when that
 * option is set. Validate checks the same settings before a run.
 */
using System;
using System.Diagnostics;
using System.Threading;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO
{
    /// <summary>
    /// 通讯设备读取数据操作节点
    /// </summary>
    public class AtomReadData : AtomHaveDeviceBase
    {
        #region Seg

        private const string SegOutputData = "Data";
        private const string SegOutputDataDisplayName = "Data";

        #endregion

        /// <summary>
        /// Typed view over the base setting; it is null unless CreateSetting stored an
        /// AtomReadDataSetting.
        /// </summary>
        private AtomReadDataSetting Setting
        {
            get { return base.Setting as AtomReadDataSetting; }
            set { base.Setting = value; }
        }

        protected override void CreateSetting()
        {
            Setting = new AtomReadDataSetting();
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();

            // 输出
            AddOutputItem(SegOutputData, true, typeof(string), SegOutputDataDisplayName);
        }

        protected override AtomStatus OnDoRun()
        {
            var result = AtomStatus.PASS;
            var device = GetDevice<ICommunication>();

            // Without an ICommunication device the step fails at once, before any setting is
            // resolved or the cache is touched.
            if (device == null)
            {
                SetErrorInfo("0x00450042");
                return AtomStatus.FAILED;
            }
            
            // Both values can come from references, so they are resolved at run time; the timeout
            // counts seconds, because ReadWaitData multiplies it by 1000.
            var timeout = Setting.GetReferencedData(Setting.Timeout);
            var clearCache = Setting.GetReferencedData(Setting.ClearCahce);

            string revData;
            string errorMsg;

            var ok = ReadWaitData(device, timeout, out revData, out errorMsg);
            if (ok)
            {
                this.OutputItems.SetValueByName(SegOutputData, revData);
                this.CommonResultItems.SetValueByName(AtomBase.SegRunResult, true);
            }
            else
            {
                this.CommonResultItems.SetValueByName(AtomBase.SegErrorMessage, errorMsg);
                this.CommonResultItems.SetValueByName(AtomBase.SegRunResult, false);
                result = AtomStatus.FAILED;  //失败执行
            }

            // Runs after both outcomes, so a failed or timed-out read still clears the port cache
            // when the option is on, which is the default.
            if (clearCache)
            {
                device.ClearCache(Setting.GetReferencedData(Setting.Port));
            }

            return result;
        }

        public override IAtom Clone()
        {
            var atom = new AtomReadData();
            DoClone(atom);
            return atom;
        }

        //读取数据
        private bool ReadWaitData(ICommunication device, int timeout, out string strResult, out string errMsg)
        {
            // Returns true only when an accepted reply arrived in time; strResult stays null
            // otherwise, and errMsg holds the last failure reason.
            errMsg = string.Empty;
            string result = null;

            var targetValue = Setting.GetReferencedData(Setting.TargetValue);

            bool bWaitValue = false;
            int port = Setting.GetReferencedData(Setting.Port);
            
            // With CheckValue on and CodeHex exactly "HEX", the target is taken as space-separated
            // hex bytes and decoded to text, so it can be compared with the string the device
            // returns; the default "Str." compares the target as entered.
            if (Setting.CheckValue)
            {
                if (Setting.CodeHex?.Equals("HEX") == true)
                {
                    targetValue = HexStringToString(targetValue, System.Text.Encoding.UTF8);
                }
            }

            // Polling window in milliseconds: a timeout of 2 gives 2000.0, so reads repeat until
            // the stopwatch passes 2000 ms.
            var ts = timeout * 1.0 * 1000;
            var stopwatch = Stopwatch.StartNew();

            try
            {
                while (stopwatch.ElapsedMilliseconds <= ts)
                {
                    string readData;
                    var runResult = device.ReadData(timeout, port, out readData);

                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.ALGO, Name, Owner, $"Device={device.DisplayName} Read Success={runResult?.IsSuccess ?? false} Data={readData} Msg={runResult?.ErrorMsg ?? string.Empty}");
                    }

                    // A null result counts as a failed read, and its missing message leaves errMsg
                    // null.
                    if (runResult != null && runResult.IsSuccess)
                    {
                        //buffer中有数据
                        bool check = false;
                        // Only an exact, case-sensitive match with the target accepts the reply;
                        // with CheckValue off, any successful read is accepted.
                        if (Setting.CheckValue)
                        {
                            if (readData?.Equals(targetValue) == true)
                            {
                                check = true;
                            }
                        }
                        else
                        {
                            check = true;
                        }

                        if (check)
                        {
                            result = readData;
                            bWaitValue = true;
                            break;
                        }
                        else
                        {
                            // A non-matching reply is dropped and polling goes on; the message is
                            // kept in case the window runs out.
                            errMsg = Translate("TargetValueNotMatch");
                        }
                    }
                    else
                    {
                        errMsg = runResult?.ErrorMsg;
                    }

                    // Short pause between failed attempts; it is skipped once a reply is accepted,
                    // because the loop breaks first.
                    Thread.Sleep(10);
                }

                // Example: when the window runs out after a mismatch, errMsg becomes the
                // translated timeout text, a space, then the mismatch text, and that string is
                // also logged.
                if (!bWaitValue)
                {
                    errMsg = $"{Translate("Timeout")} {errMsg}";

                    RunningLog.WriteError(VPModule.ALGO, Name, Owner, "0x0045005C", errMsg);
                }
            }
            catch (Exception ex)
            {
                // An exception inside the loop ends polling at once with a failed result instead
                // of retrying; the target decoding runs before the try block, so this handler does
                // not catch it.
                if (InstanceLogBase.IsErrorEnable)
                {
                    RunningLog.WriteError(VPModule.ALGO, Name, Owner, "0x0045005D", $"Device={device.DisplayName} Read Failed.Ex:{ex}");
                }

                errMsg = string.Format(Translate("ReadError"), ex.Message);
                bWaitValue = false;
            }
            finally
            {
                stopwatch.Stop();
            }

            strResult = result;
            return bWaitValue;
        }

        /// <summary>
        /// 16进制转字符串函数
        /// </summary>
        /// <param name="hs">16进制字符串(带空格)</param>
        /// <param name="encode">字符串的编码方式</param>
        /// <returns>解码后的字符串</returns>
        private string HexStringToString(string hs, System.Text.Encoding encode)
        {
            //以字符串的偶数位子串转换为二进制存储（长度为内容的一半）   
            //字符串的值存储到字节数组内   
            string[] chars = hs.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // One byte per space-separated token: "41 42" gives the bytes 0x41 and 0x42, which
            // decode to the UTF-8 text "AB". A token that is not hex, or that is above FF, makes
            // Convert.ToByte throw.
            byte[] b = new byte[chars.Length];
            for (int i = 0; i < chars.Length; i++)
            {
                b[i] = Convert.ToByte(chars[i], 16);
            }
            return encode.GetString(b);//按照指定编码将字节数组变为字符串               
        }

        public override bool Validate()
        {
            // Every check runs instead of stopping at the first one, so each problem adds its own
            // build message, and the result is false if any check failed.
            var ok = base.Validate();
            if (!ValidateDevice())
            {
                ok = false;
            }
            if (!Setting.ValidateRefItem(Setting.Port))
            {
                AppendBuildMessage("0x004F0047");
                ok = false;
            }
            if (!Setting.ValidateRefItem(Setting.Timeout))
            {
                AppendBuildMessage("0x004F0048");
                ok = false;
            }
            if (!Setting.ValidateRefItem(Setting.ClearCahce))
            {
                AppendBuildMessage("0x004F0049");
                ok = false;
            }
            // TargetValue is required only when CheckValue is on. It must resolve, and when it is
            // not a reference it must have a non-empty custom value; both failures report the same
            // message.
            if (Setting.CheckValue)
            {
                if (Setting.ValidateRefItem(Setting.TargetValue))
                {
                    if (!Setting.ContainsReference(Setting.TargetValue) && string.IsNullOrEmpty(Setting.TargetValue.CustomValue))
                    {
                        AppendBuildMessage("0x004F004A");
                        ok = false;
                    }
                }
                else
                {
                    AppendBuildMessage("0x004F004A");
                    ok = false;
                }
            }
            return ok;

        }
    }
}
