/*
 * Connects two 3D camera families to a shared device framework. SsznSetting stores the first
 * camera's options as XML attributes. Its typed trigger mode and exposure are views over integer
 * fields in the base setting. SsznVisitor answers parameter range, get and set requests by reading
 * or writing the connected Sszn3DDevice; parameters it does not handle go to the base visitor.
 * Camera3DKeyence builds its own setting and visitor, pushes network parameters into the visitor
 * before the base initialize runs, and copies program number and trigger mode between its setting
 * and the device.
 */
namespace DALMELIO.Services.Zalnovio.Device.Camera3D.SSZN
{

    /// <summary>
    /// Discovery record for one camera, matched by IP. The constructor does not set Index, so it
    /// stays 0 unless assigned; CreateCamera3DDevice passes this Index to the device it builds.
    /// </summary>
    internal class SsznDeviceInfo : DALMELIO.Models.Base.Specific.Device.IVPCamera3DInfo
    {
        public int Index { get; set; }
        public string IP { get; set; }

        public SsznDeviceInfo(string ip)
        {
            IP = ip;
        }
    }
}
namespace DALMELIO.Services.Zalnovio.Device.Camera3D.SSZN
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using DALMELIO.Core.Serialization;

    /// <summary>
    /// Adds program number, exposure, image type and a height window to the base 3D setting. The
    /// same defaults appear in the property initialisers, in the DoDeserialize fallbacks and in
    /// OnReset, and must be changed together.
    /// </summary>
    public class SsznSetting : Camera3DSettingBase
    {
        private const string SegIsIOTriggerOn = "IsIOTriggerOn";
        private const string SegSsznTriggerMode = "SsznTriggerMode";
        private const string SegProgramNo = "ProgramNo";
        private const string SegSsznExposure = "SsznExposure";
        private const string SegSsznImageType = "SsznImageType";
        private const string SegMinHeight = "MinHeight";
        private const string SegMaxHeight = "MaxHeight";

        /// <summary>
        /// There is no backing field of its own: reading casts the base TriggerMode int to the
        /// enum, and writing stores the enum's integer. Changing either property therefore changes
        /// both. An integer with no named member still casts without error.
        /// </summary>
        public SsznTriggerModeEnum SsznTriggerMode
        {
            get
            {
                return (SsznTriggerModeEnum)TriggerMode;
            }
            set
            {
                TriggerMode = (int)value;
            }
        }

        public int ProgramNo { get; set; } = 1;
        /// <summary>
        /// Exposure is first converted to int and then to the enum. Its stored value must therefore
        /// equal a member's integer for the result to name a member.
        /// </summary>
        public SsznExposureEnum SsznExposure
        {
            get
            {
                return (SsznExposureEnum)(int)Exposure;
            }

            set
            {
                Exposure = (int)value;
            }
        }

        public SsznImageTypeEnum SsznImageType { get; set; }

        /// <summary>
        /// Upper bound of the height window, 10.0 by default, paired with MinHeight's -10.0. The
        /// window is handed to the device through the visitor's Camera3DMaxHeight and
        /// Camera3DMinHeight parameters.
        /// </summary>
        public double MaxHeight { get; set; } = 10.0;

        public double MinHeight { get; set; } = -10.0;

        /// <summary>
        /// Each attribute is read with a fallback that matches the property's default, so a missing
        /// attribute yields 1, 10.0, -10.0 and the listed enum members. The base is deserialized
        /// after these reads. SsznTriggerMode and SsznExposure write the base's TriggerMode and
        /// Exposure, so anything the base call assigns to those fields replaces what was read here.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            SsznTriggerMode = XmlHelper.GetAttributeValue(ele, SegSsznTriggerMode, SsznTriggerModeEnum.Continues);
            SsznExposure = XmlHelper.GetAttributeValue(ele, SegSsznExposure, SsznExposureEnum.sszn10us);
            ProgramNo = XmlHelper.GetAttributeValue(ele, SegProgramNo, 1);
            SsznImageType = XmlHelper.GetAttributeValue(ele, SegSsznImageType, SsznImageTypeEnum.Height_Intensity);
            MaxHeight = XmlHelper.GetAttributeValue(ele, SegMaxHeight, 10.0);
            MinHeight = XmlHelper.GetAttributeValue(ele, SegMinHeight, -10.0);
            base.DoDeserialize(ele);
        }

        /// <summary>
        /// The base builds the element first and this override adds its attributes to it.
        /// SetAttributeValue turns each value into a string, so enums are stored by member name.
        /// Those are the same attribute keys DoDeserialize reads back.
        /// </summary>
        protected override XElement DoSerialize()
        {
            XElement xEle = base.DoSerialize();
            xEle.SetAttributeValue(SegSsznTriggerMode, SsznTriggerMode);
            xEle.SetAttributeValue(SegProgramNo, ProgramNo);
            xEle.SetAttributeValue(SegSsznExposure, SsznExposure);
            xEle.SetAttributeValue(SegSsznImageType, SsznImageType);
            xEle.SetAttributeValue(SegMaxHeight, MaxHeight);
            xEle.SetAttributeValue(SegMinHeight, MinHeight);
            return xEle;
        }

        /// <summary>
        /// The base reset runs first. Setting SsznTriggerMode and SsznExposure afterwards
        /// overwrites whatever the base put into TriggerMode and Exposure.
        /// </summary>
        protected override void OnReset()
        {
            base.OnReset();
            SsznTriggerMode = SsznTriggerModeEnum.Continues;
            ProgramNo = 1;
            SsznExposure = SsznExposureEnum.sszn10us;
            SsznImageType = SsznImageTypeEnum.Height_Intensity;
            MaxHeight = 10;
            MinHeight = -10;
        }
    }

    /// <summary>
    /// Parameter gateway for the first camera family. Each override handles its own parameter names
    /// and returns CameraNotConnected when the device is absent or not connected; any other name is
    /// forwarded to Camera3DVisitor.
    /// </summary>
    public class SsznVisitor : Camera3DVisitor
    {
        private const string LogSource = "SSZN3DCamera";

        /// <summary>
        /// The cast is evaluated on every access. It gives null when _device is null or of another
        /// type, which is why every branch checks it together with IsConnected.
        /// </summary>
        private Sszn3DDevice _sszn3DDevice => _device as Sszn3DDevice;

        public SsznVisitor(Camera3DSszn camera3DSszn) : base(camera3DSszn) { }
        /// <summary>
        /// The ranges are fixed numbers and are not read from the hardware: exposure is 10 to 67000
        /// and program number is 1 to 64. They are only returned while connected; otherwise
        /// parameterRange stays null. For example, asking for the CameraSszn3DExposure range while
        /// disconnected returns CameraNotConnected with a null range.
        /// </summary>
        protected override DALMELIO.Models.Base.Specific.Device.ParamResultEnum OnGetParamRange(DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum paramName, out DALMELIO.Models.Base.Specific.Device.Visitors.ParameterRange parameterRange)
        {
            DALMELIO.Models.Base.Specific.Device.ParamResultEnum result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.Ok;
            bool passOn = false;
            parameterRange = null;
            switch (paramName)
            {
                case DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum.CameraSszn3DExposure:
                    if (IsConnected && _sszn3DDevice != null)
                    {
                        parameterRange = new DALMELIO.Models.Base.Specific.Device.Visitors.ParameterRange()
                        {
                            Min = 10,
                            Max = 67000
                        };
                    }
                    else
                    {
                        result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.CameraNotConnected;
                    }
                    break;
                case DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum.Camera3DProgramNo:
                    if (IsConnected && _sszn3DDevice != null)
                    {
                        parameterRange = new DALMELIO.Models.Base.Specific.Device.Visitors.ParameterRange()
                        {
                            Min = 1,
                            Max = 64
                        };
                    }
                    else
                    {
                        result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.CameraNotConnected;
                    }
                    break;
                default:
                    passOn = true;
                    break;
            }
            // The debug line records the handled result even for forwarded names. For those,
            // passOn=True and r=Ok, because the base outcome is not known yet.
            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
            {
                DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.Device, LogSource, string.Format("Get parameter {0} range, r={1}, passOn={2}.",
                    paramName, result, passOn));
            }
            // For forwarded names the base call assigns parameterRange, replacing the null set
            // above.
            return passOn ? base.OnGetParamRange(paramName, out parameterRange) : result;
        }

        /// <summary>
        /// Writes each value straight into the matching Sszn3DDevice property. paramValue is
        /// unboxed to an exact type, so the caller must box that type. A boxed int passed for
        /// Camera3DMaxHeight throws InvalidCastException, because an int cannot be unboxed as
        /// double. The values are not checked against the ranges from OnGetParamRange.
        /// </summary>
        protected override DALMELIO.Models.Base.Specific.Device.ParamResultEnum OnSetParamValue(DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum paramName, object param, object paramValue)
        {
            bool passOn = false;
            
            DALMELIO.Models.Base.Specific.Device.ParamResultEnum result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.Ok;
            switch (paramName)
            {
                case DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum.Camera3DIsBatchProcess:
                    if (IsConnected && _sszn3DDevice != null)
                    {
                        _sszn3DDevice.IsBatchProcessing = (bool)paramValue;
                    }
                    else
                    {
                        result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.CameraNotConnected;
                    }

                    break;
                case DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum.Camera3DIOTrigger:
                    if (IsConnected && _sszn3DDevice != null)
                    {
                        _sszn3DDevice.IOTrigger = (bool)paramValue;
                    }
                    else
                    {
                        result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.CameraNotConnected;
                    }

                    break;
                // This parameter sets the device's IOTriggerMode. Camera3DIOTrigger, above,
                // toggles the separate IOTrigger flag.
                case DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum.CameraSszn3DTriggerMode:
                    if (IsConnected && _sszn3DDevice != null)
                    {
                        _sszn3DDevice.IOTriggerMode = (SsznTriggerModeEnum)paramValue;
                    }
                    else
                    {
                        result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.CameraNotConnected;
                    }

                    break;
                case DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum.CameraSszn3DExposure:
                    if (IsConnected && _sszn3DDevice != null)
                    {
                        _sszn3DDevice.SsznExposure = (SsznExposureEnum)paramValue;
                    }
                    else
                    {
                        result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.CameraNotConnected;
                    }

                    break;
                // Program numbers are passed through unchanged. Keeping them within 1 to 64 relies
                // on the caller using the reported range.
                case DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum.Camera3DProgramNo:
                    if (IsConnected && _sszn3DDevice != null)
                    {
                        _sszn3DDevice.ProgramNo = (int)paramValue;
                    }
                    else
                    {
                        result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.CameraNotConnected;
                    }

                    break;
                case DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum.Camera3DImageType:
                    if (IsConnected && _sszn3DDevice != null)
                    {
                        _sszn3DDevice.ImageType = (SsznImageTypeEnum)paramValue;
                    }
                    else
                    {
                        result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.CameraNotConnected;
                    }

                    break;
                case DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum.Camera3DMaxHeight:
                    if (IsConnected && _sszn3DDevice != null)
                    {
                        _sszn3DDevice.MaxHeight = (double)paramValue;
                    }
                    else
                    {
                        result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.CameraNotConnected;
                    }

                    break;
                case DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum.Camera3DMinHeight:
                    if (IsConnected && _sszn3DDevice != null)
                    {
                        _sszn3DDevice.MinHeight = (double)paramValue;
                    }
                    else
                    {
                        result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.CameraNotConnected;
                    }

                    break;
                default:
                    passOn = true;
                    break;
            }
            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
            {
                DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.Device, LogSource, string.Format("Set parameter {0}, r={1}, passOn={2}.",
                    paramName, result, passOn));
            }
            // Names not handled here are forwarded with both param and paramValue intact, so the
            // base sees the same request.
            return passOn ? base.OnSetParamValue(paramName, param, paramValue) : result;
        }

        /// <summary>
        /// Mirrors OnSetParamValue, reading the same device properties. Values come back boxed:
        /// bool, SsznTriggerModeEnum, SsznExposureEnum, int, SsznImageTypeEnum or double. When
        /// disconnected, paramValue stays null, so callers should check the result before unboxing.
        /// </summary>
        protected override DALMELIO.Models.Base.Specific.Device.ParamResultEnum OnGetParamValue(DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum paramName, object param, out object paramValue)
        {
            paramValue = null;
            bool passOn = false;
            DALMELIO.Models.Base.Specific.Device.ParamResultEnum result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.Ok;
            switch (paramName)
            {
                case DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum.Camera3DIsBatchProcess:
                    if (IsConnected && _sszn3DDevice != null)
                    {
                        paramValue = _sszn3DDevice.IsBatchProcessing;
                    }
                    else
                    {
                        result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.CameraNotConnected;
                    }

                    break;
                case DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum.Camera3DIOTrigger:
                    if (IsConnected && _sszn3DDevice != null)
                    {
                        paramValue = _sszn3DDevice.IOTrigger;
                    }
                    else
                    {
                        result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.CameraNotConnected;
                    }

                    break;
                case DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum.CameraSszn3DTriggerMode:
                    if (IsConnected && _sszn3DDevice != null)
                    {
                        paramValue = _sszn3DDevice.IOTriggerMode;
                    }
                    else
                    {
                        result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.CameraNotConnected;
                    }

                    break;
                case DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum.CameraSszn3DExposure:
                    if (IsConnected && _sszn3DDevice != null)
                    {
                        paramValue = _sszn3DDevice.SsznExposure;
                    }
                    else
                    {
                        result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.CameraNotConnected;
                    }

                    break;
                case DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum.Camera3DProgramNo:
                    if (IsConnected && _sszn3DDevice != null)
                    {
                        paramValue = _sszn3DDevice.ProgramNo;
                    }
                    else
                    {
                        result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.CameraNotConnected;
                    }

                    break;
                case DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum.Camera3DImageType:
                    if (IsConnected && _sszn3DDevice != null)
                    {
                        paramValue = _sszn3DDevice.ImageType;
                    }
                    else
                    {
                        result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.CameraNotConnected;
                    }

                    break;
                case DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum.Camera3DMaxHeight:
                    if (IsConnected && _sszn3DDevice != null)
                    {
                        paramValue = _sszn3DDevice.MaxHeight;
                    }
                    else
                    {
                        result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.CameraNotConnected;
                    }

                    break;
                case DALMELIO.Models.Base.Specific.Device.DeviceParameterEnum.Camera3DMinHeight:
                    if (IsConnected && _sszn3DDevice != null)
                    {
                        paramValue = _sszn3DDevice.MinHeight;
                    }
                    else
                    {
                        result = DALMELIO.Models.Base.Specific.Device.ParamResultEnum.CameraNotConnected;
                    }

                    break;
                default:
                    passOn = true;
                    break;
            }
            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
            {
                DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.Device, LogSource, string.Format("Get parameter {0}, r={1}, passOn={2}.",
                    paramName, result, passOn));
            }

            // For forwarded names the base call assigns paramValue.
            return passOn ? base.OnGetParamValue(paramName, param, out paramValue) : result;
        }
        /// <summary>
        /// Driver availability is read from SSZNHelper's static flag. It is not tied to this
        /// visitor instance.
        /// </summary>
        protected override bool HasDriver()
        {
            return DALMELIO.Services.Zalnovio.Device.Camera3D.SSZN.SSZNHelper.HasDriver;
        }

        /// <summary>
        /// The device is built from the discovered record and its Index. If info is not an
        /// SsznDeviceInfo, the first argument is null while Index is still read through the
        /// interface.
        /// </summary>
        protected override DALMELIO.Models.Base.Specific.Device.IVPCamera3DDevice CreateCamera3DDevice(DALMELIO.Models.Base.Specific.Device.IVPCamera3DInfo info)
        {
            return new Sszn3DDevice(info as SsznDeviceInfo, info.Index);
        }

        /// <summary>
        /// Discovery is delegated to SSZNHelper. Its results feed CreateCamera3DDevice.
        /// </summary>
        protected override IList<DALMELIO.Models.Base.Specific.Device.IVPCamera3DInfo> GetCamera3DInfos()
        {
            return SSZNHelper.GetCameras();
        }

        /// <summary>
        /// Reports how many camera heads are usable. It returns 1 when no device exists yet or
        /// IsCamBOnline is false, and 2 only when a device exists and its second head is online.
        /// </summary>
        public uint GetCameraCount()
        {
            if (_device == null) return 1;
            var isOnline = (_device as Sszn3DDevice).IsCamBOnline;
            if (!isOnline) return 1;
            return 2;
        }
    }
}
namespace DALMELIO.Services.Zalnovio.Device.Camera3D.Keyence
{
    using DALMELIO.Models.Base.Specific.Device;
    /// <summary>
    /// Keyence camera built on Camera3DBase. It uses Keyence3DSetting and Keyence3DVisitor, and
    /// reports UI enablement from the attached device's laser type.
    /// </summary>
    public class Camera3DKeyence : Camera3DBase, IKeyenceCamera, I3DEnumExposureCamera, IParameterControl, ISwitchProgramCamera
    {
        private const string LogSource = "Camera3DKeyence";

