/*
 * Light visitor whose connector factory builds a CstLightConnector from the model and protocol
 * held by LightVisitorBase.
 */
namespace DALMELIO.Services.Zalnovio.Device.LightController.Cst
{
    public class CstLightVisitor : LightVisitorBase
    {
        public CstLightVisitor(DeviceBase device) : base(device) { }

        protected override ILightConnector CreateLightConnetor()
        {
            return new CstLightConnector(_model, _communicationProtocol);
        }
    }
}
