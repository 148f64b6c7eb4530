/*
 * Reads one configured address from the atom's PLC device and publishes the result as the Data,
 * Value and Value[] outputs. When matching is on, it first compares the comma-formatted reading
 * with the setting's reference value and, if they differ, re-reads every 100 ms until they match,
 * the timeout runs out or the element counts differ. While the atom is added, or after a device
 * update, it listens to the device's AddressChanged event. When the configured address changes
 * type, it retypes both the setting's match value and the Value outputs. Validate and Search check
 * the same device and address pair that OnDoRun reads.
 */
using System;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Times;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO
{
    /// <summary>
    /// PLC读取动作
    /// </summary>
    public class AtomPLCRead : AtomHaveDeviceBase, IDisposable
    {
        #region 逻辑

        protected override AtomStatus OnDoRun()
        {
            var status = AtomStatus.PASS;
            var device = GetDevice<IPLC>();
            if (device == null)
            {
                // With no PLC device the atom fails before any read is attempted.
                SetErrorInfo("0x00450040", string.Empty);
                return AtomStatus.FAIL;
            }
            if (!device.Contains(Setting.Address))
            {
                SetErrorInfo("0x00450045", string.Empty);
                return AtomStatus.FAIL;
            }

            // Counts reads only for the debug log lines, going up by one on each logged read.
            var times = 1;
            // Takes the first read-address entry whose ID equals the configured address, the same
            // entry used for every read below.
            var plcInfo = device.ReadAddressInfos.FirstOrDefault(x => x.ID == Setting.Address);
            try
            {
                // Any exception thrown inside this try block, from a read or from assigning
                // outputs, goes to the catch block and turns the result into FAIL.
                var readData = device.Read(plcInfo);//原始数据
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.PLC, Name, Owner, $"Device={device.DisplayName} plcInfo='{device.GetIPlcDataInfoDescription(plcInfo)}' Read Times={times++} Value={DataHelper.FormatToString(readData, ",")}");
                }
                // Readings are compared as strings joined with a comma, so a two-element reading 1
                // and 2 must equal the match text "1,2".
                var readValue = DataHelper.FormatToString(readData, ",");

                if (Setting.MatchBoolValue == TrueFalseEnum.True)
                {
                    var matchValueString = "";
                    // Timeout is stored in seconds, so the default of 5 becomes 5000.0
                    // milliseconds.
                    var timeout = Setting.Timeout * 1d * 1000;
                    object matchValue = null;
                    // Resolves the reference item to its current value; a null result fails with
                    // 0x00450046 before any waiting.
                    matchValue = Setting.GetReferencedData(Setting.MatchValueBase);
                    if (matchValue == null)
                    {
                        SetErrorInfo("0x00450046", string.Empty);
                        return AtomStatus.FAIL;
                    }

                    matchValueString = DataHelper.FormatToString(matchValue, ",");
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.PLC, Name, Owner, $"Match matchValue={matchValueString},MatchValueLength={matchValueString.Length}, ReadValue={readValue},ReadValueLength={readValue.Length}.");
                    }
                    // An immediate match passes without any polling.
                    if (readValue == matchValueString)
                    {
                        status = AtomStatus.PASS;
                        OutputItems.SetValueByName(SegOutputData, readData);
                    }
                    else
                    {
                        var findMatch = false;
                        var lengthConsistent = true;
                        var matchTime = CpuClock.Now;
                        // Each pass sleeps 100 ms before re-reading, so the calling thread is
                        // blocked for the whole wait.
                        while (!findMatch && matchTime.TotalMilliSeconds < timeout)
                        {
                            System.Threading.Thread.Sleep(100);
                            readData = device.Read(plcInfo);
                            readValue = DataHelper.FormatToString(readData, ",");
                            findMatch = (readValue == matchValueString);

                            if (InstanceLogBase.IsDebugEnable)
                            {
                                RunningLog.WriteDebug(VPModule.PLC, Name, Owner, $"Device={device.DisplayName} plcInfo='{device.GetIPlcDataInfoDescription(plcInfo)}' Read Times={times++} ReadValue={readValue},MatchValue={matchValueString}");
                            }

                            // A different element count cannot become a match by waiting, so
                            // polling stops at once. For example, match "1,2,3" against reading
                            // "1,2" gives 3 versus 2 parts.
                            if (matchValueString.Split(',').Length != readValue.Split(',').Length)
                            {
                                lengthConsistent = false;
                                break;
                            }
                        }

                        // Code 0x00450047 means the values never matched in time, and 0x00450048
                        // means the element counts differed. In both cases the outputs below still
                        // receive the last reading.
                        if (!findMatch)
                        {
                            status = AtomStatus.FAIL;
                            if (lengthConsistent)
                            {
                                SetErrorInfo("0x00450047", string.Empty);
                            }
                            else
                            {
                                SetErrorInfo("0x00450048", string.Empty);
                            }
                        }
                    }
                }
                else
                {
                    // Without matching, the only failure is a null reading.
                    if (readData == null)
                    {
                        status = AtomStatus.FAIL;
                        SetErrorInfo("0x00450049", device.GetIPlcDataInfoDescription(plcInfo));
                    }
                }

                #region 给值
                // String addresses output the formatted text. A single element outputs the raw
                // value plus a one-element array of the address type. Anything else is treated as
                // an Array, with its first element as Value.
                if (plcInfo.Type == _typeOfString)
                {
                    OutputItems.SetValueByName(SegOutputValue, readValue);
                    OutputItems.SetValueByName(SegOutputValueArray, new string[] { readValue });
                }
                else if (plcInfo.Length == 1)
                {
                    OutputItems.SetValueByName(SegOutputValue, readData);
                    Array ary = Array.CreateInstance(plcInfo.Type, 1);
                    ary.SetValue(readData, 0);
                    OutputItems.SetValueByName(SegOutputValueArray, ary);
                }
                else
                {
                    var readArray = (Array)readData;
                    OutputItems.SetValueByName(SegOutputValue, readArray.GetValue(0));
                    OutputItems.SetValueByName(SegOutputValueArray, readData);
                }
                // Data always ends up as the formatted string, replacing the raw data set on an
                // immediate match.
                OutputItems.SetValueByName(SegOutputData, readValue);
                #endregion
            }
            catch (Exception ex)
            {
                // The full exception goes to the error log, while the build error shows only the
                // device name and the exception message.
                status = AtomStatus.FAIL;

                if (InstanceLogBase.IsErrorEnable)
                {
                    RunningLog.WriteError(VPModule.PLC, Name, Owner, "0x0045004A", $"Device={device.DisplayName} plcInfo='{device.GetIPlcDataInfoDescription(plcInfo)}' Read Failed.Ex:{ex}");
                }
                var errMessage = string.Format(Translate("RunFailed"), device.DisplayName, ex.Message);
                SetErrorInfo("0x0045004A", errMessage);
            }
            return status;
        }
        public override IAtom Clone()
        {
            // DoClone in the base copies this atom's state into the new instance.
            var current = new AtomPLCRead();
            DoClone(current);
            return current;
        }
        public override void OnDeleted()
        {
            // Detaches the address listener from the current device before the base removal runs.
            IPLC device = GetDevice<IPLC>();
            UnregisterDeviceEvent(device);
            base.OnDeleted();
        }
        public override void OnAdded()
        {
            // Attaches the address listener before the base add runs. RegisterDeviceEvent first
            // removes any existing handler, so repeated adds leave one subscription.
            IPLC device = GetDevice<IPLC>();
            RegisterDeviceEvent(device);
            base.OnAdded();
        }
        public void Dispose()
        {
            // Disposing only unsubscribes from the device, the same as deletion.
            OnDeleted();
        }
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            //输出值
            AddOutputItem(SegOutputData, true, typeof(string), SegOutputDataDisplayName);
            // Value and Value[] start as string and string[]; ChangeOutputType later retypes them,
            // while Data stays a string.
            AddOutputItem(SegOutputValue, true, typeof(string), SegOutputValueDisplayName);
            AddOutputItem(SegOutputValueArray, true, typeof(string[]), SegOutputValueArrayDisplayName);
        }
        protected override void CreateSetting()
        {
            Setting = new AtomPLCReadSetting(this);
        }
        #endregion

        #region 输出改变
        public void ChangeOutputType(Type newType)
        {
            // Null leaves the outputs unchanged. An array type is reduced to its element type, so
            // int[] gives Value int and Value[] int[], the same as passing int.
            if (newType == null) return;
            var returnType = newType;
            if (newType.IsArray)
            {
                returnType = newType.GetElementType();
            }
            ChangeOutputItemType(OutputItems.GetItemByName(SegOutputValue).Id, returnType);
            ChangeOutputItemType(OutputItems.GetItemByName(SegOutputValueArray).Id, returnType.MakeArrayType());
        }
        #endregion

        #region 设备变化
        // 更新设备 通用接口
        public void UpdateDevice(string oldDeviceID, string newDeviceID)
        {
            // Either lookup may return null and is then skipped; deserialization passes a null old
            // ID to subscribe only the new device.
            var oldDevice = GetDevice<IPLC>(oldDeviceID);
            var newDevice = GetDevice<IPLC>(newDeviceID);
            UnregisterDeviceEvent(oldDevice);
            RegisterDeviceEvent(newDevice);
        }

        // 监听id为指定地址的，PLC改变的，地址
        private void RegisterDeviceEvent(IPLC device)
        {
            if (device == null) return;
            // Removing first keeps the handler attached at most once per device.
            UnregisterDeviceEvent(device);
            device.AddressChanged += OnDeviceAddressChanged;
        }
        // 取消 监听id为指定地址的，PLC改变的，地址
        private void UnregisterDeviceEvent(IPLC device)
        {
            if (device == null) return;
            device.AddressChanged -= OnDeviceAddressChanged;
        }

        // 监听id为指定地址的，PLC改变的，地址 后触发，更新这个输出类型和数据类型不匹配的问题
        private void OnDeviceAddressChanged(IDevice device, string id)
        {
            // Events for any other address are ignored.
            if (Setting.Address != id) return;
            var plc = device as IPLC;
            var plcInfo = plc?.ReadAddressInfos.FirstOrDefault(x => x.ID == id);
            // A retype happens only when the new PLC type differs from the match value's type,
            // keeping the comparison and the outputs in line with the device data.
            if (plcInfo != null && plcInfo.Type != Setting.MatchValueBase.Type)
            {
                // 更新  基准值  的类型
                Setting.UpdateMatchValueType(plcInfo.Type);

                // 更新  输出的类型
                ChangeOutputType(plcInfo.Type);
            }
        }
        #endregion

        #region 搜索校验
        public override bool Validate()
        {
            // Every check runs even after one fails, so all build messages are reported together.
            var res = base.Validate();
            if (!ValidateDevice())
            {
                res = false;
            }
            var device = GetDevice<IPLC>();
            var address = Setting.Address;
            if (string.IsNullOrEmpty(address))
            {
                AppendBuildMessage("0x0045004B", string.Empty, InfoType.Error);
                res = false;
            }
            // The address is checked on the device only when both exist, so a missing device or
            // empty address is not reported twice.
            if (device != null && !string.IsNullOrEmpty(address))
            {
                if (!device.Contains(address))
                {
                    AppendBuildMessage("0x0045004C", string.Empty, InfoType.Error);
                    res = false;
                }
            }
            return res;
        }
        public override bool Search(string condition)
        {
            // An empty condition never matches; a device-name match wins before any address
            // lookup.
            if (string.IsNullOrEmpty(condition)) return false;
            if (MatchDeviceName(condition)) return true;
            var device = GetDevice<IPLC>();
            if (device == null) return false;
            var plcInfo = device.ReadAddressInfos.FirstOrDefault(x => x.ID == Setting.Address);
            return device.Match(condition, plcInfo);
        }
        #endregion

        #region 公共属性
        private AtomPLCReadSetting Setting
        {
            // Yields null when the base setting is not an AtomPLCReadSetting.
            get { return base.Setting as AtomPLCReadSetting; }
            set { base.Setting = value; }
        }
        #endregion

        /// <summary>
        /// Chooses the string branch of the output assignment.
        /// </summary>
        private static readonly Type _typeOfString = typeof(string);
        #region 程序点名称
        private const string SegOutputData = "Data";
        private const string SegOutputValue = "Value";
        private const string SegOutputValueArray = "Value[]";
        private const string SegOutputDataDisplayName = "Data";
        private const string SegOutputValueDisplayName = "Value";
        private const string SegOutputValueArrayDisplayName = "Value[]";
        #endregion
    }
}
