/*
 * Light visitor whose connector factory builds a LuxLightConnector from the model and protocol
 * held by LightVisitorBase.
 */
namespace DALMELIO.Services.Zalnovio.Device.LightController.Lux
{
    public class LuxLightVisitor : LightVisitorBase
    {
        public LuxLightVisitor(DeviceBase device) : base(device) { }

        protected override ILightConnector CreateLightConnetor()
        {
            return new LuxLightConnector(_model, _communicationProtocol);
        }
    }
}
