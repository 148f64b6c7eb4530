/*
 * Sends ASCII light commands and judges the replies. SetLight builds a '$3' command from a channel
 * code, a three-digit hex value and an XOR checksum, then writes it. It passes the reply to
 * CheckReceivedResult, which looks for the '$' OK byte and reads once more if that check fails.
 * CheckReceiveDataComplete decides when a read stops, and the constructor sets the pipe's timing
 * values.
 */
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;

using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.LightController.JiaLi
{
    /// <summary>
    /// 嘉硎的光源控制管道类
    /// </summary>
    internal class JiaLiLightPipe : LightPipe
    {
        private const byte OKByte = (byte)'$';
        private const byte NGByte = (byte)'&';
        /// <summary>
        /// This is the minimum reply length treated as complete. At 1, an empty buffer is
        /// incomplete and any received byte ends the read.
        /// </summary>
        private int _receiveDataLen = 1;

        public JiaLiLightPipe()
        {
            this.SleepTime = 4;
            this.MinCmdIntervalMs = 10;
            this.ReceiveTimeout = 40;
        }

        public override ILightRunResult SetLight(LightChannelIndexEnum channel, byte value)
        {
            if (this.IsOpened())
            {
                // The value is written as uppercase hex padded to three digits: 200 becomes "C8",
                // then "0C8". With channel 3 this gives "$330C8" before the checksum.
                var valueStr = value.ToString("X").PadLeft(3, '0');
                var cmdChannelStr = this.GetCmdChannelText(channel);
                var cmd = "$3" + cmdChannelStr + valueStr;
                var crcValue = LightHelper.CRC_XOR(cmd);
                // The checksum from LightHelper.CRC_XOR over the command text is appended as two
                // uppercase hex digits.
                cmd = cmd + crcValue.ToString("X2");

                this.Write(cmd);

                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.V, "JiaLiLight", string.Format("SetLight cmd={0}.", cmd));

                // The command succeeds when a '$' byte appears anywhere in the reply.
                return this.CheckReceivedResult(b => b.FindIndex(x => x == OKByte) >= 0);
            }
            else
            {
                return new LightRunResult(false, "Com Not Opened");
            }
        }

        /// <summary>
        /// 通过接收到的数据检查指令是否执行成功，接收到数据不等于0都代表通信成功，其余错误
        /// </summary>
        private ILightRunResult CheckReceivedResult(System.Predicate<byte[]> func)
        {
            // Result keeps the text of this first read. If a retry happens, ErrorMsg also reports
            // this first read's text.
            var recevieTuple = this.SPReceived(true);
            var data = System.Text.Encoding.ASCII.GetString(recevieTuple.Item2) ?? string.Empty;
            var receiveDataTxt = string.Format("Data={0};Length={1}", data, data.Length);
            var result = new LightRunResult()
            {
                ErrorMsg = receiveDataTxt,
                Result = receiveDataTxt,
            };
            if (recevieTuple.Item1 == SpResult.Success)
            {
                var isPassed = func(recevieTuple.Item2);
                result.IsSuccess = isPassed;
                if (!isPassed)
                {
                    // There is one retry: a second reply is read and judged by the same predicate,
                    // and a pass clears ErrorMsg.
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
            else
            {
                // On a read failure, ErrorMsg holds SerialPipe.GetMsg for the status plus whatever
                // text was received.
                result.ErrorMsg = SerialPipe.GetMsg(recevieTuple.Item1) + "," + receiveDataTxt;
            }
            return result;
        }

        protected override bool CheckReceiveDataComplete(System.IO.MemoryStream ms)
        {
            var data = ms.ToArray();
            if (data.Length < this._receiveDataLen)
            {
                return data.FindIndex(x => x == OKByte || x == NGByte) >= 0;
            }
            return true;
        }

        public override ILightRunResult MultiSetLight(LightChannelIndexEnum[] channels, byte[] values)
        {
            return base.MultiSetLight(channels, values);
        }

        /// <summary>
        /// 获取通道的的串口指令文本
        /// </summary>
        /// <param name="channelIndex">光源通道号</param>
        /// <returns></returns>
        private string GetCmdChannelText(LightChannelIndexEnum channelIndex)
        {
            // None gives an empty channel code. Channels below 10 are one decimal digit and 16 is
            // "G". All others are uppercase hex, so 10 gives "A" and 15 gives "F".
            if (channelIndex == LightChannelIndexEnum.None)
            {
                return string.Empty;
            }
            var ch = (int)channelIndex;
            if (ch < 10)
            {
                return ch.ToString();
            }
            if (ch == 16)
            {
                return "G";
            }
            return ch.ToString("X");
        }
    }
}
