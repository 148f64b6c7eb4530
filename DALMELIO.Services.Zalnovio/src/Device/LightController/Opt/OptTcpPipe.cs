/*
 * Sends OPT light commands over a TCP link. Each command method copies a frame template from
 * OptSerialPipe, fills in the channel and value, and writes an XOR checksum into the last byte. It
 * then writes the frame and hands a reply length and a predicate to CheckReceivedResult. That
 * method reads once, checks the reply for an OPT error code first and only then runs the
 * predicate, with no second read. The link must already be open, since no method here opens it.
 */
using System;
using System.Linq;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Device.LightController.Opt
{
    /// <summary>
    /// OPT光源读取管道，TCP类型
    /// </summary>
    internal class OptTcpPipe : TcpPipe, ILightPipe
    {

        public OptTcpPipe()
        {
            // The longer timeout allows for network latency; the command spacing matches the
            // serial pipe.
            this.ReceiveTimeout = 100;
            this.MinCmdIntervalMs = OptSerialPipe.MIN_CmdIntervalMs;
        }

        /// <summary>
        /// lightValue is 0 whenever the connection is not open or no frame is found.
        /// </summary>
        public ILightRunResult ReadLight(LightChannelIndexEnum channel, out byte lightValue)
        {
            lightValue = 0;
            if (IsOpened())
            {
                // Copied first because the template is a static array shared with the serial pipe.
                var cmd = OptSerialPipe.Cmd_ReadIntensity.ToArray();
                cmd[2] = (byte)channel;
                cmd[5] = LightHelper.CRC_XOR(cmd, 0, cmd.Length - 1);
                Write(cmd);
                // Both locals are captured by the predicate and carry its findings out after the
                // read.
                int startIdx = -1;
                byte value = 0;
                // Asks for six bytes, and the predicate needs six from the start index.
                var ret = CheckReceivedResult(6 /*lenght*/, data =>
                {
                    // For data 00 FF 11 02 00 64 the pair starts at 1, but 1+5 is not below 6, so
                    // the predicate fails.
                    for (int i = 0; i < data.Length; i++)
                    {
                        if (data[i] == OptSerialPipe.Cmd_ReadIntensity[0] && i + 1 < data.Length && data[i + 1] == OptSerialPipe.Cmd_ReadIntensity[1])
                        {
                            startIdx = i;
                            break;
                        }
                    }
                    if (startIdx >= 0 && startIdx + 5 < data.Length)
                    {
                        // The frame FF 11 02 00 64 xx yields 0x64, that is 100; the high byte at
                        // offset 3 is ignored.
                        value = data[startIdx + 4];
                        return true;
                    }
                    return false;
                });
                lightValue = value;
                // Success replaces the text result with one carrying the read value.
                if (ret.IsSuccess)
                {
                    ret = new LightRunResult(value);
                }

                return ret;
            }
            return new LightRunResult(false, "Com Not Opened");
        }

        public ILightRunResult OpenLight(LightChannelIndexEnum channel)
        {
            if (IsOpened())
            {
                return TurnOn(channel, true);
            }
            return new LightRunResult(false, "Com Not Opened");
        }

        public ILightRunResult CloseLight(LightChannelIndexEnum channel)
        {
            if (IsOpened())
            {
                return TurnOn(channel, false);
            }
            return new LightRunResult(false, "Com Not Opened");
        }

        public ILightRunResult SetLight(LightChannelIndexEnum channel, byte value)
        {
            if (IsOpened())
            {
                var buf = OptSerialPipe.Cmd_SetIntensity.ToArray();
                // Byte 3, the high byte, stays 0 from the template.
                buf[2] = (byte)channel;
                buf[4] = value;
                buf[5] = LightHelper.CRC_XOR(buf, 0, buf.Length - 1);
                Write(buf);
                // A short reply makes b[1] throw, as in the serial pipe.
                return CheckReceivedResult(2, (b) => b[1] == buf[4]);
            }
            return new LightRunResult(false, "Com Not Opened");
        }

        /// <summary>
        /// The channel goes into byte 2 and the switch state into byte 4; the reply's second byte
        /// must echo that state.
        /// </summary>
        private ILightRunResult TurnOn(LightChannelIndexEnum channel, bool on)
        {
            var buf = OptSerialPipe.Cmd_TurnOnOffChannel.ToArray();
            buf[2] = (byte)channel;
            buf[4] = (byte)(on ? 1 : 0);
            buf[5] = LightHelper.CRC_XOR(buf, 0, buf.Length - 1);
            Write(buf);


            return CheckReceivedResult(2, (b) => b[1] == buf[4]);
        }

        /// <summary>
        /// 检查接收返回结果
        /// </summary>
        /// <param name="func"></param>
        /// <returns></returns>
        private ILightRunResult CheckReceivedResult(int len, Predicate<byte[]> func)
        {
            (SpResult sp, byte[] data) comResult = Read(len);
            // The reply is dumped as ASCII text for messages only; bytes above 0x7F appear as '?'.
            var strData = System.Text.Encoding.ASCII.GetString(comResult.data) ?? string.Empty;
            var errMsg = $"Data={strData};Length={strData.Length}";
            LightRunResult preJob = new LightRunResult()
            {
                Result = errMsg,
                ErrorMsg = errMsg
            };
            if (comResult.sp == SpResult.Success)
            {
                // Error codes are checked before the predicate, so F0 01 returns
                // OverCurrentProtection with the data and never reaches func.
                var ecode = CheckError(comResult.data);

                if (ecode == OptErrorCode.Success)
                {
                    bool ret = func(comResult.data);
                    //eg. 0xFF 0x06 /*通道*/ 0x00 /*强度*/*高位*/0x00 /*低位*/0x00 /*CRC*/0xAA

                    preJob.IsSuccess = ret;
                    // A failed predicate ends here; unlike the serial pipe there is no retry read.
                    if (!ret)
                    {
                        preJob.ErrorMsg = $"Receive Data Error.{errMsg}";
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

        /// <summary>
        /// Same error decoding as OptSerialPipe.CheckError.
        /// </summary>
        public static OptErrorCode CheckError(byte[] data)
        {
            // At least two bytes are needed; F0 05 or a one-byte reply counts as Success.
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

        /// <summary>
        /// Builds the same frame as the serial multi-set and accepts any reply that is not an
        /// error.
        /// </summary>
        public ILightRunResult MultiSetLight(LightChannelIndexEnum[] channels, byte[] values)
        {
            if (IsOpened())
            {
                //"0xFE 0x01 通道1 0x00 通道1强度 通道2 0x00  通道2强度 ......... 结束符 0x00 0xFF  校验"
                var cmds = new System.Collections.Generic.List<byte>(channels.Length * 3 + 4);
                // The frame starts with the 0xFE 0x01 header, followed by three bytes per channel.
                cmds.AddRange(OptSerialPipe.Cmd_MultiSetIntensity);
                for (int i = 0; i < channels.Length; i++)
                {
                    //eg. set channel intensity
                    //254, 1,
                    //LightChannelIndexEnum.Channel1, 0x00, value1,
                    //LightChannelIndexEnum.Channel2, 0x00, value2,
                    //LightChannelIndexEnum.Channel3, 0x00, value3,
                    /*0xFF, value checksum*/

                    cmds.Add((byte)channels[i]);
                    cmds.Add(0x00);
                    cmds.Add(values[i]);
                }
                // 0xFF ends the channel list, and the following zero is a slot for the checksum.
                cmds.Add(0xFF);
                cmds.Add(0x00);
                var buf = cmds.ToArray();

                // The XOR covers every byte before the last, header and 0xFF included; one channel
                // gives FE 01 ch 00 value FF checksum, seven bytes.
                buf[buf.Length - 1] = LightHelper.CRC_XOR(buf, 0, buf.Length - 1);
                Write(buf);
                // Two bytes are read, and any reply without an error code is success.
                return CheckReceivedResult(2, (b) => true);
            }
            return new LightRunResult(false, "Com Not Opened");
        }
    }
}
