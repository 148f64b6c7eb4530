/*
 * Carries one card's configuration through the device framework's parameter get and set calls,
 * builds its connector, and serves IO reads. Setting a parameter only stores it in a field; the
 * stored profile name and profile flag are used later when CreateConnetor initializes the
 * connector, so they must be set before connecting. Getting a parameter returns a stored field, a
 * lazily built list of supported modes or devices, or, for ReadData, the current value of an input
 * or output read through the connector. Parameters this class does not handle go to the base
 * class.
 */
using System.Linq;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.IOCard;

namespace DALMELIO.MivoLia.IOCard
{
    /// <summary>
    /// MivoLia IO卡设备访问实现类
    /// </summary>
    internal class MivoLiaIOCardVisitor : IOCardVisitorBase
    {
        private readonly object _lock = new object();

        /// <summary>
        /// 支持的输入模式
        /// </summary>
        private readonly System.Collections.Generic.List<AccessModeEnum> _supportInputModes = new System.Collections.Generic.List<AccessModeEnum>();
        /// <summary>
        /// 支持的输出模式
        /// </summary>
        private readonly System.Collections.Generic.List<AccessModeEnum> _supportOutputModes = new System.Collections.Generic.List<AccessModeEnum>();
        /// <summary>
        /// 支持的设备VirtualName
        /// </summary>
        private readonly System.Collections.Generic.List<MivoLiaDeviceNode> _supportDevices = new System.Collections.Generic.List<MivoLiaDeviceNode>();
        /// <summary>
        /// Configuration values written by OnSetParamValue and returned unchanged by
        /// OnGetParamValue; of these, CreateConnetor passes only the profile name and profile flag
        /// on to the connector.
        /// </summary>
        private bool _inputReverse;
        private bool _outputReverse;
        private bool _isUseProfile;
        private string _profileName;
        private string _deviceDescription;
        private int _moduleIndex;
        private AccessModeEnum _inputMode;
        private AccessModeEnum _outputMode;

        /// <summary>
        /// 构造函数-MivoLia IO卡设备访问实现类
        /// </summary>
        public MivoLiaIOCardVisitor()
        {
        }

        /// <inheritdoc />
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            ParamResultEnum res;
            // Each value is cast straight to the field's type, so a value of another type throws
            // InvalidCastException; e.g. a boxed long for the module index fails because unboxing
            // needs an exact int. No range check is made, so any index or enum value is stored.
            switch (paramName)
            {
                // 配置属性
                case DeviceParameterEnum.MivoLiaIOCardIsInputReverse: // 输入反转
                    _inputReverse = (bool)paramValue;
                    break;
                case DeviceParameterEnum.MivoLiaIOCardIsOutputReverse: // 输出反转
                    _outputReverse = (bool)paramValue;
                    break;
                case DeviceParameterEnum.MivoLiaIOCardIsUseProfile: // 否使用card文件
                    _isUseProfile = (bool)paramValue;
                    break;
                case DeviceParameterEnum.MivoLiaIOCardProfile: // card文件名称
                    _profileName = (string)paramValue;
                    break;
                case DeviceParameterEnum.MivoLiaIOCardDeviceDescription: // 设备描述
                    _deviceDescription = (string)paramValue;
                    break;
                case DeviceParameterEnum.MivoLiaIOCardModuleIndex: // 模块index
                    _moduleIndex = (int)paramValue;
                    break;
                case DeviceParameterEnum.MivoLiaIOCardInputMode: // 输入访问Mode
                    _inputMode = (AccessModeEnum)paramValue;
                    break;
                case DeviceParameterEnum.MivoLiaIOCardOutputMode: // 输出访问Mode
                    _outputMode = (AccessModeEnum)paramValue;
                    break;
                default:
                    return base.OnSetParamValue(paramName, param, paramValue);
            }

            // Reached only for the handled cases; unknown parameters have already returned the
            // base class result.
            res = ParamResultEnum.OK;

            return res;
        }

