/*
 * Bridges generic device-parameter calls to the Advantech BDaq driver. Setting a parameter stores
 * the connection option in a field, and getting one returns the field. ReadData reads IO points
 * through the connector, and the list parameters are filled lazily from driver controls.
 * CreateConnetor picks the stored fields by _protocol to initialise an AdvantechIOCardConnector.
 * One InstantDoCtrl and one InstantDiCtrl are created on first need and reused for every
 * supported-device and supported-mode query. The cached lists are filled once and then served from
 * memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Automation.BDaq;

using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.IOCard;

namespace DALMELIO.Advantech.IOCard
{
    /// <summary>
    /// Advantech采集卡访问器
    /// </summary>
    class AdvantechIOCardVisitor : IOCardVisitorBase
    {
        /// <summary>
        /// _moduleIndexEnum, _profileName and _isUseProfile are used to set up the first protocol,
        /// and _moduleIndex, _inputMode and _outputMode set up the second; _deviceDescription is
        /// used by both.
        /// </summary>
        private ModuleIndexEnum                _moduleIndexEnum; // Advantech模块索引
        private string                         _profileName;      // Advantech的Profile文件的完整路径
        private string                         _deviceDescription;// Advantech设备描述符
        private int                            _moduleIndex;      // 模块索引
        private AccessModeEnum                 _inputMode;        // 读取模式
        private AccessModeEnum                 _outputMode;       // 输出模式
        /// <summary>
        /// Both controls are created lazily by EnsureInstantCtrl and shared by connector creation
        /// and the list queries.
        /// </summary>
        private InstantDoCtrl                  _doCtrl;           // 数字量输出控件
        private InstantDiCtrl                  _diCtrl;           // 数字量输入控件
        /// <summary>
        /// An empty list means the driver has not been queried yet; the Update methods fill each
        /// list under a lock on the list itself.
        /// </summary>
        private readonly List<AccessModeEnum>  _supportInputModes = new List<AccessModeEnum>();  // 支持的输入操作类型列表
        private readonly List<AccessModeEnum>  _supportOutputModes = new List<AccessModeEnum>(); // 支持的输出操作类型列表
        private readonly List<AdvantechDeviceNode>   _supportDevices = new List<AdvantechDeviceNode>();   // 支持的设备列表
        private bool                           _inputReverse = false;  // 输入是否反转
        private bool                           _outputReverse = false; // 输出是否反转
        private bool                           _isUseProfile = false;  // 是否使用实验设备文件配置

        /// <summary>
        /// This lock guards only the creation of _doCtrl and _diCtrl.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// 构造函数
        /// </summary>
        public AdvantechIOCardVisitor()
        {

        }

        /// <summary>
        /// 当属性值被设置时将被调用
        /// </summary>
        /// <param name="paramName">设备参数名称</param>
        /// <param name="param">参数信息</param>
        /// <param name="paramValue">输入类型</param>
        /// <returns></returns>
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            // Known Advantech parameters are stored in fields and return None; every other
            // parameter is passed to the base class.
            bool invokeBase = false;
            ParamResultEnum result = ParamResultEnum.None;

            switch (paramName)
            {
                case DeviceParameterEnum.AdvantechIOCardModuleIndexEnum:
                    // The casts are direct, so paramValue must hold the field's type, or the cast
                    // throws instead of returning an error result.
                    _moduleIndexEnum = (ModuleIndexEnum)paramValue;
                    break;
                case DeviceParameterEnum.AdvantechIOCardIsInputReverse:
                    _inputReverse = (bool)paramValue;
                    break;
                case DeviceParameterEnum.AdvantechIOCardIsOutputReverse:
                    _outputReverse = (bool)paramValue;
                    break;
                case DeviceParameterEnum.AdvantechIOCardIsUseProfile:
                    _isUseProfile = (bool)paramValue;
                    break;
                case DeviceParameterEnum.AdvantechIOCardProfile:
                    _profileName = (string)paramValue;
                    break;
                case DeviceParameterEnum.AdvantechIOCardDeviceDescription:
                    _deviceDescription = (string)paramValue;
                    break;
                case DeviceParameterEnum.AdvantechIOCardModuleIndex:
                    _moduleIndex = (int)paramValue;
                    break;
                case DeviceParameterEnum.AdvantechIOCardInputMode:
                    _inputMode = (AccessModeEnum)paramValue;
                    break;
                case DeviceParameterEnum.AdvantechIOCardOutputMode:
                    _outputMode = (AccessModeEnum)paramValue;
                    break;
                default:
                    invokeBase = true;
                    break;
            }

            if (invokeBase)
            {
                return base.OnSetParamValue(paramName, param, paramValue);
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// 当属性值被读取时将被调用
        /// </summary>
        /// <param name="paramName">设备参数名称</param>
        /// <param name="param">参数信息</param>
        /// <param name="paramValue">输出参数值</param>
        /// <returns>操作结果</returns>
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            bool invokeBase = false;
            ParamResultEnum result = ParamResultEnum.None;
            // paramValue starts as null, so the error paths below return null together with a
            // result other than None.
            paramValue = null;

            switch (paramName)
            {
                case DeviceParameterEnum.AdvantechIOCardModuleIndexEnum:
                    paramValue = _moduleIndexEnum;
                    break;
                case DeviceParameterEnum.AdvantechIOCardIsInputReverse:
                    paramValue = _inputReverse;
                    break;
                case DeviceParameterEnum.AdvantechIOCardIsOutputReverse:
                    paramValue = _outputReverse;
                    break;
                case DeviceParameterEnum.AdvantechIOCardIsUseProfile:
                    paramValue = _isUseProfile;
                    break;
                case DeviceParameterEnum.AdvantechIOCardProfile:
                    paramValue = _profileName;
                    break;
                case DeviceParameterEnum.AdvantechIOCardDeviceDescription:
                    paramValue = _deviceDescription;
                    break;
                case DeviceParameterEnum.AdvantechIOCardModuleIndex:
                    paramValue = _moduleIndex;
                    break;
                case DeviceParameterEnum.AdvantechIOCardInputMode:
                    paramValue = _inputMode;
                    break;
                case DeviceParameterEnum.AdvantechIOCardOutputMode:
                    paramValue = _outputMode;
                    break;
                case DeviceParameterEnum.ReadData:
                    // The read fails in one of three ways: NotConnected when there is no
                    // connection, InvalidParam when param is not an IOInfo, and GetFail when the
                    // connector reports failure.
                    if (IsConnected)
                    {
                        if (param is IOInfo ioInfo)
                        {
                            if (ReadIO(ioInfo, out var value))
                            {
                                paramValue = value;
                            }
                            else
                            {
                                result = ParamResultEnum.GetFail;
                            }
                        }
                        else
                        {
                            result = ParamResultEnum.InvalidParam;
                        }
                    }
                    else
                    {
                        result = ParamResultEnum.NotConnected;
                    }
                    break;
                case DeviceParameterEnum.AdvantechIOCardDeviceDescriptionList:
                    // The first request fills the cache. If there is no driver, the list stays
                    // empty, so the next request queries again and an empty array is returned.
                    if (_supportDevices.Count == 0)
                    {
                        UpdateSupportDevices();
                    }
                    // Only the descriptions are returned here, in driver order;
                    // AdvantechIOCardDeviceNodeList returns the nodes themselves.
                    paramValue = _supportDevices.Select(x => x.Description).ToArray();
                    break;
                case DeviceParameterEnum.AdvantechIOCardInputModeList:
                    if (_supportInputModes.Count == 0)
                    {
                        UpdateInputModes();
                    }
                    // ToArray hands out a copy, so callers cannot change the cached list.
                    paramValue = _supportInputModes.ToArray();
                    break;
                case DeviceParameterEnum.AdvantechIOCardOutputModeList:
                    if (_supportOutputModes.Count == 0)
                    {
                        UpdateOutputModes();
                    }
                    paramValue = _supportOutputModes.ToArray();
                    break;
                case DeviceParameterEnum.AdvantechIOCardDeviceNodeList:
                    if (_supportDevices.Count == 0)
                    {
                        UpdateSupportDevices();
                    }
                    paramValue = _supportDevices.ToArray();
                    break;
                default:
                    invokeBase = true;
                    break;
            }

            if (invokeBase)
            {
                return base.OnGetParamValue(paramName, param, out paramValue);
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// 创建连接器
        /// </summary>
        /// <returns>连接器</returns>
        protected override IIOCardConnector CreateConnetor()
        {
            // Without a driver, null is returned and no driver controls are created.
            if (!Helper.HasDriver)
            {
                return null;
            }

            EnsureInstantCtrl();
            AdvantechIOCardConnector connector = new AdvantechIOCardConnector();
            if (_protocol == IOCardProtocolEnum.Advantech1)
            {
                string deviceDescription = _deviceDescription;
                // For any index other than Asterisk, the description is generated: on a PCI-1750,
                // an enum value numbered 2 gives "PCI-1750,BID#2". With Asterisk, the typed
                // description is used as it is.
                if (_moduleIndexEnum != ModuleIndexEnum.Asterisk)
                {
                    deviceDescription = GetDeviceDescription(_model, (int)_moduleIndexEnum);
                }
                connector.Init(deviceDescription, _profileName, _isUseProfile);
            }
            else if (_protocol == IOCardProtocolEnum.Advantech2)
            {
                // The second protocol uses the description, both access modes and the numeric
                // module index.
                connector.Init(_deviceDescription, _inputMode, _outputMode, _moduleIndex);
            }

            // If _protocol matches neither Advantech value, the connector is returned without
            // Init.
            return connector;
        }

        /// <summary>
        /// 获取设备描述
        /// </summary>
        /// <param name="model"></param>
        /// <param name="moduleIndex"></param>
        /// <returns></returns>
        private string GetDeviceDescription(IOCardModelEnum model, int moduleIndex)
        {
            // Only the PCI-1750 model is mapped; every other model gives an empty string, which is
            // then passed to Init.
            switch (model)
            {
                case IOCardModelEnum.AdvantechPci1750: return "PCI-1750,BID#" + moduleIndex;
            }
            return string.Empty;
        }

        /// <summary>
        /// 更新输入模式列表
        /// </summary>
        private void UpdateInputModes()
        {
            lock (_supportInputModes)
            {
                // The emptiness check is repeated inside the lock, so two threads that both saw an
                // empty list do not both append and leave duplicate entries.
                if (!_supportInputModes.Any())
                {
                    EnsureInstantCtrl();
                    if (_diCtrl != null)
                    {
                        AccessMode[] modes = _diCtrl.SupportedModes;
                        foreach (var item in modes)
                        {
                            // Helper.Convert maps each driver AccessMode to the AccessModeEnum
                            // that callers use.
                            _supportInputModes.Add(Helper.Convert(item));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 更新输出模式列表
        /// </summary>
        private void UpdateOutputModes()
        {
            lock (_supportOutputModes)
            {
                if (!_supportOutputModes.Any())
                {
                    EnsureInstantCtrl();
                    if (_doCtrl != null)
                    {
                        AccessMode[] modes = _doCtrl.SupportedModes;
                        foreach (var item in modes)
                        {
                            _supportOutputModes.Add(Helper.Convert(item));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 更新设备支持的列表
        /// </summary>
        /// <returns></returns>
        private void UpdateSupportDevices()
        {
            lock (_supportDevices)
            {
                // Same check-inside-lock pattern as the mode lists. Devices are taken from the
                // output control only.
                if (_supportDevices.Count == 0)
                {
                    EnsureInstantCtrl();
                    if (_doCtrl != null)
                    {
                        foreach (var item in _doCtrl.SupportedDevices)
                        {
                            // The node constructor copies ModulesIndex with ToArray, so the node
                            // does not share the driver's array.
                            AdvantechDeviceNode node = new AdvantechDeviceNode(
                                item.DeviceNumber, item.ModulesIndex,item.Description);
                            _supportDevices.Add(node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 确保创建了输入输出控制
        /// </summary>
        private void EnsureInstantCtrl()
        {
            // Without a driver, both controls stay null, and every caller checks for null before
            // using them.
            if (Helper.HasDriver)
            {
                // The outer null check skips the lock once a control exists; the inner check stops
                // two threads that both passed it from each creating one.
                if (_doCtrl == null)
                {
                    lock (_lock)
                    {
                        if (_doCtrl == null)
                        {
                            _doCtrl = new InstantDoCtrl();
                        }
                    }
                }
                if (_diCtrl == null)
                {
                    lock (_lock)
                    {
                        if (_diCtrl == null)
                        {
                            _diCtrl = new InstantDiCtrl();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 读取指定IO点的值
        /// </summary>
        /// <param name="ioInfo">IO点信息</param>
        /// <param name="retVal">返回值</param>
        /// <returns>是否操作成功</returns>
        private bool ReadIO(IOInfo ioInfo, out object retVal)
        {
            // The base connector is cast to the Advantech type. ReadData only calls this method
            // after IsConnected was checked.
            AdvantechIOCardConnector connector = _connector as AdvantechIOCardConnector;
            retVal = null;
            bool result = false;

            // There are three forms. Group info reads a whole group into a bool[], an Advantech
            // point reads one bool, and any other IOInfo goes through the generic Read. IsOutput
            // selects the output-side read in the first two forms.
            if (ioInfo is AdvantechGroupIOInfo groupIoInfo)
            {
                bool[] values;
                if (groupIoInfo.IsOutput)
                {
                    result = connector.ReadOutputGroup(groupIoInfo.GroupIndex, out values);
                }
                else
                {
                    result = connector.ReadGroup(groupIoInfo.GroupIndex, out values);
                }
                // retVal is set even when the read failed; the ReadData case only uses it when
                // result is true.
                retVal = values;
            }
            else if (ioInfo is AdvantechIOInfo advantechIoInfo)
            {
                bool value;
                if (advantechIoInfo.IsOutput)
                {
                    result = connector.ReadOutputIO(advantechIoInfo, out value);
                }
                else
                {
                    result = connector.Read(advantechIoInfo, out value);
                }
                retVal = value;
            }
            else
            {
                result = connector.Read(ioInfo, out bool value);
                retVal = value;
            }

            return result;
        }
    }
}
