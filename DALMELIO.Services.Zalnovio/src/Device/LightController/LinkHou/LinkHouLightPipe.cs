/*
 * Builds LinkHou controller command frames, sends them over the pipe inherited from LightPipe and
 * judges the replies. LinkHouSerialPipe holds the shared flow: each command method fills a small
 * byte frame, the base frames stamping an XOR checksum into their last byte, and hands it to
 * Execute. Execute opens the port on demand, writes, and calls CheckReceivedResult to receive,
 * test the reply with a predicate and receive once more on failure. The four model pipes raise the
 * timing values set by the base constructor and replace selected frames or the reply check.
 * Receiving stops once CheckReceiveDataComplete sees enough buffered bytes.
 */
using System;
using System.IO;
using System.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.LightController.LinkHou
{
    /// <summary>
    /// 连侯光源读取管道，串口等类型
    /// LinkHou 4U光源
    /// </summary>
    internal class LhLidcSerialPipe : LinkHouSerialPipe
    {
        /// <summary>
        /// Runs after the base constructor, so 100/100/400 replace its 4/10/40 values; the LhDcp,
        /// LhLmd and LhDps pipes repeat the same override.
        /// </summary>
        public LhLidcSerialPipe()
        {
            SleepTime = 100; // 接收的时间延长，为了等待几个段的数据能够收到
            MinCmdIntervalMs = 100; // 命令的最小间隔
            ReceiveTimeout = 400;
        }
        public override ILightRunResult GetVersion()
        {
            // Fixed six-byte version query sent as is; unlike the base GetVersion it has no
            // computed checksum byte.
            var cmd = new byte[]{ 0x01, 0xAA, 0x02, 0x00, 0x55, 0x0A};
            return Execute(cmd);
        }
        public override ILightRunResult SetMode(int value)
        {
            var cmd = new byte[] { 0x02, 0xAA, 0x02, 0x00, 0x55, 0x0A };
            // The cast keeps only the low 8 bits, so a mode of 258 is sent as 2.
            cmd[4] = (byte)value;
            return Execute(cmd);
        }
    }

    /// <summary>
    /// Shares the slower timings and the fixed version frame with LhLidcSerialPipe; every other
    /// command uses the LinkHouSerialPipe frames.
    /// </summary>
    internal class LhDcpSerialPipe : LinkHouSerialPipe
    {
        public LhDcpSerialPipe()
        {
            SleepTime = 100; // 接收的时间延长，为了等待几个段的数据能够收到
            MinCmdIntervalMs = 100; // 命令的最小间隔
            ReceiveTimeout = 400;
        }
        public override ILightRunResult GetVersion()
        {
            var cmd = new byte[] { 0x01, 0xAA, 0x02, 0x00, 0x55, 0x0A };
            return Execute(cmd);
        }
    }

    internal class LhLmdSerialPipe : LinkHouSerialPipe
    {
        private readonly LightModelEnum _model;

        public LhLmdSerialPipe(LightModelEnum model)
        {
            _model = model;
            SleepTime = 100; // 接收的时间延长，为了等待几个段的数据能够收到
            MinCmdIntervalMs = 100; // 命令的最小间隔
            ReceiveTimeout = 400;
        }
        public override ILightRunResult GetVersion()
        {
            var cmd = new byte[] { 0x01, 0xAA, 0x02, 0x00, 0x55, 0x0A };
            return Execute(cmd);
        }

        /// <summary>
        /// Follows the same open, write and log steps as Execute, but hands CheckReceivedResult its
        /// own length argument and reply predicate.
        /// </summary>
        protected ILightRunResult Execute8(byte[] cmd)
        {
            if (!IsOpened())
            {
                Open();
            }
            if (IsOpened())
            {
                Write(cmd);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Default, LogCategary, $"SetLight sendData={BitConverter.ToString(cmd)}.");
                }
                return CheckReceivedResult(8, (data) => false);
            }
            return new LightRunResult(false, "Com Not Opened");
        }

        /// <summary>
        /// 亮度测试命令使用
        /// </summary>
        /// <param name="value"></param>
        /// <param name="channel"></param>
        /// <returns></returns>
        public ILightRunResult SetLight(int value, int channel)
        {
            // Seven-byte frame; the channel goes into byte 4 and the value into byte 5, replacing
            // the template bytes there.
            var cmd = new byte[] { 0x02, 0xAA, 0x03, 0x00, /*arg1 ch*/0x55, /*arg2 intensity*/ 0x00, 0x0A };
            cmd[4] = (byte)channel;
            cmd[5] = (byte)value;
            // This SetLight is declared without override, so it hides LinkHouSerialPipe.SetLight;
            // the base version still runs when the pipe is called through a base-typed reference.
            return Execute8(cmd);
        }
    }

    internal class LhDpsSerialPipe : LinkHouSerialPipe
    {
        private readonly LightModelEnum _model;

        public LhDpsSerialPipe(LightModelEnum model)
        {
            _model = model;
            SleepTime = 100; // 接收的时间延长，为了等待几个段的数据能够收到
            MinCmdIntervalMs = 100; // 命令的最小间隔
            ReceiveTimeout = 400;
        }
        public override ILightRunResult GetVersion()
        {
            var cmd = new byte[] { 0x01, 0xAA, 0x02, 0x00, 0x55, 0x0A };
            return Execute(cmd);
        }
        /// <summary>
        /// Replaces the base Execute, so GetVersion and every base command on this pipe go through
        /// this reply check.
        /// </summary>
        protected override ILightRunResult Execute(byte[] cmd)
        {
            if (!IsOpened())
            {
                Open();
            }
            if (IsOpened())
            {
                Write(cmd);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Default, LogCategary, $"SetLight sendData={BitConverter.ToString(cmd)}.");
                }
                // Waits 10 ms after writing before receiving. With a null predicate,
                // CheckReceivedResult reports success for any reply the receive itself delivers.
                System.Threading.Thread.Sleep(10);
                //3个包
                return CheckReceivedResult(12, null);
            }
            return new LightRunResult(false, "Com Not Opened");
        }
        public override ILightRunResult SetLight(int value, int channel)
        {
            // Single-channel intensity is refused outright with a failed result, directing callers
            // to the batch intensity command instead.
            return new LightRunResult(false, "队列产线的光源不支持这种命令,请用批量亮度设置命令");
        }
    }




    /// <summary>
    /// LinkHou光源读取管道，串口等类型，三种model的共用方法
    /// </summary>
    internal class LinkHouSerialPipe : LightPipe
    {
        /// <summary>
        /// First reply byte values that Execute's predicate accepts as an answer.
        /// </summary>
        private const byte OkByte = 0xAA;
        private const byte NGByte = 0xBB;
        /// <summary>
        /// Fixed at 5 here; CheckReceiveDataComplete treats the receive as finished once this many
        /// bytes are buffered.
        /// </summary>
        private int _receiveDataLen = 5;

        /// <summary>
        /// Short waits used for the base pipe; each model pipe constructor overwrites them
        /// afterwards.
        /// </summary>
        public LinkHouSerialPipe()
        {
            SleepTime = 4; // 接收的时间延长，为了等待几个段的数据能够收到
            MinCmdIntervalMs = 10; // 命令的最小间隔
            ReceiveTimeout = 40;
        }

        public virtual ILightRunResult GetVersion()
        {
            // The checksum covers the first five bytes and fills byte 5; the other methods that
            // compute a checksum fill the same slot.
            var cmd = new byte[] { 0x01, /*arg1 ch*/0x55, /*arg2 intensity*/ 0x03, 0x00, 0x00, /*CRC*/0x00 };
            cmd[5] = LightHelper.CRC_XOR(cmd, 0, cmd.Length - 1);
            return Execute(cmd);
        }

        public virtual ILightRunResult SetLight(int value, int channel)
        {
            var cmd = new byte[] { 0x01, 0x02, /*value*/0x00, 0x00, /*arg2 intensity*/ (byte)channel, /*CRC*/0x00 };
            // The intensity is converted by LightHelper.IntToDec2ByteHex before going into byte 2,
            // and the channel is sent raw in byte 4.
            cmd[2] = LightHelper.IntToDec2ByteHex(value);
            cmd[5] = LightHelper.CRC_XOR(cmd, 0, cmd.Length - 1);
            return Execute(cmd);
        }

        public virtual ILightRunResult OpenLight(int channel)
        {
            // Byte 2 carries the switch state, 1 here and 0 in CloseLight, with the channel in
            // byte 4.
            var cmd = new byte[] { 0x01, 0x00, 0x01, /*arg2 intensity=on(0x01), value=off(0x00)*/0x00, /*arg1 ch*/(byte)channel, /*CRC*/0x00 };
            cmd[5] = LightHelper.CRC_XOR(cmd, 0, cmd.Length - 1);
            return Execute(cmd);
        }

        public virtual ILightRunResult CloseLight(int channel)
        {
            var cmd = new byte[] { 0x01, 0x00, 0x00, /*arg2 intensity=on(0x01), value=off(0x00)*/0x00, /*arg1 ch*/(byte)channel, /*CRC*/0x00 };
            cmd[5] = LightHelper.CRC_XOR(cmd, 0, cmd.Length - 1);
            return Execute(cmd);
        }

        public virtual ILightRunResult ReadLight(int channel, out int value)
        {
            value = 0;
            // Channel goes into byte 3 of the query. The trailing 0x0A template byte is
            // overwritten by the checksum.
            var cmd = new byte[] { 0x00, 0xBB, 0x02, /*arg2 intensity*/ (byte)channel, /*arg1 ch*/0x55, /*CRC*/0x0A };
            cmd[5] = LightHelper.CRC_XOR(cmd, 0, cmd.Length - 1);

            var ret = Execute(cmd);
            if (ret.IsSuccess)
            {
                // Only after the command is acknowledged does it wait 50 ms and read 11 bytes as
                // the value frame.
                System.Threading.Thread.Sleep(50);
                var comRet = Read(11);
                var errMsg = $"Data={BitConverter.ToString(comRet.data)};Length={comRet.data.Length}";
                if(comRet.sp == SocketPipe.SocketResult.Success)
                {
                    bool isOk = false;
                    if(comRet.data.Length >= 11)
                    {
                        // Scans start offsets 0 to 9 that leave room for a full frame for the
                        // 0xAA 0x0B header; the frame must end with 0x0A at offset 9.
                        for(int i = 0; i < 10 && i + 9 < comRet.data.Length; i++)
                        {
                            // The first 0xAA 0x0B header found ends the scan through the break
                            // below, even when its trailer byte is not 0x0A.
                            if(comRet.data[i] == 0xAA && comRet.data[i + 1] == 0x0B  )
                            {
                                if (comRet.data[i + 9] == 0x0A)
                                {
                                    isOk = true;
                                    // Value is byte i+8 times 255 plus byte i+7; for example bytes
                                    // 10 and 1 give 1 * 255 + 10 = 265.
                                    value = comRet.data[i + 8] * 255 + comRet.data[i + 7];
                                }
                                break;
                            }
                        }
                    }

                    if(isOk)
                    {
                        ret = new LightRunResult(value);
                    }
                    else
                    {
                        // A short reply, a missing header or a wrong trailer all end here, with
                        // the raw bytes in the message.
                        ret = new LightRunResult(false, "Receive Data Error." + errMsg);
                    }                 
                }
                else
                {
                    // Transport failures from the read are reported using the SerialPipe message
                    // text plus the raw data.
                    ret = new LightRunResult(false, $"{SerialPipe.GetMsg(comRet.sp)},{errMsg}");
                }
            }
            return ret;
        }

        public virtual ILightRunResult SetMode(int value)
        {
            // Mode value goes into byte 2 of a 0x06 0x04 frame; values above 255 keep only their
            // low byte.
            var cmd = new byte[] { 0x06, 0x04, /*arg2 intensity*/ (byte)value, /*arg1 ch*/0x00, 0x00, /*CRC*/0x00 };
            cmd[5] = LightHelper.CRC_XOR(cmd, 0, cmd.Length - 1);
            return Execute(cmd);
        }

        /// <summary>
        /// Virtual so model pipes can change the reply check. LhDpsSerialPipe overrides it, and
        /// every command routed through Execute on that pipe then uses the override.
        /// </summary>
        protected virtual ILightRunResult Execute(byte[] cmd)
        {
            if(!IsOpened())
            {
                Open();
            }    
            
            if(IsOpened())
            {
                Write(cmd);
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Default, LogCategary, $"SetLight sendData={BitConverter.ToString(cmd)}.");
                }
                // A reply counts as answered when its first byte is either OkByte or NGByte; any
                // other first byte triggers the retry receive in CheckReceivedResult.
                return CheckReceivedResult(5, (data) => data[0] == OkByte || data[0] == NGByte);
            }
            return new LightRunResult(false, "Com Not Opened");
        }
        /// <summary>
        /// 检查接收返回结果,返回数据需要多线程方式处理
        /// </summary>
        /// <param name="func"></param>
        /// <returns></returns>
        protected ILightRunResult CheckReceivedResult(int receiveDataLen, Predicate<byte[]> func)
        {
            // Receives whatever SPReceived collected; the hex dump of that data is kept in Result
            // and is the base of every error message.
            var comResult = SPReceived();
            var strData = BitConverter.ToString(comResult.data);
            var errMsg = $"Data={strData};dataLen={comResult.data.Length}";
            LightRunResult preJob = new LightRunResult()
            {
                Result = errMsg,
                ErrorMsg = errMsg
            };

            if (comResult.sp == SpResult.Success)
            {
                // A null predicate means any successful receive is accepted without looking at the
                // bytes.
                bool ret = func == null;
                if(func != null)
                {
                    ret = func(comResult.data);
                }

                preJob.IsSuccess = ret;
                if (!ret)
                {
                    // One extra receive is tried when the first reply fails the predicate; its
                    // result replaces the first outcome, but the message still shows the first
                    // data.
                    comResult = SPReceived();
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

            }
            else
            {
                // Receive-level failures skip the predicate and keep IsSuccess false.
                preJob.ErrorMsg = $"{SerialPipe.GetMsg(comResult.sp)},{errMsg}";
            }
            return preJob;
        }

        protected override bool CheckReceiveDataComplete(MemoryStream ms)
        {
            return ms.ToArray().Length >= _receiveDataLen;
        }

        /// <summary>
        /// 多通道设置光源亮度
        /// </summary>
        /// <param name="channels"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public override ILightRunResult MultiSetLight(LightChannelIndexEnum[] channels, byte[] values)
        {
            // Unlike Execute, it does not open the port and fails at once when the port is closed.
            if (IsOpened())
            {
                var cmds = new System.Collections.Generic.List<byte>(channels.Length * 3 + 4);

                for (int i = 0; i < channels.Length; i++)
                {
                    // Each channel gets its own six-byte 0x01 0x01 frame with the intensity in
                    // byte 2 and the channel enum value minus 1 in byte 4. Three channels make 18
                    // bytes sent in a single Write. values must have at least as many entries as
                    // channels.
                    var cmd = new byte[] { 0x01, 0x01, /*arg2 intensity*/ (byte)values[i], 0x00, (byte)((int)channels[i] - 1), /*CRC*/0x00 };
                    cmd[5] = LightHelper.CRC_XOR(cmd, 0, cmd.Length - 1);
                    cmds.AddRange(cmd);
                }

                var buf = cmds.ToArray();
                Write(buf);
                // The predicate accepts any bytes, so success depends only on the receive
                // completing.
                return CheckReceivedResult(5, (b) => true);
            }
            return new LightRunResult(false, "Com Not Opened");
        }
    }
}
