/*
 * Carries a SybeLor card's parameters between the device framework and a SybeLorCardConnector.
 * Callers write and read parameters by DeviceParameterEnum through OnSetParamValue and
 * OnGetParamValue, which cache values in fields and pass unhandled names to the base visitor.
 * CreateConnetor later reads those fields to initialise a connector for the active protocol. Reads
 * of live IO go through ReadIO, which picks a connector call by the type of the IOInfo. The lists
 * of supported devices and access modes are built on first request and returned as copies;
 * SybeLorDeviceNode describes one listed device.
 */
namespace DALMELIO.SybeLor.IOCard

{
    using System.Collections.Generic;
    using System.Linq;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Device;
    using DALMELIO.Services.Zalnovio.Device.IOCard;


    /// <summary>
    /// Describes one listed device: its number, the module indexes it offers, and the description
    /// string that is both displayed and used to open it.
    /// </summary>
    public class SybeLorDeviceNode
    {
        /// <summary>
        /// 获取设备号。
        /// </summary>
        public int DeviceNumber
        {
            get;
        }

        /// <summary>
        /// 获取备ModuleIndex。
        /// </summary>
        public int[] ModulesIndex
        {
            get;
        }

        /// <summary>
        /// 获取描述信息。
        /// </summary>
        public string Description
        {
            get;
        }

        internal SybeLorDeviceNode(int deviceNum, int[] modulesIndex, string description)
        {
            DeviceNumber = deviceNum;
            // ToArray copies the caller's array, so later changes to that array don't reach the
            // node. A null array throws ArgumentNullException here.
            ModulesIndex = modulesIndex.ToArray();
            Description = description;
        }

        public override string ToString()
        {
            // Returning Description lets list controls display a node by its device string.
            return Description;
        }
    }

    internal class SybeLorCardVisitor : IOCardVisitorBase
    {
        /// <summary>
        /// These fields cache the values passed to OnSetParamValue. They are read only when
        /// CreateConnetor or EnsureInstantCtrl builds a connector; nothing here pushes them into a
        /// connector that already exists.
        /// </summary>
        private ModuleIndexEnum _moduleIndexEnum;
        private bool _inputReverse;
        private bool _outputReverse;
        private bool _isUseProfile;
        private string _profileName;
        private string _deviceDescription;
        private int _moduleIndex;
        private AccessModeEnum _inputMode;
        private AccessModeEnum _outputMode;

