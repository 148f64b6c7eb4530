/*
 * Provides the shared lifecycle, direct read and write paths, and scan control for PLC devices,
 * leaving protocol specifics to subclasses through the Create* factories and the abstract Read and
 * Write. Initialization pushes protocol, model and start settings into the visitor, marks the
 * device Opened only when the visitor confirms the start, and then starts the scanner;
 * uninitialization reverses this. Each ...Directly method sends its transfer through the visitor
 * inside a PlcPerfDebug scope that counts pending operations and can log timing. Each instance
 * keeps one scanner and one write-lock object for its whole life, while the logging and lock
 * switches are read once per process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Times;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
 
namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    public abstract class PlcDeviceAbstractBase : DeviceBase, IPLC
    {
        #region Static Fields
        /// <summary>
        /// These switches are read once from the "PLC" configuration section by the static
        /// constructor, with false passed as the default for each.
        /// </summary>
        private static readonly bool _LogReadPerformance;
        private static readonly bool _LogWritePerformance;
        private static readonly bool _IsUseWriteLock;
        /// <summary>
        /// Exposed so PlcPerfDebug can decide whether to log its pending-operation counters.
        /// </summary>
        public static bool LogReadPerformance { get { return _LogReadPerformance; } }
        public static bool LogWritePerformance { get { return _LogWritePerformance; } }
        #endregion
        #region  Ctor
        static PlcDeviceAbstractBase()
        {
            _LogReadPerformance = ResourceManager.GetValue<bool>("PLC", "LogReadPerformance", false);
            _LogWritePerformance = ResourceManager.GetValue<bool>("PLC", "LogWritePerformance", false);
            _IsUseWriteLock = ResourceManager.GetValue<bool>("PLC", "IsUseWriteLock", false);
        }
        /// <summary>
        /// CreateScanner runs here, during base construction and before the derived constructor
        /// body has run, so an override must not depend on state set in that body.
        /// </summary>
        protected PlcDeviceAbstractBase(string name) : base(name)
        {
            _plcPerfTest = new PlcPerfDebug();
            _scanner = CreateScanner();
        }
        #endregion
        #region Fields
        /// <summary>
        /// Monitor object handed to Locker by LockOnWrite; every caller of LockOnWrite on this
        /// instance shares it.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Counts in-flight reads and writes for this device across threads; each ...Directly call
        /// opens one scope on it.
        /// </summary>
        protected PlcPerfDebug _plcPerfTest;
        private readonly PlcScannerAbstract _scanner;
        #endregion
        #region Override DeviceBase
        /// <summary>
        /// Sealed so that every PLC setting carries the Profinet value reported by the subclass,
        /// stamped onto the newly created setting.
        /// </summary>
        protected sealed override IDeviceInputSetting CreateSetting()
        {
            var setting = CreatePLCSetting();
            setting.Profinet = Profinet;
            return setting;
        }
        protected sealed override IDeviceVisitor CreateVisitor()
        {
            return CreatePLCVisitor();
        }
        /// <summary>
        /// When the device is already Opened, this only logs and returns Success. Otherwise
        /// protocol and model reach the visitor before the start request, and the start flag is
        /// then read back. The reconnect parameters are sent before that check, so they are applied
        /// even when the start fails. Status becomes Opened only on a confirmed start, and it must
        /// be set before StartScan so that OnCanStartScan lets the scanner run.
        /// </summary>
        protected override DeviceResultEnum OnInitialize()
        {
            var settings = this.Setting as PLCInputSettingAbstractBase;
            if (this.Status != DeviceStatus.Opened)
            {
                this.TrySetParamValueToVisitor(DeviceParameterEnum.PLCCommunicationType, settings.CommunicationProtocol, "Initialize Set CommunicationType");
                this.TrySetParamValueToVisitor(DeviceParameterEnum.PLCModel, settings.Model, "Initialize Set Model");
                this.TrySetParamValueToVisitor(DeviceParameterEnum.PLCStart, true, "Initialize StartPLC");
                this.TryGetParamValueFromVisitor(DeviceParameterEnum.PLCStart, null, out bool plcStart, "Initialize Get PLCStart");
                this.TrySetParamValueToVisitor(DeviceParameterEnum.ReConnectInterval, settings.ReConnectInterval, "Initialize set ReConnectInterval");
                this.TrySetParamValueToVisitor(DeviceParameterEnum.ReConnecTimes, settings.ReConnecTimes, "Initialize Set ReConnecTimes");
                if (plcStart == false) { return DeviceResultEnum.Failed; }
                this.Status = DeviceStatus.Opened;
                StartScan();
            }
            if (InstanceLogBase.IsDebugEnable) { RunningLog.WriteDebug(VPModule.System, nameof(PlcDeviceAbstractBase), "OnInitialize done."); }
            return DeviceResultEnum.Success;
        }
        /// <summary>
        /// Acts only when the device is Opened. The scanner is stopped whatever the visitor
        /// reports, but Status drops to None only when PLCStart reads back false. Otherwise Failed
        /// is returned and the device stays Opened, so a later call repeats the stop.
        /// </summary>
        protected override DeviceResultEnum OnUnInitialize()
        {
            if (this.Status == DeviceStatus.Opened)
            {
                //关闭PLC
                this.TrySetParamValueToVisitor(DeviceParameterEnum.PLCStart, false, "UnInitialize Stop PLC");
                this.TryGetParamValueFromVisitor(DeviceParameterEnum.PLCStart, null, out bool plcStart, "UnInitialize Get PLCStart");

                StopScan();

                if (plcStart == false)
                {
                    Status = DeviceStatus.None;
                }
                else
                {
                    return DeviceResultEnum.Failed;
                }
            }
            if (InstanceLogBase.IsDebugEnable) { RunningLog.WriteDebug(VPModule.System, nameof(PlcDeviceAbstractBase), "OnUnInitialize done."); }
            return DeviceResultEnum.Success;
        }


        #endregion
        #region Abstract/Virtual Method
        protected abstract PlcScannerAbstract CreateScanner();
        protected abstract PLCInputSettingAbstractBase CreatePLCSetting();
        protected abstract IPLCVisitor CreatePLCVisitor();
        public abstract object Read(IPlcDataInfo info);
        public abstract bool Write(IPlcDataInfo info, object value);
        protected PlcScannerAbstract Scanner => _scanner;
        /// <summary>
        /// A direct cast, so it throws InvalidCastException if Setting is not a
        /// PLCInputSettingAbstractBase.
        /// </summary>
        protected PLCInputSettingAbstractBase PlcSetting => (PLCInputSettingAbstractBase)Setting;
        public abstract PLCProfinetEnum Profinet { get; }
        #endregion

        #region Public Method

        public sealed override DeviceGroupEnum DeviceGroup => DeviceGroupEnum.PLC;
        public sealed override FeatureCodeType FeatureCode => FeatureCodeType.LP_EFUSE_STATION;
        /// <summary>
        /// These properties call into the setting on every access instead of holding a result.
        /// </summary>
        public ICollection<IPlcDataInfo> AddressInfos => PlcSetting.GetAllValidDataInfos();
        public ICollection<IPlcDataInfo> ReadAddressInfos => PlcSetting.GetReadDataInfos();
        public ICollection<IPlcDataInfo> WriteAddressInfos => PlcSetting.GetWriteDataInfos();
        public bool Contains(string addressID)
        {
            return PlcSetting.Contains(addressID);
        }
        public event AddressChangedHandler AddressChanged;
        /// <summary>
        /// 地址变化事件，用于告诉上层业务
        /// </summary>
        /// <param name="info"></param>
        public void RaiseAddressChanged(IPlcDataInfo info)
        {
            // Handlers receive only the address ID, not the data info itself; info must not be
            // null here.
            AddressChanged?.Invoke(this, info.ID);
        }
        /// <summary>
        /// 强制读取PLC（不启用扫描也直接读取）
        /// </summary>
        protected internal bool ReadDirectly(IPlcDataInfo info, out object value)
        {
            // value stays null unless the visitor returns Ok, so callers must test the return
            // value rather than value. The elapsed time taken from CpuClock covers only the
            // visitor call, while the perf scope also spans the logging.
            value = null;
            EnsureDeviceConnected();
            if (InstanceLogBase.IsDebugEnable) { RunningLog.WriteDebug(VPModule.System, nameof(PlcDeviceAbstractBase), $"ReadDirectly address ={info?.Name}."); }
            // The scope increments the pending-read counter now and decrements it when the using
            // block exits, including when an exception is thrown.
            using (_plcPerfTest.StartPerf(GetIPlcDataInfoDescription(info) ?? "", true))
            {
                var readSw = CpuClock.Now;
                var result = this.Visitor.GetParamValue(DeviceParameterEnum.ReadData, info, out var readValue);

                var readTimeConsume = readSw.TotalMilliSeconds;
                if (_LogReadPerformance)
                    Logger.ForceWriteLine($"[Plc] [{this.DisplayName}] ReadPlc '{GetIPlcDataInfoDescription(info)}' TimeUsed:{readTimeConsume} ms. Result:{result}. ReadData:({DataHelper.FormatToString(readValue, ",")})");
                if (InstanceLogBase.IsDebugEnable) { RunningLog.WriteDebug(VPModule.System, DisplayName, $"ReadPlc '{GetIPlcDataInfoDescription(info)}' TimeUsed:{readTimeConsume} ms. Result:{result}. ReadData:({DataHelper.FormatToString(readValue, ",")})"); }
                if (result == ParamResultEnum.Ok) { value = readValue; }

                return result == ParamResultEnum.Ok;
            }
        }
        /// <summary>
        /// 强制写入PLC（不启用扫描也直接写入）
        /// </summary>
        protected internal bool WriteDirectly(IPlcDataInfo info, object value)
        {
            // Follows the same flow as ReadDirectly but goes through SetParamValue; the value is
            // passed on unchanged, and success depends only on the visitor's result.
            EnsureDeviceConnected();
            if (InstanceLogBase.IsDebugEnable) { RunningLog.WriteDebug(VPModule.System, nameof(PlcDeviceAbstractBase), $"WriteDirectly address ={info?.Name}."); }
            using (_plcPerfTest.StartPerf(GetIPlcDataInfoDescription(info) ?? "", false))
            {
                var writeSw = CpuClock.Now;
                var result = Visitor.SetParamValue(DeviceParameterEnum.WriteData, value, info);

                var writeTimeConsume = writeSw.TotalMilliSeconds;
                if (_LogWritePerformance)
                    Logger.ForceWriteLine($"[Plc] [{this.DisplayName}] WritePlc '{GetIPlcDataInfoDescription(info)}' TimeUsed:{writeTimeConsume} ms. Result:{result}. WriteData:({DataHelper.FormatToString(value, ",")})");
                if (InstanceLogBase.IsDebugEnable) { RunningLog.WriteDebug(VPModule.System, DisplayName, $"WritePlc '{GetIPlcDataInfoDescription(info)}' TimeUsed:{writeTimeConsume} ms. Result:{result}. WriteData:({DataHelper.FormatToString(value, ",")})"); }
                return result == ParamResultEnum.Ok;
            }
        }
        /// <summary>
        /// Sends all addresses and values to the visitor in one SetParamValue call, with infos and
        /// values paired by position. infos must not be null, because its Length is read directly
        /// outside the null-conditional debug message. Descriptions and formatted values are built
        /// only when a logging switch is on.
        /// </summary>
        protected internal bool MultipleWriteDirectly(PLCInfo[] infos, object[] values)
        {
            EnsureDeviceConnected();
            if (InstanceLogBase.IsDebugEnable) { RunningLog.WriteDebug(VPModule.System, nameof(PlcDeviceAbstractBase), $"MultipleWriteDirectly address number={infos?.Length}."); }
            using (_plcPerfTest.StartPerf($"MultipleWritePlc Num='{infos.Length}'", false))
            {
                var writeSw = CpuClock.Now;
                var result = Visitor.SetParamValue(DeviceParameterEnum.WriteData, values, infos);
                var writeTimeConsume = writeSw.TotalMilliSeconds;
                if (_LogWritePerformance)
                {
                    var Desc = string.Join(";", infos.Select(GetIPlcDataInfoDescription).ToArray());
                    var values_less = string.Join(";", values.Select(x => DataHelper.FormatToString(x, ",")).ToArray());
                    Logger.ForceWriteLine($"[Plc] [{this.DisplayName}] MultipleWritePlc Num='{infos.Length}',Desc='({Desc})', TimeUsed:{writeTimeConsume} ms. Result:{result}. WriteData:({values_less})");
                }
                if (InstanceLogBase.IsDebugEnable)
                {
                    var Desc = string.Join(";", infos.Select(GetIPlcDataInfoDescription).ToArray());
                    var values_less = string.Join(";", values.Select(x => DataHelper.FormatToString(x, ",")).ToArray());
                    RunningLog.WriteDebug(VPModule.System, DisplayName, $"MultipleWritePlc Num='{infos.Length}' Desc='({Desc})' TimeUsed:{writeTimeConsume} ms. Result:{result}. WriteData:({values_less})");
                }
                return result == ParamResultEnum.Ok;
            }
        }
        /// <summary>
        /// The visitor returns a single object, which is cast to object[], and values is assigned
        /// only on Ok. The log lines use an empty array when the visitor yields null, so a failed
        /// read still produces a readable log entry.
        /// </summary>
        protected internal bool MultipleReadDirectly(PLCInfo[] infos, out object[] values)
        {
            values = null;
            EnsureDeviceConnected();
            if (InstanceLogBase.IsDebugEnable) { RunningLog.WriteDebug(VPModule.System, nameof(PlcDeviceAbstractBase), $"MultipleReadDirectly address number={infos?.Length}."); }
            using (_plcPerfTest.StartPerf($"MultipleReadPlc Num='{infos.Length}'", true))
            {
                var readSw = CpuClock.Now;
                var result = Visitor.GetParamValue(DeviceParameterEnum.ReadData, infos, out var value);

                var readTimeConsume = readSw.TotalMilliSeconds;
                if (_LogReadPerformance)
                {
                    var Desc = string.Join(";", infos.Select(GetIPlcDataInfoDescription).ToArray());
                    var values_less = string.Join(";", ((object[])value ?? new object[0]).Select(x => DataHelper.FormatToString(x, ",")).ToArray());
                    Logger.ForceWriteLine($"[Plc] [{this.DisplayName}] MultipleReadPlc Num='{infos.Length}'. Desc='({Desc})', TimeUsed:{readTimeConsume} ms. Result:{result}.ReadData:({values_less})");
                }
                if (InstanceLogBase.IsDebugEnable)
                {
                    var Desc = string.Join(";", infos.Select(GetIPlcDataInfoDescription).ToArray());
                    var values_less = string.Join(";", ((object[])value ?? new object[0]).Select(x => DataHelper.FormatToString(x, ",")).ToArray());
                    RunningLog.WriteDebug(VPModule.System, DisplayName, $"MultipleReadPlc Num='{infos.Length}'. Desc='({Desc})', TimeUsed:{readTimeConsume} ms. Result:{result}.ReadData:({values_less})");
                }
                if (result == ParamResultEnum.Ok) { values = (object[])value; }

                return result == ParamResultEnum.Ok;
            }
        }

        /// <summary>
        /// Starts the scanner only when OnCanStartScan allows it; calling this while the scanner is
        /// running has no effect because OnStartScan checks IsRunning.
        /// </summary>
        public void StartScan()
        {
            if (this.OnCanStartScan())
            {
                this.OnStartScan();
            }
        }
        public void StopScan()
        {
            OnStopScan();
        }
        protected virtual void OnStopScan()
        {
            _scanner?.Stop();
        }
        protected virtual void OnStartScan()
        {
            if (_scanner != null && _scanner.IsRunning == false)
            {
                _scanner.Start();
            }
        }
        /// <summary>
        /// An Opened device may always scan. Otherwise scanning is allowed only when a scanner
        /// exists and holds at least one item, so a null scanner or a count of 0 gives false.
        /// </summary>
        protected virtual bool OnCanStartScan()
        {
            if (Status != DeviceStatus.Opened)
            {
                return (_scanner?.ScanItemsCount ?? 0) > 0;
            }
            return true;
        }
        /// <summary>
        /// 获取地址描述
        /// </summary>
        /// <param name="plcDataInfo"></param>
        /// <returns></returns>
        public virtual string GetIPlcDataInfoDescription(IPlcDataInfo plcDataInfo)
        {
            // Without a model, the text is Name_Length_TypeName; for example, a one-element
            // address named Speed whose type maps to Int32 gives "Speed_1_Int32".
            if (plcDataInfo == null) { return string.Empty; }
            var plc = PlcSetting;
            var plcType = plcDataInfo.DataType;
            var dataType = PLCHelper.GetType(plcType);
            if (plc.Model == PLCModelEnums.None)
            {
                return $"{plcDataInfo.Name}_{plcDataInfo.Length}_{dataType.Name}";
            }
            // With a model, address infos use the area description and the model's type
            // description, falling back to the enum name when no description matches. For area
            // description "A", address "10" and length 2, the result is Name_A10_2_TypeDesc, while
            // OpcUa leaves out the area so the address stands alone.
            var model = PLCConfig.Instance.Models[plc.Model];
            var plcAddressInfo = plcDataInfo as IPlcDataAddressInfo;
            if (plcAddressInfo != null)
            {
                var area = model.Areas.FirstOrDefault(x => x.Area == plcAddressInfo.DataArea);
                var plcTypeStr = area.DataTypes.FirstOrDefault(x => x.DataType == plcType)?.Description ?? plcType.ToString();
                if (plc.Model == PLCModelEnums.OpcUa)
                {
                    return $"{plcDataInfo.Name}_{plcAddressInfo.Address}_{plcDataInfo.Length}_{plcTypeStr}";
                }
                return $"{plcDataInfo.Name}_{area.Description}{plcAddressInfo.Address}_{plcDataInfo.Length}_{plcTypeStr}";
            }
            // Infos that are not address infos fall back to the same format used when there is no
            // model.
            return $"{plcDataInfo.Name}_{plcDataInfo.Length}_{dataType.Name}";
        }
        protected void RaiseIPlcDataInfoCallback(IPlcDataInfo info, bool isSuccess, object value, PlcCallbackValueEventArgs.CallbackModeEnum callbackMode)
        {
            info.RaiseCallbackEvent(new PlcCallbackValueEventArgs(isSuccess, value, callbackMode));
        }
        /// <summary>
        /// Pairs infos and values by index, so values needs at least infos.Length entries. Each
        /// callback reports failure for its own entry when that value is null, even if the batch
        /// succeeded. Nothing is raised when either array is null.
        /// </summary>
        protected void RaiseIPlcDataInfosCallback(IPlcDataInfo[] infos, object[] values, bool isSuccess, PlcCallbackValueEventArgs.CallbackModeEnum callbackMode)
        {
            if (infos != null && values != null)
            {
                for (int i = 0; i < infos.Length; i++)
                {
                    var info_ = infos[i];
                    var value_ = values[i];
                    RaiseIPlcDataInfoCallback(info_, isSuccess && value_ != null, value_, callbackMode);
                }
            }
        }
        #endregion

        #region MultiThread

        /// <summary>
        /// 同一个PLC，同一个货板扫描任务处理时不允许写PLC
        /// </summary>
        /// <returns></returns>
        public IDisposable LockOnWrite()
        {
            // When the switch is off, an EmptyLocker is returned, so callers can always wrap
            // writes in a using block without checking the setting.
            if (_IsUseWriteLock)
            {
                return new Locker(_lock, -1, "LockOnPlcWrite");
            }
            return new EmptyLocker();
        }

        #endregion
        /// <summary>
        /// Does a case-insensitive substring search on name or address; for example, "temp" matches
        /// the name "MotorTemp" even if the address does not contain it. A null or empty condition
        /// never matches, and neither does an info with both fields null.
        /// </summary>
        public virtual bool Match(string contion, IPlcDataInfo info)
        {
            if (string.IsNullOrEmpty(contion) || info == null)
            {
                return false;
            }
            var name = info.Name;
            var address = info.Address;
            if (name == null && address == null)
            {
                return false;
            }
            var isMatchName = name != null && name.IndexOf(contion, StringComparison.OrdinalIgnoreCase) >= 0;
            var isMatchAddress = address != null && address.IndexOf(contion, StringComparison.OrdinalIgnoreCase) >= 0;
            return isMatchName || isMatchAddress;
        }

        /// <summary>
        /// Registers the item and then calls StartScan, so on a device that is not Opened the
        /// scanner still starts once it holds items.
        /// </summary>
        public void AddToScan(IPlcDataInfo info, int interval)
        {
            _scanner.AddToScan(info, interval);
            StartScan();
        }

        public void DelFromScan(IPlcDataInfo info)
        {
            // Removing an item does not stop the scanner, even when it leaves the scanner with no
            // items.
            _scanner.DelFromScan(info);
        }
    }
}
