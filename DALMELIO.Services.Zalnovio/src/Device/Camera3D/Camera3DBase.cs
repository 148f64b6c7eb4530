/*
 * Provides the shared base for 3D camera devices: subclasses supply the concrete setting and
 * visitor through two abstract factories, and the sealed base overrides route to them.
 * Initialization writes reconnect options and the IP to the visitor, starts the camera, and
 * confirms the start by reading the flag back. On the first connect it then pulls parameters from
 * the device into the setting; on later connects it pushes the stored setting to the device.
 * ReadZMap hands the acquisition to the visitor while IsAcqDataOngoing reports true, and
 * data-received notifications go to each subscriber asynchronously.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D
{
    public abstract class Camera3DBase : DeviceBase, ICamera3D
    {
        /// <summary>
        /// True only while a ReadZMap call is running; the finally block in ReadZMap and each fresh
        /// initialization set it back to false.
        /// </summary>
        private bool _isAcqDataOngoing;

        public Camera3DBase(string name)
            : base(name)
        {
        }

        protected abstract Camera3DSettingBase CreateCamera3DSetting();

        protected abstract ICamera3DVisitor CreateCamera3DVisitor();

        public sealed override DeviceGroupEnum DeviceGroup => DeviceGroupEnum.Camera3D;

        /// <summary>
        /// Each instance gets its own mutable list, and subclasses can override it to expose a
        /// different command set.
        /// </summary>
        public virtual IList<string> Commands { get; } = new List<string>
        {
            "Ready",
            "Finish",
        };

        public sealed override FeatureCodeType FeatureCode => FeatureCodeType.Camera3D;

        public virtual Type ReceiveDataType => typeof (int[]);

        public bool IsAcqDataOngoing
        {
            get { return _isAcqDataOngoing; }
        }

        protected sealed override IDeviceInputSetting CreateSetting()
        {
            return CreateCamera3DSetting();
        }

        protected sealed override IDeviceVisitor CreateVisitor()
        {
            return CreateCamera3DVisitor();
        }

        /// <summary>
        /// The flag is raised before the connection check, so IsAcqDataOngoing already reads true
        /// while EnsureDeviceConnected runs. Any exception, including one from connecting, becomes
        /// a failed result carrying its message rather than propagating to the caller.
        /// </summary>
        public IOperationResult<IZMapData> ReadZMap(int height, int timeout = 20000)
        {
            _isAcqDataOngoing = true;
            try
            {
                EnsureDeviceConnected();
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.System, Name, "Start read zmap.");
                }
                // EnsureDeviceConnected may return without reaching Opened; in that case the
                // caller gets a "Device Not Connected" failure instead of a visitor call.
                if (Status == DeviceStatus.Opened)
                {
                    return (Visitor as ICamera3DVisitor).ReadZMap(height, timeout);
                }
                return new OperationResult<IZMapData> { IsSuccess = false, Message = "Device Not Connected" };
            }
            catch (Exception ex)
            {
                return new OperationResult<IZMapData> { IsSuccess = false, Message = ex.Message ?? "" };
            }
            finally
            {
                _isAcqDataOngoing = false;
            }
        }

        /// <summary>
        /// Does its own work only when the device is not already Opened; otherwise it defers to the
        /// base. An empty or null IP fails at once, before the visitor is touched.
        /// </summary>
        protected override DeviceResultEnum OnInitialize()
        {
            if (Status != DeviceStatus.Opened)
            {
                var setting = Setting as Camera3DSettingBase;
                var ip = GetIP();
                if (string.IsNullOrEmpty(ip))
                {
                    return DeviceResultEnum.Failed;
                }

                _isAcqDataOngoing = false;
                // Read before any visitor call and cleared only after a successful start and
                // download, so a failed start leaves it set and the next attempt downloads again.
                bool isFirstConnect = setting.IsFirstConnect;

                this.TrySetParamValueToVisitor(DeviceParameterEnum.ReConnectInterval, setting.ReConnectInterval, "Initialize SetReConnectInterval");
                this.TrySetParamValueToVisitor(DeviceParameterEnum.ReConnecTimes, setting.ReConnecTimes, "Initialize SetReConnecTimes");

                // Reconnect options and IP are written before Camera3DStart, so they are already
                // in place when the start is requested.
                this.TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DIP, ip, "Initialize Set 3D IP");

                this.TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DStart, true, "Initialize 3D Start");

                bool isStart;
                // Success is judged by reading the start flag back from the visitor, not by the
                // write above.
                this.TryGetParamValueFromVisitor(DeviceParameterEnum.Camera3DStart, null, out isStart, "Initialize Get 3D Start");

                if (isStart)
                {
                    // On first connect the device's values overwrite the setting; afterwards the
                    // setting overwrites the device.
                    if (isFirstConnect)
                    {
                        DownloadParamValueFromDevice();
                        setting.IsFirstConnect = false;
                    }
                    else
                    {
                        UploadParamValueToDevice();
                    }

                    Status = DeviceStatus.Opened;

                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.System, Name, "OnInitialize done.");
                    }

                    return DeviceResultEnum.Success;
                }

                // A start that does not read back true leaves Status unchanged.
                return DeviceResultEnum.Failed;
            }

            return base.OnInitialize();
        }

        /// <summary>
        /// Reads batch point, exposure, sampling cycle and trigger mode, each stored into the
        /// setting through its callback.
        /// </summary>
        protected virtual void DownloadParamValueFromDevice()
        {
            var setting = Setting as Camera3DSettingBase;

            this.TryGetParamValueFromVisitor<int>(DeviceParameterEnum.Camera3DBatchPoint, newvalue => setting.BatchPoint = newvalue, "DownloadParam BatchPoint");
            this.TryGetParamValueFromVisitor<double>(DeviceParameterEnum.Camera3DExposure, newvalue => setting.Exposure = newvalue, "DownloadParam Exposure");
            this.TryGetParamValueFromVisitor<double>(DeviceParameterEnum.Camera3DSamplingCycle, newvalue => setting.SamplingCycle = newvalue, "DownloadParam SamplingCycle");
            this.TryGetParamValueFromVisitor<int>(DeviceParameterEnum.Camera3DTriggerMode, newvalue => setting.TriggerMode = newvalue, "DownloadParam TriggerMode");

            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.System, "CameraBase", "Load parameter from device done.");
            }
        }

        /// <summary>
        /// Mirror of the download: the same four parameters, in the same order, written from the
        /// setting.
        /// </summary>
        protected virtual void UploadParamValueToDevice()
        {
            var setting = Setting as Camera3DSettingBase;

            this.TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DBatchPoint, setting.BatchPoint, "UploadParam BatchPoint");
            this.TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DExposure, setting.Exposure, "UploadParam Exposure");
            this.TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DSamplingCycle, setting.SamplingCycle, "UploadParam SamplingCycle");
            this.TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DTriggerMode, setting.TriggerMode, "UploadParam TriggerMode");

            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.System, "CameraBase", "Upload parameter from device done.");
            }
        }

        protected override DeviceResultEnum OnUnInitialize()
        {
            // Writes false to the start flag and reads it back; only a read-back of false moves
            // the status to Closed.
            if (Status == DeviceStatus.Opened)
            {
                this.TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DStart, false, "UnInitialize 3D Start");

                bool isStart;
                this.TryGetParamValueFromVisitor(DeviceParameterEnum.Camera3DStart, null, out isStart, "UnInitialize Get 3D Start");

                if (!isStart)
                {
                    Status = DeviceStatus.Closed;

                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.System, Name, "OnUnInitialize done.");
                    }

                    return DeviceResultEnum.Success;
                }
                else
                {
                    return DeviceResultEnum.Failed;
                }
            }

            return base.OnUnInitialize();
        }

        public event EventHandler<DataReceivedEventArgs> DataReceivedEvent;

        /// <summary>
        /// Public entry so code outside the class can fire the event through the overridable
        /// OnDataReceivedEvent.
        /// </summary>
        public void RaiseDataReceivedEvent(DataReceivedEventArgs e)
        {
            OnDataReceivedEvent(e);
        }

        protected virtual void OnDataReceivedEvent(DataReceivedEventArgs e)
        {
            // Copies the delegate first, so a subscriber removed during the loop does not change
            // the list being walked.
            var handler = DataReceivedEvent;
            if (handler != null)
            {
                foreach (EventHandler<DataReceivedEventArgs> item in handler.GetInvocationList())
                {
                    // BeginInvoke queues each handler separately, so raising returns without
                    // waiting, and a handler's exception does not reach this method or stop other
                    // handlers.
                    item.BeginInvoke(this, e, null, null);
                }
            }
        }

        /// <summary>
        /// Virtual so a subclass can take the address from elsewhere; by default it is read from
        /// the setting's NetSettings.
        /// </summary>
        protected virtual string GetIP()
        {
            return (Setting as Camera3DSettingBase).NetSettings.IP;
        }
    }
}
