/*
 * Parameter visitor for the fake device that accepts every request: reads return Success with a
 * null range or value, and writes are dropped while still reporting Success.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.Fake
{
    internal class FakeDeviceVisitor : DeviceVistorBase
    {
        protected override ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName, out ParameterRange parameterRange)
        {
            parameterRange = null;
            return ParamResultEnum.Success;
        }

        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            paramValue = null;
            return ParamResultEnum.Success;
        }

        /// <summary>
        /// paramValue is discarded and nothing is stored, so a later read still gives null.
        /// </summary>
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            return ParamResultEnum.Success;
        }

    }
}
