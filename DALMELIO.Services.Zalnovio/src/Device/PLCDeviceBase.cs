/*
 * Connects a PLC configuration to the device's parameter visitor and scanner, then serves reads,
 * writes, descriptions and searches for PLC data items. OnInitialize pushes connection, protocol
 * and reconnect settings into the visitor, asks it to start, and checks that the start took hold.
 * Only then does it mark the device Opened and begin scanning. Read and Write pick a route from
 * each item's read/write mode. Direct items go through ReadDirectly/WriteDirectly, while struct
 * items are queued on the scanner when the PLC model supports struct data. Each routed result
 * raises an IPlcDataInfo callback.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Attributes;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.PLC;

namespace DALMELIO.Services.Zalnovio.Device
{
    public abstract class PLCDeviceBase : PlcDeviceAbstractBase
    {
        #region private fields

        #endregion

        #region protected properties
        private readonly object _lock = new object();

        /// <summary>
        /// Hard cast of the base setting, so any setting that is not a PLCInputSettingBase throws
        /// InvalidCastException on first use.
        /// </summary>
        protected PLCInputSettingBase PlcSetting => (PLCInputSettingBase)base.Setting;

        #endregion

        #region constructor
        protected PLCDeviceBase(string name) : base(name)
        {

        }
        #endregion

        #region public funcitons

        #endregion

        #region protected funcitons

        protected override PlcScannerAbstract CreateScanner()
        {
            // The scanner receives this device, so scan work runs against this instance's
            // connection and settings.
            return new PlcScanner(this);
        }

        /// <summary>
        /// The setup runs only while the device is not Opened. Calling this again after a
        /// successful open skips straight to logging and returns Success, with no change to
        /// parameters or the scanner.
        /// </summary>
        protected override DeviceResultEnum OnInitialize()
        {
            PLCInputSettingBase config = Setting as PLCInputSettingBase;
            if (Status != DeviceStatus.Opened)
            {
                // Filled by the PLCStart read-back below, which decides whether initialization
                // succeeded.
                bool value;
                //IP地址
                if (config.CommunicationProtocol.IsNetProtocol() == true)
                {
                    // Network protocols get IP, port and the multi-connection list. Serial
                    // protocols get port name, baud rate, data bits, parity and stop bits instead.
                    var netConfig = config.NetConfig;
                    TrySetParamValueToVisitor<string>(DeviceParameterEnum.TcpIp, netConfig.IP, "Initialize Set IP");
                    //端口地址
                    TrySetParamValueToVisitor<int>(DeviceParameterEnum.TcpPort, netConfig.Port, "Initialize Set Port");
                    TrySetParamValueToVisitor<PlcNetMultiConnectionItemSetting[]>(DeviceParameterEnum.PLCMultiConnections, config.PlcNetMultiConnectionsConfig.Items.ToArray(), "Initialize Set PLCMultiConnections");
                }
                else
                {
                    var serialConfig = config.SerialConfig;
                    TrySetParamValueToVisitor(DeviceParameterEnum.SerialPortName, serialConfig.PortName, "Initialize Set SerialPortName");
                    TrySetParamValueToVisitor(DeviceParameterEnum.SerialBaudRate, serialConfig.BaudRate, "Initialize Set SerialBaudRate");
                    TrySetParamValueToVisitor(DeviceParameterEnum.SerialDataBits, serialConfig.DataBits, "Initialize Set SerialDataBits");
                    TrySetParamValueToVisitor(DeviceParameterEnum.SerialParity, serialConfig.Parity, "Initialize Set SerialParity");
                    TrySetParamValueToVisitor(DeviceParameterEnum.SerialStopBits, serialConfig.StopBits, "Initialize Set SerialStopBits");
                }
                // Protocol, model, encoder, slot, data format and string handling are set for both
                // transport kinds.
                TrySetParamValueToVisitor<PLCCommunicationProtocolEnum>(DeviceParameterEnum.PLCCommunicationType, config.CommunicationProtocol, "Initialize Set CommunicationType");
                //型号
                TrySetParamValueToVisitor<PLCModelEnums>(DeviceParameterEnum.PLCModel, config.Model, "Initialize Set Model");
                //解析器
                TrySetParamValueToVisitor<PLCCodeEnum>(DeviceParameterEnum.PLCEncoder, config.Code, "Initialize Set Encoder");
                //槽
                TrySetParamValueToVisitor<int>(DeviceParameterEnum.PLCSlot, config.Slot, "Initialize Set Slot");
                //数据格式
                TrySetParamValueToVisitor<PLCDataFormatEnum>(DeviceParameterEnum.PLCDataFormat, config.DataFormat, "Initialize Set PLCDataFormat");
                TrySetParamValueToVisitor<bool>(DeviceParameterEnum.PLCIsStringSeversal, config.IsStringSeversal, "Initialize Set PLCDataFormat");
                //连接及开始
                TrySetParamValueToVisitor<bool>(DeviceParameterEnum.PLCStart, true, "Initialize StartPLC");
                //重连接
                TrySetParamValueToVisitor<int>(DeviceParameterEnum.ReConnectInterval, config.ReConnectInterval, "Initialize set ReConnectInterval");
                TrySetParamValueToVisitor<int>(DeviceParameterEnum.ReConnecTimes, config.ReConnecTimes, "Initialize Set ReConnecTimes");

                // Reading PLCStart back confirms whether the visitor actually started the
                // connection.
                TryGetParamValueFromVisitor<bool>(DeviceParameterEnum.PLCStart, null, out value, "Initialize Get PLCStart");

                if (value == false)
                {

                    // Status stays unchanged and scanning is not started, so a later call will
                    // retry the full setup.
                    return DeviceResultEnum.Failed;
                }

                // Status must be Opened before StartScan, because OnCanStartScan can require
                // Opened for struct scanning.
                Status = DeviceStatus.Opened;

                StartScan();
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Device, nameof(PLCDeviceBase), $"OnInitialize done.");
            }


            return DeviceResultEnum.Success;
        }

        /// <summary>
        /// Returns null when the device is not Opened or does not contain the item. info must be
        /// non-null, since info.ID is read without a null check.
        /// </summary>
        public override object Read(IPlcDataInfo info)
        {
            EnsureDeviceConnected();

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Device, nameof(PLCDeviceBase), $"Read address={info?.Name}, Status ={Status}.");
            }

            if (Status == DeviceStatus.Opened && Contains(info.ID))
            {
                // The mode comes from the setting, not the item, so the same item can be routed
                // differently after a configuration change.
                PlcDataReadWriteModeEnum readWriteMode = PlcSetting.GetDataMode(info);

                if (readWriteMode == PlcDataReadWriteModeEnum.DirectlyReadWrite)
                {
                    //读取PLC

                    ReadDirectly(info, out object value);

                    // Success is judged by a non-null value, so a read that yields null is
                    // reported to callback listeners as a failure.
                    RaiseIPlcDataInfoCallback(info, value != null, value, Models.Base.Specific.Device.PlcCallbackValueEventArgs.CallbackModeEnum.Read);

                    return value;
                }
                else if (readWriteMode == PlcDataReadWriteModeEnum.ReadOnly)
                {
                    // ReadOnly items are served only through the struct scanner. Models without
                    // struct support return null with no callback.
                    if (PLCExtensions.IsSupportStructData(PlcSetting.Model))
                    {
                        // The scanner is started on demand, so a read can work even if scanning
                        // was not running.
                        if (Scanner.IsRunning == false)
                        {
                            Scanner.Start();
                        }
                        //读取结构体产品
                        var scanner = Scanner as IPlcStructScanner;

                        if (scanner != null)
                        {
                            // info must implement IPlcStructItemInfo here, or the cast throws.
                            object value = scanner.PushRead((IPlcStructItemInfo)info);

                            RaiseIPlcDataInfoCallback(info, value != null, value, Models.Base.Specific.Device.PlcCallbackValueEventArgs.CallbackModeEnum.Read);

                            return value;
                        }

                        return null;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    // Reached for WriteOnly items, which cannot be read.
                    throw new VPException($"Can not set WriteOnly address for reading");
                }
            }
            return null;
        }

        /// <summary>
        /// Mirrors Read. It returns false when the device is not Opened or does not contain the
        /// item, and throws when asked to write a ReadOnly item.
        /// </summary>
        public override bool Write(IPlcDataInfo info, object value)
        {
            EnsureDeviceConnected();

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Device, nameof(PLCDeviceBase), $"Write address={info?.Name},  Status ={Status}.");
            }

            if (Status == DeviceStatus.Opened && Contains(info.ID))
            {
                PlcDataReadWriteModeEnum readWriteMode = PlcSetting.GetDataMode(info);

                if (readWriteMode == PlcDataReadWriteModeEnum.DirectlyReadWrite)
                {
                    bool status = WriteDirectly(info, value);

                    RaiseIPlcDataInfoCallback(info, status, value, Models.Base.Specific.Device.PlcCallbackValueEventArgs.CallbackModeEnum.Write);

                    return status;
                }
                else if (readWriteMode == PlcDataReadWriteModeEnum.WriteOnly)
                {
                    if (PLCExtensions.IsSupportStructData(PlcSetting.Model))
                    {
                        if (Scanner.IsRunning == false)
                        {
                            Scanner.Start();
                        }

                        var scanner = Scanner as IPlcStructScanner;

                        if (scanner != null)
                        {
                            // The scanner queues the write against the write-only struct block,
                            // and the returned status is passed to the callback.
                            bool status = scanner.PushWrite((IPlcStructItemInfo)info, value);

                            RaiseIPlcDataInfoCallback(info, status, value, Models.Base.Specific.Device.PlcCallbackValueEventArgs.CallbackModeEnum.Write);

                            return status;
                        }

                        return false;
                    }
                    else
                    {
                        return false;
                    }

                }
                else
                {
                    throw new VPException($"Can not set ReadOnly address for reading");
                }
            }
            return false;

        }

        /// <summary>
        /// The base decision wins when it allows scanning. Otherwise scanning is still allowed for
        /// a struct-capable model with IsScanning set and at least one struct block enabled, but
        /// only while Opened. Example: base false, a struct-capable model, IsScanning true, only
        /// read-only struct enabled, Status Opened, gives true.
        /// </summary>
        protected override bool OnCanStartScan()
        {
            if (base.OnCanStartScan() == false)
            {
                if (PLCExtensions.IsSupportStructData(PlcSetting.Model) && PlcSetting.IsScanning)
                {
                    if (PlcSetting.IsReadOnlyStructEnabled || PlcSetting.IsWriteOnlyStructEnabled)
                    {
                        return Status == DeviceStatus.Opened;
                    }
                }
                
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a label of the form name_address_length_type. Example: with Model None, an item
        /// named "Speed" of length 1 whose data type maps to Int32 gives "Speed_1_Int32".
        /// </summary>
        public override string GetIPlcDataInfoDescription(IPlcDataInfo plcDataInfo)
        {
            if (plcDataInfo == null)
            {
                return string.Empty;
            }
            var setting = PlcSetting;

            var dataType = plcDataInfo.DataType;

            var type = PLCHelper.GetType(dataType);

            if (setting.Model == PLCModelEnums.None)
            {
                return $"{plcDataInfo.Name}_{plcDataInfo.Length}_{type.Name}";
            }

            // Looks up the model's area and data-type catalogue from the shared PLC configuration.
            var plcInfo = PLCConfig.Instance.Models[setting.Model];

            var addressInfo = plcDataInfo as IPlcDataAddressInfo;

            if (addressInfo != null)
            {
                var area = plcInfo.Areas.FirstOrDefault(x => x.Area == addressInfo.DataArea);

                // Falls back to the enum name when the area has no description for this data type.
                var dataTypeDescription = area.DataTypes.FirstOrDefault(x => x.DataType == dataType)?.Description ?? dataType.ToString();

                // OPC UA labels leave out the area description, because the address is used on its
                // own.
                if (setting.Model == PLCModelEnums.OpcUa)
                {
                    return $"{plcDataInfo.Name}_{addressInfo.Address}_{plcDataInfo.Length}_{dataTypeDescription}";
                }
                else
                {
                    return $"{plcDataInfo.Name}_{area.Description}{addressInfo.Address}_{plcDataInfo.Length}_{dataTypeDescription}";
                }
            }

            var structItemInfo = plcDataInfo as IPlcStructItemInfo;

            if (structItemInfo != null)
            {
                IPlcStructDataInfo structInfo = null;
                // The read-only block is checked first, so an item found in both blocks is
                // described with the read-only base address.
                if (setting.ReadOnlyStructDataInfo.Contains(structItemInfo))
                {
                    structInfo = setting.ReadOnlyStructDataInfo;
                }
                else if (setting.WriteOnlyStructDataInfo.Contains(structItemInfo))
                {
                    structInfo = setting.WriteOnlyStructDataInfo;
                }

                if (structInfo != null)
                {
                    var area = plcInfo.Areas.FirstOrDefault(x => x.Area == structInfo.DataArea);

                    var dataTypeInfo = area.DataTypes.FirstOrDefault(x => x.DataType == dataType);

                    // The real address combines the struct block's base address with the item's
                    // position inside the struct.
                    string realAddress = setting.GetRealAddress(structInfo.Address, structItemInfo);

                    return $"{plcDataInfo.Name}_{area.Description}{realAddress}_{plcDataInfo.Length}_{dataTypeInfo?.Description ?? dataType.ToString()}";
                }
            }

            // Used for items that are neither addressed items nor members of a configured struct
            // block.
            return $"{plcDataInfo.Name}_{plcDataInfo.Length}_{type.Name}";
        }

        /// <summary>
        /// Batch write of struct items through the scanner. Unlike Write, it does not check the
        /// connection or status and raises no callbacks. It returns false when the scanner has no
        /// struct support.
        /// </summary>
        public bool WriteOnly(IDictionary<IPlcStructItemInfo, object> values)
        {

            if (Scanner is IPlcStructScanner structScanner)
            {
               return structScanner.Write(values);
            }
            return false;
        }
        #endregion
 
        /// <summary>
        /// Reads directly without checking status, membership or mode. The callback uses the read
        /// status rather than whether the value is null, unlike Read's direct path.
        /// </summary>
        internal bool ReadByScan(IPlcDataInfo info, out object value)
        {
            bool status = ReadDirectly(info, out value);

            RaiseIPlcDataInfoCallback(info, status, value, Models.Base.Specific.Device.PlcCallbackValueEventArgs.CallbackModeEnum.Read);

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Device, nameof(PLCDeviceBase), $"ReadByScan address={info?.Name},  Status ={Status}.");
            }

            return status;
        }

        /// <summary>
        /// Case-insensitive substring search over the item's name and its effective address.
        /// Example: the condition "d10" matches an item whose address is "D100", and matches a name
        /// such as "D10_Speed".
        /// </summary>
        public override bool Match(string contion, IPlcDataInfo info)
        {
            if (string.IsNullOrEmpty(contion) || info == null)
            {
                return false;
            }

            var setting = PlcSetting;

            var dataMode = setting.GetDataMode(info);

            string name = info.Name;

            string address = info.Address;

            // Struct items are matched on their computed real address instead of their stored
            // address, so a search finds them by the address actually used on the PLC.
            switch (dataMode)
            {
                case PlcDataReadWriteModeEnum.ReadOnly:
                    address = setting.GetRealAddress(setting.ReadOnlyStructDataInfo.Address, info as IPlcStructItemInfo);
                    break;
                case PlcDataReadWriteModeEnum.WriteOnly:
                    address = setting.GetRealAddress(setting.WriteOnlyStructDataInfo.Address, info as IPlcStructItemInfo);
                    break;
                case PlcDataReadWriteModeEnum.DirectlyReadWrite:
                    break;
            }

            // Nothing to compare against, so there is no match.
            if (name == null && address == null)
            {
                return false;
            }

            bool contsiansName = name != null && name.IndexOf(contion, StringComparison.OrdinalIgnoreCase) >= 0;

            bool contsiansAddress = address != null && address.IndexOf(contion, StringComparison.OrdinalIgnoreCase) >= 0;

            return contsiansName || contsiansAddress;

        }
    }
}
