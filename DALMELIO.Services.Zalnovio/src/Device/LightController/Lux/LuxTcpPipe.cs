/*
 * Drives a Lux light over TCP. SetLight writes one '#S:' text command per channel and reports
 * success without checking any reply. The Read declared here always returns success with an empty
 * buffer. So the debug read-back in SetLight and CheckReceivedResult see no data, and ReadLight
 * and TurnOn succeed without contacting the device. All light operations except ReadLight first
 * check IsOpened and otherwise fail with "TCP Not Opened".
 */
namespace DALMELIO.Services.Zalnovio.Device.LightController.Lux
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using DALMELIO.Core.Enums;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Log;
    using LogBase = DALMELIO.Core.Log;

    internal class LuxTcpPipe : TcpPipe, ILightPipe
    {
        #region Constructor

        public int ChNum { get; }

        private List<string> _subStrings = new List<string>();

        /// <summary>
        ///     构造函数
        /// </summary>
        /// <param name="chNum">接收通道号，A通道为0，B通道为1，C通道为2，D通道为3...类推</param>
        public LuxTcpPipe(int chNum)
        {
            this.ChNum = chNum;
            // Sets a 100 ms reply wait and at least 10 ms between commands for the base TcpPipe.
            this.ReceiveTimeout = 100; //ms
            this.MinCmdIntervalMs = 10;
        }

        /// <summary>
        /// Returns success and an empty buffer for any len without touching the connection.
        /// SetLight and CheckReceivedResult call this version.
        /// </summary>
        public (SpResult Result, byte[] Buffer) Read(int len) => (SpResult.Success, Array.Empty<byte>());

        #endregion Constructor

        public virtual ILightRunResult ReadLight(LightChannelIndexEnum channel, out byte lightValue)
        {
            // Reports success with brightness 0 for any channel.
            lightValue = 0;
            return new LightRunResult(true);
        }

        /// <summary>
        /// 打开某通道
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public ILightRunResult OpenLight(LightChannelIndexEnum channel)
        {
            if (this.IsOpened())
            {
                // TurnOn sends nothing, so opening or closing a channel succeeds whenever the
                // connection is open.
                return this.TurnOn(channel, true);
            }
            else
            {
                return new LightRunResult(false, "TCP Not Opened");
            }
        }

        /// <summary>
        /// 关闭某通道
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public ILightRunResult CloseLight(LightChannelIndexEnum channel)
        {
            if (this.IsOpened())
            {
                return this.TurnOn(channel, false);
            }
            else
            {
                return new LightRunResult(false, "TCP Not Opened");
            }
        }

        /// <summary>
        ///     设置光源值
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public ILightRunResult SetLight(LightChannelIndexEnum channel, byte value)
        {
            if (this.IsOpened())
            {
                StringBuilder sb = new StringBuilder();

                // The command carries the channel's enum value minus one, the brightness in
                // decimal and a trailing 0, ended by CR LF. Enum value 1 with brightness 128 sends
                // #S:0,128,0\r\n.
                sb.Append("#S:" + ((int)channel - 1).ToString() + "," + value.ToString() + ",0\r\n");

                this.Write(sb.ToString());

                if (LogBase.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.DEVICE, "Read Lux light TCP", "Write Lux TCP " + sb);
                }

                // The read-back runs only with debug logging on. Through the Read above it always
                // logs an empty buffer.
                if (LogBase.InstanceLogBase.IsDebugEnable)
                {
                    var result = this.Read(50).Buffer;
                    var strValue = Encoding.ASCII.GetString(result) ?? string.Empty;
                    RunningLog.WriteInfo(VPModule.DEVICE, "Read Lux light TCP", $"Write-Readback Lux TCP channel {channel} value, set value  ={value}, byte buf = {strValue}");
                }

                // Success is reported as soon as Write returns; no reply is checked.
                return new LightRunResult(true, "SetLight done");
            }
            else
            {
                return new LightRunResult(false, "TCP Not Opened");
            }
        }

        /// <summary>
        /// 设置各个光源通道的开启状态
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="on"></param>
        /// <returns></returns>
        private ILightRunResult TurnOn(LightChannelIndexEnum channel, bool on)
        {
            // Sends nothing and always reports success.
            return new LightRunResult(true, "TurnOn");
        }

        /// <summary>
        /// Builds a result text from a read of len bytes. Only ErrorMsg changes on a non-success
        /// status; IsSuccess is never set here.
        /// </summary>
        private ILightRunResult CheckReceivedResult(int len, Predicate<byte[]> func)
        {
            var res = this.Read(len);
            var strDataReceived = Encoding.ASCII.GetString(res.Buffer) ?? string.Empty;
            var resultInfo =
                $"Data={strDataReceived};Length={strDataReceived.Length}";

            var r = new LightRunResult { Result = resultInfo, ErrorMsg = resultInfo };
            switch (res.Result)
            {
                case SpResult.Success:
                    break;
                default:
                    r.ErrorMsg = SerialPipe.GetMsg(res.Result) + "," + resultInfo;
                    break;
            }

            return r;
        }

        public ILightRunResult MultiSetLight(LightChannelIndexEnum[] channels, byte[] values)
        {
            if (this.IsOpened())
            {
                // Each channel goes out as its own command. The per-channel results are ignored,
                // and the call reports success.
                for (int i = 0; i < channels.Length; i++)
                {
                    this.SetLight(channels[i], values[i]);
                }

                if (LogBase.InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.DEVICE, "Read Lux light TCP", $"Write Lux TCP channels length={channels.Length}");
                }

                return new LightRunResult(true, "MultiSetLight done");
            }
            else
            {
                return new LightRunResult(false, "TCP Not Opened");
            }
        }
    }
}
