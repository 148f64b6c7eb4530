/*
 * Abstract base for devices: it holds an identity, a display name, a status, a settings object and
 * a parameter visitor, and it saves and loads these as one XML element. Initialize and
 * UnInitialize check the driver first, and Initialize also checks the license. Each wraps an
 * overridable hook with logging, and shows error messages only at runtime. The constructor builds
 * the setting and visitor through abstract factory methods. Default display names come from
 * DeviceNameGenerator, which numbers devices per module and skips names that other registered
 * devices already use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Core.Times;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device
{
    public abstract class DeviceBase : IDevice, ILicenseData, ISerialize
    {
        public bool IsLicenseEnabled { get; set; } = true;
        public const string SegID = "ID";
        public const string SegKey = "Key";
        public const string SegCName = "CustName";
        public const string SegSequence = "Sequence";
        public const string SegDevice = "Device";
        public const string SegLastStatus = "LastStatus";

        private readonly IDeviceService _deviceService;
        private readonly IMessengerService _messengerService;
        private readonly IZalnovioService _zalnovioService;
        private readonly DALMELIO.Models.Base.Specific.Factory.IDeviceFactoryManager _deviceFactoryManager;

        /// <summary>
        /// Read once, in the static constructor, from the resource entry
        /// FactoryDebug/TryConneteDevice, with false as the default. It gates EnsureDeviceConnected
        /// for every device type.
        /// </summary>
        protected static readonly bool _tryConneteDevice;

        #region Event
        public event EventHandler StatusChanged;
        public event EventHandler<ValueChangedEventArgs<string>> DisplayNameChanged;
        #endregion

        #region Properties

        public abstract DeviceTypeEnum DeviceType { get; }
        public abstract DeviceGroupEnum DeviceGroup { get; }
        public abstract FeatureCodeType FeatureCode { get; }
        public string Id { get; private set; }
        public string Name { get; set; }
        public ToolInfo ToolInfo { get; set; }
        public IDeviceInputSetting Setting { get; private set; }

        #region Status
        /// <summary>
        /// -1 means no sequence yet. DisplayName assigns one lazily, Deserialize restores the saved
        /// one and Serialize writes it, so a generated name like "Cam_3" keeps its number across
        /// save and load.
        /// </summary>
        private int _sequence = -1;
        private DeviceStatus _status = DeviceStatus.None;
        private DeviceStatus _lastStatus = DeviceStatus.None;
        public DeviceStatus Status
        {
            get { return _status; }
            protected set
            {
                // Assigning the current value again raises nothing. A runtime change from Opened
                // to Error shows a generic error popup before the StatusChanged subscribers run.
                if (_status != value)
                {
                    DeviceStatus oldStatus = _status;
                    _status = value;

                    if (oldStatus == DeviceStatus.Opened && value == DeviceStatus.Error && IsRuntime)
                    {
                        PopErrorHappensMsg(string.Empty);
                    }
                    OnStatusChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Set only by Deserialize, from the status that Serialize wrote at save time; changes to
        /// Status during the session leave it untouched.
        /// </summary>
        public DeviceStatus LastStatus
        {
            get { return _lastStatus; }
        }
        #endregion

        #region DisplayName
        private string _customizedName;
        public string CustomizedName
        {
            get { return _customizedName; }
            set
            {
                // The old name is read through DisplayName, so it may be the generated form. The
                // new name passed to the event is the raw customized value, which can be empty
                // even though the displayed name falls back to the generated one.
                var oldName = DisplayName;
                _customizedName = value;
                OnDisplayNameChanged(oldName, _customizedName);
            }
        }

        public string DisplayName
        {
            get
            {
                // Reading this requires ToolInfo to be set. With an empty customized name, a
                // translated key "Cam" and sequence 3, the result is "Cam_3".
                if (string.IsNullOrEmpty(CustomizedName))
                {
                    if (_sequence < 0)
                    {
                        _sequence = DeviceNameGenerator.Instance.GenerateSequence(ToolInfo.Key.Translate(), Id);
                    }

                    return $"{ToolInfo.Key.Translate()}_{_sequence}";
                }

                return CustomizedName;
            }
            set { CustomizedName = value; }
        }
        #endregion

        public string LastErrorMessage { get; protected set; }

        protected int Sequence
        {
            get { return _sequence; }
        }

        public IDeviceVisitor Visitor { get; }

        /// <summary>
        /// True in every service state except Editing; it decides whether failures raise user
        /// popups.
        /// </summary>
        public bool IsRuntime => _zalnovioService.Status != RunningStatus.Editing;

        public bool HasDriver => _deviceFactoryManager.DeviceDriverManager.IsDriverInstalled(this.ToolInfo.Key);
        #endregion

        #region Constructor
        static DeviceBase()
        {
            _tryConneteDevice = ResourceManager.GetValue<bool>("FactoryDebug", "TryConneteDevice", false);
        }

        /// <summary>
        /// CreateSetting and CreateVisitor run from this base constructor, before the body of any
        /// derived constructor has run, so overrides can rely only on field initializers and the
        /// base state set above.
        /// </summary>
        public DeviceBase(string name)
        {
            Name = name;
            Id = IDGenerator.Instance.Generator(IdType.Device);

            _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
            _messengerService = ServiceManager.Instance.GetService<IMessengerService>();
            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            _deviceFactoryManager = DALMELIO.Core.ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.Factory.IDeviceFactoryManager>();

            Setting = CreateSetting();
            Visitor = CreateVisitor();
        }
        #endregion

        #region Serialize
        /// <summary>
        /// CustomizedName is assigned first, and its setter reads DisplayName for the old name.
        /// With an empty name this can draw a sequence from the generator using the
        /// constructor-made Id, and the saved sequence then overwrites _sequence.
        /// </summary>
        public virtual void Deserialize(XElement ele)
        {
            CustomizedName = XmlHelper.GetAttributeValue(ele, SegCName, "");
            // Falls back to the constructor-generated Id when the attribute is absent; the
            // resulting Id is then passed to IDGenerator.SetId.
            Id = XmlHelper.GetAttributeValue(ele, SegID, Id);
            _sequence = XmlHelper.GetAttributeValue(ele, SegSequence, -1);
            IDGenerator.Instance.SetId(IdType.Device, Id);
            (Setting as ISerialize)?.Deserialize(ele.Element(nameof(Setting)));
            _lastStatus = XmlHelper.GetAttributeValue(ele, SegLastStatus, DeviceStatus.None);

            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.ZALNOVIO, nameof(DeviceBase), XmlHelper.GetAttributeValue(ele, SegKey, string.Empty), $"Deserialize Name={CustomizedName},LastStatus={_lastStatus}");
            }
        }

        /// <summary>
        /// Status is stored under the LastStatus attribute, which Deserialize reads back into
        /// LastStatus. The Key attribute is read back only for the debug log, and the settings
        /// child is restored only if its element is named Setting.
        /// </summary>
        public virtual XElement Serialize()
        {
            var ele = new XElement(SegDevice);
            ele.SetAttributeValue(SegID, Id);
            ele.SetAttributeValue(SegKey, ToolInfo.Key);
            ele.SetAttributeValue(SegCName, CustomizedName);
            ele.SetAttributeValue(SegSequence, _sequence);
            ele.SetAttributeValue(SegLastStatus, Status);
            if (Setting != null)
            {
                ele.Add(Setting.Serialize());
            }

            if (RunningLog.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.ZALNOVIO, nameof(DeviceBase), ToolInfo.Key, $"Serialize Name={CustomizedName},LastStatus={Status}");
            }
            return ele;
        }

        #endregion
        /// <summary>
        /// Public route to the protected Status setter, so the popup rule and StatusChanged still
        /// apply.
        /// </summary>
        public void UpdateStatus(DeviceStatus status)
        {
            this.Status = status;
        }

        #region Work
        public virtual void Dispose()
        {
            //nothing inside.Its subClass can override this for their freeing works.
        }
        /// <summary>
        /// The order is: driver check, then license check, then the OnInitialize hook. In the base,
        /// only a missing driver changes Status (to Error); a missing license returns NoLicense and
        /// leaves Status as it was. An exception from the hook returns Failed; any other
        /// non-Success result from the hook is returned as is, after a runtime popup.
        /// </summary>
        public DeviceResultEnum Initialize()
        {
            double startTime = CpuClock.Current;
            if (RunningLog.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.ZALNOVIO, DisplayName, "Initialize Starting");
            }

            if (!this.HasDriver)
            {
                if (RunningLog.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.ZALNOVIO, DisplayName, "Initialize Failed Since DriverNotInstalled");
                }
                this.Status = DeviceStatus.Error;
                return DeviceResultEnum.DriverNotInstalled;
            }
            if (CheckPermission() != DeviceLicensePermissionEnum.LicenseOK)
            {
                if (IsRuntime)
                {
                    var msg = "Device.InitializeFailedSinceNoLicense".Translate();
                    msg = string.Format(msg, DisplayName);
                    PopMessage(msg);
                }

                if (RunningLog.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.ZALNOVIO, DisplayName, "Initialize Failed Since NoLicense");
                }
                return DeviceResultEnum.NoLicense;
            }

            var rs = DeviceResultEnum.Success;
            // Cleared before the hook so that the failure text shown below comes only from this
            // attempt; the hook may set it.
            LastErrorMessage = string.Empty;
            try
            {
                rs = OnInitialize();
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.Message;
                var msg = "Device.InitializeFailed".Translate();
                msg = string.Format(msg, DisplayName, ex);
                // The code string is joined directly in front of the translated text, and the same
                // code is given to the error log.
                msg = "0x00700000" + msg;
                if (IsRuntime)
                {
                    PopMessage(msg);
                }
                RunningLog.WriteError(VPModule.ZALNOVIO,DeviceType.ToString(), DisplayName, "0x00700000", $"Ex:{ex}");

                return DeviceResultEnum.Failed;
            }

            if (rs != DeviceResultEnum.Success)
            {
                if (IsRuntime)
                {
                    var msg = "Device.InitializeFailed".Translate();
                    // Failure text falls back in order: LastErrorMessage, then the visitor's
                    // LastErrorMessgae parameter, then the translated "ConnectFailed". A non-empty
                    // value is itself used as a translation key.
                    string pError = LastErrorMessage;
                    if (string.IsNullOrEmpty(pError))
                    {
                        Visitor.GetParamValue(DeviceParameterEnum.LastErrorMessgae, out pError);
                    }
                    if (string.IsNullOrEmpty(pError))
                    {
                        pError = "ConnectFailed".Translate();
                    }
                    else
                    {
                        pError = pError.Translate();
                    }

                    msg = string.Format(msg, DisplayName, pError);
                    msg = "0x00700001" + msg;
                    PopMessage(msg);
                    RunningLog.WriteError(VPModule.ZALNOVIO,DeviceType.ToString(), DisplayName, "0x00700001",$" msg= {msg}, r={rs}");

                }
            }

            if (RunningLog.IsInfoEnable)
            {
                // CpuClock values are scaled by 1000 for milliseconds, so a difference of 0.25
                // logs as 250 ms.
                RunningLog.WriteInfo(VPModule.ZALNOVIO, DisplayName, $"Device ID={Id} Initialize Finished. Status={Status},TimeUsed={(CpuClock.Current - startTime)*1000} ms");
            }
            return rs;
        }

        /// <summary>
        /// No license check here. When the hook returns, Status becomes None and LastErrorMessage
        /// is cleared whatever result it gave. When the hook throws, Status stays unchanged, Failed
        /// is returned and no popup is shown.
        /// </summary>
        public DeviceResultEnum UnInitialize()
        {
            double startTime = CpuClock.Current;
            if (RunningLog.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.ZALNOVIO, DisplayName, "UnInitialize Starting");
            }

            if (!this.HasDriver)
            {
                this.Status = DeviceStatus.Error;
                if (RunningLog.IsWarningEnable)
                {
                    RunningLog.WriteWarning(VPModule.ZALNOVIO, DisplayName, "UnInitialize Failed Since DriverNotInstalled");
                }
                return DeviceResultEnum.DriverNotInstalled;
            }
            var rs = DeviceResultEnum.Success;
            try
            {
                rs = OnUnInitialize();
                LastErrorMessage = string.Empty;
                this.Status = DeviceStatus.None;
            }
            catch (Exception ex)
            {
                rs = DeviceResultEnum.Failed;
                RunningLog.WriteError(VPModule.ZALNOVIO,DeviceType.ToString(), DisplayName, "0x00700002", $"Ex:{ex}");

            }
            if (RunningLog.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.ZALNOVIO, DisplayName, $"Device ID={Id} UnInitialize Finished. r={rs}.TimeUsed={(CpuClock.Current - startTime) * 1000} ms");
            }
            return rs;
        }

        /// <summary>
        /// A null or empty errorMsg fills the second format slot with an empty string; otherwise
        /// the text is translated as a key first.
        /// </summary>
        public void PopErrorHappensMsg(string errorMsg)
        {
            var msg = "Device.ErrorHappens".Translate();
            if (string.IsNullOrEmpty(errorMsg))
            {
                errorMsg = string.Empty;
            }
            else
            {
                errorMsg = errorMsg.Translate();
            }
            msg = string.Format(msg, DisplayName, errorMsg);
            PopMessage(msg);
        }

        public void PopMessage(string errorMsg)
        {
            // Fetches the messenger from ServiceManager on each call and posts an Error message
            // with DisplayName as the sender.
            ServiceManager.Instance.GetService<IMessengerService>().AddMessage(DisplayName, errorMsg, MessageType.Error, SenderType.Device);
        }


        /// <summary>
        /// Returns true only when the visitor reports Success; on any other result paramValue holds
        /// whatever the visitor left there.
        /// </summary>
        protected bool TryGetParamValueFromVisitor<T>(DeviceParameterEnum paramName, object param, out T paramValue, string debugInfo)
        {
            return (Visitor.GetParamValue(paramName, param, out paramValue) == ParamResultEnum.Success);
        }
        /// <summary>
        /// Uses a null extra parameter, and invokes action only on success; a null action is
        /// allowed.
        /// </summary>
        protected bool TryGetParamValueFromVisitor<T>(DeviceParameterEnum paramName, Action<T> action, string debugInfo)
        {
            T paramValue;
            bool ret = TryGetParamValueFromVisitor(paramName, null, out paramValue, debugInfo);
            if (ret)
            {
                if (action != null) action.Invoke(paramValue);
            }
            return ret;
        }

        protected bool TrySetParamValueToVisitor<T>(DeviceParameterEnum paramName, T paramValue, object param, string debugInfo)
        {
            return (Visitor.SetParamValue<T>(paramName, param, paramValue) == ParamResultEnum.Success);
        }
        protected bool TrySetParamValueToVisitor<T>(DeviceParameterEnum paramName, T paramValue, string debugInfo)
        {
            return TrySetParamValueToVisitor<T>(paramName, paramValue, null, debugInfo);
        }

        /// <summary>
        /// Default hooks report Success without doing anything, so a subclass that overrides
        /// neither passes Initialize as soon as the driver and license checks succeed.
        /// </summary>
        protected virtual DeviceResultEnum OnInitialize()
        {
            return DeviceResultEnum.Success;
        }

        protected virtual DeviceResultEnum OnUnInitialize()
        {
            return DeviceResultEnum.Success;
        }

        #region Event Trigger
        protected virtual void OnStatusChanged(EventArgs e)
        {
            // A null argument becomes EventArgs.Empty, so handlers never receive null.
            if (e == null) e = EventArgs.Empty;
            StatusChanged?.Invoke(this, e);
        }
        #endregion

        protected abstract DALMELIO.Models.Base.Specific.Device.IDeviceInputSetting CreateSetting();
        protected abstract DALMELIO.Models.Base.Specific.Device.Visitors.IDeviceVisitor CreateVisitor();
        /// <summary>
        /// 尝试自动连接设备
        /// </summary>
        protected void EnsureDeviceConnected()
        {
            // Reconnects only when the device is not Opened and the static flag is on. The result
            // of Initialize is discarded, but its popups and status change still happen.
            if (Status != DeviceStatus.Opened && _tryConneteDevice)
            {
                Initialize();
            }
        }

        /// <summary>
        /// 尝试重置参数
        /// </summary>
        public void ResetSettings()
        {
            OnResetSettings();
        }

        /// <summary>
        /// Relies on Setting being non-null, that is, on CreateSetting having returned an object.
        /// </summary>
        protected virtual void OnResetSettings()
        {
            Setting.Reset();
        }
        #endregion

        #region Helper
        #region Name
        protected virtual void OnDisplayNameChanged(string oldName, string newName)
        {
            DisplayNameChanged?.Invoke(this, new ValueChangedEventArgs<string>(oldName, newName));
        }

        #region Permission Method

        private DeviceLicensePermissionEnum CheckPermission()
        {
            return DALMELIO.Core.ServiceManager.Instance.GetService<IDeviceService>().CheckDeviceInitializePermission(this);
        }
        #endregion

        #endregion
        /// <summary>
        /// Uses the same rule as the DisplayName getter, but the generated sequence is not stored.
        /// Each call with sequence -1 therefore draws a new number, for example "Cam_2" and then
        /// "Cam_3".
        /// </summary>
        public static string GetDisplayName(ToolInfo tool, string id, int sequence, string customizedName)
        {
            if (string.IsNullOrEmpty(customizedName))
            {
                if (sequence < 0)
                {
                    sequence = DeviceNameGenerator.Instance.GenerateSequence(tool.Key.Translate(), id);
                }

                return $"{tool.Key.Translate()}_{sequence}";
            }

            return customizedName;
        }
        public void TryEnsureDeviceConnect()
        {
            EnsureDeviceConnected();
        }
        #endregion
    }
    /// <summary>
    /// Immutable outcome; the defaults describe a success with an empty message.
    /// </summary>
    public class DeviceRunResultBase : IDeviceRunResult
    {
        public DeviceRunResultBase(bool isSuccess = true, string errorMsg = "")
        {
            IsSuccess = isSuccess;
            ErrorMsg = errorMsg;
        }

        public bool IsSuccess { get; private set; }

        public string ErrorMsg { get; private set; }
    }

    #region DeviceNameGenerator
    /// <summary>
    /// Process-wide singleton, created lazily under double-checked locking.
    /// </summary>
    public class DeviceNameGenerator
    {
        private IDeviceService _deviceService;
        private static DeviceNameGenerator _instance = null;
        private static object _locker = new object();
        public static DeviceNameGenerator Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new DeviceNameGenerator();
                        }
                    }
                }
                return _instance;
            }
        }

        #region Constructor
        /// <summary>
        /// Maps a translated module name to the next candidate number; an unseen module starts at
        /// 1.
        /// </summary>
        Dictionary<string, int> _nameSequence = new Dictionary<string, int>();
        /// <summary>
        /// IDs currently being named. The collision check below reads other devices' DisplayName,
        /// which can re-enter GenerateSequence on the same thread because lock is reentrant.
        /// Excluding these IDs keeps such nested calls from reading the name of a device that is
        /// still being named, which would recurse again.
        /// </summary>
        private readonly HashSet<string> _generatingIds = new HashSet<string>();
        private DeviceNameGenerator()
        {
            _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
        }
        #endregion

        #region Method
        /// <summary>
        /// With no history, module "Cam" starts at 1. If another device already shows "Cam_1", the
        /// loop moves to 2 and the method returns 2, storing 3 as the next candidate. Numbers are
        /// never handed out twice, even after a device is removed.
        /// </summary>
        public int GenerateSequence(string moduleName, string deviceID)
        {
            int resultSequence = 0;
            string name = "";

            lock (_nameSequence)
            {
                if (_nameSequence.ContainsKey(moduleName) == false)
                {
                    _nameSequence.Add(moduleName, 1);
                }

                int seq = _nameSequence[moduleName];
                name = string.Format("{0}_{1}", moduleName, seq);
                // Add returns false in a nested call for an ID that is already in the set, so the
                // finally block removes only what this call added.
                bool added = _generatingIds.Add(deviceID);
                try
                {

                // Skips numbers whose name is already used by another device. The device being
                // named, and any device whose name is still being generated, is excluded.
                while (_deviceService != null && _deviceService.Devices.Any(
                    p => p.Id != deviceID && !_generatingIds.Contains(p.Id) && p.DisplayName == name))
                {
                    seq++;
                    name = $"{moduleName}_{seq}";
                }
                }
                finally
                {
                    if (added)
                    {
                        _generatingIds.Remove(deviceID);
                    }
                }

                resultSequence = seq;
                _nameSequence[moduleName] = ++seq;
            }

            return resultSequence;
        }
        #endregion
    }
    #endregion
}