        /// <summary>
        /// Assigned only in CreateCamera3DVisitor and null before that. The getters below copy it
        /// to a local, so each reads a single reference even if the field is reassigned meanwhile.
        /// </summary>
        private Keyence3DVisitor _visitor;

        public Camera3DKeyence() : base("Keyence")
        {

        }

        public override DeviceTypeEnum DeviceType
        {
            get
            {
                return DeviceTypeEnum.Camera3DKeyence;
            }
        }

        /// <summary>
        /// Defaults to enabled when no visitor or device exists. It is disabled only when a device
        /// is present and IsLJSLaser is true.
        /// </summary>
        public bool IsSamplingCycleEnabled
        {
            get
            {
                bool isEnabled = true;
                var visitor = this._visitor;
                if (visitor != null)
                {
                    Keyence3DDevice device = visitor.Keyence3DDevice;
                    if (device != null)
                        isEnabled = !device.IsLJSLaser;
                }

                return isEnabled;
            }
        }

        /// <summary>
        /// Uses the same rule as IsSamplingCycleEnabled: enabled unless an attached device reports
        /// IsLJSLaser.
        /// </summary>
        public bool IsBatchPointEnabled
        {
            get
            {
                bool isEnabled = true;
                var visitor = this._visitor;
                if (visitor != null)
                {
                    Keyence3DDevice device = visitor.Keyence3DDevice;
                    if (device != null)
                        isEnabled = !device.IsLJSLaser;
                }

                return isEnabled;
            }
        }

