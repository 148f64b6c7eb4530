/*
 * Handles the LightSpMode parameter itself and passes every other parameter to LightVisitorBase.
 * The flag is kept in _spMode, so a get returns the last value set. A set sends a SetSpMode
 * command only while connected.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.LightController;

namespace DALMELIO.EllevelLight
{
    public class EllevelLightVisitor : LightVisitorBase
    {
        bool _spMode = false;

        public EllevelLightVisitor(DeviceBase device) : base(device)
        {

        }

        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            //其他参数由基类实现
            if (paramName == DeviceParameterEnum.LightSpMode)
            {
                // The value must be a boxed bool; any other type makes this cast throw
                // InvalidCastException.
                _spMode = (bool)paramValue;

                if (IsConnected)
                {
                    var result = SendCmd(new LightCommandInfo(LightCommandEnum.SetSpMode, _spMode));
                }
                // Success is returned whether or not a command was sent, because the result of
                // SendCmd is not examined.
                return ParamResultEnum.Success;
            }
            else
                return base.OnSetParamValue(paramName, param, paramValue);
        }

        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            if (paramName == DeviceParameterEnum.LightSpMode)
            {
                paramValue = _spMode;
                return ParamResultEnum.Success;
            }
            else
                return base.OnGetParamValue(paramName, param, out paramValue);
        }

        protected override ILightConnector CreateLightConnetor()
        {
            // _model and _communicationProtocol come from the base visitor, so the connector takes
            // whatever model and protocol it holds at creation time.
            return new EllevelLightConnector(_model, _communicationProtocol);
        }
    }
}
