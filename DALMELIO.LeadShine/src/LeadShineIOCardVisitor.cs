/*
 * Translates generic device-parameter get and set requests into a LeadShine IO card's
 * configuration and live IO reads. OnSetParamValue stores modes, reverse flags, module index,
 * description and card number in fields. OnGetParamValue returns those fields, reads IO through
 * the connector, or lists supported modes and nodes, and both methods pass unknown parameters to
 * the base visitor. CreateConnetor builds the connector from the stored card number, so IOCardNo
 * needs to be set before the connector is created. The mode and node lists are filled on first
 * request under a lock and reused after that.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.IOCard;

namespace DALMELIO.LeadShine.IOCard
{
    /// <summary>
    /// 어댑터 보드내에 Node정보
    /// </summary>
    public class LeadShineNode
    {
        /// <summary>
        /// Device number of the node; the built-in node uses 0.
        /// </summary>
        public int DeviceNumber { get; }
        /// <summary>
        /// The array is kept by reference as passed in, so later changes to the caller's array show
        /// through here.
        /// </summary>
        public int[] ModuleIndex { get; }
        public string Description { get; }

        /// <summary>
        /// 보드에 모듈정보 하나 할당 생성자
        /// </summary>
        public LeadShineNode(int deviceNum, int[] moduleIndex, string description)
        {
            DeviceNumber = deviceNum;
            ModuleIndex = moduleIndex;
            Description = description;
        }
    }

    /// <summary>
    /// LeadShine IO 디바이스 비지터
    /// 적용 모델 : LEADSHINE,PCI-1610L(2V03,US)
    /// </summary>
    internal class LeadShineIOCardVisitor : IOCardVisitorBase
    {
        /// <summary>
        /// These values are set by OnSetParamValue and returned unchanged by OnGetParamValue, with
        /// no check against the supported lists.
        /// </summary>
        private bool _isInputReverse = false;
        private bool _isOutputReverse = false;
        private string _description;
        private int _moduleIndex;
        private AccessModeEnum _inputMode;
        private AccessModeEnum _outputMode;

        /// <summary>
        /// These caches of supported values stay empty until the first matching get request calls
        /// the matching Update method.
        /// </summary>
        private readonly List<AccessModeEnum> _supportedInputModes = new List<AccessModeEnum>();
        private readonly List<AccessModeEnum> _supportedOutputModes = new List<AccessModeEnum>();
        private readonly List<LeadShineNode> _supportedDevices = new List<LeadShineNode>();

        /// <summary>
        /// 생성자.
        /// </summary>
        public LeadShineIOCardVisitor() : base()
        {
        }

        /// <summary>
        /// Each handled case stores the value and returns None. The casts need the exact type: an
        /// int ModuleIndex passed as a boxed long throws InvalidCastException.
        /// </summary>
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName,
            object param, object paramValue)
        {
            var result = ParamResultEnum.None;
            bool isBreak = false;
            switch (paramName)
            {
                case DeviceParameterEnum.LeadShineIOCardDeviceDescription:
                    // ToString is called on the value directly, so a null value throws here.
                    _description = paramValue.ToString();
                    break;

                case DeviceParameterEnum.LeadShineIOCardInputMode:
                    _inputMode = (AccessModeEnum)paramValue;
                    break;

                case DeviceParameterEnum.LeadShineIOCardOutputMode:
                    _outputMode = (AccessModeEnum)paramValue;
                    break;

                case DeviceParameterEnum.LeadShineIOCardIsInputReverse:
                    _isInputReverse = (bool)paramValue;
                    break;

                case DeviceParameterEnum.LeadShineIOCardIsOutputReverse:
                    _isOutputReverse = (bool)paramValue;
                    break;
                case DeviceParameterEnum.LeadShineIOCardModuleIndex:
                    _moduleIndex = (int)paramValue;
                    break;

                case DeviceParameterEnum.IOCardNo:
                    // _cardNo belongs to the base class, and CreateConnetor reads it when it
                    // builds the connector.
                    _cardNo = (int)paramValue;
                    break;

                default:
                    isBreak = true;
                    break;
            }
            // Only parameters not handled above reach the base visitor, and its result is returned
            // as is.
            if (isBreak)
                return base.OnSetParamValue(paramName, param, paramValue);

            return result;

        }

        /// <summary>
        /// paramValue starts as null so every path leaves it assigned. Handled cases return None
        /// unless the ReadData branch records an error.
        /// </summary>
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName,
            object param, out object paramValue)
        {
            bool isBreak = false;
            var result = ParamResultEnum.None;

            paramValue = null;
            switch (paramName)
            {
                case DeviceParameterEnum.LeadShineIOCardInputMode:
                    paramValue = _inputMode;
                    break;

                case DeviceParameterEnum.LeadShineIOCardOutputMode:
                    paramValue = _outputMode;
                    break;

                case DeviceParameterEnum.LeadShineIOCardIsInputReverse:
                    paramValue = _isInputReverse;
                    break;

                case DeviceParameterEnum.LeadShineIOCardIsOutputReverse:
                    paramValue = _isOutputReverse;
                    break;

                case DeviceParameterEnum.LeadShineIOCardDeviceDescription:
                    paramValue = _description;
                    break;

                case DeviceParameterEnum.LeadShineIOCardModuleIndex:
                    paramValue = _moduleIndex;
                    break;
                // 디바이스에서 IOInfo로 부터 IO값을 읽어온다
                case DeviceParameterEnum.ReadData:
                    // Reading needs a live connection; otherwise paramValue stays null and
                    // DeviceNotConnected is returned.
                    if (IsConnected == false)
                    {
                        result = ParamResultEnum.DeviceNotConnected;
                        break;
                    }

                    // ReadData needs an IOInfo as param; any other type gives
                    // ParamInvalidForDevice and leaves paramValue null.
                    if (param is IOInfo ioInfo)
                    {
                        // A failed read gives RuntimeException and leaves paramValue null, because
                        // val is copied out only on success.
                        if (ReadIO(ioInfo, out object val))
                        {
                            paramValue = val;
                        }
                        else
                        {
                            result = ParamResultEnum.RuntimeException;
                        }
                    }
                    else
                    {
                        result = ParamResultEnum.ParamInvalidForDevice;
                    }
                    break;

                // LeadShine 보드내 지원가능 모델 정보
                case DeviceParameterEnum.LeadShineIOCardDeviceDescriptionList:
                    // The description list and the node list share _supportedDevices, so whichever
                    // is requested first fills it for both.
                    if (_supportedDevices.Count == 0)
                    {
                        UpdateSupportedDevices();
                    }

                    // The description list returns only the descriptions, the node list returns the node
                    // objects themselves.
                    paramValue = _supportedDevices.Select(x => x.Description).ToArray();
                    break;

                // 지원가능 입력 모드 enum값
                case DeviceParameterEnum.LeadShineIOCardInputModeList:
                    if (_supportedInputModes.Count == 0)
                    {
                        UpdateInputModes();
                    }

                    // ToArray returns a new array, so callers cannot change the cached list.
                    paramValue = _supportedInputModes.ToArray();
                    break;

                // 지원가능 출력 모드 enum값
                case DeviceParameterEnum.LeadShineIOCardOutputModeList:
                    if (_supportedOutputModes.Count == 0)
                    {
                        UpdateOutputModes();
                    }

                    paramValue = _supportedOutputModes.ToArray();
                    break;

                // LeadShine 보드내 Node정보 값
                case DeviceParameterEnum.LeadShineIOCardDeviceNodeList:
                    if (_supportedDevices.Count == 0)
                    {
                        UpdateSupportedDevices();
                    }

                    paramValue = _supportedDevices.ToArray();
                    break;

                default:
                    isBreak = true;
                    break;
            }

            // Unhandled parameters get their value from the base visitor.
            if (isBreak)
                base.OnGetParamValue(paramName, param, out paramValue);

            return result;
        }

        // IO카드 커넥터에 Node정보 할당 
        protected override IIOCardConnector CreateConnetor()
        {
            // The card number comes from the IOCardNo parameter. Init runs only under the
            // LeadShine protocol, so other protocols get the connector without an Init call.
            var connector = new LeadShineIOCardConnector(_cardNo);
            
            // LeadShine 일 때 Node의 ModuleIndex 값을 설정 
            if (_protocol == IOCardProtocolEnum.LeadShine)
            {
                string description = GetDeviceDescription();
                connector.Init(description);
            }

            return connector;
        }

        /// <summary>
        /// Returns fixed text, the same description as the single node added by
        /// UpdateSupportedDevices.
        /// </summary>
        public string GetDeviceDescription()
        {
            return "ISO0640,BID#0";
        }

        /// <summary>
        /// IO정보로 부터 IO값을 읽어온다
        /// </summary>
        private bool ReadIO(IOInfo ioInfo, out object val)
        {
            bool result;
            // _connector must be a LeadShineIOCardConnector, because the result of as is used
            // without a null check.
            var connector = _connector as LeadShineIOCardConnector;
            val = null;

            // Types are tested in this order. A group gives a bool array for the whole group, a
            // single LeadShine IO gives one bool, and any other IOInfo also gives one bool, boxed
            // into val.
            if (ioInfo is LeadShineIOGroupIOInfo group)
            {
                bool[] vals = null;
                // IsOutput selects reading the output states instead of the inputs.
                if (group.IsOutput)
                    result = connector.ReadOutputGroup(group.GroupIndex, out vals);
                else
                    result = connector.ReadGroup(group.GroupIndex, out vals);

                val = vals;
            }
            else if (ioInfo is LeadShineIOIOInfo io)
            {
                bool moduleIndexVal;
                if (io.IsOutput)
                    result = connector.ReadOutput(io, out moduleIndexVal);
                else
                    result = connector.Read(io, out moduleIndexVal);

                val = moduleIndexVal;
            }
            else
            {
                // Other IOInfo types are always read as inputs, because no output flag is checked
                // for them.
                result = connector.Read(ioInfo, out bool boolVal);
                val = boolVal;
            }
            return result;
        }

        // 지원하는 입력 모드 List를 업데이트
        private void UpdateInputModes()
        {
            // The lock plus the second Count check stops two concurrent first requests from adding
            // the mode twice; the caller's unlocked check only skips the lock once the list is
            // filled.
            lock (_supportedInputModes)
            {
                if (_supportedInputModes.Count == 0)
                {
                    // ModeRead is the only input mode, so the returned array holds one item.
                    _supportedInputModes.Add(AccessModeEnum.ModeRead);
                }
            }
        }

        // 지원하는 출력 모드 List를 업데이트
        private void UpdateOutputModes()
        {
            lock (_supportedOutputModes)
            {
                if (_supportedOutputModes.Count == 0)
                {
                    // ModeWrite is the only output mode, so the returned array holds one item.
                    _supportedOutputModes.Add(AccessModeEnum.ModeWrite);
                }
            }
        }

        // 지원하는 Node List를 업데이트
        private void UpdateSupportedDevices()
        {
            lock (_supportedDevices)
            {
                if (_supportedDevices.Count == 0)
                {
                    // One node with device number 0, modules 0 to 3, and the same description that
                    // GetDeviceDescription returns.
                    _supportedDevices.Add(new LeadShineNode(0,new int[] { 0,1,2,3 }, "ISO0640,BID#0"));
                }
            }
        }

    }
}