        /// <inheritdoc />
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            ParamResultEnum res;
            // Set to null first because it is an out parameter and the early error returns below
            // would otherwise leave it unassigned.
            paramValue = null;

            switch (paramName)
            {
                // 配置属性
                case DeviceParameterEnum.MivoLiaIOCardIsInputReverse: // 输入反转
                    paramValue = _inputReverse;
                    break;
                case DeviceParameterEnum.MivoLiaIOCardIsOutputReverse: // 输出反转
                    paramValue = _outputReverse;
                    break;
                case DeviceParameterEnum.MivoLiaIOCardIsUseProfile: // 否使用card文件
                    paramValue = _isUseProfile;
                    break;
                case DeviceParameterEnum.MivoLiaIOCardProfile: // card文件名称
                    paramValue = _profileName;
                    break;
                case DeviceParameterEnum.MivoLiaIOCardDeviceDescription: // 设备描述
                    paramValue = _deviceDescription;
                    break;
                case DeviceParameterEnum.MivoLiaIOCardModuleIndex: // 模块index
                    paramValue = _moduleIndex;
                    break;
                case DeviceParameterEnum.MivoLiaIOCardInputMode: // 输入访问Mode
                    paramValue = _inputMode;
                    break;
                case DeviceParameterEnum.MivoLiaIOCardOutputMode: // 输出访问Mode
                    paramValue = _outputMode;
                    break;
                case DeviceParameterEnum.ReadData: // IO开关
                    // The connection, cast and read checks are ordered so each failure gets its
                    // own result code, and the base class never sees a ReadData request.
                    if (IsConnected)
                    {
                        if (param is IOInfo ioInfo)
                        {
                            // A failed read returns ErrReadIOFailed with paramValue still null; a
                            // success stores the bool or bool array that ReadIO produced.
                            if (ReadIO(ioInfo, out var value))
                            {
                                paramValue = value;
                            }
                            else
                            {
                                return ParamResultEnum.ErrReadIOFailed;
                            }
                        }
                        else
                        {
                            return ParamResultEnum.ErrCastingIOInfoFailed;
                        }
                    }
                    else
                    {
                        return ParamResultEnum.ErrDeviceNotConnected;
                    }
                    break;
                // 其它属性
                case DeviceParameterEnum.MivoLiaIOCardDeviceDescriptionList:
                    // The list is built on first request and reused; later requests skip the
                    // rebuild because the count is no longer zero.
                    if (_supportDevices.Count == 0)
                    {
                        UpdateSupportDevices();
                    }

                    // Returns the descriptions only, in the same order as the nodes returned for
                    // MivoLiaIOCardDeviceNodeList.
                    paramValue = _supportDevices.Select(x => x.Description).ToArray();
                    break;
                // The input list holds only ModeRead, which is the one mode ConvertToMivoLiaMode
                // maps to 0.
                case DeviceParameterEnum.MivoLiaIOCardInputModeList:
                    if (_supportInputModes.Count == 0)
                    {
                        UpdateInputModes();
                    }

                    // ToArray hands out a copy, so callers cannot add to or remove from the cached
                    // list.
                    paramValue = _supportInputModes.ToArray();
                    break;
                case DeviceParameterEnum.MivoLiaIOCardOutputModeList:
                    if (_supportOutputModes.Count == 0)
                    {
                        UpdateOutputModes();
                    }

                    paramValue = _supportOutputModes.ToArray();
                    break;
                case DeviceParameterEnum.MivoLiaIOCardDeviceNodeList:
                    if (_supportDevices.Count == 0)
                    {
                        UpdateSupportDevices();
                    }

                    paramValue = _supportDevices.ToArray();
                    break;
                default:
                    return base.OnGetParamValue(paramName, param, out paramValue);
            }

