/*
 * Controls a Lux light over a serial link with ASCII commands. Each command is a channel prefix,
 * 'C', a three-digit brightness and 'OK', and each one expects a $OK reply. The setters store the
 * expected reply length in _receiveDataLen before writing, and CheckReceiveDataComplete uses it to
 * decide when a reply is complete. CheckReceivedResult reads the reply through SPReceived and
 * checks it with a predicate, trying the receive once more on a mismatch.
 */
using System;
using System.Text;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using LogBase = DALMELIO.Core.Log;

namespace DALMELIO.Services.Zalnovio.Device.LightController.Lux
{
    /// <summary>
    /// Lux光源串口控制器
    /// </summary>
    public class LuxSerialPipe : LightPipe
    {
        /// <summary>
        /// 最小命令间隔时间
        /// </summary>
        public const int MIN_CmdIntervalMs = 10;

        /// <summary>
        /// 接收通道号，A通道为0，B通道为1，C通道为2，D通道为3...类推
        /// </summary>
        public int ChNum { get; }

        /// <summary>
        /// 接收的数据长度
        /// </summary>
        protected volatile int _receiveDataLen = 1;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="chNum">接收通道号，A通道为0，B通道为1，C通道为2，D通道为3...类推</param>
        public LuxSerialPipe(int chNum)
        {
            // Pacing for the base serial pipe: SleepTime 4, at least 10 ms between commands, and
            // 50 ms to wait for a reply.
            SleepTime = 4;
            MinCmdIntervalMs = MIN_CmdIntervalMs;
            ReceiveTimeout = 50; //ms
            ChNum = chNum;
        }

        /// <summary>
        /// 设置光源值
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override ILightRunResult SetLight(LightChannelIndexEnum channel, byte value)
        {
            if (IsOpened())
            {
                // Brightness is zero-padded to three decimal digits: 5 becomes 005 and 255 stays
                // 255. With the All channel the prefix is empty, giving C005OK.
                string hxtValue = value.ToString().PadLeft(3, '0');
                string strCmd = GetCmdChannelText(channel) + "C" + hxtValue + "OK";
                const int receiveLen = 3; //$OK
                string receiveText = "$OK";
                // Set before Write, so the expected length is already in place when the reply
                // comes in.
                _receiveDataLen = receiveLen;

                Write(strCmd);
                if (LogBase.InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.DEVICE, "LuxLight", $"SetLight strCmd={strCmd}.");

                // The predicate compares the first 3 received bytes with $OK.
                return CheckReceivedResult(b => Encoding.ASCII.GetString(b, 0, receiveLen) == receiveText);
            }

            return new LightRunResult(false, "Com Not Opened");
        }

        /// <summary>
        /// 多通道设置光源值
        /// </summary>
        /// <param name="channels">通道数组</param>
        /// <param name="values">亮度值数组</param>
        /// <returns></returns>
        public override ILightRunResult MultiSetLight(LightChannelIndexEnum[] channels, byte[] values)
        {
            if (IsOpened())
            {
                StringBuilder sbCmd = new StringBuilder();
                StringBuilder sbReceive = new StringBuilder();
                // channels and values are paired by index, so values needs at least as many
                // entries as channels.
                for (int i = 0; i < channels.Length; i++)
                {
                    byte value = values[i];
                    LightChannelIndexEnum ch = channels[i];
                    string hxtValue = value.ToString().PadLeft(3, '0');
                    string strCmd = GetCmdChannelText(ch) + "C" + hxtValue + "OK";
                    const string receiveText = "$OK";

                    sbCmd.Append(strCmd);
                    sbReceive.Append(receiveText);
                }
                
                // Expects one $OK per channel in a single reply; three channels expect 9 bytes,
                // $OK$OK$OK.
                int receiveLen = channels.Length * 3;
                _receiveDataLen = receiveLen;

                Write(sbCmd.ToString());
                if (LogBase.InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.DEVICE, "LuxLight", $"MultiSetLight strCmd={sbCmd}.");

                // The reply is compared with all the expected replies joined, so any mismatch
                // fails the whole call.
                return CheckReceivedResult(b => Encoding.ASCII.GetString(b, 0, receiveLen) == sbReceive.ToString());
            }

            return new LightRunResult(false, "Com Not Opened");
        }

        /// <summary>
        /// 接收缓存区的数据长度达到预期接收长度时算接收完成
        /// </summary>
        /// <param name="ms"></param>
        /// <returns></returns>
        protected override bool CheckReceiveDataComplete(System.IO.MemoryStream ms)
        {
            // The reply is complete once the buffered bytes reach the length set by the last
            // command. Extra bytes still count as complete.
            var ret = ms.ToArray();
            return ret.Length >= _receiveDataLen;
        }

        /// <summary>
        /// 检查接收结果
        /// </summary>
        /// <param name="func"></param>
        /// <returns></returns>
        protected ILightRunResult CheckReceivedResult(Predicate<byte[]> func)
        {
            // SPReceived returns a status and the received bytes, which are decoded once here for
            // the result text.
            var res = SPReceived(true);
            var strDataReceived = Encoding.ASCII.GetString(res.Item2) ?? string.Empty;
            var resultInfo =
                $"Data={strDataReceived};Length={strDataReceived.Length}";

            var r = new LightRunResult { Result = resultInfo, ErrorMsg = resultInfo };
            switch (res.Item1)
            {
                case SpResult.Success:
                    // A reply containing NG skips the predicate, so IsSuccess is not set on that
                    // path.
                    if (!strDataReceived.Contains("NG"))
                    {
                        bool receiveSuccessful = func(res.Item2);
                        r.IsSuccess = receiveSuccessful;
                        if (!receiveSuccessful)
                        {
                            // On a mismatch one more receive is made, and only that second reply
                            // decides the result.
                            res = SPReceived(true);
                            if (res.Item2 != null)
                            {
                                receiveSuccessful = func(res.Item2);
                                r.IsSuccess = receiveSuccessful;
                                r.ErrorMsg = receiveSuccessful ? "" : "Receive Data Error." + resultInfo;
                            }
                            else
                            {
                                r.ErrorMsg = "Receive Data Error." + resultInfo;
                            }
                        }
                    }

                    break;
                default:
                    // Any non-success status puts GetMsg's text in the error message, and
                    // IsSuccess is not set.
                    r.ErrorMsg = GetMsg(res.Item1) + "," + resultInfo;
                    break;
            }

            return r;
        }

        /// <summary>
        /// 获取光源通道命令文本描述
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        protected string GetCmdChannelText(LightChannelIndexEnum channelIndex)
        {
            // All sends no prefix. Every other channel uses its enum member's name as the command
            // prefix.
            if (channelIndex == LightChannelIndexEnum.All)
                return string.Empty;
            return channelIndex.ToString();
        }
    }
}
