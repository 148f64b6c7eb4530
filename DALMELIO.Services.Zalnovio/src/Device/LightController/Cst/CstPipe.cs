/*
 * Speaks the Cst text protocol over a LightPipe, where each command is ASCII text made of a
 * prefix, the channel text, an optional four-digit brightness and a '#' terminator. Before each
 * write the expected reply length goes into _receiveDataLen, so CheckReceiveDataComplete knows
 * when the reply has fully arrived. CheckReceivedResult then reads the reply, fails any reply
 * containing "NG", runs a per-command predicate on the bytes, and reads once more if the predicate
 * fails. The _spMode flag set by ChangeSpMode changes the command prefix and the expected reply
 * length and content for all later commands.
 */
using System;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Text;

using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.LightController.Cst
{
    public class CstPipe : LightPipe
    {
        public int ChNum { get; }
        public const int MIN_CmdIntervalMs = 10;
        /// <summary>
        /// 设置在SP模式下
        /// </summary>
        protected bool _spMode;
        /// <summary>
        /// Commands start with "SP" in SP mode and "S" otherwise; replies likewise carry an extra
        /// "P".
        /// </summary>
        protected string CmdPrefix
        {
            get
            {
                return _spMode ? "SP" : "S";
            }
        }

        public CstPipe(int chNum)
        {
            // These timing settings apply to every command this pipe sends, including the 10
            // minimum command interval from MIN_CmdIntervalMs.
            this.SleepTime = 4;
            this.MinCmdIntervalMs = MIN_CmdIntervalMs;
            this.ReceiveTimeout = 50;
            this.ChNum = chNum;
        }

        /// <summary>
        /// Set before each Write so CheckReceiveDataComplete knows how many bytes the current reply
        /// needs.
        /// </summary>
        protected volatile int _receiveDataLen = 1;

        /// <summary>
        /// The mode is stored before the command is built so that CmdPrefix already uses the new
        /// prefix. Each channel from 1 to ChNum gets a prefix-plus-channel entry with no
        /// brightness. With the port closed, the mode is left unchanged.
        /// </summary>
        public virtual ILightRunResult ChangeSpMode(bool spMode)
        {
            if (this.IsOpened())
            {
                _spMode = spMode;
                var sb = new StringBuilder();
                for (var i = 1; i <= this.ChNum; i++)
                {
                    var channelIndex = (LightChannelIndexEnum)i;
                    // For example, 2 channels in SP mode give "SP" + text1 + "#SP" + text2 + "#".
                    sb.Append(CmdPrefix + this.GetCmdChannelText(channelIndex) + "#");
                }
                var cmd = sb.ToString();
                // Expects one reply per channel, 6 bytes each in SP mode and 5 otherwise, e.g. 4
                // channels in SP mode need 24 bytes; the reply content is not checked.
                this._receiveDataLen = this.ChNum * (_spMode ? 6 : 5);

                this.Write(cmd);

                if(InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.V, "LightConfig", string.Format("Change SP mode={0}, cmd={1}.", spMode, cmd));

                // Any reply read successfully is accepted unless it contains "NG".
                return this.CheckReceivedResult(x => true);
            }
            else
            {
                return new LightRunResult(false, "Com Not Opened");
            }
        }

        public override ILightRunResult SetLight(LightChannelIndexEnum channel, byte value)
        {
            if (this.IsOpened())
            {
                // Brightness is zero-padded to four digits, e.g. 255 becomes "0255".
                var valueStr = value.ToString().PadLeft(4, '0');
                var cmdChannelStr = this.GetCmdChannelText(channel);
                var cmd = CmdPrefix + cmdChannelStr + valueStr + "#";

                // The reply echoes the channel text, prefixed by "P" in SP mode, so 1 or 2 bytes
                // are expected.
                var receiveLen = _spMode ? 2 : 1;
                this._receiveDataLen = receiveLen;
                // Channel 1 in SP mode expects the 2-byte echo "P" + channel text.
                var receiveChannelStr = _spMode ? ("P" + cmdChannelStr) : cmdChannelStr;

                this.Write(cmd);

                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.V, "LightConfig", "Set light, cmd=" + cmd + ".");

                // Only the first receiveLen bytes are compared, so bytes that arrive after the
                // echo do not affect the result.
                return this.CheckReceivedResult(x => Encoding.ASCII.GetString(x,0,receiveLen) == receiveChannelStr);
            }
            else
            {
                return new LightRunResult(false, "Com Not Opened");
            }
        }

        /// <summary>
        /// One command per channel is joined into a single write, and the channel echoes are
        /// expected back to back in the same order. Values must have at least as many items as
        /// channels. An empty channels array writes empty text and sets the expected length to 0.
        /// </summary>
        public override ILightRunResult MultiSetLight(LightChannelIndexEnum[] channels, byte[] values)
        {
            if (this.IsOpened())
            {
                var sb = new StringBuilder();
                var sbReceive = new StringBuilder();
                for (int i = 0; i < channels.Length; i++)
                {
                    var value = values[i];
                    var channel = channels[i];

                    var valueStr = value.ToString().PadLeft(4, '0');
                    var cmdChannelStr = this.GetCmdChannelText(channel);
                    var cmd = CmdPrefix + cmdChannelStr + valueStr + "#";
                    var receiveChannelStr = _spMode ? ("P" + cmdChannelStr) : cmdChannelStr;

                    sb.Append(cmd);
                    sbReceive.Append(receiveChannelStr);
                }

                var sbReceiveText= sbReceive.ToString();
                // Replies for all channels arrive together, e.g. 3 channels in SP mode expect 6
                // bytes in command order.
                var receiveLen = (_spMode ? 2 : 1) * channels.Length;
                this._receiveDataLen = receiveLen;

                this.Write(sb.ToString());

                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.V, "LightConfig", string.Format("Set multi lights, cmd={0}.", sb));

                return this.CheckReceivedResult(x => Encoding.ASCII.GetString(x, 0, receiveLen) == sbReceiveText);
            }
            else
            {
                return new LightRunResult(false, "Com Not Opened");
            }
        }

        /// <summary>
        /// Any buffer at least as long as the expected count counts as complete, so surplus bytes
        /// do not delay completion.
        /// </summary>
        protected override bool CheckReceiveDataComplete(System.IO.MemoryStream ms)
        {
            var data = ms.ToArray();
            return data.Length >= _receiveDataLen;
        }

        /// <summary>
        /// 通过接收到的数据检查指令是否执行成功，接收到数据不等于0都代表通信成功，其余错误
        /// </summary>
        protected virtual ILightRunResult CheckReceivedResult(System.Predicate<byte[]> func)
        {
            var recevieTuple = this.SPReceived(true);
            var data = Encoding.ASCII.GetString(recevieTuple.Item2) ?? string.Empty;
            var receiveDataTxt = string.Format("Data={0};Length={1}", data, data.Length);
            var result = new LightRunResult()
            {
                ErrorMsg = receiveDataTxt,
                Result = receiveDataTxt,
            };
            if (recevieTuple.Item1 == SpResult.Success)
            {
                // A reply containing "NG" leaves IsSuccess false without running the check.
                if (!data.Contains("NG"))
                {
                    // If the check passes, ErrorMsg keeps the first reply text rather than being
                    // cleared.
                    var isPassed = func(recevieTuple.Item2);
                    result.IsSuccess = isPassed;
                    if (!isPassed)
                    {
                        // The second read feeds only the check; ErrorMsg still quotes the first
                        // reply's text.
                        recevieTuple = this.SPReceived(true);
                        if (recevieTuple.Item2 != null)
                        {
                            isPassed = func(recevieTuple.Item2);
                            result.IsSuccess = isPassed;
                            result.ErrorMsg = isPassed ? "" : "Receive Data Error." + receiveDataTxt;
                        }
                        else
                        {
                            result.ErrorMsg = "Receive Data Error." + receiveDataTxt;
                        }
                    }
                }
            }
            else
            {
                result.ErrorMsg = SerialPipe.GetMsg(recevieTuple.Item1) + "," + receiveDataTxt;
            }
            return result;
        }

        protected string GetCmdChannelText(LightChannelIndexEnum channelIndex)
        {
            // None gives empty channel text, so a command for it carries only the prefix, value
            // and terminator.
            if (channelIndex == LightChannelIndexEnum.None)
            {
                return string.Empty;
            }

            // Uses the enum member name as the channel text, so the names must match what the
            // controller expects.
            return channelIndex.ToString();
        }
    }
}
