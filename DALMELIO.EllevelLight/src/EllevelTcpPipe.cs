/*
 * Implements ILightPipe over TCP, sending one brightness command per channel and checking no
 * reply. SetLight writes "S", a two-digit channel, a three-digit value and "#\r\n", and
 * MultiSetLight calls it once per channel. Reading, opening, closing and turning on only check the
 * connection, or not even that, and report success. The constructor sets the read timeout and the
 * minimum gap between commands that the base TcpPipe uses.
 */
using System;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.LightController;
using DALMELIO.Services.Zalnovio.Device.LightController.Cst;

namespace DALMELIO.EllevelLight
{
    /// <summary>
    /// ds-tech的TCP协议，基本和串口一样，但是由于TCP 非IO阻塞，需要重写读写指令
    /// </summary>
    internal class EllevelTcpPipe : TcpPipe, ILightPipe
    {
        public int ChNum { get; }

        public EllevelTcpPipe(int chNum)
        {
            ChNum = chNum;
            //DCCK模块指令回包非常快，只用了4~7ms，直接将超时时间改到100ms，进行读回包超时，用以避免读指令时候读到厂家的返回的其他主控状态
            //2025-02-11,DCCK默认固定端口5000没变化
            ReceiveTimeout = 100;
            MinCmdIntervalMs = 13; //ELLEVEL，与光源指令间隔最快只有13ms，瞎读会非常不规范
        }

        /// <summary>
        /// 定义接口
        /// </summary>
        public new (SpResult, byte[]) Read(int len)
        {
            // This method hides the base Read with new rather than overriding it, so it is used
            // only when the call is made through an EllevelTcpPipe reference. Such calls succeed
            // with an empty buffer; calls through a TcpPipe reference still reach the base
            // implementation.
            return (SpResult.Success, Array.Empty<byte>());
        }

        public virtual ILightRunResult ReadLight(LightChannelIndexEnum channel, out byte lightValue)
        {
            // No query is sent: the reported brightness is always 0, and the call always succeeds.
            lightValue = 0;
            return new LightRunResult(true);
        }

        public ILightRunResult OpenLight(LightChannelIndexEnum channel)
        {
            if (IsOpened())
            {
                // OpenLight and CloseLight differ only in the flag passed to TurnOn, and TurnOn
                // sends nothing and returns success.
                return TurnOn(channel, true);
            }
            else
                return new LightRunResult(false, "TCP Not Opened");
        }

        public ILightRunResult CloseLight(LightChannelIndexEnum channel)
        {
            if (IsOpened())
            {
                return TurnOn(channel, false);
            }
            else
                return new LightRunResult(false, "TCP Not Opened");
        }


        public ILightRunResult SetLight(LightChannelIndexEnum channel, byte value)
        {
            if (IsOpened())
            {
                StringBuilder sb = new StringBuilder();
                // For example, channel 2 at value 128 produces "S02128#\r\n".
                sb.Append("S").Append(((int)channel).ToString("D2")).Append(value.ToString("D3")).Append("#\r\n");
                Write(sb.ToString());

                //ELLEVEL TCP 模块在设定后会返回设定值，需要将返回值读出来，不影响 对账读光源亮度
                //根据厂家历史测试报告，DCCK模块指令回包非常快，只用了4~7ms，直接丢弃返回的数据，十分简单，通讯开销很小，由于用户界面上灯值对账读的频率非常快（5~8次/s）经常会导致出现校验码错误。
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.ZalnovioCfg, "Read Lux light TCP", "Write Lux TCP " + sb.ToString());

                    (var result, var buf) = Read(50);
                    var str1 = Encoding.ASCII.GetString(buf) ?? string.Empty;
                    RunningLog.WriteInfo(VPModule.ZalnovioCfg, "Read Lux light TCP", $"Write-Readback Lux TCP channel {channel} value, set value  ={value}, byte buf = {str1}");
                }
                // Success here means only that the write was issued: the device's echo is read and
                // logged only when debug logging is enabled, and it is never checked.
                return new LightRunResult(true, "SetLight done");
            }
            else
                return new LightRunResult(false, "TCP Not Opened");
        }

        public ILightRunResult MultiSetLight(LightChannelIndexEnum[] channels, byte[] values)
        {
            if (IsOpened())
            {
                // Each SetLight result is discarded, so the batch reports success once the
                // connection check passes. values must be at least as long as channels.
                for (int i = 0; i < channels.Length; i++)
                    SetLight(channels[i], values[i]);
                return new LightRunResult(true, "MultiSetLight done");
            }
            else
                return new LightRunResult(false, "TCP Not Opened");
        }

        /// <summary>
        /// 开光源
        /// </summary>
        private ILightRunResult TurnOn(LightChannelIndexEnum channel, bool on)
        {
            return new LightRunResult(true, "TurnOn");
        
        }
    }
}