        /// <summary>
        /// Fixed to false for this camera, whatever the device.
        /// </summary>
        public bool IsPixelFormatEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The length of the device's exposure list. Without a visitor or device it is
        /// int.MaxValue, which places no limit. For example, a device exposing 8 exposures gives 8.
        /// </summary>
        public int ExposureNumber
        {
            get
            {
                int exposureNumber = int.MaxValue;
                var visitor = this._visitor;
                if (visitor != null)
                {
                    Keyence3DDevice device = visitor.Keyence3DDevice;
                    if (device != null)
                        exposureNumber = device.Exposures.Length;
                }

                return exposureNumber;
            }
        }

        protected override Camera3DSettingBase CreateCamera3DSetting()
        {
            return new Keyence3DSetting();
        }

        /// <summary>
        /// The visitor is kept in _visitor as well as returned, so the enablement properties above
        /// can reach its Keyence3DDevice.
        /// </summary>
        protected override ICamera3DVisitor CreateCamera3DVisitor()
        {
            _visitor = new Keyence3DVisitor(this);
            return _visitor;
        }

        /// <summary>
        /// When the status is not Off, an empty or null IP fails at once and base.OnInitialize is
        /// not called. Otherwise port, high-speed port and device id are pushed into the visitor
        /// before the base initialize runs, so they are in place for whatever that step does. When
        /// the status is Off, only the base initialize runs.
        /// </summary>
        protected override DeviceResultEnum OnInitialize()
        {
            if (Status != DeviceStatus.Off)
            {
                var setting = Setting as Keyence3DSetting;
                if (string.IsNullOrEmpty(setting.NetSettings.IP)) return DeviceResultEnum.Failed;
                bool first = setting.IsFirstConnect;

                this.TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DPort, setting.NetSettings.Port,"Initialize Set 3D Port");
                this.TrySetParamValueToVisitor(DeviceParameterEnum.CameraKeyence3DHighSpeedPort, setting.HighSpeedPort, "Initialize Set 3D HighSpeedPort");
                this.TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DDeviceId, setting.DeviceId, "Initialize Set 3D DeviceId");

