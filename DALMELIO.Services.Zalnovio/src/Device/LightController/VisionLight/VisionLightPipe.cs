/*
 * Sends ASCII commands to Vision Light controllers and checks that the controller echoes them.
 * VisionLightPipe.ExecCommand opens the port on demand, writes the command text and records its
 * length in _receiveDataLen. It then lets CheckReceivedResult receive and test the reply, with one
 * extra receive on failure. CheckReceiveDataComplete stops receiving once the buffer is at least
 * that long and holds both '@' and '}'. The VLE, VLHLCO and VLDDYW pipes only format the intensity
 * command. VLRTPipe builds a '$'-prefixed hex command with an XOR checksum and replaces both the
 * completion test and the success test with a single status byte.
 */
using System;
using System.IO;
using System.Text;

using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.LightController.VisionLight
{
    /// <summary>
    /// 视田光源读取管道，串口等类型
    /// </summary>
    internal class VisionLightPipe : LightPipe
    {
        private const byte DATA_END = 0x7D;  // '}' - 数据结束符
        private const byte DATA_Start = 0x40;  // '@' - 数据开始符


        /// <summary>
        /// Minimum reply length, set to the length of the last command written, so the echo must be
        /// at least as long as the command.
        /// </summary>
        private int _receiveDataLen = 0;

        public VisionLightPipe()
        {
            SleepTime = 4; // 接收的时间延长，为了等待几个段的数据能够收到
            MinCmdIntervalMs = 10; // 命令的最小间隔
            ReceiveTimeout = 50;
        }


        protected virtual ILightRunResult ExecCommand(string cmd)
        {
            string strCmd = cmd;
            if(InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Default, "OptLight", $"ExecCommand,  cmd={cmd}.");
            }
            if (!IsOpened())
            {
                Open();
            }    
            
            if(IsOpened())
            {
                Write(strCmd);
                _receiveDataLen = strCmd.Length;
                // Success means the reply, read as ASCII, contains the exact command text,
                // ignoring case.
                return CheckReceivedResult((b) => Encoding.ASCII.GetString(b).IndexOf(strCmd, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            return new LightRunResult(false, "Com Not Opened");
        }

        /// <summary>
        /// 检查接收返回结果
        /// </summary>
        /// <param name="func"></param>
        /// <returns></returns>
        protected ILightRunResult CheckReceivedResult(Predicate<byte[]> func)
        {
            (SpResult sp, byte[] data) comResult = SPReceived(true);
            var strData = Encoding.ASCII.GetString(comResult.data) ?? string.Empty;
            var errMsg = $"Data={strData};Length={strData.Length}";
            LightRunResult preJob = new LightRunResult()
            {
                Result = errMsg,
                ErrorMsg = errMsg
            };

            if (comResult.sp == SpResult.Success)
            {
                // func is invoked without a null check, so every caller must pass a predicate.
                bool ret = func(comResult.data);
                preJob.IsSuccess = ret;
                // One extra receive is tried when the first reply does not contain the echo; the
                // later result decides the outcome.
                if (!ret)
                {
                    //如果报错了，重试一次
                    comResult = SPReceived(true);
                    if(comResult.data != null)
                    {
                        ret = func(comResult.data);
                        preJob.IsSuccess = ret;
                        preJob.ErrorMsg = ret ? "" : $"Receive Data Error.{errMsg}";
                    }
                    else
                    {
                        preJob.ErrorMsg = $"Receive Data Error.{errMsg}";
                    }      
                }

            }
            else
            {
                preJob.ErrorMsg = $"{SerialPipe.GetMsg(comResult.sp)},{errMsg}";
            }
            return preJob;
        }

        protected override bool CheckReceiveDataComplete(MemoryStream ms)
        {
            var data = ms.ToArray();
            // All three conditions are needed: enough bytes, an '@' and a '}' somewhere in the
            // buffer, in any order.
            if (data.Length >= _receiveDataLen)
            { 
                if (data.FindIndex(b => b == DATA_Start) >= 0)
                {
                    return data.FindIndex(b => b == DATA_END) >= 0;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// 视田光源通讯读写管道
    /// VLE型
    /// </summary>
    internal class VLELightPipe : VisionLightPipe
    {
        #region 命令模板
        // SM 模式设置 (输出电流范围0-255)
        private const string VLE_SM = "@{0}SM{{{1}}}";

        // SI 强度设置 (输出电流范围0-255)
        private const string VLE_SI = "@{0}SI{{{1}}}";

        // RM 模式读取 (指定通道)
        private const string VLE_RM = "@{0}RM{}";

        // RI 强度读取 (指定通道)
        private const string VLE_RI = "@{0}RM{}";
        #endregion
        public override ILightRunResult SetLight(LightChannelIndexEnum channel, byte value)
        {
            var chanId = (byte)channel;
            // The doubled braces in VLE_SI are literal, so channel value 1 and intensity 100 give
            // "@1SI{100}".
            var cmd = string.Format(VLE_SI, chanId, value);
            return ExecCommand(cmd);
        }
    }

    /// <summary>
    /// VLHLCO型
    /// </summary>
    internal class VLHLCOLightPipe : VisionLightPipe
    {
        #region 命令模板
        // SM 模式设置 (输出电流范围0-255)
        private const string VLHLCO_SM = "@{0}{1}SI{{{2}}}";

        // SI 强度设置 (输出电流范围0-255)
        private const string VLHLCO_SI = "@{0}{1}SI{{{2}}}";

        /// <summary>
        /// Device id prefixed to every command; it stays 0 unless the int constructor is used.
        /// </summary>
        private int _deviceId;
        #endregion

        public VLHLCOLightPipe()
        {

        }
        public VLHLCOLightPipe(int deviceId)
        {
            _deviceId = deviceId;
        }

        public override ILightRunResult SetLight(LightChannelIndexEnum channel, byte value)
        {
            var chanId = (byte)channel;
            // Device id and channel are written with no separator; device 0, channel value 1 and
            // intensity 100 give "@01SI{100}".
            var cmd = $"@{_deviceId}{chanId}SI{{{value}}}";


            return ExecCommand(cmd);
        }
    }

    /// <summary>
    /// VLDDYW型
    /// </summary>

    internal class VLDDYWLightPipe : VisionLightPipe
    {
        #region 命令模板
        // SM 模式设置 (输出电流范围0-350)
        private const string VLDDYW_SM = "@{0}SM{{{1}}}";

        // SI 强度设置 (输出电流范围0-350)
        private const string VLDDYW_SI = "@{0}SI{{{1}}}";

        // RM 模式读取 (指定通道)
        private const string VLDDYW_RM = "@{0}RM{}";

        // RI 强度读取 (指定通道)
        private const string VLDDYW_RI = "@{0}RM{}";
        #endregion

        public override ILightRunResult SetLight(LightChannelIndexEnum channel, byte value)
        {
            var chanId = (byte)channel;
            // The command text has the same shape as the VLE pipe's, e.g. "@2SI{50}" for channel
            // value 2 and intensity 50.
            var cmd = string.Format(VLDDYW_SI, chanId, value);
            return ExecCommand(cmd);
        }
    }


    internal class VLRTPipe : VisionLightPipe
    {
        /// <summary>
        /// Single status bytes in the reply; only OKByte makes a command succeed, while NGByte just
        /// ends the receive.
        /// </summary>
        const byte OKByte = 0x24; // 表示成功
        const byte NGByte = 0x26; // 表示失败

        /// <summary>
        /// This class's own threshold, separate from the private field of the same name in
        /// VisionLightPipe.
        /// </summary>
        private int _receiveDataLen = 1;

        public VLRTPipe()
        {
            SleepTime = 4; // 接收的时间延长，为了等待几个段的数据能够收到
            MinCmdIntervalMs = 10; // 命令的最小间隔
            ReceiveTimeout = 40;
        }

        public override ILightRunResult SetLight(LightChannelIndexEnum channel, byte value)
        {
            // 构造命令：$3 + 通道 + 0 + XX + 校验
            // 1. 将亮度值转换为2字节16进制字符串
            string hexValue = value.ToString("X2"); // 例如value=255 → "FF"

            // 2. 构造命令头和通道
            string tmp = $"$3{(int)channel}0{hexValue}";

            // 3. 计算异或校验位
            byte checksum = LightHelper.CRC_XOR(tmp);

            // 4. 拼接最终命令
            tmp += checksum.ToString("X2");

            // For channel value 1 and intensity 255 the text is "$310FF" followed by two hex
            // digits of the checksum.
            return ExecCommand(tmp);
        }

        protected override bool CheckReceiveDataComplete(MemoryStream ms)
        {
            var data = ms.ToArray();
            // With a threshold of 1, this branch only sees an empty buffer, which holds no status
            // byte, so it returns false. Any received byte marks the data complete.
            if (data.Length < _receiveDataLen)
            {
                return data.FindIndex(x => x == OKByte || x == NGByte) >= 0;
            }
            return true;

        }

        /// <summary>
        /// Unlike the base version, this does not record a reply length, because completion depends
        /// on VLRTPipe's own threshold.
        /// </summary>
        protected override ILightRunResult ExecCommand(string cmd)
        {
            string strCmd = cmd;
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Default, "OptLight", $"ExecCommand,  cmd={cmd}.");
            }
            if (!IsOpened())
            {
                Open();
            }

            if (IsOpened())
            {
                Write(strCmd);
                // Success only needs an OKByte anywhere in the reply; the echoed command text is
                // not checked.
                return CheckReceivedResult((b) => b.FindIndex(x => x == OKByte) >= 0);
            }
            return new LightRunResult(false, "Com Not Opened");
        }
    }

}