        /// <summary>
        /// Guards EnsureInstantCtrl so that concurrent callers create at most one connector.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// These lists are filled lazily, and each is locked on itself while it is being filled.
        /// </summary>
        private readonly List<AccessModeEnum> _supportInputModes = new List<AccessModeEnum>();
        private readonly List<AccessModeEnum> _supportOutputModes = new List<AccessModeEnum>();
        private readonly List<SybeLorDeviceNode> _supportDevices = new List<SybeLorDeviceNode>();
        public SybeLorCardVisitor() : base()
        { }

        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            // isNotExecuted marks a name this class doesn't handle; such a name is forwarded to
            // the base visitor.
            bool isNotExecuted = false;
            var retValue = ParamResultEnum.Success;
            switch (paramName)
            {
                case DeviceParameterEnum.SybeLorIOCardModuleIndexEnum:
                    {
                        // Each case unboxes with a direct cast, so the boxed value must be exactly
                        // the target type. For example, a boxed long passed for _moduleIndex
                        // throws InvalidCastException.
                        _moduleIndexEnum = (ModuleIndexEnum)paramValue;
                        break;
                    }
                case DeviceParameterEnum.SybeLorIOCardIsInputReverse:
                    {
                        _inputReverse = (bool)paramValue;
                        break;
                    }
                case DeviceParameterEnum.SybeLorIOCardIsOutputReverse:
                    {
                        _outputReverse = (bool)paramValue;
                        break;
                    }
                case DeviceParameterEnum.SybeLorIOCardIsUseProfile:
                    {
                        _isUseProfile = (bool)paramValue;
                        break;
                    }
                case DeviceParameterEnum.SybeLorIOCardProfile:
                    {
                        _profileName = (string)paramValue;
                        break;
                    }
                case DeviceParameterEnum.SybeLorIOCardDeviceDescription:
                    {
                        _deviceDescription = (string)paramValue;
                        break;
                    }
                case DeviceParameterEnum.SybeLorIOCardModuleIndex:
                    {
                        _moduleIndex = (int)paramValue;
                        break;
                    }
                case DeviceParameterEnum.SybeLorIOCardInputMode:
                    {
                        _inputMode = (AccessModeEnum)paramValue;
                        break;
                    }
                case DeviceParameterEnum.SybeLorIOCardOutputMode:
                    {
                        _outputMode = (AccessModeEnum)paramValue;
                        break;
                    }
                default:
                    {
                        isNotExecuted = true;
                        break;
                    }
            }
            return isNotExecuted ? base.OnSetParamValue(paramName, param, paramValue) : retValue;
        }

        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            bool isNotExecuted = false;
            var retValue = ParamResultEnum.Success;
            // paramValue starts as null, so every failing path below leaves it null.
            paramValue = null;
            switch (paramName)
            {
                case DeviceParameterEnum.SybeLorIOCardModuleIndexEnum:
                    {
                        paramValue = _moduleIndexEnum;
                        break;
                    }
                case DeviceParameterEnum.SybeLorIOCardIsInputReverse:
                    {
                        paramValue = _inputReverse;
                        break;
                    }
                case DeviceParameterEnum.SybeLorIOCardIsOutputReverse:
                    {
                        paramValue = _outputReverse;
                        break;
                    }
                case DeviceParameterEnum.SybeLorIOCardIsUseProfile:
                    {
                        paramValue = _isUseProfile;
                        break;
                    }
                case DeviceParameterEnum.SybeLorIOCardProfile:
                    {
                        paramValue = _profileName;
                        break;
                    }
                case DeviceParameterEnum.SybeLorIOCardDeviceDescription:
                    {
                        paramValue = _deviceDescription;
                        break;
                    }
                case DeviceParameterEnum.SybeLorIOCardModuleIndex:
                    {
                        paramValue = _moduleIndex;
                        break;
                    }
                case DeviceParameterEnum.SybeLorIOCardInputMode:
                    {
                        paramValue = _inputMode;
                        break;
                    }
                case DeviceParameterEnum.SybeLorIOCardOutputMode:
                    {
                        paramValue = _outputMode;
                        break;
                    }
                case DeviceParameterEnum.ReadData:
                    {
                        // ReadData needs an open connection and an IOInfo parameter. It returns
                        // NotConnect, IncorrectParameterType, FailToControlDevice, or Success
                        // together with the read value.
                        if (IsConnected)
                        {
                            if (param is IOInfo info)
                            {
                                retValue = ReadIO(info, out var retVal) ? ParamResultEnum.Success : ParamResultEnum.FailToControlDevice;
                                if (retValue == ParamResultEnum.Success)
                                {
                                    // The value is published only on success, even though ReadIO
                                    // also sets retVal when the read fails.
                                    paramValue = retVal;
                                }
                            }
                            else
                            {
                                retValue = ParamResultEnum.IncorrectParameterType;
                            }
                        }
                        else
                        {
                            retValue = ParamResultEnum.NotConnect;
                        }
                        break;
                    }
                case DeviceParameterEnum.SybeLorIOCardDeviceDescriptionList:
                    {
                        // Count is checked here without a lock. UpdateSupportDevices checks it
                        // again under its lock, so two first callers still fill the list only
                        // once.
                        if (_supportDevices.Count == 0)
                        {
                            UpdateSupportDevices();
                        }
                        // Only the description strings are returned here.
                        // SybeLorIOCardDeviceNodeList below returns the nodes themselves, and both
                        // read the same cache.
                        paramValue = _supportDevices.Select(x => x.Description).ToArray();
                        break;
                    }
                case DeviceParameterEnum.SybeLorIOCardInputModeList:
                    {
                        if (_supportInputModes.Count == 0)
                        {
                            UpdateInputModes();
                        }
                        // ToArray returns a copy, so callers cannot change the cache.
                        paramValue = _supportInputModes.ToArray();
                        break;
                    }
                case DeviceParameterEnum.SybeLorIOCardOutputModeList:
                    {
                        if (_supportOutputModes.Count == 0)
                        {
                            UpdateOutputModes();
                        }
                        paramValue = _supportOutputModes.ToArray();
                        break;
                    }
                case DeviceParameterEnum.SybeLorIOCardDeviceNodeList:
                    {
                        if (_supportDevices.Count == 0)
                        {
                            UpdateSupportDevices();
                        }
                        paramValue = _supportDevices.ToArray();
                        break;
                    }
                default:
                    {
                        isNotExecuted = true;
                        break;
                    }
            }
            // The base call assigns paramValue itself, replacing the null set above.
            return isNotExecuted ? base.OnGetParamValue(paramName, param, out paramValue) : retValue;
        }

        protected override IIOCardConnector CreateConnetor()
        {
            // Without the driver, no connector is created and null is returned.
            if (!Helper.HasDriver)
            {
                return null;
            }
            var connector = new SybeLorCardConnector(_cardNo);
            // If the protocol is neither SybeLor1 nor SybeLor2, the connector is returned without
            // any call to Init.
            if (_protocol == IOCardProtocolEnum.SybeLor1)
            {
                var desc = _deviceDescription;
                // For any index except Asterisk, the typed description is ignored and one is built
                // from the model and index. Asterisk uses _deviceDescription as entered.
                if (_moduleIndexEnum != ModuleIndexEnum.Asterisk)
                {
                    desc = GetDeviceDescription(_model, (int)_moduleIndexEnum);
                }
                connector.Init(desc, _profileName, _isUseProfile);
            }
            else if (_protocol == IOCardProtocolEnum.SybeLor2)
            {
                // The second protocol always uses the typed description, together with the access
                // modes and the integer module index.
                connector.Init(_deviceDescription, _inputMode, _outputMode, _moduleIndex);
            }
            return connector;
        }

        /// <summary>
        /// For SybeLor32M01 the index fills the BID# field; for example, an enum value that casts
        /// to 2 gives "Usb001,BID#2". Any other model gives an empty string.
        /// </summary>
        private string GetDeviceDescription(IOCardModelEnum model, int moduleIndex)
        {
            if (model == IOCardModelEnum.SybeLor32M01)
            {
                return string.Format("Usb001,BID#{0}", moduleIndex);
            }
            return string.Empty;
        }

        /// <summary>
        /// The second Count check, made under the lock, stops two callers that both saw an empty
        /// list from adding the mode twice.
        /// </summary>
        private void UpdateInputModes()
        {
            lock (_supportInputModes)
            {
                if (_supportInputModes.Count == 0)
                {
                    _supportInputModes.Add(AccessModeEnum.ModeRead);
                }
            }
        }

        /// <summary>
        /// Three output modes are offered, against one input mode.
        /// </summary>
        private void UpdateOutputModes()
        {
            lock (_supportOutputModes)
            {
                if (_supportOutputModes.Count == 0)
                {
                    _supportOutputModes.Add(AccessModeEnum.ModeWrite);
                    _supportOutputModes.Add(AccessModeEnum.ModeWriteWithReset);
                    _supportOutputModes.Add(AccessModeEnum.ModeWriteShared);
                }
            }
        }

        private void UpdateSupportDevices()
        {
            lock (_supportDevices)
            {
                if (_supportDevices.Count == 0)
                {
                    // A single fixed node: device 0, with modules 0–3 and the same description
                    // string as the first protocol's default.
                    SybeLorDeviceNode node = new SybeLorDeviceNode(0, new int[] { 0, 1, 2, 3 }, "Usb001,BID#0");
                    _supportDevices.Add(node);
                }
            }
        }

        /// <summary>
        /// _connector must be a SybeLorCardConnector. Otherwise the cast gives null and the first
        /// read call throws.
        /// </summary>
        private bool ReadIO(DALMELIO.Models.Base.Specific.Device.IOInfo ioInfo, out object retVal)
        {
            var connector = _connector as SybeLorCardConnector;
            retVal = null;
            bool result = false;
            // The group type is tested first, so an object that matches it never reaches the
            // single-point branches. A group read returns a bool[], a single point returns a boxed
            // bool, and any other IOInfo goes to the plain Read.
            if (ioInfo is SybeLorGroupIOInfo info2)
            {
                bool[] values;
                if (info2.IsOutput)
                {
                    result = connector.ReadOutputGroup(info2.GroupIndex, out values);
                }
                else
                {
                    result = connector.ReadGroup(info2.GroupIndex, out values);
                }
                // retVal takes whatever the connector produced, even when result is false; the
                // caller discards it in that case.
                retVal = values;
            }
            else if (ioInfo is SybeLorIOInfo info)
            {
                bool value;
                if (info.IsOutput)
                {
                    result = connector.ReadOutputIO(info, out value);
                }
                else
                {
                    result = connector.Read(info, out value);
                }
                retVal = value;
            }
            else
            {
                result = connector.Read(ioInfo, out var value);
                retVal = value;
            }
            return result;
        }
        /// <summary>
        /// Builds a connector at most once, under _lock. It picks the Init overload by
        /// _isUseProfile rather than by protocol, so the profile flag alone selects profile-based
        /// initialisation.
        /// </summary>
        void EnsureInstantCtrl()
        {
            lock (_lock)
            {
                if (_connector == null)
                {
                    var connector = new SybeLorCardConnector (_cardNo);
                    if (_isUseProfile)
                    {
                        connector.Init(_deviceDescription, _profileName, _isUseProfile);
                    }
                    else
                    {
                        connector.Init(_deviceDescription, _inputMode, _outputMode, _moduleIndex);
                    }
                    _connector = connector;
                }
            }
        }
    }
}
