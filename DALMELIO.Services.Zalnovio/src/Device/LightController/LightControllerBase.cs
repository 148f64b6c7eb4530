/*
 * Provides the shared behaviour of light controllers. It opens and closes the device through
 * parameter writes to a visitor, sets one or several channel intensities with a configured number
 * of attempts, and raises an asynchronous change event after each successful write. OnInitialize
 * pushes the model, protocol, serial and TCP settings, then starts the light and confirms the
 * start by reading LightStart back; OnUnInitialize does the reverse. A nested static registry of
 * open TCP endpoints, shared by all instances in the process, keeps two controllers from opening
 * the same model, protocol, IP and port at once. The maximum intensity comes from the model table
 * in LightConfig.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Times;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.Services.Zalnovio.Device.LightController
{
    public abstract class LightControllerBase : DeviceBase, ILightController
    {
        /// <summary>
        /// Assigned only in CreateSetting. Channels dereferences this field, so it must not be read
        /// before the base class has created the setting.
        /// </summary>
        private LightSettingBase _lightSetting;
        protected static readonly bool _LogSetIntensityPerformance;
        /// <summary>
        /// The number of write attempts for each SetChannel or SetChannels call.
        /// </summary>
        protected static readonly int _SetChannelIntensityRetryTimes;
        static LightControllerBase()
        {
            _LogSetIntensityPerformance = ResourceManager.GetValue<bool>("Light", "LogSetIntensityPerformance", false);
            _SetChannelIntensityRetryTimes = ResourceManager.GetValue<int>("Light", "SetChannelIntensityRetryTimes", 1);
            // Clamped so the retry loops always run at least once. A configured 0 or negative
            // value becomes 1, while a value of 3 allows up to three attempts.
            if (_SetChannelIntensityRetryTimes < 1) _SetChannelIntensityRetryTimes = 1;
        }
        public sealed override DeviceGroupEnum DeviceGroup => DeviceGroupEnum.LIGHT;
        public sealed override FeatureCodeType FeatureCode => FeatureCodeType.DeviceLight;
        protected LightControllerBase(string name) : base(name)
        {
        }

        protected sealed override IDeviceInputSetting CreateSetting()
        {
            // Kept in a typed field so Channels can reach LightSettingBase members without casting
            // Setting on each access.
            _lightSetting = CreateLightSetting();
            return _lightSetting;
        }

        protected abstract LightSettingBase CreateLightSetting();

        public event EventHandler<LightChannelIntensityChangedEventArgs> LightChannelIntensityChanged;

        public ICollection<LampChannelInfo> Channels
        {
            get
            {
                // The channel list is filled lazily on first access. If UpdateChannels still
                // leaves it empty, it is tried again on every later access.
                if (_lightSetting.Channels.Count == 0)
                    _lightSetting.UpdateChannels();
                return _lightSetting.Channels;
            }
        }

        public ILightRunResult SetChannel(LampChannelInfo channel, byte value)
        {
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.Algorithm, DisplayName, $"SetChannel channel={channel.DisplayName} Index={channel.ChannelIndex} Value={value}");
            // After this call, Status decides the path. A device that is still not Opened gets a
            // failed result without any write attempt.
            EnsureDeviceConnected();

            if (Status == DeviceStatus.Opened)
            {
                int retryTimes = _SetChannelIntensityRetryTimes;

                // The clock starts once before the loop, so TimeUsed in each log line is
                // cumulative across attempts, not per attempt.
                CpuClock clock = CpuClock.Now;

                // Overwritten on every attempt. Because retryTimes is at least 1, the initial true
                // never reaches the result unchanged.
                bool successful = true;
                string lastError = string.Empty;

                for (int i = 0; i < retryTimes; i++)
                {
                    successful = TrySetParamValueToVisitor(DeviceParameterEnum.LightChannelSetIntensity,channel.ChannelIndex, value, "SetChannel");

                    if (InstanceLogBase.IsDebugEnable)
                        RunningLog.WriteDebug(VPModule.Algorithm, DisplayName, $"SetChannel channel={channel.DisplayName} Index={channel.ChannelIndex}  Value={value} Retrytimes={i + 1}, TimeUsed:{clock.TotalMilliSeconds:f3} ms. Result:{successful}.");

                    if (successful)
                        break;
                }

                // The device error text is fetched only after every attempt has failed; on success
                // lastError stays empty.
                if (!successful)
                {
                    TryGetParamValueFromVisitor(DeviceParameterEnum.LastErrorMessgae, null, out lastError, "Get LastErrorMessgae");
                }

                // The event is raised only for a write that succeeded, with the byte value widened
                // to int.
                if (successful)
                    RaiseLightChannelIntensityChanged(new LampChannelInfo[] { channel }, new int[] { value });

                return new LightRunResult(successful, lastError);
            }
            else
                return new LightRunResult(false, DisplayName + " device not connected");
        }

        protected override DeviceResultEnum OnInitialize()
        {
            // Setting is the LightSettingBase that CreateLightSetting produced through
            // CreateSetting.
            var ls = Setting as LightSettingBase;
            var ss = ls.SerialSettings;
            var ns = ls.NetSettings;

            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.Algorithm, DisplayName, "OnInitialize serialSetting PortName=" + ss.PortName + ", IP=" + ns.IP);
            // An already opened device returns Success without writing anything.
            if (Status != DeviceStatus.Opened)
            {
                // A TCP endpoint (model, protocol, IP, port) that another controller has already
                // opened is not connected a second time. This is reported as DeviceAlreadyOpened.
                if (ls.Protocol.IsTcpProtocol() && LampHelper.IsAlreadOpened(ls))
                {
                    return DeviceResultEnum.DeviceAlreadyOpened;
                }

                // The outcome of each parameter write is not inspected; only the LightStart
                // readback below decides the result. Serial and TCP settings are written whatever
                // the protocol is.
                TrySetParamValueToVisitor(DeviceParameterEnum.LightModel, ls.Model, "Initialize Set LightModel");
                TrySetParamValueToVisitor(DeviceParameterEnum.LightCommunicationProtocol, ls.Protocol, "Initialize Set LightCommunicationProtocol");
                TrySetParamValueToVisitor(DeviceParameterEnum.SerialPortName, ss.PortName, "Initialize Set SerialPortName");
                TrySetParamValueToVisitor(DeviceParameterEnum.SerialBaudRate, ss.BaudRate, "Initialize Set SerialBaudRate");
                TrySetParamValueToVisitor(DeviceParameterEnum.SerialDataBits, ss.DataBits, "Initialize Set SerialDataBits");
                TrySetParamValueToVisitor(DeviceParameterEnum.SerialParity, ss.Parity, "Initialize Set SerialParity");
                TrySetParamValueToVisitor(DeviceParameterEnum.SerialStopBits, ss.StopBits, "Initialize Set SerialStopBits");
                TrySetParamValueToVisitor(DeviceParameterEnum.SerialPortName, ss.PortName, "Initialize Set SerialPortName");
                TrySetParamValueToVisitor(DeviceParameterEnum.TcpIp, ns.IP, "Initialize Set TcpIp");
                TrySetParamValueToVisitor(DeviceParameterEnum.TcpPort, ns.Port, "Initialize Set TcpPort");

                // Writes true, then reads it back. started is true only if the visitor reports the
                // light as running.
                TrySetParamValueToVisitor(DeviceParameterEnum.LightStart, true, "Initialize Set LightStart");
                TryGetParamValueFromVisitor(DeviceParameterEnum.LightStart, null, out bool started, "Initialize Get LightStart");
                if (!started)
                    return DeviceResultEnum.Failed;

                // The endpoint is registered only after a confirmed start, so a failed attempt
                // does not block other controllers on the same endpoint.
                if (ls.Protocol.IsTcpProtocol())
                {
                    LampHelper.Opened(ls);
                }

                Status = DeviceStatus.Opened;
            }

            return DeviceResultEnum.Success;
        }

        protected override DeviceResultEnum OnUnInitialize()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Algorithm, DisplayName, $"OnUnInitialize.");
            }
            if (Status == DeviceStatus.Opened)
            {
                // Mirrors initialization: writes false to LightStart and reads it back, and start
                // being false confirms the stop.
                TrySetParamValueToVisitor(DeviceParameterEnum.LightStart, false, "UnInitialize Stop LightStart");
                TryGetParamValueFromVisitor(DeviceParameterEnum.LightStart, null, out bool start, "UnInitialize Get LightStart");

                LightSettingBase ls = Setting as LightSettingBase;

                // The TCP registration is dropped before the readback is checked, so even a Failed
                // result frees the endpoint for another controller.
                if (ls.Protocol.IsTcpProtocol())
                {
                    LampHelper.Closed(ls);
                }

                // Only a confirmed stop moves the status to Disconnected. Otherwise it returns
                // Failed and stays Idle.
                if (!start)
                {
                    Status = DeviceStatus.Closed;
                    return DeviceResultEnum.Success;
                }
                return DeviceResultEnum.Failed;
            }
            // A device that was not Opened is handed to the base implementation.
            return base.OnUnInitialize();
        }

        public ILightRunResult SetChannels(LampChannelInfo[] channels, byte[] values)
        {
            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.Algorithm, DisplayName, "SetChannels channels=" + string.Join(",", channels.Select(x => x.DisplayName).ToArray()) + " Value=" + PLC.DataHelper.FormatToString(values, ","));
            EnsureDeviceConnected();

            if (Status == DeviceStatus.Opened)
            {
                int retryTimes = _SetChannelIntensityRetryTimes;

                CpuClock clock = CpuClock.Now;

                bool successful = true;
                string lastError = string.Empty;

                for (int i = 0; i < retryTimes; i++)
                {
                    // Sends the Channel values of all channels in one write. values pairs with
                    // channels by position, so values[i] goes to channels[i]. For example,
                    // channels A and B with values {10, 200} set A to 10 and B to 200.
                    successful = TrySetParamValueToVisitor(DeviceParameterEnum.LightChannelMultiSetIntensity, channels.Select(x => x.Channel).ToArray(), values, "SetChannes");

                    if (InstanceLogBase.IsDebugEnable)
                        RunningLog.WriteDebug(VPModule.Algorithm, DisplayName, $"SetChannels channels={string.Join(",", channels.Select(x => x.DisplayName).ToArray())} Value=({PLC.DataHelper.FormatToString(values, ",")}) ,Retrytimes={i + 1}, TimeUsed:{clock.TotalMilliSeconds:f3} ms. Result:{successful}.");

                    if (successful)
                        break;
                }

                // As in SetChannel, the error text is read only after the last attempt has failed.
                if (!successful)
                    TryGetParamValueFromVisitor(DeviceParameterEnum.LastErrorMessgae, null, out lastError, "Get LastErrorMessgae");

                if (successful)
                    RaiseLightChannelIntensityChanged(channels, values.Select(x => (int)x).ToArray());

                return new LightRunResult(successful, lastError);
            }
            else
                return new LightRunResult(false, DisplayName + " device not connected");
        }

        public int GetMaxIntensity()
        {
            // A missing setting, or a model of None, falls back to 255.
            LightModelEnum model = (Setting as LightSettingBase)?.Model ?? LightModelEnum.None;
            int max = 255;
            if (model != LightModelEnum.None && LightConfig.Instance.Models.TryGetValue(model, out LightModelInfo modelInfo))
            {
                max = modelInfo.MaxIntensity;
                // MaxIntensity is read from configuration as a byte, so 0 is the only value caught
                // here. A model configured with 0 reports 255, and one configured with 100 reports
                // 100.
                if (max <= 0)
                    max = 255;
            }
            return max;
        }

        /// <summary>
        /// A case-insensitive substring test against both the display name and the enum name of
        /// ChannelIndex. For example, the condition "ring" matches the display name "Top Ring".
        /// </summary>
        public bool Match(string condition, LampChannelInfo info)
        {
            if (string.IsNullOrEmpty(condition) || info == null)
                return false;

            string name = info.DisplayName;
            string desc = info.ChannelIndex.ToString();

            if (name == null && desc == null)
                return false;

            bool nameMatches = name != null && (name.IndexOf(condition, StringComparison.OrdinalIgnoreCase) >= 0);
            bool descMatches = desc != null && (desc.IndexOf(condition, StringComparison.OrdinalIgnoreCase) >= 0);

            return nameMatches || descMatches;
        }

        protected void RaiseLightChannelIntensityChanged(LampChannelInfo[] channels, int[] values)
        {
            // Nothing is raised when either array is null. The two lengths are not compared.
            if (channels != null && values != null)
                OnLightChannelIntensityChanged(new LightChannelIntensityChangedEventArgs(channels, values));
        }

        protected virtual void OnLightChannelIntensityChanged(LightChannelIntensityChangedEventArgs e)
        {
            var handler = LightChannelIntensityChanged;
            if (handler != null)
            {
                // Each subscriber is started separately with BeginInvoke, so the setter returns
                // without waiting for handlers. All subscribers receive the same event args
                // instance.
                foreach (EventHandler<LightChannelIntensityChangedEventArgs> d in handler.GetInvocationList())
                {
                    d.BeginInvoke(this, e, null, null);
                }
            }
        }

        public class LampHelper
        {
            /// <summary>
            /// A process-wide list of opened TCP endpoints, shared by every controller. The list
            /// also serves as the lock object for all access below.
            /// </summary>
            public static List<LampInfo> _lampInfos = new List<LampInfo>();

            public static bool IsAlreadOpened(LightSettingBase setting)
            {
                var ns = setting.NetSettings;
                var openedLamps = FindOpenedLamp(setting.Model, setting.Protocol, ns.IP, ns.Port);
                // Any entry with equal model, protocol, IP and port counts. The IP is compared as
                // an exact string.
                return openedLamps.Any();
            }

            public static void Opened(LightSettingBase setting)
            {
                lock (_lampInfos)
                {
                    var ns = setting.NetSettings;
                    var lampInfo = new LampInfo(setting.Model, setting.Protocol, ns.IP, ns.Port);
                    _lampInfos.Add(lampInfo);
                }
            }

            public static void Closed(LightSettingBase setting)
            {
                lock (_lampInfos)
                {
                    var ns = setting.NetSettings;
                    var openedLamps = FindOpenedLamp(setting.Model, setting.Protocol, ns.IP, ns.Port);
                    // FindOpenedLamp returns a copy made by ToList, so removing from _lampInfos
                    // inside this loop is allowed. Every matching entry is removed, including
                    // duplicates. The nested lock on the same thread is re-entered, which C# lock
                    // permits.
                    foreach (var openedLamp in openedLamps)
                    {
                        _lampInfos.Remove(openedLamp);
                    }
                }
            }

            public static List<LampInfo> FindOpenedLamp(LightModelEnum model, LightCommunicationProtocolEnum protocol, string ip, int port)
            {
                lock (_lampInfos)
                {
                    // ToList runs inside the lock, so callers get a snapshot that later changes to
                    // the list do not affect.
                    return _lampInfos.Where(x => x.Model == model && x.Protocol == protocol && x.Ip == ip && x.Port == port).ToList();
                }
            }

            public class LampInfo
            {
                public LampInfo(LightModelEnum model, LightCommunicationProtocolEnum protocol, string ip, int port)
                {
                    Model = model;
                    Protocol = protocol;
                    Ip = ip;
                    Port = port;
                }

                public LightModelEnum Model { get; }
                public LightCommunicationProtocolEnum Protocol { get; }
                public string Ip { get; }
                public int Port { get; }
            }
        }
    }
}
