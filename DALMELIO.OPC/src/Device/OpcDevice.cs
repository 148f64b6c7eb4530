/*
 * Wraps an OPC UA connection as a PLC device, routing each read and write either directly through
 * the device's multiple read/write calls or through an OpcScanner cache, depending on
 * OpcSetting.IsCacheRead and IsCacheWrite. In cache mode the first read or write starts the
 * scanner if it is not running. Reads then return the scanner's last cached value, and writes are
 * queued and reported successful at once. OnInitialize copies connection settings into the visitor
 * before the base initialization runs. Once the device is open, it re-subscribes every address
 * info flagged IsSubscribed. Subscription pushes arrive through OnMonitorCallBack, which raises
 * the per-info callback and the SubscriptionPushed event.
 */
using System;
using System.Linq;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.OPC.Device
{
    /// <summary>
    /// OPC设备
    /// </summary>
    public class OpcDevice : PlcDeviceAbstractBase, IOpcDevice
    {
        /// <summary>
        /// 数据订阅推送事件
        /// </summary>
        public event EventHandler<SubscriptionPushedEventArgs> SubscriptionPushed;

        /// <summary>
        /// 构建OPC设备
        /// </summary>
        public OpcDevice() : base("OpcUA")
        {
        }

        #region Self Methods

        /// <summary>
        /// Gives the base class an OpcScanner bound to this device, which is why Read and Write can
        /// cast Scanner to OpcScanner.
        /// </summary>
        protected override PlcScannerAbstract CreateScanner()
        {
            return new OpcScanner(this);
        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.OpcUA;
        public override PLCProfinetEnum Profinet => PLCProfinetEnum.OpcUA;

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public override object Read(IPlcDataInfo info)
        {
            // Connection is ensured first, and the status check then decides. If the device is
            // still not Opened, the read returns null without logging or raising a callback.
            EnsureDeviceConnected();
            if (Status != DeviceStatus.Opened)
            {
                return null;
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.ALL, "OPC", "Read info " + info.Name + ".");
            }
            var setting = Setting as OpcSetting;
            // Cache mode never touches the server on this call. It returns whatever the last scan
            // stored for this info, so a value can be up to ScanReadInterval old, or missing
            // before the first scan completes.
            if (setting.IsCacheRead)
            {
                if (!Scanner.IsRunning)
                {
                    StartScan();
                }
                // The info must be a PLCInfo, otherwise the cast passes null to the cache lookup.
                var result = (Scanner as OpcScanner).PushRead(info as PLCInfo);
                // A null cached value is reported to callbacks as a failed read.
                RaiseIPlcDataInfoCallback(info, result != null, result, PlcCallbackValueEventArgs.CallbackModeEnum.Read);
                return result;
            }

            // Direct path: the result flag of ReadDirectly is ignored, and success is judged only
            // by whether a non-null value came back.
            ReadDirectly(info, out object value);
            RaiseIPlcDataInfoCallback(info, value != null, value, PlcCallbackValueEventArgs.CallbackModeEnum.Read);
            return value;
        }

        /// <summary>
        /// 写入数据
        /// </summary>
        /// <param name="info"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool Write(IPlcDataInfo info, object value)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.ALL, "OPC", "Write info  " + info.Name + ".");
            }
            // A single write goes through the batch overload, so it follows the same connection
            // check and cache or direct choice.
            return Write(new IPlcDataInfo[] { info }, new object[] { value });
        }

        /// <summary>
        ///  写入数据
        /// </summary>
        /// <param name="infos"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public bool Write(IPlcDataInfo[] infos, object[] values)
        {
            EnsureDeviceConnected();
            if (Status != DeviceStatus.Opened)
            {
                return false;
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.ALL, "OPC", string.Format("Write info number ={0}.", infos.Length));
            }
            var setting = Setting as OpcSetting;
            // Cache mode queues the values for OpcScanner.ScanWrite to send on a later pass, once
            // ScanWriteInterval has elapsed.
            if (setting.IsCacheWrite)
            {
                if (!Scanner.IsRunning)
                {
                    StartScan();
                }
                (Scanner as OpcScanner).PushWrite(infos.OfType<PLCInfo>().ToArray(), values);
                // Callbacks report success as soon as the values are queued, before the server has
                // received them.
                RaiseIPlcDataInfosCallback(infos, values, true, PlcCallbackValueEventArgs.CallbackModeEnum.Write);

                return true;
            }
            var ok = InternalMultipleWriteDirectly(infos.OfType<PLCInfo>().ToArray(), values);
            // Callbacks report the direct write's own outcome.
            RaiseIPlcDataInfosCallback(infos, values, ok, PlcCallbackValueEventArgs.CallbackModeEnum.Write);
            return ok;
        }

        /// <summary>
        /// Exposes the protected multiple write to OpcScanner, which runs in the same assembly.
        /// </summary>
        internal bool InternalMultipleWriteDirectly(PLCInfo[] infos, object[] values)
        {
            bool ok = MultipleWriteDirectly(infos, values);
            return ok;
        }

        /// <summary>
        /// Exposes the protected multiple read to OpcScanner's cache refresh. It raises no
        /// callbacks.
        /// </summary>
        internal bool InternalMultipleReadDirectly(PLCInfo[] infos, out object[] values)
        {
            bool ok = MultipleReadDirectly(infos, out values);
            return ok;
        }

        /// <summary>
        /// Used for per-item scan schedules. Unlike InternalMultipleReadDirectly, it raises Read
        /// callbacks for the scanned infos.
        /// </summary>
        internal bool ReadByScan(PLCInfo[] infos, out object[] values)
        {
            bool ok = MultipleReadDirectly(infos, out values);
            RaiseIPlcDataInfosCallback(infos, values, true, PlcCallbackValueEventArgs.CallbackModeEnum.Read);
            return ok;
        }

        /// <summary>
        /// Gives the base an OpcSetting, which every `Setting as OpcSetting` cast in this class
        /// depends on.
        /// </summary>
        protected override PLCInputSettingAbstractBase CreatePLCSetting()
        {
            return new OpcSetting();
        }

        protected override IPLCVisitor CreatePLCVisitor()
        {
            return new OpcVisitor(this);
        }

        /// <summary>
        /// 当初始化时 触发
        /// </summary>
        /// <returns></returns>
        protected override DeviceResultEnum OnInitialize()
        {
            // Initializing an already open device is a no-op returning Success, so parameters and
            // subscriptions are not applied twice.
            if (Status == DeviceStatus.Opened)
            {
                return DeviceResultEnum.Success;
            }
            var setting = Setting as OpcSetting;

            // These parameters are pushed to the visitor before base.OnInitialize, so that the
            // initialization it runs sees the server URI, identity and cache settings.
            TrySetParamValueToVisitor(DeviceParameterEnum.OpcServerUri, setting.ServerUri, "Initialize Set ServerUri");
            TrySetParamValueToVisitor(DeviceParameterEnum.OpcIdentityMode, setting.IdentityMode, "Initialize Set IdentityMode");
            TrySetParamValueToVisitor(DeviceParameterEnum.OpcUserName, setting.UserName, "Initialize Set UserName");
            TrySetParamValueToVisitor(DeviceParameterEnum.OpcUserPassword, setting.UserPassword, "Initialize Set UserPassword");
            TrySetParamValueToVisitor(DeviceParameterEnum.OpcCertificateFilePath, setting.CertificateFilePath, "Initialize Set CertificateFilePath");
            TrySetParamValueToVisitor(DeviceParameterEnum.OpcCertificatePassword, setting.CertificatePassword, "Initialize Set CertificatePassword");
            // The visitor's scan-interval parameter receives ScanReadInterval. ScanWriteInterval
            // is read directly from the setting by OpcScanner.
            TrySetParamValueToVisitor(DeviceParameterEnum.OpcScanInterval, setting.ScanReadInterval, "Initialize Set ScanInterval");
            TrySetParamValueToVisitor(DeviceParameterEnum.OpcIsCacheRead, setting.IsCacheRead, "Initialize Set CacheRead");

            DeviceResultEnum result = base.OnInitialize();
            if (Status == DeviceStatus.Opened)
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.ALL, "OPC", string.Format("OnInitialize Status={0}.", Status));
                }
                // Restores subscriptions for infos already flagged IsSubscribed, so flags saved in
                // the setting survive a reinitialize. This runs only if initialization left the
                // device Opened.
                foreach (var item in setting.AddressInfos.OfType<IOpcDataInfo>().Where(x => x.IsSubscribed))
                {
                    InnerAddSubscription(item);
                }
            }

            return result;
        }

        protected override bool OnCanStartScan()
        {
            var setting = Setting as OpcSetting;
            // Scanning is allowed when the base allows it, or when either cache mode is on and the
            // device is open. For example, IsCacheWrite=true on an opened device permits scanning
            // even if the base has nothing to scan.
            return base.OnCanStartScan() || ((setting.IsCacheRead || setting.IsCacheWrite) && Status == DeviceStatus.Opened);
        }

        /// <summary>
        /// 将数据信息增加订阅
        /// </summary>
        /// <param name="dataInfo"></param>
        public void AddSubscription(IOpcDataInfo dataInfo)
        {
            // On a device that is not Opened, nothing happens and IsSubscribed stays unchanged.
            // Such an info is therefore not picked up by OnInitialize later unless its flag was
            // already set.
            if (Status == DeviceStatus.Opened)
            {
                InnerAddSubscription(dataInfo);
            }
        }

        /// <summary>
        /// 移除订阅 
        /// </summary>
        /// <param name="dataInfo"></param>
        public void RemoveSubscription(IOpcDataInfo dataInfo)
        {
            // When the device is not Opened, the flag stays true, so OnInitialize will subscribe
            // the info again on the next initialization.
            if (Status == DeviceStatus.Opened)
            {
                (Visitor as OpcVisitor).RemoveSubscription(dataInfo);
                dataInfo.IsSubscribed = false;
            }
        }

        private void InnerAddSubscription(IOpcDataInfo dataInfo)
        {
            (Visitor as OpcVisitor).AddSubscription(dataInfo);
            // The flag is set only after the visitor call returns. If that call throws, the flag
            // stays false.
            dataInfo.IsSubscribed = true;
        }

        /// <summary>
        /// 监控回调函数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="value"></param>
        internal void OnMonitorCallBack(string id, object value)
        {
            var setting = Setting as OpcSetting;
            // Matches the pushed id against the device's AddressInfos by ID and takes the first
            // match. Ids with no matching OPC data info are ignored without raising any callback
            // or event.
            var info = AddressInfos.FirstOrDefault(x => x.ID == id) as IOpcDataInfo;
            if (info != null)
            {
                // Subscription pushes are always reported as successful. The generic callback
                // fires before the SubscriptionPushed event.
                RaiseIPlcDataInfoCallback(info, true, value, PlcCallbackValueEventArgs.CallbackModeEnum.Subscribe);
                OnDataInfoMonitorCallback(new SubscriptionPushedEventArgs(info, value));
            }
        }

        /// <summary>
        /// 当发生数据订阅回调时触发
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnDataInfoMonitorCallback(SubscriptionPushedEventArgs e)
        {
            SubscriptionPushed?.Invoke(this, e);
        }

        #endregion Self Methods
    }
}