            res = ParamResultEnum.OK;
            return res;
        }

        /// <inheritdoc />
        protected override IIOCardConnector CreateConnetor()
        {
            // 创建连接器前再判断一次ChouCe IO驱动是否安装
            if (!Helper.HasDriver)
            {
                // No connector is created when the driver check fails; HasDriver is cached, so
                // this reflects the first check made in the process, not a fresh query.
                return null;
            }

            // The connector is built even when the protocol is not MivoLia, but only the
            // MivoLia branch calls Init on it.
            var connector = new MivoLiaIOCardConnector(_cardNo);

            if (_protocol != IOCardProtocolEnum.MivoLia)
            {
                return connector;
            }
            else
            {
                string name = _deviceDescription;
                // ChouCe的卡，固定只有一个通道
                name = "PCIe-N1616,BID#0";

                // The fixed device name is passed, so the description parameter does not change
                // which device is opened; the profile settings are whatever the last
                // OnSetParamValue calls stored.
                connector.Init(name, _profileName, _isUseProfile);
            }

            return connector;
        }

        /// <summary>
        /// 更新输入状态
        /// </summary>
        private void UpdateInputModes()
        {
            // Locking the list itself and rechecking the count inside the lock keeps two
            // first-time callers from both adding entries; the caller's unlocked count check only
            // avoids taking the lock once the list is filled.
            lock (_supportInputModes)
            {
                if (_supportInputModes.Count == 0)
                {
                    _supportInputModes.Add(AccessModeEnum.ModeRead);
                }
            }
        }

        /// <summary>
        /// 更新输出模式
        /// </summary>
        private void UpdateOutputModes()
        {
            lock (_supportOutputModes)
            {
                if (_supportOutputModes.Count == 0)
                {
                    // ModeWriteShared is not offered here, though ConvertToMivoLiaMode would
                    // accept it and map it to 1 like these two modes.
                    _supportOutputModes.Add(AccessModeEnum.ModeWrite);
                    _supportOutputModes.Add(AccessModeEnum.ModeWriteWithReset);
                }
            }
        }
        /// <summary>
        /// 更新支持的设备信息
        /// </summary>
        private void UpdateSupportDevices()
        {
            lock (_supportDevices)
            {
                if (_supportDevices.Count == 0)
                {
                    //RemoteOrLocalIndex最后一项都是本地下标，需要注意
                    _supportDevices.Add(new MivoLiaDeviceNode(0, new[] { 0 }, "PCIe-N1616,BID#0"));
                }
            }
        }


        /// <summary>
        /// 读取IO
        /// </summary>
        /// <param name="ioInfo"></param>
        /// <param name="retVal"></param>
        /// <returns></returns>
        private bool ReadIO(IOInfo ioInfo, out object retVal)
        {
            // The cast gives null if the base connector is not a MivoLiaIOCardConnector, and
            // every branch below would then throw NullReferenceException.
            MivoLiaIOCardConnector connector = _connector as MivoLiaIOCardConnector;
            bool res = false;
            retVal = null;
            switch (ioInfo)
            {
                // The group case has to come before the single-IO case, because
                // MivoLiaGroupIOInfo derives from MivoLiaIOInfo and would otherwise be caught by
                // it.
                case MivoLiaGroupIOInfo groupIO:
                    bool[] values;
                    if (groupIO.IsOutput)
                    {
                        // Output and input groups go through different connector calls; the bool
                        // array is handed back as the value even if the read reports failure, in
                        // which case OnGetParamValue discards it.
                        res = connector.ReadOutputGroup(groupIO.GroupIndex, out values);
                    }
                    else
                    {
                        res = connector.ReadGroup(groupIO.GroupIndex, out values);
                    }
                    retVal = values;
                    break;
                case MivoLiaIOInfo io:
                    bool isOn;
                    if (io.IsOutput)
                    {
                        res = connector.ReadOutputIO(io, out isOn);
                    }
                    else
                    {
                        res = connector.Read(io, out isOn);
                    }
                    // A single IO is returned boxed as a bool; OnGetParamValue forwards it only
                    // when the read succeeded.
                    retVal = isOn;
                    break;
                default:
                    // An IOInfo that is not one of the MivoLia types is read through the generic
                    // Read call, the same one used for single inputs.
                    res = connector.Read(ioInfo, out bool invalid);
                    retVal = invalid;
                    break;

            }
            return res;
        }
    }
}