                if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                {
                    DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.Device, LogSource, string.Format("OnInitialize done." +
            "Port={0},HighSpeedPort={1},DeviceId={2}", setting.NetSettings.Port, setting.HighSpeedPort, setting.DeviceId));
                }

                return base.OnInitialize();
            }
            else
            {
                return base.OnInitialize();
            }
        }

        /// <summary>
        /// The base download runs first. The device's program number and trigger mode are then
        /// copied into the setting through the callbacks, which run only if the visitor returns a
        /// value.
        /// </summary>
        protected override void DownloadParamValueFromDevice()
        {
            base.DownloadParamValueFromDevice();
            var setting = this.Setting as Keyence3DSetting;
            this.TryGetParamValueFromVisitor<int>(DeviceParameterEnum.Camera3DProgramNo, (x) => { setting.ProgramNo = x; }, "DownloadParam ProgramNo");
            this.TryGetParamValueFromVisitor<KeyenceTriggerModeEnum>(DeviceParameterEnum.Camera3DTriggerMode, (x) => { setting.KTriggerMode = x; }, "DownloadParam SsznTriggerMode");
            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
            {
                DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.Device, LogSource, string.Format("DownloadParamValueFromDevice done. ProgramNo = {0}, KTriggerMode={1}",
                    setting.ProgramNo, setting.KTriggerMode));
            }
        }

        /// <summary>
        /// The program number is sent to the device before the base upload runs, the reverse of
        /// DownloadParamValueFromDevice. Only ProgramNo is uploaded here; trigger mode is
        /// downloaded but not uploaded.
        /// </summary>
        protected override void UploadParamValueToDevice()
        {
            var setting = this.Setting as Keyence3DSetting;
            this.TrySetParamValueToVisitor<int>(DeviceParameterEnum.Camera3DProgramNo, setting.ProgramNo, "UploadParam ProgramNo");
            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
            {
                DALMELIO.Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.Device, LogSource, string.Format("UploadParamValueToDevice done. ProgramNo = {0}",
                    setting.ProgramNo));
            }

            base.UploadParamValueToDevice();
        }
    }
}
