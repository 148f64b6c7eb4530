/*
 * Handles one extra device parameter, LightSpMode, for this light type and passes every other
 * parameter to LightVisitorBase. The value is stored in _spMode, which both the set and get paths
 * read or write. A set sends a SetSpMode command only while the device is connected. The visitor
 * also supplies EllevelLightConnector as its connector.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.LightController.Ellevel
{

    /// <summary>
    /// 一字光源访问者
    /// </summary>
    internal class EllevelLightVisitor : LightVisitorBase
    {
        /// <summary>
        /// Last LightSpMode value accepted by OnSetParamValue; starts false and is what
        /// OnGetParamValue returns.
        /// </summary>
        private bool _spMode = false;

        public EllevelLightVisitor(DeviceBase device) : base(device)
        {

        }

        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            if(paramName == DeviceParameterEnum.LightSpMode)
            {
                // The unboxing cast throws InvalidCastException unless paramValue is a boxed bool.
                _spMode = (bool)paramValue;  
                
                // While disconnected the value is only stored and Success is still returned;
                // nothing is sent to the device.
                if(IsConnected)
                {
                    SendCmd(new LightCommandInfo(LightCommandEnum.SetSpMode, _spMode));
                }
                return ParamResultEnum.Success;
            }
            return base.OnSetParamValue(paramName, param, paramValue);
        }

        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            if (paramName == DeviceParameterEnum.LightSpMode)
            {
                paramValue = _spMode;
                return ParamResultEnum.Success;
            }
            return base.OnGetParamValue(paramName, param, out paramValue);
        }

        /// <summary>
        /// Called through the base class to build the connector, using the model and protocol held
        /// by LightVisitorBase.
        /// </summary>
        protected override ILightConnector CreateLightConnetor()
        {
            return new EllevelLightConnector(_model, _communicationProtocol);
        }
    }
}
