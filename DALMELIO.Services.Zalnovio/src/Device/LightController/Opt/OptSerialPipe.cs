/*
 * Talks to OPT controllers over a serial pipe using six-byte binary frames plus one
 * variable-length batch frame. Each single-channel method copies a static template, fills the
 * channel and value bytes and writes an XOR checksum into the last byte. It then sets
 * _receiveDataLen to the reply size it expects, writes, and calls CheckReceivedResult.
 * CheckReceiveDataComplete reads that shared _receiveDataLen to decide when receiving stops.
 * CheckReceivedResult first screens the reply for an 0xF0 error frame via CheckError, then applies
 * a per-command predicate with one extra receive on failure.
 */
using System;
using System.IO;
using System.Linq;

using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.LightController.Opt
{
    /// <summary>
    /// OPT光源读取管道，串口等类型
    /// </summary>
    internal class OptSerialPipe : LightPipe
    {
        /// <summary>
        /// Used by the constructor as MinCmdIntervalMs.
        /// </summary>
        public const int MIN_CmdIntervalMs = 10;

        /// <summary>
        /// 设置通道亮度命令
        /// </summary>
        public static readonly byte[] Cmd_SetIntensity = new byte[] { 0xFF, 0x01, /*通道*/ 0x00, /*高位*/0x00, /*低位*/0x00, /*校验*/0x00 };

        /// <summary>
        /// 读取通道亮度命令
        /// </summary>
        public static readonly byte[] Cmd_ReadIntensity = new byte[] { 0xFF, 0x11, /*通道*/ 0x00, /*高位*/0x00, /*低位*/0x00, /*校验*/0x00 };

        /// <summary>
        /// 打开通道电源命令
        /// </summary>
        public static readonly byte[] Cmd_TurnOnOffChannel = new byte[] { 0xFF, 0x05, /*模式+通道*/ 0x00, /*高位*/0x00, /*低位(0x01-open,0x00-close)*/0x00, /*校验*/0x00 };




        /// <summary>
        /// Only the two-byte header of the batch frame; MultiSetLight appends the channel triples,
        /// the terminator and the checksum.
        /// </summary>
        public static readonly byte[] Cmd_MultiSetIntensity = new byte[] { 0xFE, 0x01 };


        /// <summary>
        /// Reply length that counts as complete. Set just before each Write: 6 for ReadLight and 2
        /// for the other commands.
        /// </summary>
        private volatile int _receiveDataLen = 2;

        public OptSerialPipe()
        {
            this.SleepTime = 4; // 接收的时间延长，为了等待几个段的数据能够收到
            this.MinCmdIntervalMs = MIN_CmdIntervalMs; // 命令的最小间隔
            ReceiveTimeout = 40;
        }

        public override ILightRunResult ReadLight(LightChannelIndexEnum channel, out byte lightValue)
        {
            lightValue = 0;
            if (IsOpened())
            {
                var cmd = Cmd_ReadIntensity.ToArray();
                cmd[2] = (byte)channel;
                cmd[5] = LightHelper.CRC_XOR(cmd, 0, cmd.Length - 1);

                // A read reply is a full six-byte frame, so receiving waits for 6 bytes.
                _receiveDataLen = 6;
                //一个或多个数据，第一个保存数据的类型标识， 第二个保存实际读取亮度的值
                Write(cmd);
                int startIdx = -1;
                byte value = 0;
                // The predicate scans for the 0xFF 0x11 header and needs the whole frame from
                // there. It takes the value from byte 4, the low byte, so the high byte is
                // ignored.
                var ret = CheckReceivedResult(data =>
                 {
                     for (int i = 0; i < data.Length; i++)
                     {
                         if (data[i] == Cmd_ReadIntensity[0] && i + 1 < data.Length && data[i + 1] == Cmd_ReadIntensity[1])
                         {
                             startIdx = i;
                             break;
                         }
                     }
                     // Requires the full six-byte frame from the start index before reading the
                     // value.
                     if (startIdx >= 0 && startIdx + 5 < data.Length)
                     {
                         value = data[startIdx + 4];
                         return true;
                     }
                     return false;
                 });
                // lightValue is set even when the check fails; the value is then 0 unless the
                // predicate got as far as extracting one.
                lightValue = value;
                if (ret.IsSuccess)
                {
                    // On success the result is rebuilt to carry the read value.
                    ret = new LightRunResult(value);
                }
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Default, "OptLight", $"Read light channel={channel}, value= {lightValue}.");
                }
                return ret;
            }
            return new LightRunResult(false, "Com Not Opened");
        }

        /// <summary>
        /// Unlike the LinkHou pipes, a closed port is not opened here; the command fails with "Com
        /// Not Opened".
        /// </summary>
        public override ILightRunResult OpenLight(LightChannelIndexEnum channel)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Default, "OptLight", $"Open light channel={channel}.");
            }
            if (IsOpened())
            {
                return TurnOn(channel, true);
            }
            return new LightRunResult(false, "Com Not Opened");
        }

        public override ILightRunResult CloseLight(LightChannelIndexEnum channel)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Default, "OptLight", $"Close light channel={channel}.");
            }
            if (IsOpened())
            {
                return TurnOn(channel, false);
            }
            return new LightRunResult(false, "Com Not Opened");
        }

        public override ILightRunResult SetLight(LightChannelIndexEnum channel, byte value)
        {
            if (IsOpened())
            {
                var buf = Cmd_SetIntensity.ToArray();
                buf[2] = (byte)channel;
                // Intensity goes only into byte 4, the low byte, so the high byte stays 0 and the
                // range is 0–255.
                buf[4] = value;
                buf[5] = LightHelper.CRC_XOR(buf, 0, buf.Length - 1);

                _receiveDataLen = 2;
                Write(buf);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Default, "OptLight", $"Set light channel={channel}, value={value}.");
                }
                // Success requires the second reply byte to echo the intensity sent; e.g. setting
                // 128 needs b[1] == 128.
                return CheckReceivedResult((b) => b[1] == buf[4]);
            }
            return new LightRunResult(false, "Com Not Opened");
        }

        private ILightRunResult TurnOn(LightChannelIndexEnum channel, bool on)
        {
            var buf = Cmd_TurnOnOffChannel.ToArray();
            buf[2] = (byte)channel;
            // Byte 4 is 1 to switch the channel on and 0 to switch it off, and the reply's second
            // byte must echo that same 1 or 0.
            buf[4] = (byte)(on ? 1 : 0);
            buf[5] = LightHelper.CRC_XOR(buf, 0, buf.Length - 1);

            _receiveDataLen = 2;
            Write(buf);
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Default, "OptLight", $"TurnOn set open light channel={channel}, on={on}.");
            }
            return CheckReceivedResult((b) => b[1] == buf[4]);
        }

        /// <summary>
        /// 检查接收返回结果
        /// </summary>
        /// <param name="func"></param>
        /// <returns></returns>
        private ILightRunResult CheckReceivedResult(Predicate<byte[]> func)
        {
            (SpResult sp, byte[] data) comResult = SPReceived(true);
            // The reply is decoded as ASCII only for the message text, so binary bytes may appear
            // as odd characters in the log.
            var strData = System.Text.Encoding.ASCII.GetString(comResult.data) ?? string.Empty;
            var errMsg = $"Data={strData};Length={strData.Length}";
            LightRunResult preJob = new LightRunResult()
            {
                Result = errMsg,
                ErrorMsg = errMsg
            };


            if (comResult.sp == SpResult.Success)
            {
                // An 0xF0 error frame bypasses the predicate and its code is put at the front of
                // the error message.
                var ecode = CheckError(comResult.data);

                if (ecode == OptErrorCode.Success)
                {
                    bool ret = func(comResult.data);
                    //eg. 0xFF 0x06 /*通道*/ 0x00 /*强度*/*高位*/0x00 /*低位*/0x00 /*CRC*/0xAA

                    preJob.IsSuccess = ret;
                    // One extra receive is taken when the predicate rejects the first reply; that
                    // second reply decides the result.
                    if (!ret)
                    {
                        //如果报错了，重试一次
                        comResult = SPReceived(true);
                        if (comResult.data != null)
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


                    return preJob;
                }
                preJob.ErrorMsg = $"{ecode},{errMsg}";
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
            // Complete as soon as the buffer holds _receiveDataLen bytes; nothing else in the
            // content is checked.
            return data.Length >= _receiveDataLen;
        }

        public static OptErrorCode CheckError(byte[] data)
        {
            // Only a reply starting with 0xF0 whose second byte is 0x00 to 0x03 is an error. Any
            // other data, including an empty array, returns Success.
            if (data.Length >= 2 && data[0] == 0xF0)
            {
                switch (data[1])
                {
                    case 0x00:
                        return OptErrorCode.CommunicationError;
                    case 0x01:
                        return OptErrorCode.OverCurrentProtection;
                    case 0x02:
                        return OptErrorCode.ShortCircuitProtection;
                    case 0x03:
                        return OptErrorCode.OverVoltageProtection;
                }
            }
            return OptErrorCode.Success;
        }

        public override ILightRunResult MultiSetLight(LightChannelIndexEnum[] channels, byte[] values)
        {
            // Like the other OPT commands, it fails without opening the port when the port is
            // closed.
            if (IsOpened())
            {
                //"0xFE 0x01 通道1 0x00 通道1强度 通道2 0x00  通道2强度 ......... 结束符 0x00 0xFF  校验"
                var cmds = new System.Collections.Generic.List<byte>(channels.Length * 3 + 4);
                cmds.AddRange(Cmd_MultiSetIntensity);
                for (int i = 0; i < channels.Length; i++)
                {
                    //eg. set channel intensity
                    //254, 1,
                    //LightChannelIndexEnum.Channel1, 0x00, value1,
                    //LightChannelIndexEnum.Channel2, 0x00, value2,
                    //LightChannelIndexEnum.Channel3, 0x00, value3,
                    /*0xFF, value checksum*/

                    cmds.Add((byte)channels[i]);
                    // Each channel adds three bytes: channel, 0x00, intensity. Two channels give a
                    // 10-byte frame: 2 header, 6 channel bytes, 0xFF and the checksum.
                    cmds.Add(0x00);
                    cmds.Add(values[i]);
                }
                cmds.Add(0xFF);
                // Placeholder for the checksum, overwritten below.
                cmds.Add(0x00);
                var buf = cmds.ToArray();

                // The checksum is computed after the placeholder is added and is written into that
                // last slot.
                buf[buf.Length - 1] = LightHelper.CRC_XOR(buf, 0, buf.Length - 1);

                _receiveDataLen = 2;
                Write(buf);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Default, "OptLight", $"Set light channels length={channels.Length}.");
                }
                // Only a two-byte reply without an error code is needed; the predicate accepts any
                // content.
                return CheckReceivedResult((b) => true);
            }
            return new LightRunResult(false, "Com Not Opened") ;
        }
    }
}
